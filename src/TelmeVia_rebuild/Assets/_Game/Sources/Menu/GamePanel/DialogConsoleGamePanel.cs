/*
 * In-game HUD dialog that handles pausing, slow motion, the co-op join prompt and the
 * lost-controller notice. Back/Pause listening is armed when a player finishes flying into the
 * stage and after resumes. It is disarmed on pause, slow motion, game over, stage completion,
 * delayed completion and the outro. Pausing raises EventBtnPausePressed and sets Time.timeScale to
 * 0; resuming from the pause menu restores 1 and re-arms input two frames later. Two flags gate
 * automatic pausing, on main-controller loss and on application suspension, so neither fires
 * outside active play or while already paused.
 */
using System;
using System.Collections;
using UnityEngine;
using Rewired;

public class DialogConsoleGamePanel : TDialog
{
	public DialogInOut _PressAToJoin;

	[Header("Buttons")]
	public DialogFadeInOut _BtnPause;
	public DialogFadeInOut _LostContrtollerRoot;
	/// <summary>
	/// When true, the application going to the background opens the pause menu. It is set once play
	/// starts and cleared on pause, game end and slow motion.
	/// </summary>
	private bool m_bShowPauseMenuOnApplicationResume = false;
	/// <summary>
	/// Gates the automatic pause on main-controller disconnect; true only between arming input and
	/// the next pause or stage end.
	/// </summary>
	private bool m_bPauseMenuAvailable = false;
	/// <summary>
	/// Computed at stage start from upgrades and collected powerups; cleared when the siri player's
	/// ship is destroyed.
	/// </summary>
	private bool m_bSlowmotionAvailable = false;
	/// <summary>
	/// A second gate for slow motion: false after Start and at stage start, set true only when
	/// co-op is disabled.
	/// </summary>
	private bool m_allowSlowMo = false;
    /// <summary>
    /// Snapshot of GameInput.AllControllersEnabled taken just before pausing, restored by
    /// EnableInput on resume.
    /// </summary>
    private bool resumeConrollersEnabled;
    private float btnDownTimer;
    private bool furyHeld;
    public float _SiriFuryTimer = 0.25f;

	public static event Action EventBtnPausePressed;
	public static event Action EventSloMotionEnabled;
	public static event Action EventGameOver;
	public static event Action EventStageCompleted;
    /// <summary>
    /// Cleared by Stage.EventDisableCoop, after which the join prompt is never shown again for this
    /// instance.
    /// </summary>
    private bool m_bCanStartCoop = true;



    public override void Awake()
	{
		base.Awake();

		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameCompleted;
		Stage.EventDelayedGameCompletedStarted += EvDelayedGameCompletedStarted;
		Player.EventEndAnimFlyIntoStage += EvEndAnimFlyIntoStage;
		DialogConsoleEquipShip.EventStartStagePressed += EvBtnStartStagePressed;
		DialogConsoleEquipShip.EventShowButtons += DialogConsoleEquipShip_EventShowButtons;
		// Speed-up shares the show-buttons handler, so the join prompt appears either way.
		DialogConsoleEquipShip.EventSpeedUpStartGame += DialogConsoleEquipShip_EventShowButtons;
		DialogConsolePauseMenu.EventBtnResumePressed += EvDialogPauseBtnResumePressed;
		OutroSequence.EventOutroStarted += EvOutroStarted;
		DialogGameOver.EventEndShowing += EvDialogGameOverEndShowing;
		DialogSlomoPowerups.EventBtnResumePressed += EvBtnResumeFromSlomotionPressed;
		GameInput.EventControllersChanged += GameInput_EventControllersChanged;
		GameInput.EventMainControllerDisconnected += GameInput_EventMainControllerDisconnected;
		GameInput.EventControllersRestored += GameInput_EventControllersRestored;
		Stage.EventDisableCoop += Stage_EventDisableCoop;
        Player.EventPlayerDestroyed += Player_EventPlayerDestroyed;
    }

    private void GameInput_EventControllersRestored()
    {
		_LostContrtollerRoot.Visible = false;
    }

    private void GameInput_EventMainControllerDisconnected()
    {
		// The snapshot is taken before pausing so that resuming restores the same controller
		// enable state.
		resumeConrollersEnabled = GameInput.AllControllersEnabled;
		_LostContrtollerRoot.Visible = true;

		// Pauses only during active play; at other times the notice is just shown.
		if ( m_bPauseMenuAvailable ) {
			EvBtnPausePressed();
		}
    }

