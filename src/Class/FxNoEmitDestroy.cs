/*
 * Waits until none of the listed particle systems is playing, then removes the effect's
 * GameObject. With a fade dialog, it hides the dialog and destroys the object when the hide
 * finishes. Without one, it destroys the object one frame later. EventFxDestroyed is raised just
 * before removal in both cases.
 */
using System;
using UnityEngine;
using System.Collections;



public class FxNoEmitDestroy : MonoBehaviour {
	
	public DialogFadeInOut _FadeInOut;
	public ParticleSystem[] _Fx;
	
	void Awake()
	{
		if(_FadeInOut)
			_FadeInOut._EvEndHiding += EvEndHiding;
	}
	
	void Update () {

        CheckEmitting();						
	}
	
	void CheckEmitting()
	{
		for(int i = 0; i < _Fx.Length; ++i)
		{
			// If any system is still playing, the check waits for a later frame. An empty list
			// finishes on the first Update.
			if(_Fx[i].isPlaying)
				return;
		}
		
		// Disabling the component stops further checks, and the coroutine below still runs on a
		// disabled component.
		enabled = false;
		
		if(_FadeInOut)
			_FadeInOut.Visible = false;
		else
		{
			if(EventFxDestroyed != null)
				EventFxDestroyed();
			StartCoroutine(DestroyFx());
		}
	}

    public event Action EventFxDestroyed;
	
	void EvEndHiding()
	{
		if(EventFxDestroyed != null)
			EventFxDestroyed();

		Destroy(gameObject);
	}
	
	IEnumerator DestroyFx()
	{
		yield return null;		

		Destroy(this.gameObject);
	}
	
	[ContextMenu("Find FX")]
	public void FindFx()
	{
		_Fx = GetComponentsInChildren<ParticleSystem>(true);
	}
}
