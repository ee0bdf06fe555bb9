/*
 * Bestiary console dialog that builds its button lists once and switches between three of them:
 * the main list of radar and card buttons, the radar options and the radar stop list. Static
 * events from card, overview, radar and search buttons move visibility and focus between these
 * lists. They also play the mask animations that swap the card view and the overview, and scroll
 * the cards to the focused one. ESC walks back through the lists, and from the overview it starts
 * a fade that hides the dialog and notifies listeners. A successful scan stores the found stage
 * and difficulty, then waits for Select to load the stage selector.
 */
using UnityEngine;

public class DialogConsoleBestiary : TDialog
{
	[Header("Mask Animation")]
	public Animator _Animator;

    [Header("Scrolls")]
    public TButtonsMover _ScrollButtons;
    public StagesMover _ScrollCards;

    [Header("Buttons")]
    public ButtonConsoleSelectOption _ButtonRadar;
    [ArrayPrettyIndexer(1, "Button")]
	public ButtonConsoleSelectOption[] _Buttons;

    [Header("Radar")]
    [ArrayPrettyIndexer(1, "Button")]
    public ButtonConsoleSelectOption[] _ButtonsRadarOptions;
    public TButtonsMover _ScrollRadarOptions;
    [Space(10)]
    public ButtonConsoleSelectOption[] _ButtonsRadarStop;
    public TButtonsMover _ScrollRadarStop;

    public float _ScrollCardsInitPosXBackFromOverview = 30.0f;

    /// <summary>
    /// m_bOverviewSelected records whether the overview, rather than a card, was selected last. ESC
    /// uses it to choose between leaving the dialog and refocusing the first button.
    /// </summary>
    bool m_bOverviewSelected;
    bool m_bInitPerformed;

    public static event System.Action<DialogConsoleBestiary> EventShowed;
    public static event System.Action<DialogConsoleBestiary> EventEndFadingToMainMenu;
    public static event System.Action<DialogConsoleBestiary> EventBackFromRadarOptionsPressed;

    private bool IsRadarAvailable
    {
        // The radar is offered only until the last permanent card is collected.
        get
        {
            return !TSingleton<CardsManager>.singleton.LastPermanentCardCollected;
        }
    }

    public override void Awake()
    {
        base.Awake();
        BestiaryCardController.EventGotFocus += EvCardGotFocus;

        ButtonConsoleSelectCardOverview.EventButtonSelected += EvButtonOverviewSelected;
        ButtonConsoleSelectCard.EventButtonSelected += EvBtnSelectCardSelected;

        ButtonConsoleSelectRadar.EventButtonSelected += EvBtnSelectRadarSelected;
        ButtonConsoleSelectRadar.EventButtonPressed += EvBtnSelectRadarPressed;
        ButtonConsoleRadarSearch.EventButtonPressed += EvButtonRadarSearchPressed;
        ButtonConsoleRadarStop.EventButtonPressed += EvButtonRadarStopPressed;
        DlgRadarMsgSearchingFailed.EventEndShowing += EvSearchingCompleted;
        RadarController.EventScanSuccessful += EvSearchingCardSuccess;
    }

    public override void OnDestroy()
    {
        BestiaryCardController.EventGotFocus -= EvCardGotFocus;
        FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;

        ButtonConsoleSelectCardOverview.EventButtonSelected -= EvButtonOverviewSelected;
        ButtonConsoleSelectCard.EventButtonSelected -= EvBtnSelectCardSelected;

        ButtonConsoleSelectRadar.EventButtonSelected -= EvBtnSelectRadarSelected;
        ButtonConsoleSelectRadar.EventButtonPressed -= EvBtnSelectRadarPressed;
        ButtonConsoleRadarSearch.EventButtonPressed -= EvButtonRadarSearchPressed;
        ButtonConsoleRadarStop.EventButtonPressed -= EvButtonRadarStopPressed;
        DlgRadarMsgSearchingFailed.EventEndShowing -= EvSearchingCompleted;

        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        RadarController.EventScanSuccessful -= EvSearchingCardSuccess;

        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        InitStart();
    }

