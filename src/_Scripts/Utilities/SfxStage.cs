/*
 * Plays a sound for an object either through its own AudioSource, scaled by the music or sfx
 * volume setting, or, without one, through the SfxManager pool at its position. Awake picks the
 * setting and subscribes to its change event, and OnDestroy removes that same subscription.
 */
using UnityEngine;

public class SfxStage : MonoBehaviour 
{
	public bool _PlayOnAwake;
	public bool _IsJingle;
	public GameObject _SfxPrefab;
	[HideInInspector]
	public float m_fInitVolume = -1.0f;

	private AudioSource m_coAudio;
	private float m_fVolume = 1.0f;

	private AudioSource CoAudio
	{
		get
		{
			if(m_coAudio == null)
			{
				m_coAudio = GetComponent<AudioSource>();
			}

			return m_coAudio;
		}
	}

	private void Awake()
	{
		if(CoAudio)
		{
			if(m_fInitVolume < 0.0f)
			{
				m_fInitVolume = CoAudio.volume;
			}

			if(_IsJingle)
			{
				// Example: authored 0.8 and setting 0.5 give m_fVolume 0.4, which Play and
				// SetVolume multiply further.
				CoAudio.volume = m_fVolume = m_fInitVolume * GameSettings.MusicVolume;
				GameSettings.EventMusicMaxVolumeChanged += EvSfxMaxVolumeChanged;
			}
			else
			{
				CoAudio.volume = m_fVolume = m_fInitVolume * GameSettings.SfxVolume;
				GameSettings.EventSfxMaxVolumeChanged += EvSfxMaxVolumeChanged;
			}
		}
	}

	private void Start() 
	{
		if(_PlayOnAwake)
		{
			// && binds tighter than ||, so this plays when there is an enabled AudioSource, or
			// whenever a fallback prefab is set.
			if(CoAudio && CoAudio.enabled || _SfxPrefab)
			{
				Play();
			}
		}
	}

	private void OnDestroy()
	{
		if(_IsJingle)
		{
			GameSettings.EventMusicMaxVolumeChanged -= EvSfxMaxVolumeChanged;
		}
		else
		{
			GameSettings.EventSfxMaxVolumeChanged -= EvSfxMaxVolumeChanged;
		}
	}

	public void Play(AudioClip clip = null, float volume = 1.0f, float pitch = 1.0f)
	{
		if(CoAudio)
		{
			if(clip)
				CoAudio.clip = clip;

			CoAudio.volume = volume * m_fVolume;
			CoAudio.pitch = pitch;

			if(CoAudio.enabled)
			{
				CoAudio.Play();
			}
		}
		else if(_SfxPrefab && TSingleton<SfxManager>.IsSingletonCreated)
		{
			TSingleton<SfxManager>.singleton.Play(_SfxPrefab, transform.position);
		}
	}

	public void Stop()
	{
		CoAudio.Stop();
	}

	public void SetVolume(float volume)
	{
		CoAudio.volume = volume * m_fVolume;
	}

	private void EvSfxMaxVolumeChanged(float fMaxVolume)
	{
		CoAudio.volume = m_fVolume = m_fInitVolume * fMaxVolume;
	}

	[ContextMenu("Fix Play On Awake")]
	void FixPlayOnAwake()
	{
		// Moves the AudioSource's own autoplay into _PlayOnAwake, so playback starts from Start
		// with the scaled volume.
		_PlayOnAwake |= GetComponent<AudioSource>().playOnAwake;
		GetComponent<AudioSource>().playOnAwake = false;
	}
}
