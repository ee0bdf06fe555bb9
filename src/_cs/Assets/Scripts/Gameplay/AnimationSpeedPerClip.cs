/*
 * On Awake, gives each listed clip of the object's Animation a random playback speed between its
 * _MinSpeed and _MaxSpeed, logging an error for names the Animation lacks; nothing happens without
 * an Animation.
 */
using UnityEngine;

public class AnimationSpeedPerClip : MonoBehaviour 
{
	[System.Serializable]
	public class ClipSpeed
	{
		public string _ClipName;
		public float _MinSpeed;
		public float _MaxSpeed;				
	}
	
	/***** P U B L I C *****/
	public ClipSpeed[] _ClipSpeeds;
	
	void Awake()
	{
		if(GetComponent<Animation>() == null)
		{
			return;
		}
	
		foreach(ClipSpeed cs in _ClipSpeeds)
		{
			if(GetComponent<Animation>()[cs._ClipName] != null)
			{
				GetComponent<Animation>()[cs._ClipName].speed = Random.Range(cs._MinSpeed, cs._MaxSpeed);
			}
			else
				Debug.LogError("No clip ["+cs._ClipName+"] is attached to animation");
		}
		
	}
}
