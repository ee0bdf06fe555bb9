/*
 * The pause dialog, which opens when the game panel's pause event fires and holds two scrolls: the
 * main options and an exit confirmation. Exit swaps to the confirmation scroll, and no or back
 * swaps back. Yes raises the main-menu event and loads the stage selector, then raises the quit
 * event once loading starts. Resume hides the dialog and raises the resume event, but a guard set
 * on showing swallows the first resume press until it expires. The buttons' static events are
 * wired in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds a DialogFadeInOut automatically when this dialog is added to an object.
/// </summary>
[RequireComponent(typeof(DialogFadeInOut))]
public class DialogConsolePauseMenu : TDialog
{
    // Events
    public static event Action EventBtnResumePressed;
    public static event Action EventBtnMainMenuPressed;
    public static event Action EventQuitStage;
    public static event Action EventRestartStage;
    public static event Action<DialogConsolePauseMenu>  EventDialogShowed;

    public static event Action EventButtonBackFromOptionsPressed;
    public static event Action EventButtonBackFromExitOptionsPressed;

    // Public Variables
    [Header("Scrolls")]
    public TButtonsMover _ScrollButtonsOptions;
    public TButtonsMover _ScrollButtonsExit;

    [Header("Buttons")]
    [ArrayPrettyIndexer(1, "Option")]
    public ButtonConsoleSelectOption[] _ButtonsOptions;
    [ArrayPrettyIndexer(1, "Option")]
    public ButtonConsoleSelectOption[] _ButtonsExit;

    // Private Variables
    private Boolean disableInput = false;
    /// <summary>
    /// Seconds left before DelayEnableInput clears disableInput, the guard that makes a resume
    /// press be dropped while it is set; counted in unscaled time.
    /// </summary>
    private Single m_fDisableInputTimer = 0f;

    public sealed override void Awake()
    {
        base.Awake();
        DialogConsoleGamePanel.EventBtnPausePressed += EvBtnPauseMenuPressed;
        ButtonPauseMenuResume.EventButtonPressed += EvBtnResumePressed;
        ButtonPauseMenuExit.EventButtonPressed += EvBtnExitPressed;
        ButtonPauseMenuExitNo.EventButtonPressed += EvBtnExitNoPressed;
        ButtonPauseMenuExitYes.EventButtonPressed += EvBtnExitYesPressed;

    }

    public override void OnDestroy()
    {
        DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPauseMenuPressed;
        ButtonPauseMenuResume.EventButtonPressed -= EvBtnResumePressed;
        ButtonPauseMenuExit.EventButtonPressed -= EvBtnExitPressed;
        ButtonPauseMenuExitNo.EventButtonPressed -= EvBtnExitNoPressed;
        ButtonPauseMenuExitYes.EventButtonPressed -= EvBtnExitYesPressed;

        // This handler is attached only when yes is pressed, so it is removed here as well.
        LevelLoadingScreen.EventStartLoadingScene -= EvStartLoadingMainMenu;
        base.OnDestroy();
    }

    /// <summary>
    /// Each scroll is initialised before buttons are added to it, and each button is initialised
    /// before it is added. The dialog is hidden at the end so it starts closed.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        disableInput = false;

        _ScrollButtonsOptions.Init();
        _ScrollButtonsExit.Init();

        for (int i = 0; i < _ButtonsOptions.Length; ++i)
        {
            _ButtonsOptions[i].Init();
            _ScrollButtonsOptions.AddButton(_ButtonsOptions[i].transform, -1);
        }

        for (int i = 0; i < _ButtonsExit.Length; ++i)
        {
            _ButtonsExit[i].Init();
            _ScrollButtonsExit.AddButton(_ButtonsExit[i].transform, -1);
        }

        HideDialogNow();
    }

    public override void ShowDialog()
    {
        // Set first, so resume presses that arrive while the dialog opens are swallowed.
        disableInput = true;
        // Raised before the base show, so listeners such as the pause panels reset first.
        if (EventDialogShowed != null)
            EventDialogShowed(this);

        base.ShowDialog();
        SetFocusOnComponent(_ScrollButtonsOptions);
        // Focuses the third options button, so _ButtonsOptions needs at least three entries. The
        // exit scroll is pre-focused on its first button and hidden.
        _ScrollButtonsOptions.SetFocus(_ButtonsOptions[2].name);
        _ScrollButtonsExit.SetFocus(_ButtonsExit[0].name);
        _ScrollButtonsExit.SetVisible(false);
    }

    void EvBtnResumePressed(ButtonPauseMenuResume pButton)
    {
        // The first resume press during the guard is dropped and also lifts the guard, so the next
        // press goes through.
        if (disableInput)
        {
            disableInput = false;
            return;
        }
        HideDialog();
        if (EventBtnResumePressed != null)
            EventBtnResumePressed();
    }

    void EvBtnExitPressed(ButtonPauseMenuExit pButton)
    {
        _ScrollButtonsOptions.Visible = false;
        SetFocusOnComponent(_ScrollButtonsExit);
        _ScrollButtonsExit.Visible = true;
        _ScrollButtonsExit.SetFocus(_ButtonsExit[0].name);
    }

    void EvBtnExitNoPressed(ButtonPauseMenuExitNo pButton)
    {
        _ScrollButtonsExit.Visible = false;
        _ScrollButtonsOptions.Visible = true;
        SetFocusOnComponent(_ScrollButtonsOptions);
    }

    void EvBtnExitYesPressed(ButtonPauseMenuExitYes pButton)
    {
        // Removing before adding keeps the handler from being attached twice if yes is pressed
        // more than once.
        LevelLoadingScreen.EventStartLoadingScene -= EvStartLoadingMainMenu;
        LevelLoadingScreen.EventStartLoadingScene += EvStartLoadingMainMenu;

        if (EventBtnMainMenuPressed != null)
            EventBtnMainMenuPressed();

        // The quit event follows from EvStartLoadingMainMenu once the loading screen reports that
        // loading has started.
        TSingleton<LevelLoadingScreen>.singleton.LoadStage("StageSelector", true, true, true, false);
    }

    void EvStartLoadingMainMenu(String strStageName)
    {
        if (EventQuitStage != null)
            EventQuitStage();
    }

    void EvBtnPauseMenuPressed()
    {
        ShowDialog();
    }

    public override void EvKeyESCPressed()
    {
        base.EvKeyESCPressed();
        // Back from the main options acts like resume, guard included, and then raises
        // back-from-options. Back from the exit scroll raises an event that ButtonPauseMenuExitNo
        // turns into its own press, which returns to the options.
        if (_ScrollButtonsOptions.Visible)
        {
            EvBtnResumePressed(null);
            if (EventButtonBackFromOptionsPressed != null)
                EventButtonBackFromOptionsPressed();
        }
        else
        {
            if (EventButtonBackFromExitOptionsPressed != null)
                EventButtonBackFromExitOptionsPressed();
        }
    }

    /// <summary>
    /// Counts the timer down once per frame in unscaled time, so the countdown runs regardless of
    /// Time.timeScale, then clears the guard.
    /// </summary>
    IEnumerator DelayEnableInput()
    {
        while (m_fDisableInputTimer > 0f)
        {
            m_fDisableInputTimer -= Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        disableInput = false;
    }

    public override void EvEndShowing()
    {
        // Starts the 0.25 s guard countdown when the show transition ends.
        m_fDisableInputTimer = 0.25f;
        StartCoroutine(DelayEnableInput());
        base.EvEndShowing();
    }
}
