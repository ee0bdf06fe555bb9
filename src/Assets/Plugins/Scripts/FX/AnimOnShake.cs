/*
 * Replays this object's Animation every time CameraFX raises a camera shake, ignoring the shake's
 * amplitude, time and speed. It listens only while enabled, and fetches the Animation lazily then
 * caches it.
 */
using UnityEngine;

public class AnimOnShake : MonoBehaviour
{
	#region Properties
	
	private Animation m_coAnimation;
	private Animation CoAnimation
	{
		get {
			if (m_coAnimation == null)
			{
				m_coAnimation = GetComponent<Animation>();
			}
			return m_coAnimation;
		}
	}
	
	#endregion

	#region UnityCallbacks

	void OnEnable()
	{
		CameraFX.EventCameraShake += EvCameraShake;
	}

	void OnDisable()
	{
		CameraFX.EventCameraShake -= EvCameraShake;
	}

	void OnDestroy()
	{
		CameraFX.EventCameraShake -= EvCameraShake;
	}
	#endregion

	#region Callbacks

	private void EvCameraShake(float fAmplitude, float fTime, float fSpeed)
	{
		if (CoAnimation != null)
		{
			CoAnimation.Play();
		}
	}

	#endregion
}
