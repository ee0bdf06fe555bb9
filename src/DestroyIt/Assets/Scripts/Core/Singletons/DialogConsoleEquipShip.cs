/*
 * Runs the equip-ship screen before a stage: it builds the button row from what the player has
 * unlocked, previews powerups, runs an optional random-powerup lottery, and handles starting the
 * stage or going back. Start records the star count, wires buttons into the mover, and shows the
 * dialog with game input switched off. When the loading screen finishes hiding, it either starts
 * the lottery after a delay or waits and then raises EventShowButtons; a Select press during that
 * wait skips it. The laser and shield demo coroutines are kept in fields, so the start-press and
 * buy-button handlers can stop them and put the demo objects back. Static events let other
 * components follow each step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DialogConsoleEquipShip : TDialog
{
    /// <summary>
    /// False during the Christmas tournament, so the ship-skin button is deactivated there even
    /// when skins are collected.
    /// </summary>
    private bool HasCollectedAnySkin
    {
        get { return SkinsManager.singleton.HasCollectedAnySkin && !((GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT) && (GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS)); }
    }

    private bool AnyTechnicianUnlocked
    {
        get { return TechniciansManager.singleton.AnyTechnicianUnlocked && !((GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT) && (GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS)); }
    }

    [Space(10)]
    [Header("Buttons")]
    [Space(10)]
    public TButtonsMover _ButtonsMover;
    [ArrayPrettyIndexer(1, "Button")]
    public ButtonConsoleSelectOption _ButtonStart;
    public ButtonConsoleSelectOption _ButtonBuyLaser;
    public ButtonConsoleSelectOption _ButtonBuyMegabomb;
    public ButtonConsoleSelectOption _ButtonBuyEnergyShield;
    public ButtonConsoleSelectOption _ButtonSelectTechnician;
    public ButtonConsoleSelectOption _ButtonSelectShip;

    [Space(10)]
    public float _FadeTimeToStage = 0.2f;

    [Header("Audio")]
    [Space(10)]
    public GameObject _SfxStartStage;
    public GameObject _SfxMenuSelect;
    public GameObject _SfxStarsBack;

    [Space(10)]
    [Header("Powerups Demo")]
    [Space(10)]
    public DialogScaleInOut _EnergyShieldDemo;
    public BulletLaserDemo _LaserDemo;
    public GameObject _MegabombDemo;

    [Header("Delays")]
    public float _DelayShowBtnStartFromCopilots = 0.5f;
    public float _DelayShowDescriptionFromCopilots = 0.25f;
    /// <summary>
    /// Wait in RandomPowerupAtStart before EventStartPowerupLottery is raised.
    /// </summary>
    public float _DelayToStartPowerupLottery = 0.25f;
    /// <summary>
    /// How long the laser or shield demo stays on after a lottery win.
    /// </summary>
    public float _DelayToHideDemoExtraPowerup = 1.0f;
    /// <summary>
    /// Wait in DelayShowButtons before EventShowButtons is raised.
    /// </summary>
    public float _DelayToShowButtons = 1.0f;



    /// <summary>
    /// Non-null only while DelayShowButtons is pending. The Select-skip handler uses it to stop
    /// that coroutine.
    /// </summary>
    private IEnumerator m_EnumeratorWaitToShowButtons;
    /// <summary>
    /// Non-null while a timed demo coroutine runs. The coroutine clears it when it finishes, and
    /// handlers clear it when they stop the coroutine; EvBtnStartPressed relies on this to pick its
    /// cleanup path.
    /// </summary>
    private IEnumerator m_EnumeratorDemoPowerupLaser;
    private IEnumerator m_EnumeratorDemoPowerupEnergyShield;
    /// <summary>
    /// Star count when the screen opened, restored if the player backs out with ESC.
    /// </summary>
    private int m_nInitNumStars;



    public static event Action EventStartStagePressed;
    public static event Action EventBackToSelectStage;
    public static event Action EventQuitGame;
    public static event Action<DialogConsoleEquipShip> EventDialogShowed;
    public static event Action EventExtraMegabombFromCard;
    public static event Action EventExtraEnergyShieldFromCard;
    public static event Action EventExtraLaserFromCard;
    public static event Action EventStartPowerupLottery;
    public static event Action EventCreatedCoopPlayer;
    public static event Action EventShowButtons;
    public static event Action EventSpeedUpStartGame;

    /// <summary>
    /// The LevelLoadingScreen.EventEndHiding handler removes itself after its first call, so only
    /// the first end of hiding starts the lottery or button flow.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

		ButtonConsoleBuyPowerupLaser.EventButtonLaserSelected += EvButtonBuyLaserSelected;
		ButtonConsoleBuyPowerupLaser.EventButtonLaserUnselected += EvButtonBuyLaserUnselected;
		ButtonConsoleBuyPowerupEnergyShield.EventButtonEnergyShieldSelected += EvButtonBuyEnergyShieldSelected;
		ButtonConsoleBuyPowerupEnergyShield.EventButtonEnergyShieldUnselected += EvButtonBuyEnergyShieldUnselected;
		ButtonConsoleBuyPowerupMegabomb.EventButtonMegabombSelected += EvButtonBuyMegabombSelected;
		ButtonConsoleEquipShipStartGame.EventButtonPressed += EvBtnStartPressed;
        DlgEquipShipPowerupLottery.EventLotteryCompleted += EvPowerupLotteryCompleted;
        LevelLoadingScreen.EventEndHiding += EvFadeScreenEndHiding;
    }

    /// <summary>
    /// Also drops the inactive-input handler, which DelayShowButtons leaves attached if the object
    /// is destroyed mid-wait.
    /// </summary>
    public override void OnDestroy()
    {
		ButtonConsoleBuyPowerupLaser.EventButtonLaserSelected -= EvButtonBuyLaserSelected;
		ButtonConsoleBuyPowerupLaser.EventButtonLaserUnselected -= EvButtonBuyLaserUnselected;
		ButtonConsoleBuyPowerupEnergyShield.EventButtonEnergyShieldSelected -= EvButtonBuyEnergyShieldSelected;
		ButtonConsoleBuyPowerupEnergyShield.EventButtonEnergyShieldUnselected -= EvButtonBuyEnergyShieldUnselected;
		ButtonConsoleBuyPowerupMegabomb.EventButtonMegabombSelected -= EvButtonBuyMegabombSelected;
		ButtonConsoleEquipShipStartGame.EventButtonPressed -= EvBtnStartPressed;
        DlgEquipShipPowerupLottery.EventLotteryCompleted -= EvPowerupLotteryCompleted;
        LevelLoadingScreen.EventEndHiding -= EvFadeScreenEndHiding;
        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;

        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        // Taken before InitButtons and any lottery, so ESC can undo star changes made on this
        // screen.
        m_nInitNumStars = SaveGame.CurrentNumCollectedStars;
        InitButtons();

        // Parenting the demos to the player ship makes them appear on it. Passing false keeps
        // their local offsets relative to the new parent.
        _EnergyShieldDemo.transform.SetParent(Player.singleton.transform, false);
        _LaserDemo.transform.SetParent(Player.singleton.transform, false);

        ShowDialog();
        TSingleton<FadeScreen>.singleton.SetVisible(false);

		// Input stays off until the lottery completes or DelayShowButtons turns it back on.
		GameInput.IsActive = false;
    }

    /// <summary>
    /// AddButton order sets the mover's button order: technician, ship, start, shield, laser,
    /// megabomb, for whichever are included. Buttons left out are deactivated instead.
    /// </summary>
    private void InitButtons()
    {
        _ButtonsMover.Init();

        if (AnyTechnicianUnlocked)
        {
            _ButtonSelectTechnician.Init();
            _ButtonsMover.AddButton(_ButtonSelectTechnician.transform);
        }
        else
        {
            _ButtonSelectTechnician.gameObject.SetActive(false);
        }

        if (HasCollectedAnySkin)
        {
            _ButtonSelectShip.Init();
            _ButtonsMover.AddButton(_ButtonSelectShip.transform);
        }
        else
        {
            _ButtonSelectShip.gameObject.SetActive(false);
        }

        _ButtonStart.Init();
        _ButtonsMover.AddButton(_ButtonStart.transform);

        // Buy buttons appear when the stage allows buying and either a card grants a random
        // powerup at start or any upgrade level is at least 0. All three buy buttons are
        // initialised either way.
        bool bPowerupsAvailable = IsBuyingPowerupsAvailable() && (TSingleton<CardsManager>.singleton.HasRandomPowerupAtStart || SaveGame.UpgradeLevelLaser >= 0 || SaveGame.UpgradeLevelEnergyShield >= 0 || SaveGame.UpgradeLevelMegaBomb >= 0);
        _ButtonBuyLaser.Init();
        _ButtonBuyEnergyShield.Init();
        _ButtonBuyMegabomb.Init();

        if (bPowerupsAvailable)
        {
            _ButtonsMover.AddButton(_ButtonBuyEnergyShield.transform);
            _ButtonsMover.AddButton(_ButtonBuyLaser.transform);
            _ButtonsMover.AddButton(_ButtonBuyMegabomb.transform);
        }
        else
        {
            _ButtonBuyLaser.gameObject.SetActive(false);
            _ButtonBuyEnergyShield.gameObject.SetActive(false);
            _ButtonBuyMegabomb.gameObject.SetActive(false);
        }


        // Focus always begins on the start button, whatever was added before it.
        SetFocusOnComponent(_ButtonsMover);
        _ButtonsMover.SetFocus(_ButtonStart.name);
    }

    #region Component Overrides

    /// <summary>
    /// The event is raised before base.ShowDialog, so listeners (the technician snapshot, the icon
    /// fader hide) run first.
    /// </summary>
    public override void ShowDialog()
    {
        if (EventDialogShowed != null)
        {
            EventDialogShowed(this);
        }

        base.ShowDialog();
    }

    #endregion

    /// <summary>
    /// Input is switched off here and switched back on by EvPowerupLotteryCompleted, not by this
    /// coroutine.
    /// </summary>
    private IEnumerator RandomPowerupAtStart()
    {
        GameInput.IsActive = false;

        yield return new WaitForSeconds(_DelayToStartPowerupLottery);

        if (EventStartPowerupLottery != null)
        {
            EventStartPowerupLottery();
        }
    }

    /// <summary>
    /// Index 0 is laser, 1 is megabomb and 2 is energy shield; any other value only re-enables
    /// input. The player's level is the saved upgrade level clamped to at least 0, so a saved -1
    /// becomes 0. The megabomb demo is a spawned instance and is not tracked.
    /// </summary>
    private void EvPowerupLotteryCompleted(int nPowerupIndex)
    {
        switch (nPowerupIndex)
        {
            case 0:
                SaveGame.CollectedNumLaser++;
                Player.singleton.LaserUpgradeLvl = Mathf.Max(0, SaveGame.UpgradeLevelLaser);
                m_EnumeratorDemoPowerupLaser = ShowDemoLaser(_DelayToHideDemoExtraPowerup);
                StartCoroutine(m_EnumeratorDemoPowerupLaser);
                if (EventExtraLaserFromCard != null)
                {
                    EventExtraLaserFromCard();
                }
            break;

            case 2:
                SaveGame.CollectedNumEnergyShield++;
                Player.singleton.EnergyShiedUpgradeLvl = Mathf.Max(0, SaveGame.UpgradeLevelEnergyShield);
                m_EnumeratorDemoPowerupEnergyShield = ShowDemoEnergyShield(_DelayToHideDemoExtraPowerup);
                StartCoroutine(m_EnumeratorDemoPowerupEnergyShield);
                if (EventExtraEnergyShieldFromCard != null)
                {
                    EventExtraEnergyShieldFromCard();
                }
            break;

            case 1:
                SaveGame.CollectedNumMegaBomb++;
                Player.singleton.MegaBombUpgradeLvl = Mathf.Max(0, SaveGame.UpgradeLevelMegaBomb);
                GameObject demoMegabomb = GameObject.Instantiate(_MegabombDemo) as GameObject;
                demoMegabomb.transform.position = Player.singleton.transform.position;
                if (EventExtraMegabombFromCard != null)
                {
                    EventExtraMegabombFromCard();
                }
            break;
        }

        GameInput.IsActive = true;
    }

    /// <summary>
    /// Clears its own field at the end, so EvBtnStartPressed can tell the demo has finished.
    /// </summary>
    private IEnumerator ShowDemoLaser(float fDelayToHide)
    {
        _LaserDemo.TurnOn();
        yield return new WaitForSeconds(fDelayToHide);
        _LaserDemo.TurnOff();
        m_EnumeratorDemoPowerupLaser = null;
    }

    private IEnumerator ShowDemoEnergyShield(float fDelayToHide)
    {
        _EnergyShieldDemo.Visible = true;
        yield return new WaitForSeconds(fDelayToHide);
        _EnergyShieldDemo.Visible = false;
        m_EnumeratorDemoPowerupEnergyShield = null;
    }

    /// <summary>
    /// Waits fDelay, then calls ShowDialog again, which raises EventDialogShowed once more.
    /// </summary>
    private IEnumerator ShowBtnStartGame(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);
        ShowDialog();
    }

    /// <summary>
    /// False only when the selected stage index is 5. This check gates both the buy buttons and the
    /// lottery.
    /// </summary>
    public bool IsBuyingPowerupsAvailable()
    {
        return (GameSettings.SelectedStage != 5);
    }

    #region Button Callbacks

    /// <summary>
    /// For each demo, one of two paths applies. If no timed demo is running, the demo is moved back
    /// under this dialog (keeping its world position) and deactivated at once. Otherwise the
    /// coroutine is stopped, the demo is turned off, and CoroutineManager waits until it finishes
    /// hiding before moving it back.
    /// </summary>
    private void EvBtnStartPressed(ButtonConsoleEquipShipStartGame pButton)
    {
        if (TutorialManager.Status == TutorialManager.EStatus.FIRST_PLAY)
        {
            TutorialManager.Status = TutorialManager.EStatus.HANGAR_FIRST_UPGRADE;
        }

        HideDialog();

        if (m_EnumeratorDemoPowerupLaser == null)
        {
            _LaserDemo.transform.SetParent(transform, true);
            _LaserDemo.gameObject.SetActive(false);
        }
        else
        {
            StopCoroutine(m_EnumeratorDemoPowerupLaser);
            m_EnumeratorDemoPowerupLaser = null;
            _LaserDemo.TurnOff();
            TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayHideDemoLaser());
        }

        if (m_EnumeratorDemoPowerupEnergyShield == null)
        {
            _EnergyShieldDemo.transform.SetParent(transform, true);
            _EnergyShieldDemo.gameObject.SetActive(false);
        }
        else
        {
            StopCoroutine(m_EnumeratorDemoPowerupEnergyShield);
            m_EnumeratorDemoPowerupEnergyShield = null;
            _EnergyShieldDemo.Visible = false;
            TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayHideDemoEnergyShield());
        }

        GameObject.Instantiate(_SfxStartStage);
        GameObject.Instantiate(_SfxMenuSelect);

        // The mover is left focused on start and disabled, so no further navigation happens after
        // the stage is launched.
        GameInput.SetJoystickMapCategory(GameInput.EJoystickMapCategory.Default);
        _ButtonsMover.SetFocus(_ButtonStart.name);
        _ButtonsMover.Enabled = false;

        if (EventStartStagePressed != null)
        {
            EventStartStagePressed();
        }
    }

    /// <summary>
    /// Polls every frame until the laser reports it has stopped hiding. Reparenting or deactivating
    /// first would cut the hide short.
    /// </summary>
    private IEnumerator DelayHideDemoLaser()
    {
        while (_LaserDemo.IsHiding)
        {
            yield return null;
        }

        _LaserDemo.transform.SetParent(transform, true);
        _LaserDemo.gameObject.SetActive(false);
    }

    private IEnumerator DelayHideDemoEnergyShield()
    {
        while (_EnergyShieldDemo.Visible)
        {
            yield return null;
        }

        _EnergyShieldDemo.transform.SetParent(transform, true);
        _EnergyShieldDemo.gameObject.SetActive(false);
    }

    #endregion

    #region Controls


    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId)
    {
        base.EvVirtualButtonPressed(eButton, playerId);
    }

    /// <summary>
    /// With start selected, ESC goes back to the stage selector. Otherwise it only moves focus to
    /// start. For example, 10 stars at Start and 12 now means the count is set back to 10 and the
    /// stars-back sound plays.
    /// </summary>
    public override void EvKeyESCPressed()
    {
        if (_ButtonStart.IsSelected)
        {
            _LaserDemo.TurnOff();
            StartCoroutine(GetComponent<AudioSource>().fadeOut(0.25f));
            GameObject.Instantiate(_SfxMenuSelect);
            if (SaveGame.CurrentNumCollectedStars != m_nInitNumStars)
            {
                GameObject.Instantiate(_SfxStarsBack);
                SaveGame.CurrentNumCollectedStars = m_nInitNumStars;
            }

            // Remove-then-add keeps a single subscription if ESC is pressed again before the fade
            // finishes.
            LevelLoadingScreen.EventFadeScreenEndShowing -= EvFadeScreenEndShowing;
            LevelLoadingScreen.EventFadeScreenEndShowing += EvFadeScreenEndShowing;
            TSingleton<LevelLoadingScreen>.singleton.LoadStage("StageSelector", true);

            GameInput.SetJoystickMapCategory(GameInput.EJoystickMapCategory.None);

            if (EventBackToSelectStage != null)
            {
                EventBackToSelectStage();
            }
        }
        else
        {
            _ButtonsMover.SetFocus(_ButtonStart.name);
            TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
        }
    }

    private void EvGamePadDisconnected(int nGamePadsNum)
    {

    }

    private void EvGamePadConnected(int nGamePadsNum)
    {

    }

    #endregion

    #region Buy Powerups

    /// <summary>
    /// Stops any timed lottery demo first, so it cannot later hide the shield this button turns on.
    /// The demo shows only if the button asks for it.
    /// </summary>
    private void EvButtonBuyEnergyShieldSelected(ButtonConsoleBuyPowerupEnergyShield pButton)
    {
        if (m_EnumeratorDemoPowerupEnergyShield != null)
        {
            StopCoroutine(m_EnumeratorDemoPowerupEnergyShield);
            m_EnumeratorDemoPowerupEnergyShield = null;
        }

        if (pButton.EmitPowerupDemo)
        {
            _EnergyShieldDemo.Visible = true;
        }
    }

    private void EvButtonBuyEnergyShieldUnselected(ButtonConsoleBuyPowerupEnergyShield pButton)
    {
        _EnergyShieldDemo.Visible = false;
    }

    /// <summary>
    /// Same order as the shield handler, so a running timed laser demo cannot later turn off this
    /// preview.
    /// </summary>
    private void EvButtonBuyLaserSelected(ButtonConsoleBuyPowerupLaser pButton)
    {
        if (m_EnumeratorDemoPowerupLaser != null)
        {
            StopCoroutine(m_EnumeratorDemoPowerupLaser);
            m_EnumeratorDemoPowerupLaser = null;
        }

        if (pButton.EmitPowerupDemo)
        {
            _LaserDemo.TurnOn();
        }
    }

    private void EvButtonBuyLaserUnselected(ButtonConsoleBuyPowerupLaser pButton)
    {
        _LaserDemo.TurnOff();
    }

    /// <summary>
    /// The megabomb preview is a one-shot spawned instance, so there is no running demo to stop
    /// first.
    /// </summary>
    private void EvButtonBuyMegabombSelected(ButtonConsoleBuyPowerupMegabomb pButton)
    {
        if (pButton.EmitPowerupDemo)
        {
            GameObject demoMegabomb = GameObject.Instantiate(_MegabombDemo) as GameObject;
            demoMegabomb.transform.position = Player.singleton.transform.position;
        }
    }


    #endregion

    #region Fade In/Out

    /// <summary>
    /// Detaches itself before raising EventQuitGame, so the event fires once per ESC.
    /// </summary>
    private void EvFadeScreenEndShowing()
    {
        LevelLoadingScreen.EventFadeScreenEndShowing -= EvFadeScreenEndShowing;
        if (EventQuitGame != null)
        {
            EventQuitGame();
        }
    }

    private void EvFadeScreenEndHiding()
    {
        LevelLoadingScreen.EventEndHiding -= EvFadeScreenEndHiding;


        // The lottery runs only when at least one powerup count is below its maximum. For example,
        // shields at max but lasers below max still runs it; with all three at max it falls
        // through to the button delay.
        if (IsBuyingPowerupsAvailable() && TSingleton<CardsManager>.singleton.HasRandomPowerupAtStart)
        {
            bool bShowLottery =         (SaveGame.CollectedNumEnergyShield < TSingleton<GlobalGameData>.singleton._MaxNumCollectedEnergyShield)
                                    ||  (SaveGame.CollectedNumLaser < TSingleton<GlobalGameData>.singleton._MaxNumCollectedLaser)
                                    ||  (SaveGame.CollectedNumMegaBomb < TSingleton<GlobalGameData>.singleton._MaxNumCollectedMegaBomb);
            if (bShowLottery)
            {
                StartCoroutine(RandomPowerupAtStart());
            }
            else
            {
                m_EnumeratorWaitToShowButtons = DelayShowButtons(_DelayToShowButtons);
                StartCoroutine(m_EnumeratorWaitToShowButtons);
            }
        }
        else
        {
            m_EnumeratorWaitToShowButtons = DelayShowButtons(_DelayToShowButtons);
            StartCoroutine(m_EnumeratorWaitToShowButtons);
        }
    }

    /// <summary>
    /// While waiting, input is off, and the inactive-input event is watched so a Select press can
    /// skip the wait. After the delay, EventShowButtons is raised, the handler is removed, and
    /// input comes back 0.25 s later.
    /// </summary>
    private IEnumerator DelayShowButtons(float fDelay)
    {
        GameInput.IsActive = false;
        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonPressedInactive += GameInput_EventVirtualButtonPressed;
        yield return new WaitForSeconds(fDelay);

        if (EventShowButtons != null)
        {
            EventShowButtons();
        }

        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;
        m_EnumeratorWaitToShowButtons = null;
        yield return new WaitForSeconds(0.25f);
        GameInput.IsActive = true;
    }

    /// <summary>
    /// On Select during the wait, the wait is stopped and EventSpeedUpStartGame is raised. Input
    /// comes back at once, and EventShowButtons is not raised on this path.
    /// </summary>
    private void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID)
    {
        if (eButton == GameInput.EVirtualButton.Select)
        {
            if (m_EnumeratorWaitToShowButtons != null)
            {
                StopCoroutine(m_EnumeratorWaitToShowButtons);
                m_EnumeratorWaitToShowButtons = null;
            }

            GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;

            if (EventSpeedUpStartGame != null)
            {
                EventSpeedUpStartGame();
            }

            GameInput.IsActive = true;
        }
    }

    #endregion
}