    private void Player_EventPlayerDestroyed(Player plr)
    {
        if(plr.RewiredPlayerID == GameInput.siriRewiredPlayerId)
        {
			// if siri died, disable slomo
			m_bSlowmotionAvailable = false;
		}
    }

    private void Stage_EventDisableCoop()
    {
		m_bCanStartCoop = false;
		// Disabling co-op is what allows slow motion, combined with m_bSlowmotionAvailable in
		// EnableSlowMotion.
		m_allowSlowMo = true;
		_PressAToJoin.Visible = false;
	}

    public override void OnDestroy()
	{
		base.OnDestroy();

		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameCompleted;
		Stage.EventDelayedGameCompletedStarted -= EvDelayedGameCompletedStarted;
		Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
		DialogConsoleEquipShip.EventStartStagePressed -= EvBtnStartStagePressed;
		DialogConsoleEquipShip.EventShowButtons -= DialogConsoleEquipShip_EventShowButtons;
		DialogConsoleEquipShip.EventSpeedUpStartGame -= DialogConsoleEquipShip_EventShowButtons;
		DialogConsolePauseMenu.EventBtnResumePressed -= EvDialogPauseBtnResumePressed;
		DialogSlomoPowerups.EventBtnResumePressed -= EvBtnResumeFromSlomotionPressed;
		OutroSequence.EventOutroStarted -= EvOutroStarted;
		DialogGameOver.EventEndShowing -= EvDialogGameOverEndShowing;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		GameInput.EventControllersChanged -= GameInput_EventControllersChanged;
		GameInput.EventMainControllerDisconnected -= GameInput_EventMainControllerDisconnected;
		GameInput.EventControllersRestored -= GameInput_EventControllersRestored;
		Stage.EventDisableCoop -= Stage_EventDisableCoop;
        Player.EventPlayerDestroyed -= Player_EventPlayerDestroyed;

		m_bCanStartCoop = true;
    }
    private void DialogConsoleEquipShip_EventShowButtons()
    {
		// The join prompt shows only outside tournaments and while co-op can still start; in a
		// tournament it stays hidden regardless of m_bCanStartCoop.
		_PressAToJoin.Visible = GameSettings.SelectedStageType != GameSettings.EStageType.TOURNAMENT && m_bCanStartCoop;
	}

	private void GameInput_EventControllersChanged()
	{
	}

	protected override void Start()
	{
		base.Start();
		_BtnPause.SetVisible( false );
		_PressAToJoin.SetVisible( false );
		_LostContrtollerRoot.SetVisible( false );

		m_allowSlowMo = false;
	}

	private void OnApplicationPause( bool bPause )
	{
		// Acts only when going into the background (bPause true) and only during active play.
		if( bPause && m_bShowPauseMenuOnApplicationResume ) {

			resumeConrollersEnabled = GameInput.AllControllersEnabled;
			EvBtnPausePressed();
		}
	}

	private void EnableSlowMotion()
	{
		if( m_bSlowmotionAvailable && m_allowSlowMo )
		{
			// Pause input is disarmed while slow motion runs; EvBtnResumeFromSlomotionPressed
			// re-arms it.
			GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
			GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;

			if( GetComponent<AudioSource>() != null )
			{
				// Math.Abs makes the pitch non-negative, so the clip plays forward; setting time
				// to 0 after Play restarts it from the start.
				GetComponent<AudioSource>().pitch = Math.Abs( GetComponent<AudioSource>().pitch );
				GetComponent<AudioSource>().Play();
				GetComponent<AudioSource>().time = 0;
			}

			m_bShowPauseMenuOnApplicationResume = false;

			if( EventSloMotionEnabled != null )
				EventSloMotionEnabled();
		}
	}

	public override void EvKeyESCPressed()
	{
		// ignore, let EvBtnPausePressed do the work
	}

	private void EvBtnPausePressed()
	{
		// Disarming first means pause presses while the pause menu is open are not handled here
		// again.
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		GameInput.SetJoystickMapCategory( 0, -1 );

		// Both flags are cleared so a controller loss or app suspension while paused does not
		// re-pause.
		m_bShowPauseMenuOnApplicationResume = m_bPauseMenuAvailable = false;

		if( EventBtnPausePressed != null )
			EventBtnPausePressed();

		// Listeners of EventBtnPausePressed run before the time scale drops to 0.
		Time.timeScale = 0;
	}