    protected void InitStart()
    {
        // This guard builds the lists only once, whether Start or ShowDialog runs first.
        if (m_bInitPerformed)
        {
            return;
        }

        _ScrollButtons.Init();

        // When the radar is available, its button is added before the card buttons, so it comes
        // first in the main list. The options and stop lists are built only in this case.
        if (IsRadarAvailable)
        {
            _ButtonRadar.gameObject.SetActive(true);
            _ButtonRadar.Init();
            _ScrollButtons.AddButton(_ButtonRadar.transform);

            _ScrollRadarOptions.Init();
            _ScrollRadarStop.Init();

            for (int i = 0; i < _ButtonsRadarOptions.Length; ++i)
            {
                _ButtonsRadarOptions[i].Init();
                _ScrollRadarOptions.AddButton(_ButtonsRadarOptions[i].transform);
            }

            for (int i = 0; i < _ButtonsRadarStop.Length; ++i)
            {
                _ButtonsRadarStop[i].Init();
                _ScrollRadarStop.AddButton(_ButtonsRadarStop[i].transform);
            }
        }
        else
        {
            _ButtonRadar.gameObject.SetActive(false);
        }

        for (int i = 0; i < _Buttons.Length; ++i)
        {
            _Buttons[i].Init();

            // Card buttons left disabled by their Init are hidden and kept out of the scroll list.
            if (_Buttons[i].Enabled)
            {
                _ScrollButtons.AddButton(_Buttons[i].transform);
            }
            else
            {
                _Buttons[i].gameObject.SetActive(false);
            }
        }

        m_bInitPerformed = true;
    }

    public override void ShowDialog()
    {
        InitStart();

        base.ShowDialog();

        // Raised after the base show, so each card controller loads its data and resets its flip
        // before focus is set below.
        if(EventShowed != null)
        {
            EventShowed(this);
        }

        _ScrollButtons.SetVisible(true);
        _ScrollRadarOptions.SetVisible(false);
        _ScrollRadarStop.SetVisible(false);

        SetFocusOnComponent(_ScrollButtons);
        // Focus starts on the first card button, so _Buttons must not be empty.
        _ScrollButtons.SetFocus(_Buttons[0].name);

        _ScrollCards.SetVisible(false);
    }

    public override void EvKeyESCPressed()
    {
        base.EvKeyESCPressed();

        // While a scan is running, ESC is refused with the disabled sound.
        if (_ScrollRadarStop.Visible)
        {
            TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
        }
        else if (_ScrollRadarOptions.Visible)
        {
            // From the radar options, ESC returns to the main list with focus on the radar button
            // and raises EventBackFromRadarOptionsPressed.
            _ScrollRadarOptions.Visible = false;
            _ScrollButtons.Visible = true;

            SetFocusOnComponent(_ScrollButtons);
            _ScrollButtons.SetFocus(_ButtonRadar.name);

            if(EventBackFromRadarOptionsPressed != null)
            {
                EventBackFromRadarOptionsPressed(this);
            }
        }
        else if (_ScrollButtons.Visible)
        {
            if (m_bOverviewSelected)
            {
                // TRANSITION
                FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
                // Removing the handler before adding it keeps a single subscription if ESC is
                // pressed again during the fade.
                FadeScreen.EventEndShowing += EvEndFadingToDialogMainMenu;
                TSingleton<FadeScreen>.singleton.Visible = true;
                // Leaving the bestiary resets the "NewCardUnlocked" preference to 0.
                PlayerPrefsWrapper.SetInt("NewCardUnlocked", 0);
            }
            else
            {
                // With a card selected, ESC first jumps back to the first button instead of
                // leaving.
                _ScrollButtons.SetFocus(_Buttons[0].name);
            }
        }
        else
        {
            TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
        }
    }

    void EvEndFadingToDialogMainMenu()
    {
        // The handler removes itself, then hides the dialog, then lets the card controllers clear
        // their just-collected effects and pending reveals.
        FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
        HideDialog();

        if(EventEndFadingToMainMenu != null)
        {
            EventEndFadingToMainMenu(this);
        }
    }

