using System.Collections;
using UnityEngine;

// One AudioSource of a music manager: plays a looping song and fades it in or out (in real time, so a fade runs in
// the pause menu too), at most at the music volume of the settings.
public class MusicSlot
{
	private AudioSource m_COAudioSource;
	private MonoBehaviour m_COOwner;		// runs the fades
	private Coroutine m_COFade;
	private float m_fMaxVolume;
	private float m_fFade;					// 0 silent .. 1 at m_fMaxVolume

	public float Volume
	{
		get { return m_COAudioSource.volume; }
	}

	public void SetMaxVolume(float fMaxVolume)
	{
		m_fMaxVolume = fMaxVolume;
		ApplyVolume();
	}

	public void Init(AudioSource coAudioSource, MonoBehaviour coOwner)
	{
		m_COAudioSource = coAudioSource;
		m_COOwner = coOwner;
		m_COAudioSource.playOnAwake = false;
		m_COAudioSource.loop = true;
		m_fFade = 0.0f;
		SetMaxVolume(GameSettings.MusicVolume);
	}

	public void FadeIn(AudioClip clip, float fFadeTime)
	{
		StopFade();
		m_COAudioSource.Stop();
		m_COAudioSource.clip = clip;
		m_fFade = 0.0f;
		ApplyVolume();
		m_COAudioSource.Play();
		m_COFade = m_COOwner.StartCoroutine(Fade(1.0f, fFadeTime));
	}

	public void FadeOut(float fFadeTime)
	{
		StopFade();
		if (m_COAudioSource.isPlaying)
		{
			m_COFade = m_COOwner.StartCoroutine(Fade(0.0f, fFadeTime));
		}
	}

	public void Stop()
	{
		StopFade();
		m_COAudioSource.Stop();
		m_fFade = 0.0f;
		ApplyVolume();
	}

	private void ApplyVolume()
	{
		m_COAudioSource.volume = m_fFade * m_fMaxVolume;
	}

	private void StopFade()
	{
		if (m_COFade != null)
		{
			m_COOwner.StopCoroutine(m_COFade);
			m_COFade = null;
		}
	}

	// Takes the fade to fTarget in fFadeTime seconds; a song faded out stops
	private IEnumerator Fade(float fTarget, float fFadeTime)
	{
		float fStart = m_fFade;
		float fTime = 0.0f;
		while (fTime < fFadeTime)
		{
			yield return null;
			fTime += Time.unscaledDeltaTime;
			m_fFade = Mathf.Lerp(fStart, fTarget, fTime / fFadeTime);
			ApplyVolume();
		}

		m_fFade = fTarget;
		ApplyVolume();
		if (fTarget <= 0.0f)
		{
			m_COAudioSource.Stop();
		}
		m_COFade = null;
	}
}