	private void EvEndAnimFlyIntoStage( Player pPlayer )
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		// Remove-then-add keeps a single subscription even if several players finish flying in.
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		GameInput.EventVirtualButtonReleased += GameInput_EventVirtualButtonReleased;
		m_bShowPauseMenuOnApplicationResume = m_bPauseMenuAvailable = true;
	}

    private void GameInput_EventVirtualButtonReleased( GameInput.EVirtualButton eButton, int nPlayerID )
	{
	}

	private void GameInput_EventVirtualButtonPressed( GameInput.EVirtualButton eButton, int nPlayerID )
	{
		if( eButton == GameInput.EVirtualButton.Back || eButton ==  GameInput.EVirtualButton.Pause )
		{
			// Snapshot before pausing, restored on resume by EnableInput.
			resumeConrollersEnabled = GameInput.AllControllersEnabled;
			EvBtnPausePressed();
		}
	}

	private void EvGameCompleted()
	{
		m_bShowPauseMenuOnApplicationResume = m_bPauseMenuAvailable = false;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		DialogConsolePauseMenu.EventBtnResumePressed -= EvDialogPauseBtnResumePressed;
		DialogSlomoPowerups.EventBtnResumePressed -= EvBtnResumeFromSlomotionPressed;

		// "DMGPComplete" is set to 1 on stage completion and to -1 at stage start.
		PlayerPrefsWrapper.SetInt( "DMGPComplete", 1 );
		TSingleton<FadeScreen>.singleton.SetFadeTime( TSingleton<FadeScreen>.singleton.DefaultFadeTime );

		if( EventStageCompleted != null )
			EventStageCompleted();
	}

	private void EvGameOver()
	{
		m_bShowPauseMenuOnApplicationResume = m_bPauseMenuAvailable = false;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		DialogConsolePauseMenu.EventBtnResumePressed -= EvDialogPauseBtnResumePressed;
		DialogSlomoPowerups.EventBtnResumePressed -= EvBtnResumeFromSlomotionPressed;
		TSingleton<FadeScreen>.singleton.SetFadeTime( TSingleton<FadeScreen>.singleton.DefaultFadeTime );

		if( EventGameOver != null )
			EventGameOver();
	}

	/// <summary>
	/// Re-arms input two frames after the resume, rather than in the same frame as the resume
	/// press.
	/// </summary>
	IEnumerator DelayedEnableInput()
    {
        yield return null;
		yield return null;
		EnableInput();
    }

	private void EnableInput()
    {
		m_bShowPauseMenuOnApplicationResume = m_bPauseMenuAvailable = true;
		GameInput.AllControllersEnabled = resumeConrollersEnabled;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		GameInput.EventVirtualButtonReleased += GameInput_EventVirtualButtonReleased;
	}

	private void EvDialogPauseBtnResumePressed()
	{
		// A coroutine cannot start on an inactive object. In that case input is not re-armed, but
		// the time scale is still restored.
		if( gameObject.activeInHierarchy )
        {
			StartCoroutine(DelayedEnableInput());
		}

		Time.timeScale = 1;
	}

	private void EvDelayedGameCompletedStarted()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
	}

	private void EvBtnStartStagePressed()
	{
		// Any upgrade level of 0 or more, or any collected count above 0, enables slow motion;
		// with all levels at -1 and all counts at 0 it stays off.
		m_bSlowmotionAvailable =
				SaveGame.UpgradeLevelLaser >= 0 ||
				SaveGame.UpgradeLevelEnergyShield >= 0 ||
				SaveGame.UpgradeLevelMegaBomb >= 0 ||
				SaveGame.CollectedNumLaser > 0 ||
				SaveGame.CollectedNumEnergyShield > 0 ||
				SaveGame.CollectedNumMegaBomb > 0;

		m_allowSlowMo = false;

		PlayerPrefsWrapper.SetInt( "DMGPComplete", -1 );
	}

	private void EvOutroStarted()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;

		_BtnPause.SetVisible( false );
	}

	private void EvDialogGameOverEndShowing()
	{
		// Hides the HUD once the game-over dialog has finished showing.
		HideDialog();
	}

	private void EvBtnResumeFromSlomotionPressed()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		GameInput.EventVirtualButtonReleased += GameInput_EventVirtualButtonReleased;
		// Restores only the suspension flag; m_bPauseMenuAvailable stays as it was.
		m_bShowPauseMenuOnApplicationResume = true;
	}

    void Update()
    {
    }
	
    
}
