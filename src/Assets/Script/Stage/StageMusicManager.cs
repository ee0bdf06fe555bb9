/*
 * Drives stage music from game events: the selected song fades in at start, Songs[1] replaces it
 * while a music-changing boss is on stage, and Songs[0] returns once all such bosses are dead.
 * Static event handlers are attached in AwakeMusicManager and detached in OnDestroyMusicManager,
 * and the two lists must stay in step, because a static event keeps its subscriber referenced.
 * m_nNumBossesOnStage is the shared counter, and only its 0→1 and 1→0 transitions change music.
 * Pixelize mode swaps the song array for retro clips loaded on demand.
 */
using UnityEngine;
using System.Collections;

public class StageMusicManager : MusicManager<StageMusicManager>
{
    public string[] _SongsRetro;

    private AudioClip[] m_tSongsRetro;
    private AudioClip[] m_tSongsOrig;


    protected override void AwakeMusicManager()
    {
        // Kept so EvPixelizeEnabled can switch back after retro clips were used.
        m_tSongsOrig = _Songs;

        // One music slot per child AudioSource, in GetComponentsInChildren order.
        AudioSource[] slots = GetComponentsInChildren<AudioSource>();
        m_tMusicSlots = new MusicSlot[slots.Length];

        for (int i = 0; i < m_tMusicSlots.Length; ++i) {
            m_tMusicSlots[i] = new MusicSlot();
            m_tMusicSlots[i].Init(slots[i], this);
        }

        Stage.EventStartGame += EvStartGame;
        Intro.EventIntroStarted += EvStartGame;
        Boss.EventBossEnteredStage += EvBossEnteredStage;
        Boss.EventBossKilled += EvBossKilled;

        DialogConsolePauseMenu.EventBtnMainMenuPressed += EvQuitStage;
        DialogConsoleSelectStage.EventStartInitializing += EvDialogSelectStageMobileStartInitializing;
        DialogStartMenu.EventStartIntro += EvQuitStage;
        GameSettings.EventMusicMaxVolumeChanged += EvMusicMaxVolumeChanged;
        Stage.EventGameOver += EvGameOver;
        Stage.EventStageCompleted += EvGameCompleted;

        PixelFX.EventPixelizeEnabled +=EvPixelizeEnabled;
    }

    protected override void OnDestroyMusicManager()
    {
        Stage.EventStartGame -= EvStartGame;
        Intro.EventIntroStarted -= EvStartGame;
        Boss.EventBossEnteredStage -= EvBossEnteredStage;
        Boss.EventBossKilled -= EvBossKilled;

        DialogConsolePauseMenu.EventBtnMainMenuPressed -= EvQuitStage;
        DialogConsoleSelectStage.EventStartInitializing -= EvDialogSelectStageMobileStartInitializing;
        DialogStartMenu.EventStartIntro -= EvQuitStage;
        GameSettings.EventMusicMaxVolumeChanged -= EvMusicMaxVolumeChanged;
        Stage.EventGameOver -= EvGameOver;
        Stage.EventStageCompleted -= EvGameCompleted;
        PixelFX.EventPixelizeEnabled -= EvPixelizeEnabled;
    }   

    protected void EvStartGame()
    {
        FadeIn(Songs[m_nSelectedSongIndex]);
    }

    protected void EvBossEnteredStage(Boss coBoss)
    {
        // Bosses without changesMusic are not counted; if two counted bosses enter, the count
        // reaches 2 but only the first starts the theme.
        if (coBoss.changesMusic)
        {
            m_nNumBossesOnStage++;

            if (m_nNumBossesOnStage == 1)
            {
                FadeOut();
                StartCoroutine( DelayPlayBossMusic(_DelayToPlayBossSong));
            }
        }
    }


    protected void EvBossKilled(Boss coBoss)
    {
        if (coBoss.changesMusic)
        {
            m_nNumBossesOnStage--;

            // With two counted bosses, killing one leaves 1 and keeps the boss theme; killing the
            // second returns to Songs[0].
            if (m_nNumBossesOnStage == 0)
            {
                FadeOutFadeIn(Songs[0]);
            }
        }
    }   

    /// <summary>
    /// Checks the counter again after waiting, since the boss may have died during the delay. The
    /// slot index then advances cyclically before Songs[1] fades in, e.g. with three slots index 2
    /// becomes 0.
    /// </summary>
    protected IEnumerator DelayPlayBossMusic(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        //meanwhile boss killed
        if (m_nNumBossesOnStage > 0)
        {
            ++m_nCurrentMusicSlot;
            if (m_nCurrentMusicSlot >= m_tMusicSlots.Length)
            {
                m_nCurrentMusicSlot = 0;
            }
            FadeIn(Songs[1]);
        }
    }    

    private void EvDialogSelectStageMobileStartInitializing(DialogConsoleSelectStage coDialog)
    {
        FadeOut(0.5f);
    }

    protected void EvQuitStage()
    {
        FadeOut(0.5f);     
    }

    protected void EvBtnMainMenuPressed(bool bStageCompleted)
    {
        FadeOut(0.5f);
    }

    protected void MusicFadeOut(float fFadeOutTime)
    {
        m_tMusicSlots[m_nCurrentMusicSlot].FadeOut(fFadeOutTime);
    }

    protected void EvGameOver()
    {
        Stop();

        // Reset so the next run counts from zero; stage completion does not reset it.
        m_nNumBossesOnStage = 0;
    }

    protected void EvGameCompleted()
    {
        Stop();
    }
 
    /// <summary>
    /// Retro clips are loaded from Resources by name on the first enable and cached, and
    /// Resources.Load yields null for a missing path; only the song array is swapped, and playing
    /// music is not touched here.
    /// </summary>
    private void EvPixelizeEnabled(bool bEnabled)
    {
        if(bEnabled)
        {
            if(m_tSongsRetro == null)
            {
                m_tSongsRetro = new AudioClip[_SongsRetro.Length];
                for(int i=0; i<m_tSongsRetro.Length; ++i)
                {
                    m_tSongsRetro[i] = Resources.Load<AudioClip>(_SongsRetro[i]);
                }
            }
            m_tSongs = m_tSongsRetro;
        }
        else
        {
            m_tSongs = m_tSongsOrig;
        }   
    }

    //------------GENERAL ACCESSORS
    public override void TurnOnBossTheme(float delay)
    {
        // Counts a boss without the changesMusic check and uses the caller's delay instead of
        // _DelayToPlayBossSong.
        m_nNumBossesOnStage++;

        if (m_nNumBossesOnStage == 1)
        {
            FadeOut();
            StartCoroutine(DelayPlayBossMusic(delay));
            
        }
    }
    //------------GENERAL ACCESSORS

    //------------FIRST GAME ACCESSORS
    public void BossKilled()
    {
        // Same counting as EvBossKilled, without the changesMusic check.
        m_nNumBossesOnStage--;

        if (m_nNumBossesOnStage == 0)
        {
            FadeOutFadeIn( Songs[0] );
        }
    }
    //------------FIRST GAME ACCESSORS
}
