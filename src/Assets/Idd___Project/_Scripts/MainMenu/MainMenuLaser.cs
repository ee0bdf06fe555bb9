/*
 * Drives the main-menu laser and engine sounds from menu dialog events, with a three-state mode:
 * foreground, background and game started. Start subscribes handlers to static events of
 * DialogConsoleMainMenu, and OnDestroy removes the same ones, so the two lists must stay in step.
 * Each change of mode fades both SfxFade components. The first argument to Fade is 0, 1 or one of
 * the engine volume fields, and _FadeTime is passed through.
 */
using UnityEngine;

public class MainMenuLaser : MonoBehaviour
{
    public ZALNORIA_FxSequencer _LaserSequencer;                            // Laser sequencer to enable when it is shooting time
    public float _ShotProbability;             // Probability to shoot
    public SfxFade _LaserSoundFade;              // Laser sound fade
    public SfxFade _EngineSoundFade;             // Engine sound fade
    public float _BackgroundEngineVolume;           // Engine sound volume in background
    public float _ForegroundEngineVolume;           // Engine sound volume in foreground
    public float _FadeTime;                         // Fade time

    /// <summary>
    /// Defaults to 0, so the component starts in foreground. Mode 2 is final, because the
    /// background handler accepts only 0 and the foreground handler accepts only 1.
    /// </summary>
    private int m_nMode;    // 0:foreground    1:background    2:game started

    void Start()
    {
        DialogConsoleMainMenu.EventButtonStartGamePressed += EvStartGame;
        DialogConsoleMainMenu.EventDialogShowed += EvGoToForeground;
        DialogConsoleMainMenu.EventEndFadingToBestiary += EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToLeaderboards += EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToOptions += EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToPrestigeAchievements += EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToSelectShip += EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToSelectTechnician += EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToTrophies += EvGoToBackground;
    }

    /// <summary>
    /// Static events keep a reference to this instance, so every handler is removed here to stop
    /// callbacks reaching a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        DialogConsoleMainMenu.EventButtonStartGamePressed -= EvStartGame;
        DialogConsoleMainMenu.EventDialogShowed -= EvGoToForeground;
        DialogConsoleMainMenu.EventEndFadingToBestiary -= EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToLeaderboards -= EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToOptions -= EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToPrestigeAchievements -= EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToSelectShip -= EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToSelectTechnician -= EvGoToBackground;
        DialogConsoleMainMenu.EventEndFadingToTrophies -= EvGoToBackground;
    }

    private void FireLaserPerhaps()
    {
        // Fires only in foreground. Random.value lies between 0 and 1, so a _ShotProbability of
        // 0.3 passes on roughly 30% of calls and 0 never passes.
        if (m_nMode == 0 && Random.value < _ShotProbability)
        {
            _LaserSequencer.ResetSequence();
        }
    }

    private void EvStartGame()
    {
        // Setting 2 before the fades keeps later background or foreground events from bringing the
        // sounds back.
        m_nMode = 2;
        _LaserSoundFade.Fade(0, 1, _FadeTime);
        _EngineSoundFade.Fade(0, 1, _FadeTime);
    }

    private void EvGoToBackground()
    {
        // Several menu pages raise their own end-of-fade event, and this guard keeps a second one
        // from fading again once already in background.
        if (m_nMode == 0)
        {
            m_nMode = 1;
            _LaserSoundFade.Fade(0, 1, _FadeTime);
            _EngineSoundFade.Fade(_BackgroundEngineVolume, 1, _FadeTime);
        }
    }

    private void EvGoToForeground()
    {
        // Only a return from background (mode 1) brings the sounds back. After the game has
        // started this does nothing.
        if (m_nMode == 1)
        {
            m_nMode = 0;
            _LaserSoundFade.Fade(1, 1, _FadeTime);
            _EngineSoundFade.Fade(_ForegroundEngineVolume, 1, _FadeTime);
        }
    }
}
