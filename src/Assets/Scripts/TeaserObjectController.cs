/*
 * Plays an animation once, the first time a box around the object enters the main camera's view.
 * Each Update shifts _Bounds by the object's position only, with no rotation or scale, and tests
 * it against the frustum planes until m_bActivated is set. Activate then plays a random clip name
 * from _RandomAnim, or the default clip when none is picked.
 */
using UnityEngine;

public class TeaserObjectController : MonoBehaviour
{
	public Animation _Animation;
	
	public string[] _RandomAnim;
	
	public Bounds _Bounds;
	
	private bool m_bActivated;
	
	void Start()
	{
		if(_Animation != null)
		{
			_Animation.Stop();
		}
	}
	
	void Activate()
	{
		m_bActivated = true;
		
		string strAnimToPlay = string.Empty;
		if(_RandomAnim.Length > 0)
			strAnimToPlay = _RandomAnim[UnityEngine.Random.Range(0,_RandomAnim.Length)];
		
		if(!string.IsNullOrEmpty(strAnimToPlay))
			_Animation.Play(strAnimToPlay);
		else
			_Animation.Play();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!m_bActivated)
		{
			Plane[] planes =  GeometryUtility.CalculateFrustumPlanes(Camera.main);
			Bounds BoundsWorld = _Bounds;
			BoundsWorld.center += transform.position;
			
			if(GeometryUtility.TestPlanesAABB(planes,BoundsWorld))
				Activate();
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position + _Bounds.center, _Bounds.size);		
	}
}
