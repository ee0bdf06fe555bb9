/*
 * Runs the console main menu. It collects its option buttons by name and decides from saved
 * progress which ones the navigation mover offers. Each press either acts at once or goes through
 * the shared fade screen. Most navigation uses one pattern: a press shows the fade screen and
 * registers a one-shot EventEndShowing handler, which hides this dialog and raises a static event
 * so another screen can open; that screen's EventEndFadingToMainMenu brings the menu back and
 * lifts the fade. Quitting goes through a second mover that holds No and Yes, and handlers added
 * on static events are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class DialogConsoleMainMenu : TDialog
{
    /// <summary>
    /// Awake uses the names of this mover's child transforms as lookup keys, so each child needs a
    /// unique name that matches a dialog component.
    /// </summary>
    public TButtonsMover _ButtonsMover;
    /// <summary>
    /// Holds only the No and Yes buttons of the quit confirmation; its Visible flag tells
    /// EvKeyESCPressed whether the confirmation is open.
    /// </summary>
    public TButtonsMover _ButtonsMoverConfirm;
    /// <summary>
    /// When set, Start adds every child of _ButtonsMover in hierarchy order instead of applying the
    /// progress checks in AddButtonsToMover.
    /// </summary>
    public bool _ShowAllButtons;

    /// <summary>
    /// Badges switched on or off each time ShowDialog runs, from saved flags and the prestige
    /// manager.
    /// </summary>
    [Header("New Items Indicators")]
    public GameObject _NewCardAvailable;
    public GameObject _NewSkinAvaialable;
    public GameObject _NewCopilotAvaialable;
    public GameObject _NewPrestigePointsToCollect;

    /// <summary>
    /// Raised as soon as the prestige button is pressed, before its fade completes.
    /// </summary>
    public static event Action EventButtonPrestigeAchievementsPressed;

    /// <summary>
    /// Each EventEndFadingTo... event is raised only after the fade screen is fully shown and this
    /// dialog has been hidden behind it.
    /// </summary>
    public static event Action EventEndFadingToOptions;

    public static event Action EventEndFadingToSelectShip;
    public static event Action EventEndFadingToSelectTechnician;
    public static event Action EventEndFadingToTrophies;
    public static event Action EventEndFadingToPrestigeAchievements;
    public static event Action EventEndFadingToLeaderboards;

    public static event Action EventEndFadingToBestiary;

    /// <summary>
    /// Raised after the stage selector load has been requested; MainMenuExclamationManager uses it
    /// to detach from its exclamation marks.
    /// </summary>
    public static event Action EventButtonStartGamePressed;
    /// <summary>
    /// EventDialogShowed fires before the base dialog is shown, and EventDialogHidden fires after
    /// it is hidden.
    /// </summary>
    public static event Action EventDialogShowed;
    public static event Action EventDialogHidden;
    /// <summary>
    /// Maps a GameObject name to its button; it is filled once in Awake, and indexing a name that
    /// was never added throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, ButtonConsoleSelectOption> m_vAllButtons = new Dictionary<string, ButtonConsoleSelectOption>();
    /// <summary>
    /// Counts Start presses held back while a platform login is in progress; any value above zero
    /// lets the next press through.
    /// </summary>
    int m_nNumPressedStart;
    TDialogComponent m_COLastPressedButton;

    /// <summary>
    /// Called on awake.
    /// </summary>
    public override void Awake()
    {
        // Builds the name lookup before Start needs it. Dictionary.Add throws if two children
        // share a name, or if a child is itself named Btn_MainMenu_No or Btn_MainMenu_Yes. The as
        // cast stores null for a component that is not a ButtonConsoleSelectOption.
        base.Awake();
        Transform coTransform = _ButtonsMover.transform;
        string strName;
        for (int i = 0; i < coTransform.childCount; i++)
        {
            strName = coTransform.GetChild(i).name;
            m_vAllButtons.Add(strName, GetDialogComponent(strName) as ButtonConsoleSelectOption);
        }
        // The confirmation buttons are added by explicit name rather than from the main mover's
        // children.
        m_vAllButtons.Add("Btn_MainMenu_No", GetDialogComponent("Btn_MainMenu_No") as ButtonConsoleSelectOption);
        m_vAllButtons.Add("Btn_MainMenu_Yes", GetDialogComponent("Btn_MainMenu_Yes") as ButtonConsoleSelectOption);

        AudioListener.volume = 1;
        // Because this subscription is added here as well as in the login flow, any successful
        // login hides the fade screen, even one not started from this menu.
        // EvFadeInToLogInCompleted removes it before adding it again to avoid a second copy.
        IDGameCenterWrapper.EventLogInSuccess += EvLogInToGPlusSuccess;
        DialogConsoleOptions.EventEndFadingToMainMenu += EvDialogOptionsEndFadingToMainMenu;
        DialogConsoleLeaderboards.EventEndFadingToMainMenu += EvDialogLeaderboardsEndFadingToMainMenu;
        DialogConsoleSelectShip.EventEndFadingToMainMenu += EvDialogSelectShipEndFadingToMainMenu;
        DialogConsoleBestiary.EventEndFadingToMainMenu += EvDialogBestiaryEndFadingToMainMenu;
        DialogConsoleSelectTechnician.EventEndFadingToMainMenu += EvDialogSelectTechnicianEndFadingToMainMenu;
        DialogConsolePrestigeAchievements.EventEndFadingToMainMenu += EvDialogPrestigeAchievementsEndFadingToMainMenu;
        DialogConsoleTrophies.EventEndFadingToMainMenu += EvDialogTrophiesEndFadingToMainMenu;
    }

    /// <summary>
    /// Called on destroy.
    /// </summary>
    public override void OnDestroy()
    {
        // Removes every handler this dialog may have put on static events. Removing a handler that
        // was never added does nothing, so the one-shot handlers can be listed unconditionally.
        FadeScreen.EventEndShowing -= EvEndFadingToOptions;
        FadeScreen.EventEndShowing -= EvEndFadingToDialogLeaderboards;
        FadeScreen.EventEndShowing -= EvEndFadingToBestiary;
        FadeScreen.EventEndShowing -= EvEndFadingToSelectShip;
        FadeScreen.EventEndShowing -= EvEndFadingToSelectTechnician;
        FadeScreen.EventEndShowing -= EvEndFadingToPrestigeAchievements;
        FadeScreen.EventEndShowing -= EvEndFadingToTrohies;
        FadeScreen.EventEndShowing -= EvFadeInToLogInCompleted;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInToGPlusSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInToGPlusFailed;
        FadeScreen.EventEndHiding -= EvForceLogInToGooglePlus;
        FadeScreen.EventEndShowing -= EvFadeScreenToQuitEndShowing;
        FadeScreen.EventEndShowing -= EvEndFadingToOptions;
        DialogConsoleOptions.EventEndFadingToMainMenu -= EvDialogOptionsEndFadingToMainMenu;
        DialogConsoleLeaderboards.EventEndFadingToMainMenu -= EvDialogLeaderboardsEndFadingToMainMenu;
        DialogConsoleSelectShip.EventEndFadingToMainMenu -= EvDialogSelectShipEndFadingToMainMenu;
        DialogConsoleBestiary.EventEndFadingToMainMenu -= EvDialogBestiaryEndFadingToMainMenu;
        DialogConsoleSelectTechnician.EventEndFadingToMainMenu -= EvDialogSelectTechnicianEndFadingToMainMenu;
        DialogConsolePrestigeAchievements.EventEndFadingToMainMenu -= EvDialogPrestigeAchievementsEndFadingToMainMenu;
        DialogConsoleTrophies.EventEndFadingToMainMenu -= EvDialogTrophiesEndFadingToMainMenu;
        DialogConsoleUnlockTechnician.EventTechnicianUnlocked -= DialogConsoleUnlockTechnician_EventTechnicianUnlocked;
        DialogConsoleUnlockTechnician.EventEndFadingToSelectTechnician -= DialogConsoleUnlockTechnician_EventEndFadingToSelectTechnician;
        DialogConsoleUnlockTechnician.EventEndFadingToPrestigeAchievements -= DialogConsoleUnlockTechnician_EventEndFadingToPrestigeAchievements;

        base.OnDestroy();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Every registered button, including No and Yes, is initialised before either mover
        // receives it.
        foreach (var coButton in m_vAllButtons)
        {
            coButton.Value.Init();
        }
        // ShowDialog also raises EventDialogShowed and refreshes the new-item badges.
        ShowDialog();
        SetFocusOnComponent(_ButtonsMover);
        _ButtonsMover.Init();
        _ButtonsMoverConfirm.Init();
        if (!_ShowAllButtons)
        {
            AddButtonsToMover();
        }
        else
        {
            AddAllButtonsToMover();
        }
        // AddButtonsToMover always adds Btn_MainMenu_Start, so the menu opens focused on it.
        _ButtonsMover.SetFocus("Btn_MainMenu_Start");
        // The quit confirmation starts hidden; EvBtnExitPressed is what shows it.
        _ButtonsMoverConfirm.SetVisible(false);
        // Fades in the first entry of the music manager's song list.
        MainMenuMusicManager.singleton.FadeIn(MainMenuMusicManager.singleton._Songs[0]);

        // Hides the fade screen, so the menu is uncovered when the scene opens.
        TSingleton<FadeScreen>.singleton.SetVisible(false);
        GameInput.IsActive = false;
    }

    void AddButtonsToMover()
    {
        // ExitGame, Options and Start are added unconditionally. Each other button is added when
        // its progress condition holds and has its GameObject deactivated when it fails.
        _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_ExitGame"].transform);
        _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Options"].transform);
        // Leaderboard and Prestige are both withheld while the tutorial status is FIRST_PLAY.
        if (TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY)
        {
            _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Leaderboard"].transform);
        }
        else
        {
            m_vAllButtons["Btn_MainMenu_Leaderboard"].gameObject.SetActive(false);
        }
        _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Start"].transform);
        
        if (CardsManager.singleton.HasCollectedAnyCard)
        {
            _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Cards"].transform);
        }
        else
        {
            m_vAllButtons["Btn_MainMenu_Cards"].gameObject.SetActive(false);
        }
        // Technicians is the only button re-activated explicitly.
        // DialogConsoleUnlockTechnician_EventTechnicianUnlocked runs this method again after an
        // unlock, and the earlier call may have deactivated the button.
        if (TechniciansManager.singleton.AnyTechnicianUnlocked)
        {
            m_vAllButtons["Btn_MainMenu_Technicians"].gameObject.SetActive(true);
            _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Technicians"].transform);
        }
        else
        {
            m_vAllButtons["Btn_MainMenu_Technicians"].gameObject.SetActive(false);
            // Removing before adding keeps exactly one subscription, however often this method
            // runs while no technician is unlocked.
            DialogConsoleUnlockTechnician.EventTechnicianUnlocked -= DialogConsoleUnlockTechnician_EventTechnicianUnlocked;
            DialogConsoleUnlockTechnician.EventTechnicianUnlocked += DialogConsoleUnlockTechnician_EventTechnicianUnlocked;
        }
        if (SkinsManager.singleton.HasCollectedAnySkinParts)
        {
            _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Ships"].transform);
        }
        else
        {
            m_vAllButtons["Btn_MainMenu_Ships"].gameObject.SetActive(false);
        }
        if (TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY)
        {
            _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Prestige"].transform);
        }
        else
        {
            m_vAllButtons["Btn_MainMenu_Prestige"].gameObject.SetActive(false);
        }

        // Trophies needs boss 1 to have been killed on Normal difficulty, as checked by
        // IsBossKilled.
        if (this.IsBossKilled(EGameDifficulty.Normal, 1))
        {
            _ButtonsMover.AddButton(m_vAllButtons["Btn_MainMenu_Trophies"].transform);
        }
        else
        {
            m_vAllButtons["Btn_MainMenu_Trophies"].gameObject.SetActive(false);
        }
        // The confirmation mover gets No then Yes on every call, including the rebuild after a
        // technician unlock, which runs after _ButtonsMoverConfirm.Init.
        _ButtonsMoverConfirm.AddButton(m_vAllButtons["Btn_MainMenu_No"].transform);
        _ButtonsMoverConfirm.AddButton(m_vAllButtons["Btn_MainMenu_Yes"].transform);


    }

    void DialogConsoleUnlockTechnician_EventTechnicianUnlocked(UnlockTechnicianController obj)
    {
        // Runs once, when a technician is unlocked while the button is hidden. It removes itself,
        // re-initialises both movers and rebuilds them, so the Technicians button appears if
        // TechniciansManager now reports an unlock. It then arms one-shot handlers that restore
        // focus to Prestige or Technicians, depending on which screen the unlock dialog fades to.
        DialogConsoleUnlockTechnician.EventTechnicianUnlocked -= DialogConsoleUnlockTechnician_EventTechnicianUnlocked;
        m_vAllButtons["Btn_MainMenu_Prestige"].IsSelected = false;
        _ButtonsMover.Init();
        _ButtonsMoverConfirm.Init();
        AddButtonsToMover();
        // Remove then add leaves one subscription each, even after repeated unlocks.
        DialogConsoleUnlockTechnician.EventEndFadingToSelectTechnician -= DialogConsoleUnlockTechnician_EventEndFadingToSelectTechnician;
        DialogConsoleUnlockTechnician.EventEndFadingToPrestigeAchievements -= DialogConsoleUnlockTechnician_EventEndFadingToPrestigeAchievements;
        DialogConsoleUnlockTechnician.EventEndFadingToSelectTechnician += DialogConsoleUnlockTechnician_EventEndFadingToSelectTechnician;
        DialogConsoleUnlockTechnician.EventEndFadingToPrestigeAchievements += DialogConsoleUnlockTechnician_EventEndFadingToPrestigeAchievements;
	}

    void DialogConsoleUnlockTechnician_EventEndFadingToPrestigeAchievements(DialogConsoleUnlockTechnician obj)
    {
        // One-shot handler: once the unlock dialog has faded to the prestige screen, focus returns
        // to the Prestige button.
        DialogConsoleUnlockTechnician.EventEndFadingToPrestigeAchievements -= DialogConsoleUnlockTechnician_EventEndFadingToPrestigeAchievements;
        _ButtonsMover.SetFocus("Btn_MainMenu_Prestige");
    }

    void DialogConsoleUnlockTechnician_EventEndFadingToSelectTechnician(DialogConsoleUnlockTechnician obj)
    {
        // One-shot handler: the Technicians button takes focus when the unlock dialog fades to the
        // technician screen.
        DialogConsoleUnlockTechnician.EventEndFadingToSelectTechnician -= DialogConsoleUnlockTechnician_EventEndFadingToSelectTechnician;
        _ButtonsMover.SetFocus("Btn_MainMenu_Technicians");
    }
    void AddAllButtonsToMover()
    {
        // Adds every child of the main mover in hierarchy order, with no progress checks and no
        // deactivation; the confirmation mover is left untouched.
        Transform coTransform = _ButtonsMover.transform;
        for (int i = 0; i < coTransform.childCount; i++)
        {
            _ButtonsMover.AddButton(m_vAllButtons[coTransform.GetChild(i).name].transform);
        }
    }

    /// <summary>
    /// Buttons the pressed.
    /// </summary>
    /// <param name="coDialogComponent">Co dialog component.</param>
    /// <param name="nTouchID">Touch I.</param>
    /// <param name="coCamera">Co camera.</param>
    protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
    {
        // Dispatches on the pressed GameObject's name, so renaming a button in the scene
        // disconnects it without error. Unmatched names, NavigationButtons among them, do nothing.
        m_COLastPressedButton = coDialogComponent;
        switch (coDialogComponent.name)
        {
            case "Btn_MainMenu_Start":
                // Start always selects single-player mode before loading.
                GameSettings.CooperativeMode = false;
                this.EvBtnStartGamePressed();
                break;
            case "Btn_MainMenu_Options":
                EvBtnOptionsPressed();
                break;
            case "Btn_MainMenu_Leaderboard":
                EvBtnGameCenterPressed();
                break;
            // The Cards button leads to the bestiary screen.
            case "Btn_MainMenu_Cards":

                this.EvBtnBestiaryPressed();
                break;
            case "Btn_MainMenu_ExitGame":
                this.EvBtnExitPressed();
                break;
            case "Btn_MainMenu_No":
                this.EvBtnNoPressed();
                break;
            case "Btn_MainMenu_Yes":
                this.EvBtnYesPressed();
                break;
            case "NavigationButtons":
                break;
            // Btn_MainMenu_Gplus starts the platform login; it is not among the buttons
            // AddButtonsToMover adds.
            case "Btn_MainMenu_Gplus":
                this.EvBtnLogInToGPlusPressed();
                break;
            case "Btn_MainMenu_Ships":
                EvBtnShipsPressed();
                break;
            case "Btn_MainMenu_Technicians":
                EvBtnTechniciansPressed();
                break;
            case "Btn_MainMenu_Prestige":
                EvBtnPrestigeAchievementsPressed();
                break;
            case "Btn_MainMenu_Trophies":
                EvBtnTropiesPressed();
                break;
        }
    }

    void EvBtnStartGamePressed()
    {

        // The game starts when no login is in progress. During a login the first press is only
        // counted: with IsLogging true, the first press raises m_nNumPressedStart from 0 to 1 and
        // the second press loads.
        if (!IDGameCenterWrapper.singleton.IsLogging || m_nNumPressedStart > 0)
        {
            // A SelectedStage of -1 is replaced by stage 1 on Normal difficulty with the NORMAL
            // stage type.
            if (GameSettings.SelectedStage == -1)
            {
                GameSettings.SelectedStage = 1;
                GameSettings.SelectedDifficulty = EGameDifficulty.Normal;
                GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
            }

            LevelLoadingScreen.singleton.LoadStage("StageSelector", true, true, true, false);
            if (EventButtonStartGamePressed != null)
            {
                EventButtonStartGamePressed();
            }
        }
        else
        {
            m_nNumPressedStart++;
        }
    }

    /// <summary>
    /// Evs the button options pressed.
    /// </summary>
    void EvBtnOptionsPressed()
    {
        // Starts the fade and arms EvEndFadingToOptions. Removing before adding keeps one
        // subscription when the button is pressed again during the fade.
        TSingleton<FadeScreen>.singleton.Visible = true;
        FadeScreen.EventEndShowing -= EvEndFadingToOptions;
        FadeScreen.EventEndShowing += EvEndFadingToOptions;
    }

    /// <summary>
    /// Evs the button game center pressed.
    /// </summary>
    void EvBtnGameCenterPressed()
    {
        TSingleton<FadeScreen>.singleton.Visible = true;
        FadeScreen.EventEndShowing -= EvEndFadingToDialogLeaderboards;
        FadeScreen.EventEndShowing += EvEndFadingToDialogLeaderboards;
    }

    void EvBtnBestiaryPressed()
    {
        TSingleton<FadeScreen>.singleton.Visible = true;
        FadeScreen.EventEndShowing -= EvEndFadingToBestiary;
        FadeScreen.EventEndShowing += EvEndFadingToBestiary;
    }

    void EvBtnTechniciansPressed()
    {
        // Same fade-then-switch pattern as EvBtnOptionsPressed, except the handler is armed before
        // the fade starts.
        FadeScreen.EventEndShowing -= EvEndFadingToSelectTechnician;
        FadeScreen.EventEndShowing += EvEndFadingToSelectTechnician;
        TSingleton<FadeScreen>.singleton.Visible = true;
    }
    
    void EvBtnPrestigeAchievementsPressed()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToPrestigeAchievements;
        FadeScreen.EventEndShowing += EvEndFadingToPrestigeAchievements;
        TSingleton<FadeScreen>.singleton.Visible = true;
        // Unlike the other navigation buttons, this one also notifies listeners immediately,
        // before the fade completes.
        if (EventButtonPrestigeAchievementsPressed != null)
        {
            EventButtonPrestigeAchievementsPressed();
        }
    }

	void EvBtnTropiesPressed()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToTrohies;
		FadeScreen.EventEndShowing += EvEndFadingToTrohies;
		TSingleton<FadeScreen>.singleton.Visible = true;
	}

    void EvBtnShipsPressed()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToSelectShip;
        FadeScreen.EventEndShowing += EvEndFadingToSelectShip;
        TSingleton<FadeScreen>.singleton.Visible = true;
    }

    void EvEndFadingToSelectShip()
    {
        // One-shot end-of-fade handler. It removes itself so that later fades, such as the fade
        // back to the menu, do not reopen this path, then hides the menu and raises the event for
        // the ship screen.
        FadeScreen.EventEndShowing -= EvEndFadingToSelectShip;
        HideDialog();
        if (EventEndFadingToSelectShip != null)
        {
            EventEndFadingToSelectShip();
        }
    }

    void EvEndFadingToSelectTechnician()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToSelectTechnician;
        HideDialog();
        if (EventEndFadingToSelectTechnician != null)
        {
            EventEndFadingToSelectTechnician();
        }
    }

    void EvEndFadingToPrestigeAchievements()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToPrestigeAchievements;
        HideDialog();
        if (EventEndFadingToPrestigeAchievements != null)
        {
            EventEndFadingToPrestigeAchievements();
        }
    }

    void EvEndFadingToTrohies()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToTrohies;
        HideDialog();
        if (EventEndFadingToTrophies != null)
        {
            EventEndFadingToTrophies();
        }
    }

    void EvDialogTrophiesEndFadingToMainMenu(DialogConsoleTrophies pDialog)
    {
        // The trophies screen has finished returning: the menu is shown again, which refreshes its
        // badges, and the fade screen is lifted to reveal it.
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    /// <summary>
    /// Evs the force log in to google plus.
    /// </summary>
    void EvForceLogInToGooglePlus()
    {
        // Runs once after the fade screen finishes hiding. It resets the ForceToLogIn preference
        // to 0 and then takes the normal login path.
        FadeScreen.EventEndHiding -= EvForceLogInToGooglePlus;
        PlayerPrefsWrapper.SetInt("ForceToLogIn", 0);
        EvBtnLogInToGPlusPressed();
    }

    /// <summary>
    /// Evs the button log in to GP lus pressed.
    /// </summary>
    void EvBtnLogInToGPlusPressed()
    {
        // Login itself begins only after the fade screen is fully shown, in
        // EvFadeInToLogInCompleted.
        FadeScreen.EventEndShowing -= EvFadeInToLogInCompleted;
        FadeScreen.EventEndShowing += EvFadeInToLogInCompleted;
        TSingleton<FadeScreen>.singleton.Visible = true;
    }

    /// <summary>
    /// Evs the fade in to log in completed.
    /// </summary>
    void EvFadeInToLogInCompleted()
    {
        // Both outcome handlers are armed before LogIn is called, so a result reported during the
        // call still reaches them. Remove then add avoids a second copy of the success handler
        // that Awake already added.
        FadeScreen.EventEndShowing -= EvFadeInToLogInCompleted;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInToGPlusSuccess;
        IDGameCenterWrapper.EventLogInSuccess += EvLogInToGPlusSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInToGPlusFailed;
        IDGameCenterWrapper.EventLogInFailed += EvLogInToGPlusFailed;
        IDGameCenterWrapper.singleton.LogIn();
    }

    /// <summary>
    /// Evs the log in to GP lus success.
    /// </summary>
    void EvLogInToGPlusSuccess()
    {
        // Success and failure end the same way: the fade is lifted and both handlers are removed,
        // so neither fires for a later login.
        TSingleton<FadeScreen>.singleton.Visible = false;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInToGPlusSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInToGPlusFailed;
    }

    /// <summary>
    /// Evs the log in to google plus failed.
    /// </summary>
    /// <param name="strError">String error.</param>
    void EvLogInToGPlusFailed(string strError)
    {
        // Same cleanup as success; the error string is not inspected.
        TSingleton<FadeScreen>.singleton.Visible = false;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInToGPlusSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInToGPlusFailed;
    }

    /// <summary>
    /// Evs the fade screen to quit end showing.
    /// </summary>
    void EvFadeScreenToQuitEndShowing()
    {
        // Application.Quit runs only once the fade has fully covered the screen.
        FadeScreen.EventEndShowing -= EvFadeScreenToQuitEndShowing;
        Application.Quit();
    }

    /// <summary>
    /// Evs the button exit pressed.
    /// </summary>
    void EvBtnExitPressed()
    {
        // Swaps the main mover for the confirmation pair. Both focus highlights are hidden, focus
        // is placed on No so that confirming straight away answers No, and input focus moves to
        // the confirmation mover before it is shown.
        _ButtonsMover.Visible = false;
        m_vAllButtons["Btn_MainMenu_No"]._Focus.SetVisible(false);
        m_vAllButtons["Btn_MainMenu_Yes"]._Focus.SetVisible(false);
        _ButtonsMoverConfirm.SetFocus("Btn_MainMenu_No");
        SetFocusOnComponent(_ButtonsMoverConfirm);
        _ButtonsMoverConfirm.Visible = true;
    }

    /// <summary>
    /// Evs the key esc pressed.
    /// </summary>
    public override void EvKeyESCPressed()
    {
        // ESC opens the confirmation when it is hidden and cancels it when it is shown, so two
        // presses return to the menu.
        base.EvKeyESCPressed();
        if (!_ButtonsMoverConfirm.Visible)
        {
            EvBtnExitPressed();
        }
        else
        {
            EvBtnNoPressed();
        }
    }

    /// <summary>
    /// Evs the button no pressed.
    /// </summary>
    void EvBtnNoPressed()
    {
        // Restores the main mover and gives it input focus back from the confirmation pair.
        _ButtonsMover.Visible = true;
        SetFocusOnComponent(_ButtonsMover);
        _ButtonsMoverConfirm.Visible = false;
    }

    /// <summary>
    /// Evs the button yes pressed.
    /// </summary>
    void EvBtnYesPressed()
    {
        // Yes quits through a fade: the screen is covered first, then EvFadeScreenToQuitEndShowing
        // calls Application.Quit.
        FadeScreen.EventEndShowing -= EvFadeScreenToQuitEndShowing;
        FadeScreen.EventEndShowing += EvFadeScreenToQuitEndShowing;
        TSingleton<FadeScreen>.singleton.Visible = true;
    }

    public override void ShowDialog()
    {
        if (EventDialogShowed != null)
        {
            EventDialogShowed();
        }
        base.ShowDialog();

        // The card badge needs the stored value to be exactly 1, while the skin and copilot badges
        // accept any positive count; a missing key reads as 0 and leaves the badge off.
        _NewCardAvailable.SetActive(PlayerPrefsWrapper.GetInt("NewCardUnlocked", 0) == 1);
        _NewSkinAvaialable.SetActive(PlayerPrefsWrapper.GetInt("NewSkinUnlocked", 0) > 0);
        _NewCopilotAvaialable.SetActive(PlayerPrefsWrapper.GetInt("NewCopilotUnlocked", 0) > 0);
        _NewPrestigePointsToCollect.SetActive(PrestigeManager.singleton.IsStarReadyToCollect);
    }

    /// <summary>
    /// Returns true only when Stage&lt;n&gt;Status is exactly 2 and the secure kill counter for
    /// that boss and difficulty is positive. For boss 1 and a difficulty whose integer value is 2,
    /// it reads Stage1Status and BossKills_1_2.
    /// </summary>
    bool IsBossKilled(EGameDifficulty difficulty, int nBossID)
    {
        // Starting the concatenation from string.Empty makes nBossID text first, so the char '_'
        // is appended as a character instead of its code being added to the integer.
        string strDifficulty = string.Empty + nBossID + '_' + ((int)difficulty);
        bool bBossEvolutionUnlocked = false;
        if (PlayerPrefsWrapper.GetInt("Stage" + nBossID + "Status", 0) == 2)
        {
            bBossEvolutionUnlocked = true;
        }
        // The kill counter is read with GetIntSecure, while the stage status is read with plain
        // GetInt.
        if (bBossEvolutionUnlocked && PlayerPrefsWrapper.GetIntSecure("BossKills_" + strDifficulty, 0) > 0)
        {
            return true;
        }
        return false;
    }

    public override void HideDialog()
    {
        // The order is the reverse of ShowDialog: the base dialog hides first, then listeners are
        // told.
        base.HideDialog();
        if (EventDialogHidden != null)
        {
            EventDialogHidden();
        }
    }
    /// <summary>
    /// Evs the end fading to bestiary.
    /// </summary>
    void EvEndFadingToBestiary()
    {
        // End of the Cards button's fade; hands over to the bestiary screen.
        FadeScreen.EventEndShowing -= EvEndFadingToBestiary;
        HideDialog();
        if (EventEndFadingToBestiary != null)
        {
            EventEndFadingToBestiary();
        }
    }

    /// <summary>
    /// Evs the end fading to dialog leaderboards.
    /// </summary>
    void EvEndFadingToDialogLeaderboards()
    {
        // The leaderboard path also reports all completed achievements, after hiding the menu and
        // before raising the leaderboard event.
        FadeScreen.EventEndShowing -= EvEndFadingToDialogLeaderboards;
        HideDialog();
        AchievementsManager.singleton.ReportAllCompletedAchievements();
        if (EventEndFadingToLeaderboards != null)
        {
            EventEndFadingToLeaderboards();
        }
    }

    /// <summary>
    /// Evs the end fading to options.
    /// </summary>
    void EvEndFadingToOptions()
    {
        FadeScreen.EventEndShowing -= EvEndFadingToOptions;
        HideDialog();
        if (EventEndFadingToOptions != null)
        {
            EventEndFadingToOptions();
        }
    }

    void EvDialogOptionsEndFadingToMainMenu()
    {
        // Every return from another screen does the same two steps: show the menu, which raises
        // EventDialogShowed and refreshes the badges, then lift the fade.
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    void EvDialogLeaderboardsEndFadingToMainMenu(DialogConsoleLeaderboards pDialog)
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    void EvDialogSelectShipEndFadingToMainMenu(DialogConsoleSelectShip pDialog)
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    void EvDialogBestiaryEndFadingToMainMenu(DialogConsoleBestiary pDialog)
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    void EvDialogSelectTechnicianEndFadingToMainMenu(DialogConsoleSelectTechnician pDialog)
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    void EvDialogPrestigeAchievementsEndFadingToMainMenu(DialogConsolePrestigeAchievements pDialog)
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }
}
