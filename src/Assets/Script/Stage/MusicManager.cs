using System.Collections;
using UnityEngine;

// Base of the music players (StageMusicManager, MainMenuMusicManager): the songs play on music slots, the
// AudioSources that the subclass gathers in AwakeMusicManager; one slot is the current one, and a change of song
// fades the current slot out and the next one in. Volume follows the music volume of the settings.
[RequireComponent(typeof(AudioSource))]
public abstract class MusicManager<T> : TSingleton<T> where T : MusicManager<T>
{
	private const float FADE_TIME = 1.0f;

	public AudioClip[] _Songs;
	public float _DelayToPlayBossSong = 2.0f;

	protected MusicSlot[] m_tMusicSlots;
	protected int m_nCurrentMusicSlot;
	protected AudioClip[] m_tSongs;			// songs a subclass plays in place of _Songs
	protected int m_nSelectedSongIndex;		// the song the stage starts with
	protected int m_nNumBossesOnStage;

	protected AudioClip[] Songs
	{
		get { return m_tSongs != null ? m_tSongs : _Songs; }
	}

	// The volume the current slot plays at now
	public float Volume
	{
		get { return m_tMusicSlots[m_nCurrentMusicSlot].Volume; }
	}

	protected abstract void AwakeMusicManager();
	protected abstract void OnDestroyMusicManager();

	protected override void Awake()
	{
		base.Awake();
		if (singleton == this)
		{
			AwakeMusicManager();
		}
	}

	protected override void OnDestroy()
	{
		if (singleton == this)
		{
			OnDestroyMusicManager();
		}
		base.OnDestroy();
	}

	public void FadeIn(AudioClip clip)
	{
		m_tMusicSlots[m_nCurrentMusicSlot].FadeIn(clip, FADE_TIME);
	}

	public void FadeOut(float fFadeTime = FADE_TIME)
	{
		m_tMusicSlots[m_nCurrentMusicSlot].FadeOut(fFadeTime);
	}

	// The current song fades out while clip fades in on the next slot
	public void FadeOutFadeIn(AudioClip clip)
	{
		FadeOut();
		m_nCurrentMusicSlot = (m_nCurrentMusicSlot + 1) % m_tMusicSlots.Length;
		FadeIn(clip);
	}

	public void Stop()
	{
		for (int i = 0; i < m_tMusicSlots.Length; ++i)
		{
			m_tMusicSlots[i].Stop();
		}
	}

	// The boss song (the second one) after fDelay seconds, the current one fading out meanwhile
	public virtual void TurnOnBossTheme(float fDelay)
	{
		FadeOut();
		StartCoroutine(DelayFadeInOnNextSlot(Songs[1], fDelay));
	}

	private IEnumerator DelayFadeInOnNextSlot(AudioClip clip, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		m_nCurrentMusicSlot = (m_nCurrentMusicSlot + 1) % m_tMusicSlots.Length;
		FadeIn(clip);
	}

	protected void EvMusicMaxVolumeChanged(float fMaxVolume)
	{
		for (int i = 0; i < m_tMusicSlots.Length; ++i)
		{
			m_tMusicSlots[i].SetMaxVolume(fMaxVolume);
		}
	}
}
