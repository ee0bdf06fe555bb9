/*
 * Runs the console stage-select screen. Start captures the 3D GUI camera, works out which stages
 * and bonus stages unlock from the player's medal total, fills the buttons mover, shows the
 * dialog, and then waits for the loading screen to finish hiding before it plays an intro
 * coroutine that awards medals, reveals unlocks and finally shows the buttons. Focus changes from
 * _ButtonsMover come in through EvComponentSelected, which scrolls _StagesMover and writes the
 * choice into GameSettings. Presses come in through ButtonPressed and fade out to another dialog
 * or load a scene. m_nSelectedStageIndex and GameSettings.SelectedStageType together pick an entry
 * in one of three stage arrays through GetStage, and many static events report each step to
 * outside listeners. The SCROLL_CAMERA define keeps the calls to CaptureCam3D and ReleaseCam3D
 * compiled in.
 */
#define SCROLL_CAMERA

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class DialogConsoleSelectStage : TDialog
{
    [Header("Localizations")]
    public string _StageLocalizationID;
    public string _BonusStageLocalizationID;

    [Header("Additional Panels")]
    public PanelTournamentsDetails _PopupTournamentDetails;

    [Header("Fx")]
    public GameObject      _FxStageJustUnlocked;
    /// <summary>
    /// Effect prefab handed to ShowOneMissionJustCompleted for each medal awarded in the intro.
    /// </summary>
    public GameObject      _FxMissionJustCompleted;

    [Header("Stages")]
    [ArrayPrettyIndexer(1, "Stage")]
    public NormalStageData[]    _Stages;
    [ArrayPrettyIndexer(1, "Bonus Stage")]
    public BonusStageData[]     _BonusStages;
    [ArrayPrettyIndexer(1, "Tournament")]
    public TournamentStageData[] _TournamentStages;

  
    [Header("Other Stuff")]
    public BtnSelectHomeBase    _BtnUpgradeShop;

    [Header("Movers")]
    public TStagesMover         _StagesMover;
    /// <summary>
    /// Holds the navigable buttons, reports focus changes through EventComponentSelected and is
    /// kept hidden until the intro ends.
    /// </summary>
    public TButtonsMover        _ButtonsMover;

    [Header("Intro")]
    public Animation            _AnimIntro;
    /// <summary>
    /// Intro pauses in seconds. Each one runs only when its step happens: with nothing to award or
    /// unlock, the intro waits _DelayToStartIntro, then _DelayToShowButtons (1.0), then
    /// _DelayToCompleteIntro. A just-unlocked stage adds 0.6 more before its effect.
    /// </summary>
    public float                _DelayToShowUnlockedStage  = 0.6f;
    public float                _DelayToShowStageMedals    = 0.6f;
    public float                _DelayBtwAwardedMedals     = 0.2f;
    public float                _DelayToShowUnlockedDifficulty= 0.4f;
    public float                _DelayToShowUnlockedHangar = 0.5f;
    public float                _DelayToShowButtons        = 1.0f; 
    public float                _DelayToStartIntro;
    public float                _DelayToCompleteIntro;
    

    [Header("Camera 3D Settings")]
    public Vector3              _Cam3DLocalPos;
    public Vector3              _Cam3DLocalRot;
    public Transform            _Cam3DRoot;

    //-------------------------------------------------
    private Dictionary<string, BtnSelectStage>    m_vAllButtonsSelectStage = new Dictionary<string, BtnSelectStage>();

    /// <summary>
    /// Zero-based index into whichever array GameSettings.SelectedStageType selects, for example 4
    /// for normal stage 5.
    /// </summary>
    private int         m_nSelectedStageIndex;
    /// <summary>
    /// Total number of completed missions, used as the medal count for medal-based unlocks.
    /// </summary>
    private int         m_nTotalMedals;
    /// <summary>
    /// Number of normal stages unlocked. SelectStage treats indexes below this count as the
    /// unlocked range.
    /// </summary>
    private int         m_nUnlockedStages;
    private int         m_nUnlockedBonusStages;
    
    // Blink stage effect
    private IEnumerator m_BlinkingStageIcon;
    private int         m_BlinkingStageIndex;

    /// <summary>
    /// The GUI_3DCamera transform, plus its original parent and local pose recorded in Start, so
    /// ReleaseCam3D can put it back.
    /// </summary>
    private Transform   m_pCamera3D;
    private Transform   m_pCamera3DParent;
    private Vector3     m_vCamera3DInitLocalPos;
    private Quaternion  m_vCamera3DInitLocalRot;
    /// <summary>
    /// Assigned nowhere in this class.
    /// </summary>
    private Vector3     m_vCamera3DScrollLocalPos;
    private Quaternion  m_vCamera3DScrollLocalRot;

    public static event Action                      EventNightmareUnlocked;

    public static event Action                      EventBtnBackPressed;

    public static event Action<DialogConsoleSelectStage>  EventIntroStartInitializing; 
    public static event Action<DialogConsoleSelectStage>  EventIntroEndInitializing; 
    public static event Action<NormalStageData>     EventIntroStageJustUnlocked; 
    public static event Action<NormalStageData>     EventIntroPromptStageUnlocked; 
    public static event Action<DialogConsoleSelectStage>     EventIntroStartAwardingMedals; 
    public static event Action<DialogConsoleSelectStage>     EventIntroAwardMedalsCompleted; 
    public static event Action<DialogConsoleSelectStage>     EventIntroShowUnlockedHangar;
    public static event Action<DialogConsoleSelectStage>     EventIntroShowButtons; 
    public static event Action<DialogConsoleSelectStage>     EventIntroEndShowingButtons; 
    public static event Action                      EventIntroCompleted; 

    public static event Action<DialogConsoleSelectStage, TournamentStageData>        EventTournamentSelected; 
    public static event Action<DialogConsoleSelectStage, TournamentStageData>        EventTournamentStatusChanged; 
    public static event Action<DialogConsoleSelectStage>        EventTournamentStarted; 
    
    public static event Action<DialogConsoleSelectStage, NormalStageData>   EventStageSelected; 

    public static event Action<DialogConsoleSelectStage>     EventStartInitializing; 
    public static event Action<DialogConsoleSelectStage>     EventEndInitializing;
    public static event Action<DialogConsoleSelectStage>     EventShowGiftButton;
    public static event Action<DialogConsoleSelectStage>     EventShowNewVersionAvailable;
    public static event Action<DialogConsoleSelectStage>     EventEndFadingToUpgradeShop; 
    public static event Action<DialogConsoleSelectStage>     EventEndFadingToSelectDifficulty; 
    public static event Action<DialogConsoleSelectStage>     EventDialogShowed; 
    public static event Action<DialogConsoleSelectStage>     EventDialogHided; 
    public static event Action                      EventGamepadHangarPressed; 

    //'=================================================
    public static bool              ShowNightmareUnlocked
    {
        // True only while the ShowNightmareUnlocked pref is 1 (a missing pref counts as 1) and the
        // Stage13Status pref equals 2. CheckNightmareUnlocked sets the first pref to 0, so this
        // stays false afterwards until something resets that pref.
        get
        {
            bool    bShow = PlayerPrefsWrapper.GetInt("ShowNightmareUnlocked", 1) == 1 && 
                            PlayerPrefsWrapper.GetInt("Stage13Status", 0) == 2;
            return bShow;
        }
    }

    public int                      NumTotalMedals { get { return m_nTotalMedals; } }

    public int                      NumUnlockedStages { get { return m_nUnlockedStages; } }

    /// <summary>
    /// Read and written through PlayerPrefsWrapper under BtnHomeBaseSelected rather than held in a
    /// field. InitButtons and the intro read it back to decide whether the hangar or a stage gets
    /// focus and whether medals are awarded.
    /// </summary>
    public bool                     HomeBaseSelected { get { return PlayerPrefsWrapper.GetInt("BtnHomeBaseSelected", 0) == 1 ; } 
                                                       set { PlayerPrefsWrapper.SetInt("BtnHomeBaseSelected", value ? 1 : 0); }
                                                     }
    
    //-----------------------------------------------------------------
    private bool                    IsNewDataFromCloud { get { return IDCloudWrapper.HasDataFromCloud; } }
        

    //-----------------------------------------------------------------
    //                  Dialog implementation
    //-----------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // Sets the global listener volume to full on entering this screen.
        AudioListener.volume        = 1.0f;

        // A Stage1Status of 0 is replaced by 1; any other stored value is left alone.
        if (PlayerPrefsWrapper.GetInt("Stage1Status", 0) == 0)
        {
            PlayerPrefsWrapper.SetInt("Stage1Status", 1);
        }
        
        // Dictionary.Add throws on a duplicate key. Awake runs once per instance, so each name is
        // added a single time.
        m_vAllButtonsSelectStage.Add("BtnTournament_Christmas", GetDialogComponent("BtnTournament_Christmas") as BtnSelectStage);
        m_vAllButtonsSelectStage.Add("BtnTournament", GetDialogComponent("BtnTournament") as BtnSelectStage);
        m_vAllButtonsSelectStage.Add("BtnHangar", GetDialogComponent("BtnHangar") as BtnSelectStage);
        for (int nBtnIndex = 1; nBtnIndex <= 16; nBtnIndex++)
        {
            m_vAllButtonsSelectStage.Add("BtnStage" + nBtnIndex, GetDialogComponent("BtnStage" + nBtnIndex) as BtnSelectStage);
        }

        // These subscriptions are to static events, so OnDestroy removes them again; otherwise the
        // events would keep calling into this destroyed instance.
        _ButtonsMover.EventComponentSelected += EvComponentSelected;
        DialogConsoleUpgradeShop.EventEndFadingToDialogSelectStage += EvDialogUpgradeShopEndFadingToSelectStage;
        DialogConsoleSelectDifficulty.EventEndFadingToSelectStage += EvDialogSelectDifficultyEndFadingToSelectStage;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Also drops the pending EvStartIntro hook, so a loading screen that finishes later cannot
        // start the intro on a destroyed dialog.
        UnregisterEvents();
        DialogConsoleUpgradeShop.EventEndFadingToDialogSelectStage -= EvDialogUpgradeShopEndFadingToSelectStage;
        GiftQueue.EventGiftAddedToQueue      -= EvGiftAddedToQueue;
        FadeScreen.EventEndHiding            -= EvNewDataFromCloud;
        // Every handler this class may have added to static events or the alert delegate is
        // removed here. Removing a handler that was never added has no effect.
        IDEtceteraWrapper.RemoveAlertDelegate(EvBtnOKNewDataFromCloudPressed); 
        FadeScreen.EventEndShowing           -= EvEndFadingToRealoadStage;

        Tournament.EventTournamentStatusChanged     -= EvTournamentStatusChanged;
		Promocje.EventPromocjaVIPAvailable -= EvVipAvailable;
		Promocje.EventPromocjaCARGOAvailable -= EvCargoBoxAvailable;
        FadeScreen.EventEndShowing           -= EvFadeToDialogSelectDifficultyCompleted;
        DialogConsoleSelectDifficulty.EventEndFadingToSelectStage -= EvDialogSelectDifficultyEndFadingToSelectStage;
    }

    protected override void Start()
    {
        base.Start();
		
        // The scene must contain an object named GUI_3DCamera; if Find returns null, reading
        // .transform throws. The parent and local pose recorded here are what ReleaseCam3D later
        // restores.
        m_pCamera3D = GameObject.Find("GUI_3DCamera").transform;
        m_pCamera3DParent = m_pCamera3D.parent;
        m_vCamera3DInitLocalPos = m_pCamera3D.localPosition;
        m_vCamera3DInitLocalRot = m_pCamera3D.localRotation;

        // Order matters: InitDialog sets up stages and buttons, ShowDialog captures the camera (it
        // needs m_pCamera3D from above), and InitDialogIntro hides the buttons and waits for the
        // loading screen.
        InitDialog();
        ShowDialog();
        InitDialogIntro();
    }

    protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
    {
        // "BtnStage" is 8 characters, so Substring(8) leaves the number: "BtnStage12" gives 12,
        // passed on as index 11. The press only clears the hangar flag and fades out; the stage
        // played is whatever GameSettings already holds from the focus event.
        if ((coDialogComponent.name.Contains("BtnStage")))
            EvBtnStagePressed(int.Parse(coDialogComponent.name.Substring(8)) - 1, GameSettings.EStageType.NORMAL);
        else
        {
            switch (coDialogComponent.name)
            {
                case "BtnTournament":
                    EvBtnTournamentPressed(Tournament.ETourtnamentType.NORMAL, GameSettings.EStageType.TOURNAMENT);
                    break;

                case "BtnTournament_Christmas":
                    EvBtnTournamentPressed(Tournament.ETourtnamentType.CHRISTMAS, GameSettings.EStageType.TOURNAMENT);
                    break;

				case "BtnTournamentLogIn":
                    EvBtnTournamentLogIn();
                    break;

                case "BtnHangar":
                    EvBtnUpgradeShopPressed();
                    break;
                
				case "BtnReceiveBonus":
                    break;
            }
        }
    }

    private void EvComponentSelected(Transform coComponent)
    {
        if (coComponent != null)
        {
            // Unlike ButtonPressed, this passes the one-based number; EvStageNormalSelected
            // subtracts 1 itself.
            if (coComponent.name.Contains("BtnStage"))
            {
                EvStageNormalSelected(int.Parse(coComponent.name.Substring(8)));
            }
            else
            {
                switch (coComponent.name)
                {
                    case "BtnTournament":
                        EvTournamentSelected(Tournament.ETourtnamentType.NORMAL, coComponent.name);
                        break;

                    case "BtnTournament_Christmas":
                        EvTournamentSelected(Tournament.ETourtnamentType.CHRISTMAS, coComponent.name);
                        break;

                    case "BtnHangar":
                        EvHomeBaseSelected();
                        break;
                }
            }
        }
    }

    private void EvStageNormalSelected(int nStageNr)
    {
        // SelectStage may leave the selection unchanged or set GameSettings.SelectedStage only for
        // unlocked stages, but the next line then writes the focused number anyway, locked or not.
        SelectStage(nStageNr - 1);
        GameSettings.SelectedStage = nStageNr;
        GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;

        HomeBaseSelected = false;
    }

    private void EvHomeBaseSelected()
    {
        HomeBaseSelected = true;
        // Only scrolls the map to the hangar icon; the stage selection and GameSettings stay as
        // they were.
        _StagesMover.MoveTo(m_vAllButtonsSelectStage["BtnHangar"].StageIconLocalPosition);
    }

    private void EvTournamentSelected(Tournament.ETourtnamentType eType, string strBtnName)
    {
        _StagesMover.MoveTo(m_vAllButtonsSelectStage[strBtnName].StageIconLocalPosition);
        SelectTournament(eType);

        HomeBaseSelected = false;
    }

    private void InitDialog()
    {
        if (EventStartInitializing != null)
            EventStartInitializing(this);

        // May be out of range, for example -1 when SelectedStage is 0; GetStage returns stage 0
        // for out-of-range NORMAL and TOURNAMENT indexes.
        m_nSelectedStageIndex = GameSettings.SelectedStage - 1;
        InitStages();
        InitButtons();

		// Removing before adding keeps a single subscription if InitDialog runs more than once on
		// the same instance. The Promocje hooks below use the same pattern.
		Tournament.EventTournamentStatusChanged     -= EvTournamentStatusChanged;
        Tournament.EventTournamentStatusChanged     += EvTournamentStatusChanged;

        if (EventEndInitializing != null)
            EventEndInitializing(this);
        
		Promocje.EventPromocjaVIPAvailable -= EvVipAvailable;
        Promocje.EventPromocjaVIPAvailable += EvVipAvailable;
		
        Promocje.EventPromocjaCARGOAvailable -= EvCargoBoxAvailable;
        Promocje.EventPromocjaCARGOAvailable += EvCargoBoxAvailable;
    }

    private void UnregisterEvents()
    {
        // Called from both HideDialog and OnDestroy, so an intro still waiting for the loading
        // screen never starts once the dialog is hidden or gone.
        LevelLoadingScreen.EventEndHiding  -= EvStartIntro;
    }

    public override void ShowDialog()
    {
        // Reparents the 3D camera before listeners hear EventDialogShowed, and HideDialog releases
        // it before EventDialogHided, so listeners always see the camera in the matching state.
        CaptureCam3D();
        if (EventDialogShowed != null)
            EventDialogShowed(this);

        base.ShowDialog();
    }

    public override void HideDialog()
    {
        ReleaseCam3D();
        if (EventDialogHided != null)
            EventDialogHided(this);

        base.HideDialog();
        UnregisterEvents();
    }

    private void InitDialogIntro()
    {
        if (EventIntroStartInitializing != null)
            EventIntroStartInitializing(this);

        // Buttons stay hidden until the intro coroutine sets _ButtonsMover.Visible near its end.
        _ButtonsMover.SetVisible(false);

        LevelLoadingScreen.EventEndHiding  -= EvStartIntro;
        LevelLoadingScreen.EventEndHiding  += EvStartIntro;

        if (EventIntroEndInitializing != null)
            EventIntroEndInitializing(this);
    }

    private void EvStartIntro()
    {
        // One-shot: unsubscribes first, so a later loading screen hiding does not replay the
        // intro.
        LevelLoadingScreen.EventEndHiding  -= EvStartIntro;
        StartCoroutine(StartDialogIntro());
    }

    private IEnumerator StartDialogIntro()
    {
        // Input stays off for the whole intro and is turned back on only after
        // _DelayToCompleteIntro, so the player cannot navigate while medals and unlocks animate.
        GameInput.IsActive = false;

        yield return new WaitForSeconds(_DelayToStartIntro);

        // The stage the player last played, looked up by the saved index and type.
        StageData stage_data = GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType);
        
        // Medals are awarded only when the last selection was a stage and not the hangar, and only
        // for an unlocked stage with pending missions at the current difficulty.
        if (!HomeBaseSelected)
        {
            if ((stage_data.Unlocked) &&
                stage_data.IsAnyMissionJustCompleted(GameSettings.SelectedDifficulty))
            {
                yield return new WaitForSeconds(_DelayToShowStageMedals);
                    
                if (EventIntroStartAwardingMedals != null)
                    EventIntroStartAwardingMedals(this);
                        
                // Shows one medal per pass, spaced by _DelayBtwAwardedMedals. The loop ends only
                // once IsAnyMissionJustCompleted returns false, so each
                // ShowOneMissionJustCompleted call has to clear one pending mission.
                while (stage_data.IsAnyMissionJustCompleted(GameSettings.SelectedDifficulty))
                {
                    stage_data.ShowOneMissionJustCompleted(GameSettings.SelectedDifficulty, _FxMissionJustCompleted);
                    yield return new WaitForSeconds(_DelayBtwAwardedMedals);
                }

                if (EventIntroAwardMedalsCompleted != null)
                    EventIntroAwardMedalsCompleted(this);

				if (stage_data.IsNewDifficultyMedals)
				{
					yield return new WaitForSeconds(_DelayToShowUnlockedDifficulty);
					stage_data.ShowDifficultyMedals(this);
				}
            }
        }

        // Only one of these two paths runs: a freshly unlocked stage gets its unlock effect;
        // otherwise the first stage that is unlocked but not yet selected is announced and the
        // next locked stage blinks.
        if (IsStageJustUnlocked())
        {
            yield return new WaitForSeconds(_DelayToShowUnlockedStage);
            ShowStageJustUnlocked();
        }
        else if (CheckIfStageUnlockedButNotPressed())
        {
            yield return new WaitForSeconds(_DelayToShowUnlockedStage);

            ShowBlinkingLockedStage();
        }
       
        // The hangar reveal event fires only while the tutorial is at HANGAR_FIRST_UPGRADE.
        if (TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
        {
            yield return new WaitForSeconds(_DelayToShowUnlockedHangar);
            if (EventIntroShowUnlockedHangar != null)
                EventIntroShowUnlockedHangar(this);
        }
        

        yield return new WaitForSeconds(_DelayToShowButtons);
        // Subscribed just before the buttons appear, and the handler unsubscribes itself, so
        // EventIntroEndShowingButtons fires once per intro.
        _ButtonsMover.EventEndShowing -= EvIntroEndShowingButtons;
        _ButtonsMover.EventEndShowing += EvIntroEndShowingButtons;
        _ButtonsMover.Visible = true;
        
        if (EventIntroShowButtons != null)
            EventIntroShowButtons(this);

        yield return new WaitForSeconds(_DelayToCompleteIntro); 

        GameInput.IsActive = true;
        // Runs after input returns, so the nightmare notice is raised only once the intro is fully
        // over.
        CheckNightmareUnlocked();

        if (EventIntroCompleted != null)
            EventIntroCompleted();

        CheckIfGiftIsReadyToCollect();
        TSingleton<GiftsManager>.singleton.RetrieveCloudResetToken();
    }

    private void EvIntroEndShowingButtons()
    {
        _ButtonsMover.EventEndShowing -= EvIntroEndShowingButtons;
        if (EventIntroEndShowingButtons != null)
            EventIntroEndShowingButtons(this);
    }

	// return true if a stage has just been unlocked but not selected
	public bool IsStageUnlockedButNotPressed
	{
		get 
		{
			// The fixed bound of 16 requires _Stages to have at least 16 entries, or this throws
			// IndexOutOfRangeException.
			for (int i = 0; i < 16; i++)
				if (_Stages[i].UnlockedButNotSelected)
					return true; 
				
			return false;
		}
	}
	
	// Check if some stage has been unlocked (not just) but the player has not yet selected,
	private bool CheckIfStageUnlockedButNotPressed()	
	{
		// Stops at the first match, so the prompt event is raised for at most one stage per call.
		for (int i = 0; i < 16; i++)
		{
			if (_Stages[i].UnlockedButNotSelected)
			{
				if (EventIntroPromptStageUnlocked != null)
				{
					EventIntroPromptStageUnlocked(_Stages[i]);
				}
				return true;                    
			}
		}
		return false;
	}
	
    private bool CheckNightmareUnlocked()
    {
        if (ShowNightmareUnlocked)
        {
            // Clearing the pref before raising the event makes this fire once; later calls see
            // ShowNightmareUnlocked as false and return false.
            PlayerPrefsWrapper.SetInt("ShowNightmareUnlocked", 0);
            if (EventNightmareUnlocked != null)
                EventNightmareUnlocked();
            return true;
        }
        
        return false;
    }

    private void ShowStageJustUnlocked()
    {
        // Every stage still flagged JustUnlocked gets the effect and the event, not just the first
        // one.
        for (int nStageIndex = 0; nStageIndex < 16; nStageIndex++)
        {
            if (_Stages[nStageIndex].JustUnlocked)
            {
                _Stages[nStageIndex].ShowJustUnlocked(_FxStageJustUnlocked, EvFxStageJustUnlockedDestroyed);
                // Writes 0 to the secure pref named from the stage prefix, the one-based stage
                // number and "_HiS". For index 2 the key ends in "3_HiS".
                PlayerPrefsWrapper.SetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + (nStageIndex + 1) + "_HiS", 0);
                if (EventIntroStageJustUnlocked != null)
                    EventIntroStageJustUnlocked(_Stages[nStageIndex]);
            }
        }
    }

    private void EvFxStageJustUnlockedDestroyed()
    {
        // Called back when an unlock effect is destroyed. It rescans the stages, so the result
        // depends on which stages still report JustUnlocked at that point.
        ShowStageJustUnlocked();
    }
		
	private IEnumerator DelayGoToWatchAd()
    {
		yield return null;
		
		// Reloads the active scene one frame after the coroutine starts.
		UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    private void InitStages()
    {
        m_nUnlockedStages       = 0;
        m_nUnlockedBonusStages  = 0;
        // The medal total is read before any unlock check, because every loop below compares
        // against NumTotalMedals.
        m_nTotalMedals          = TSingleton<MissionsManager>.singleton.GetMissionsCompletedNum();
        
        // Init stages
        for (int nStageIndex = 0; nStageIndex < _Stages.Length; nStageIndex++)
        {
            // Stage numbers passed to Init are one-based (index 0 becomes stage 1). Each stage
            // that is already unlocked is counted here.
            _Stages[nStageIndex].Init(nStageIndex + 1, this, GameSettings.EStageType.NORMAL);
            if (_Stages[nStageIndex].Unlocked)
                m_nUnlockedStages++;
        }

        
        // Chain unlock: finds the first locked stage that needs the previous stage completed and
        // whose previous stage is completed. It unlocks only if the medal total also reaches its
        // threshold, then stops either way. For example, with 8 medals and a threshold of 10,
        // nothing unlocks and no later chained stage is checked in this call. The loop starts at
        // 1, so stage 1 is never unlocked here.
        for (int nStageIndex = 1; nStageIndex < _Stages.Length; nStageIndex++)
        {
            if (_Stages[nStageIndex]._CompletePrevStageToUnlock &&
                !_Stages[nStageIndex].Unlocked &&
                _Stages[nStageIndex - 1].Completed)
            {
                if (NumTotalMedals >= _Stages[nStageIndex].NumMedalsToUnlock)
                {
                    _Stages[nStageIndex].SetJustUnlocked();
                    m_nUnlockedStages++;
                }
                break;
            }
        }

        // Unlock new stages based on the number
        // of medals the player has completed.
        for (int nStageIndex = 1; nStageIndex < _Stages.Length; nStageIndex++)
        {
            if (!_Stages[nStageIndex]._CompletePrevStageToUnlock &&
                !_Stages[nStageIndex].Unlocked &&
                NumTotalMedals >= _Stages[nStageIndex].NumMedalsToUnlock)
            {
                _Stages[nStageIndex].SetJustUnlocked();
                m_nUnlockedStages++;
            }
        }
        
        // Init bonus stages
        for (int nStageBonusIndex = 0; nStageBonusIndex < _BonusStages.Length; nStageBonusIndex++)
        {
            _BonusStages[nStageBonusIndex].Init(nStageBonusIndex + 1, this, GameSettings.EStageType.BONUS);
            if (_BonusStages[nStageBonusIndex].Unlocked)
                m_nUnlockedBonusStages++;
        }
        

        // Unlock new bonus stages based on the number
        // of medals the player has completed.
        for (int nStageBonusIndex = 0; nStageBonusIndex < _BonusStages.Length; nStageBonusIndex++)
        {
            if (!_BonusStages[nStageBonusIndex].Unlocked)
            {
                if (NumTotalMedals >= _BonusStages[nStageBonusIndex]._MedalsToUnlock)
                {
                    _BonusStages[nStageBonusIndex].SetJustUnlocked();
                    m_nUnlockedBonusStages++;
                }
                break;
            }
        }
    }

    private void InitButtons()
    {
        // Every button gets Init in one pass before any InitStatus in a later pass, so status
        // updates can rely on all buttons having been initialised.
        for (int nBtnIndex = 1; nBtnIndex <= 16; nBtnIndex++)
        {
            m_vAllButtonsSelectStage["BtnStage" + nBtnIndex].Init(nBtnIndex, this);
        }

        for (int nTournamentIndex = 0; nTournamentIndex < _TournamentStages.Length; nTournamentIndex++)
        {
            _TournamentStages[nTournamentIndex].Init(nTournamentIndex + 1, this, GameSettings.EStageType.TOURNAMENT);
        }
        
        // Button numbers 1 and 2 distinguish the normal and Christmas tournament buttons; the
        // hangar uses 1.
        m_vAllButtonsSelectStage["BtnTournament"].Init(1, this);
        m_vAllButtonsSelectStage["BtnTournament_Christmas"].Init(2, this);
        m_vAllButtonsSelectStage["BtnHangar"].Init(1, this);

        for (int nBtnIndex = 1; nBtnIndex <= 16; nBtnIndex++)
        {
            m_vAllButtonsSelectStage["BtnStage" + nBtnIndex].InitStatus(this);
        }
        
        m_vAllButtonsSelectStage["BtnTournament"].InitStatus(this);
        m_vAllButtonsSelectStage["BtnTournament_Christmas"].InitStatus(this);
        m_vAllButtonsSelectStage["BtnHangar"].InitStatus(this);

        _ButtonsMover.Init();
        // Both tournament buttons need BtnStage3 completed; the Christmas one also needs its
        // tournament visible. A button left out of the mover is hidden as well.
        if (m_vAllButtonsSelectStage["BtnStage3"].IsStageCompleted && TSingleton<Tournament>.singleton.GetIsTournamentVisible(Tournament.ETourtnamentType.CHRISTMAS))
        {
            _ButtonsMover.AddButton(m_vAllButtonsSelectStage["BtnTournament_Christmas"].transform);
        }
        else
        {
            m_vAllButtonsSelectStage["BtnTournament_Christmas"].Visible = false;
        }

        if (m_vAllButtonsSelectStage["BtnStage3"].IsStageCompleted)
        {
            _ButtonsMover.AddButton(m_vAllButtonsSelectStage["BtnTournament"].transform);
        }
        else
        {
            m_vAllButtonsSelectStage["BtnTournament"].Visible = false;
        }

		// The hangar button is left out entirely during the FIRST_PLAY tutorial.
		if (TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY)
		{
			_ButtonsMover.AddButton(m_vAllButtonsSelectStage["BtnHangar"].transform);
		}
		else
		{
			m_vAllButtonsSelectStage["BtnHangar"].Visible = false;
		}

        // Buttons are added in this order: tournaments, hangar, then stages 1 to 16.
        for (int nBtnIndex = 1; nBtnIndex <= 16; nBtnIndex++)
        {
            _ButtonsMover.AddButton(m_vAllButtonsSelectStage["BtnStage" + nBtnIndex].transform);
        }
        SetFocusOnComponent(_ButtonsMover);

        if (!HomeBaseSelected)
        {
            switch (GameSettings.SelectedStageType)
            {
                case GameSettings.EStageType.NORMAL:
                    // The map centres on the stage before the selected one, clamped at 0. For
                    // SelectedStage 5 the index is 4, so the map focuses stage index 3's root
                    // while the button focus goes to BtnStage5.
                    _StagesMover.SetFocus(GetStage(Mathf.Max(0, m_nSelectedStageIndex - 1), GameSettings.SelectedStageType)._Root.localPosition);
                    _ButtonsMover.SetFocus("BtnStage" + GameSettings.SelectedStage);
                    break;

                case GameSettings.EStageType.BONUS:
                    // Bonus selections are not restored; focus falls back to normal stage 1, and
                    // the unknown-type default below does the same.
                    Debug.LogWarning("Uzupelnic Bonusy");
                    GameSettings.SelectedStage = 1;
                    GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
                    _ButtonsMover.SetFocus("BtnStage" + GameSettings.SelectedStage);
                    break;

                case GameSettings.EStageType.TOURNAMENT:
                    // The Christmas button gets focus only if it was the last chosen and its
                    // tournament is still visible; otherwise the normal tournament button does.
                    if (GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.NORMAL ||
                        !TSingleton<Tournament>.singleton.GetIsTournamentVisible(Tournament.ETourtnamentType.CHRISTMAS))
                    {
                        _ButtonsMover.SetFocus("BtnTournament");
                    }
                    else
                    {
                        _ButtonsMover.SetFocus("BtnTournament_Christmas");
                    }
                    break;

                default:
                    Debug.LogWarning("Nieznany typ -> " + GameSettings.SelectedStageType);
                    GameSettings.SelectedStage = 1;
                    GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
                    _ButtonsMover.SetFocus("BtnStage" + GameSettings.SelectedStage);
                    break;
            }
        }
        else
        {
            // A saved hangar selection cannot be restored while the hangar is hidden for
            // FIRST_PLAY, so selection falls back to stage 1.
            if (TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY)
            {
                _ButtonsMover.SetFocus("BtnHangar");
            }
            else
            {
                m_vAllButtonsSelectStage["BtnHangar"].Visible = false;
                GameSettings.SelectedStage = 1;
                GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
                _ButtonsMover.SetFocus("BtnStage" + GameSettings.SelectedStage);
            }
        }
    
        m_vAllButtonsSelectStage["BtnHangar"].Refresh();
    }
    
    private void SelectStage(int nStageIndex, bool jumpStagesMover = false)
    {
        // A locked stage can still be highlighted. If it is the one blinking, the blink routine is
        // stopped and cleared first, so it does not keep running on a selected stage.
        if (!_Stages[nStageIndex].Unlocked)
        {
            // When the player selects the next stage (which is blinking).
            if (m_BlinkingStageIcon != null                 &&
                nStageIndex == m_BlinkingStageIndex)        // selected stage is the locked and blinking one
            {
                
                StopCoroutine(m_BlinkingStageIcon);
                m_BlinkingStageIcon = null;
                _Stages[nStageIndex].StopBlinking();
            }

            
            GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = false;

            m_nSelectedStageIndex = nStageIndex;
            GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
            GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = true;
        }
        else if (nStageIndex < m_nUnlockedStages)
        {
            GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = false;

            m_nSelectedStageIndex = nStageIndex;
            GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
            GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = true;
        }

        // jumpStagesMover snaps the map with SetFocus; the default animates with MoveTo.
        if (jumpStagesMover)
        {
            _StagesMover.SetFocus(GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType)._Root.localPosition);
        }
        else
        {
            _StagesMover.MoveTo(GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType)._Root.localPosition);
        }

        // GameSettings.SelectedStage follows only unlocked selections, so a locked highlight
        // leaves the last playable stage stored.
        if (GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Unlocked)
        {
            GameSettings.SelectedStage = m_nSelectedStageIndex + 1;
        }

        if (EventStageSelected != null)
            EventStageSelected(this, _Stages[nStageIndex]);

        CheckRadarCard ();
    }

    // Show the next available stage blinking
    private void ShowBlinkingLockedStage()
    {
        // Picks the first locked stage whose predecessor is completed and that is not marked
        // CommingSoon. At most one stage blinks.
        for (int nStageIndex = 1; nStageIndex < _Stages.Length; nStageIndex++)
        {
            if (!_Stages[nStageIndex].Unlocked &&
                _Stages[nStageIndex - 1].Completed &&
                !_Stages[nStageIndex].CommingSoon)
            {
                ShowBlinkingStage(nStageIndex);
                break;
            }
        }
    }

    private void ShowBlinkingStage(int nStageIndex)
    {
        // Stops the previous blink and resets its icon, so only one stage blinks at a time.
        if (m_BlinkingStageIcon != null)
        {
            StopCoroutine(m_BlinkingStageIcon);
            _Stages[m_BlinkingStageIndex].StopBlinking();
        }

        // StartBlinking is called with 1.5 and returns the enumerator; it is stored before
        // StartCoroutine so the same routine can be stopped later.
        m_BlinkingStageIcon = _Stages[nStageIndex].StartBlinking(1.5f);
        m_BlinkingStageIndex = nStageIndex;
        StartCoroutine(m_BlinkingStageIcon);
    }

    private StageData GetStage(int nStageIndex, GameSettings.EStageType eStageType)
    {
        switch (eStageType)
        {
            // BONUS and the default case index the arrays without a range check, unlike NORMAL and
            // TOURNAMENT, which fall back to entry 0. For example, a NORMAL index of -1 or 16
            // returns _Stages[0].
            case GameSettings.EStageType.BONUS:
                return _BonusStages[nStageIndex];

            case GameSettings.EStageType.NORMAL:
                if (nStageIndex >= 0 && nStageIndex < _Stages.Length)
                    return _Stages[nStageIndex];
                else
                    return _Stages[0];

            case GameSettings.EStageType.TOURNAMENT:
                if (nStageIndex >= 0 && nStageIndex < _TournamentStages.Length)
                    return _TournamentStages[nStageIndex];
                else
                    return _TournamentStages[0];

            default:
                return _Stages[nStageIndex];
        }
    }

    public bool IsStageCompleted(int nStageIndex, GameSettings.EStageType eStageType)
    {
        // A negative index counts as completed, so asking about the stage before the first one
        // (index -1) returns true.
        if (nStageIndex >= 0)
            return GetStage(nStageIndex, eStageType).Completed;
        else
            return true;
    }
    
    private void EvBtnStagePressed(int nStageIndex, GameSettings.EStageType eStageType, bool bJumpScroll = false)
    {
        HomeBaseSelected = false;
        

        FadeScreen.EventEndShowing -= EvFadeToDialogSelectDifficultyCompleted;
        FadeScreen.EventEndShowing += EvFadeToDialogSelectDifficultyCompleted;
        // Showing the fade screen leads to EvFadeToDialogSelectDifficultyCompleted once the fade
        // finishes. Unsubscribing first keeps repeated presses from stacking handlers.
        TSingleton<FadeScreen>.singleton.Visible = true;
    }

    private void EvBtnTournamentPressed(Tournament.ETourtnamentType eTournamentType, GameSettings.EStageType eStageType, bool bJumpScroll = false)
    {
        HomeBaseSelected = false;
        // Sounds
        GetComponent<AudioSource>().Play();

        GameSettings.SelectedStageType      = eStageType;
        // The one-based tournament stage number is the tournament type's integer value plus 1.
        // Difficulty is forced to Normal for every tournament run.
        GameSettings.SelectedStage          = (int)eTournamentType + 1;
        GameSettings.SelectedTournamentType = eTournamentType;
        GameSettings.SelectedDifficulty     = EGameDifficulty.Normal;

        // Loads the tournament scene directly, with no fade handler of this dialog's own, and then
        // announces EventTournamentStarted.
        TSingleton<LevelLoadingScreen>.singleton.LoadStage(GameSettings.SelectedStageName, true, true);

        if (EventTournamentStarted != null)
            EventTournamentStarted(this);
    }

    public bool IsStageJustUnlocked()
    {
        for (int nStageIndex = 0; nStageIndex < 16; nStageIndex++)
        {
            if (_Stages[nStageIndex].JustUnlocked)
                return true;
        }

        return false;
    }

    private void ClearStagesFx()
    {
        for (int nStageIndex = 0; nStageIndex < 16; nStageIndex++)
        {
            if (_Stages[nStageIndex].JustUnlocked)
                _Stages[nStageIndex].HideJustUnlockedFx();
        }
    }


    private void UpdateGameSettings()
    {
        // If the selected entry is locked, a non-normal selection is deselected and the type reset
        // to NORMAL. SelectedStage then falls back to the unlocked count, for example 5 when five
        // stages are unlocked.
        if (!GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Unlocked)
        {
            if (GameSettings.SelectedStageType != GameSettings.EStageType.NORMAL)
            {
                GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = false;
                GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
            }
            GameSettings.SelectedStage = m_nUnlockedStages;
        }
        else
            GameSettings.SelectedStage = m_nSelectedStageIndex + 1;
    }


    private void SelectTournament(Tournament.ETourtnamentType eType)
    {
        // Coming from a tournament, both tournament entries (indexes 0 and 1) are deselected,
        // because the old index may be either one. With a single tournament stage, GetStage
        // returns entry 0 for index 1.
        if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT)
        {
            GetStage(0, GameSettings.SelectedStageType).Selected = false;
            GetStage(1, GameSettings.SelectedStageType).Selected = false;
        }
        else
            GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = false;

        GameSettings.SelectedStageType          = GameSettings.EStageType.TOURNAMENT;
        // The type value is clamped into the array range, so a type beyond the array picks the
        // last tournament stage.
        m_nSelectedStageIndex                   = Mathf.Clamp((int)eType, 0, _TournamentStages.Length-1);
        GameSettings.SelectedStage              = m_nSelectedStageIndex + 1;
        GameSettings.SelectedTournamentType     = eType;
        GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType).Selected = true;
        GameSettings.SelectedDifficulty         = EGameDifficulty.Normal;

        TournamentStageData stage = GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType) as TournamentStageData;
        _StagesMover.MoveTo(stage._Root.localPosition);

        if (EventTournamentSelected != null)
            EventTournamentSelected(this, stage);
    }

    private void EvTournamentStatusChanged()
    {
        // Every tournament stage and the details panel refresh, whatever is selected.
        for (int nTournamentIndex = 0; nTournamentIndex < _TournamentStages.Length; nTournamentIndex++)
        {
            _TournamentStages[nTournamentIndex].UpdateStatus();
        }

        _PopupTournamentDetails.UpdateStatus();

        if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT)
        {
            if (EventTournamentStatusChanged != null)
                EventTournamentStatusChanged(this, GetStage(m_nSelectedStageIndex, GameSettings.SelectedStageType) as TournamentStageData);

            // If the selected tournament is no longer visible, selection moves back to normal
            // stage 1.
            if (!TSingleton<Tournament>.singleton.GetIsTournamentVisible(GameSettings.SelectedTournamentType))
            {
                EvStageNormalSelected(1);
            }
        }
    }

    private void EvBtnTournamentLogIn ()
    {
        TSingleton<IDGameCenterWrapper>.singleton.LogIn();
    }

    public override void EvKeyESCPressed ()
    {
        base.EvKeyESCPressed ();
        if (EventBtnBackPressed != null)
            EventBtnBackPressed();

        // Back always leaves for the MainMenu scene after the base handling and
        // EventBtnBackPressed.
        TSingleton<LevelLoadingScreen>.singleton.LoadStage("MainMenu", true, true);
    }

    private void EvBtnUpgradeShopPressed()
    {
        // Blinking is stopped before leaving for the shop, so the routine does not run while this
        // dialog is hidden.
        DisableBlinkingLockedStage();

        GiftQueue.EventGiftAddedToQueue      -= EvGiftAddedToQueue;

        FadeScreen.EventEndShowing          -= EvEndFadingToUpgradeShop;
        // The shop transition has two halves: fade in here, then hide in EvEndFadingToUpgradeShop;
        // the shop's return event calls ShowDialog and hides the fade.
        FadeScreen.EventEndShowing          += EvEndFadingToUpgradeShop;
        TSingleton<FadeScreen>.singleton.Visible = true;
    }

    private void EvEndFadingToUpgradeShop()
    {
        FadeScreen.EventEndShowing          -= EvEndFadingToUpgradeShop;
        // Hiding also restores the 3D camera and cancels a pending intro start.
        HideDialog();

        if (EventEndFadingToUpgradeShop != null)
            EventEndFadingToUpgradeShop(this);
    }

    private void EvDialogUpgradeShopEndFadingToSelectStage()
    {
        // Shared return path from the shop and from difficulty select: the dialog recaptures the
        // camera before the fade is removed.
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    private void EvDialogSelectDifficultyEndFadingToSelectStage()
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    private void EvFadeToDialogSelectDifficultyCompleted()
    {
        FadeScreen.EventEndShowing -= EvFadeToDialogSelectDifficultyCompleted;
        HideDialog();

        if (EventEndFadingToSelectDifficulty != null)
            EventEndFadingToSelectDifficulty(this);
    }

    
    private void CheckIfGiftIsReadyToCollect()
    {
    }

    private void EvGiftAddedToQueue(GiftQueue.GiftSource pGiftSource, GiftQueue.GiftType eGiftType)
    {
    }

    private void EvGiftFromFriendAvailable()
    {
    }

    private void EvNewDataFromCloud()
    {
        // One-shot handler for the end of a fade. Removing the alert delegate before adding it
        // keeps a single OK callback registered.
        FadeScreen.EventEndHiding -= EvNewDataFromCloud;
        IDEtceteraWrapper.RemoveAlertDelegate(EvBtnOKNewDataFromCloudPressed); 
        IDEtceteraWrapper.AddAlertDelegate(EvBtnOKNewDataFromCloudPressed); 
        // The alert has an empty title, a localised message and a single OK button.
        IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons(string.Empty, TSingleton<LocalizationManager>.singleton.GetText("ID_ANDROID_GAME_PROGRESS"), new string[] { "OK" });
    }

    private void EvBtnOKNewDataFromCloudPressed(string strButton)
    {
        IDEtceteraWrapper.RemoveAlertDelegate(EvBtnOKNewDataFromCloudPressed); 
        // OK starts a fade, and its end reloads the StageSelector scene in
        // EvEndFadingToRealoadStage.
        FadeScreen.EventEndShowing -= EvEndFadingToRealoadStage;
        FadeScreen.EventEndShowing += EvEndFadingToRealoadStage;
        TSingleton<FadeScreen>.singleton.Visible = true;
    }

    private void EvEndFadingToRealoadStage()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToRealoadStage;
        TSingleton<LevelLoadingScreen>.singleton.LoadStage("StageSelector", true, true, true, false);
    }

    private void DisableBlinkingLockedStage()
    {
        if (m_BlinkingStageIcon != null)
        {
            StopCoroutine(m_BlinkingStageIcon);
            m_BlinkingStageIcon = null;
            _Stages[m_BlinkingStageIndex].StopBlinking();
        }
    }

    private void EvVipAvailable ()
    {
        // Each special-events handler below runs CheckSpecialEvents on every normal stage, not
        // only the selected one.
        for (int nStageIndex = 0; nStageIndex < _Stages.Length; nStageIndex++)
        {
            _Stages[nStageIndex].CheckSpecialEvents();
        }
    }

	private void EvCargoBoxAvailable ()
    {
        for (int nStageIndex = 0; nStageIndex < _Stages.Length; nStageIndex++)
        {
            _Stages[nStageIndex].CheckSpecialEvents();
        }
    }
	
    private void CheckRadarCard ()
    {
        for (int nStageIndex = 0; nStageIndex < _Stages.Length; nStageIndex++)
        {
            _Stages[nStageIndex].CheckSpecialEvents();
        }
    }

	private void EvEndShowichingDifficulty()
	{
        for (int nStageIndex = 0; nStageIndex < _Stages.Length; nStageIndex++)
        {
            _Stages[nStageIndex].CheckSpecialEvents();
        }	
	}
	
    private void EvBtnSpeedUpPlaneProductionPressed ()
    {
        // Hides the button row.
        _ButtonsMover.Visible = false;
    }

    // [Callback Input]  
    public override void          EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId)
    {
        base.EvVirtualButtonPressed(eButton, playerId);

        if (eButton == GameInput.EVirtualButton.Hangar)
        {
            // The gamepad Hangar shortcut works only while the hangar button is visible. It plays
            // the default touch sound, then takes the same path as pressing BtnHangar.
            if (_BtnUpgradeShop.Visible)
            {
                TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
                EvBtnUpgradeShopPressed();
                if (EventGamepadHangarPressed != null)
                    EventGamepadHangarPressed(); 
            }
        }    
    }


    //=================================================
    // Camera 3D Methods
    //=================================================

    [System.Diagnostics.Conditional("SCROLL_CAMERA")]
    private void CaptureCam3D()
    {
        // worldPositionStays is false, so the camera keeps its old local values under the new
        // root; these are then overwritten with the inspector pose.
        m_pCamera3D.SetParent(_Cam3DRoot, false);
        m_pCamera3D.localPosition   = _Cam3DLocalPos;
        m_pCamera3D.localRotation   = Quaternion.Euler(_Cam3DLocalRot);

        if (_AnimIntro != null)
        {
            _AnimIntro.Play();
        }
    }

    [System.Diagnostics.Conditional("SCROLL_CAMERA")]
    private void ReleaseCam3D()
    {
        // Restores the original parent and the local pose recorded in Start, so the camera returns
        // to where it began no matter what SetParent did to its world pose.
        m_pCamera3D.SetParent(m_pCamera3DParent);
        m_pCamera3D.localPosition = m_vCamera3DInitLocalPos;
        m_pCamera3D.localRotation = m_vCamera3DInitLocalRot;
    }

    #region DEBUGGING
    /// <summary>
    /// Calls to Log are compiled away unless DEBUG_DIALOG_SELECT_STAGE is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_DIALOG_SELECT_STAGE")]
    private void Log(string strLog)
    {
        Debug.Log(this.GetType().Name + " -> " + strLog);
    }

	#endregion
}