    void EvCardGotFocus(BestiaryCardController pCard)
    {
        if (pCard._FocusGameObject != null)
        {
            // Cards without a focus object leave the scroll where it is.
            _ScrollCards.MoveTo(pCard._FocusGameObject.localPosition);
        }
    }

    void EvButtonOverviewSelected(ButtonConsoleSelectCardOverview pButton)
    {
        // The flag stops repeated overview selections from replaying the mask animation.
        if(!m_bOverviewSelected)
        {
            _ScrollCards.Visible = false;
            _Animator.Play("mask_overview");
            m_bOverviewSelected = true;
        }
    }

    void EvBtnSelectCardSelected(ButtonConsoleSelectCard pButton)
    {
        if(m_bOverviewSelected)
        {
            m_bOverviewSelected = false;

            // When coming back from the overview with the cards hidden, the card root's x is reset
            // to _ScrollCardsInitPosXBackFromOverview (30 by default) before the cards show again.
            if(!_ScrollCards.Visible)
            {
                Vector3 v = _ScrollCards._Root.transform.localPosition;
                v.x = _ScrollCardsInitPosXBackFromOverview;
                _ScrollCards._Root.transform.localPosition = v;
            }

            _ScrollCards.Visible = true;
            _Animator.Play("mask_cards");
        }
    }

    void EvBtnSelectRadarSelected(ButtonConsoleSelectRadar pButton)
    {
        // Selecting the radar clears the overview flag, so a later ESC from the main list
        // refocuses the first button instead of leaving.
        m_bOverviewSelected = false;
    }

    void EvBtnSelectRadarPressed(ButtonConsoleSelectRadar pButton)
    {
        TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();

        _ScrollButtons.Visible = false;
        _ScrollRadarOptions.Visible = true;
        SetFocusOnComponent(_ScrollRadarOptions);

        // Focus moves to the first radar option, so _ButtonsRadarOptions must not be empty.
        _ScrollRadarOptions.SetFocus(_ButtonsRadarOptions[0].name);
    }

    void EvButtonRadarSearchPressed(ButtonConsoleRadarSearch pButton)
    {
        _ScrollRadarOptions.Visible = false;
        _ScrollRadarStop.Visible = true;
        SetFocusOnComponent(_ScrollRadarStop);

        // Starting a search swaps the options list for the stop list and focuses its first button.
        _ScrollRadarStop.SetFocus(_ButtonsRadarStop[0].name);
    }

    void EvButtonRadarStopPressed(ButtonConsoleRadarStop pButton)
    {
        _ScrollRadarStop.Visible = false;
        // Stopping hides the stop list and clears focus. The options list comes back in
        // EvSearchingCompleted, when the failed-search message ends.
        SetFocusOnComponent(null);
    }

    void EvSearchingCompleted()
    {
        _ScrollRadarOptions.Visible = true;
        SetFocusOnComponent(_ScrollRadarOptions);

        _ScrollRadarOptions.SetFocus(_ButtonsRadarOptions[0].name);
    }

    void EvSearchingCardSuccess(int nStage, EGameDifficulty eDifficulty)
    {
        GameSettings.SelectedStage = nStage;
        GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
        GameSettings.SelectedDifficulty = eDifficulty;

        // The difficulty is stored under "TmpDiff" plus the stage number plus "NORMAL"; for
        // example, stage 3 gives "TmpDiff3NORMAL".
        PlayerPrefsWrapper.SetInt("TmpDiff" + nStage + GameSettings.EStageType.NORMAL.ToString(), (int)eDifficulty);

        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        // Removing before adding keeps one subscription if success is reported more than once.
        // OnDestroy also removes it.
        GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    }

    void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID)
    {
        if (eButton == GameInput.EVirtualButton.Select)
        {
            TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
            // The handler unsubscribes before loading, so only the first Select press triggers the
            // load.
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
            TSingleton<LevelLoadingScreen>.singleton.LoadStage("StageSelector", true, true, true, false);
        }
    }

}
