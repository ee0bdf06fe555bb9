/*
 * At Start, gives the first clip of the sprite animation a random frame time between _MinTime and
 * _MaxTime, so copies of the object animate at different rates.
 */
using UnityEngine;

public class SikaczRandom : MonoBehaviour
{
	public float _MinTime;
	public float _MaxTime;

	void Start ()
	{
		ZALNORIA_SpriteAnimations spriteanim = GetComponent<ZALNORIA_SpriteAnimations>();
		if(spriteanim != null)
		{
			spriteanim._Clips[0]._FrameTime = Random.Range(_MinTime, _MaxTime);
		}
	}
}
