using UnityEngine;

// The main menu's music: the dialog fades in the first song; the music slots are the AudioSources under it.
public class MainMenuMusicManager : MusicManager<MainMenuMusicManager>
{
	protected override void AwakeMusicManager()
	{
		AudioSource[] slots = GetComponentsInChildren<AudioSource>();
		m_tMusicSlots = new MusicSlot[slots.Length];

		for (int i = 0; i < m_tMusicSlots.Length; ++i)
		{
			m_tMusicSlots[i] = new MusicSlot();
			m_tMusicSlots[i].Init(slots[i], this);
		}

		GameSettings.EventMusicMaxVolumeChanged += EvMusicMaxVolumeChanged;
	}

	protected override void OnDestroyMusicManager()
	{
		GameSettings.EventMusicMaxVolumeChanged -= EvMusicMaxVolumeChanged;
	}
}
