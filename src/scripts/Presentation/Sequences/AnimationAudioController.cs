/*
 * Plays numbered clips from _SFXList on a shared AudioSource at the game's SFX volume. Indices at
 * or past the list length are ignored.
 */
using UnityEngine;

public class AnimationAudioController : MonoBehaviour
{
	public AudioClip[] _SFXList;
    public AudioSource _AudioSource = null;
	float pitch = 1f;

	void Awake()
	{
	}

	void Start()
	{
		pitch = 1f;
	}

	public void PlaySound( int sfxNum )
	{
        if (_SFXList != null && sfxNum < _SFXList.Length)
		{
			// The current pitch is saved and restored around the call, so this clip plays at pitch
			// 1 without changing what other callers have set.
			float oldPitch = _AudioSource.pitch;
			_AudioSource.pitch = 1f;
			_AudioSource.PlayOneShot(_SFXList[sfxNum], GameSettings.SfxVolume);
			_AudioSource.pitch = oldPitch;
		}
	}


	public void PlaySoundWithPitch( int sfxNum )
	{
        if (_SFXList != null && sfxNum < _SFXList.Length)
		{
			// The pitch stays at 1.2 after this call, so later sounds on the same source keep it.
			_AudioSource.pitch = 1.2f;
			_AudioSource.PlayOneShot(_SFXList[sfxNum], GameSettings.SfxVolume);
		}
	}
}
