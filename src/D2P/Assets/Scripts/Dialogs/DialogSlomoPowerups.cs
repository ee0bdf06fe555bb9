/*
 * Dialog shown when slow motion is enabled, offering resume, laser, energy shield and mega bomb.
 * The input controller's button presses are re-raised as this class's own static events, and every
 * choice ends by hiding the dialog and raising the resume event. While shown, it forwards SaveGame
 * count changes as parameterless events that make the power-up buttons refresh. It also listens
 * for game over and stage completed, which force a resume and drop every subscription. Start hides
 * it at once, so it first appears on slow motion enabled.
 */
using UnityEngine;
using System;

public class DialogSlomoPowerups : TDialog {
    public static event Action EventNumCollectedLaserChanged;
    public static event Action EventNumCollectedEnergyShieldChanged;
    public static event Action EventNumCollectedMegabombChanged;
    public static event Action EventDialogShowed;
    public static event Action EventBtnResumePressed;
    public static event Action EventBtnLaserPressed;
    public static event Action EventBtnMegaBombPressed;
    public static event Action EventBtnEnergyShieldPressed;

    private bool m_bWeaponActivated = false;
    private bool m_bHitByEMP = false;
    
    public override void Awake()
    {
        base.Awake();

        Player.EventWeaponsActivated += EvWeaponsActivated;
        DialogConsoleGamePanel.EventSloMotionEnabled += EvSlomoEnabled;
        SlomoPowerupsInputController.EventBtnResumePressed += SlomoPowerupsInputController_EventBtnResumePressed;
        SlomoPowerupsInputController.EventBtnLaserPressed += SlomoPowerupsInputController_EventBtnLaserPressed;
        SlomoPowerupsInputController.EventBtnEShieldPressed += SlomoPowerupsInputController_EventBtnEShieldPressed;
        SlomoPowerupsInputController.EventBtnMegaBombPressed += SlomoPowerupsInputController_EventBtnMegaBombPressed;
        GameInput.EventMainControllerDisconnected += GameInput_EventMainControllerDisconnected;
    }

    /// <summary>
    /// A lost main controller closes the dialog without raising the resume event or playing the
    /// sound.
    /// </summary>
    private void GameInput_EventMainControllerDisconnected()
    {
        HideDialog();
    }

    public override void OnDestroy()
    {
        UnregisterEvents();
        base.OnDestroy();
    }

    /// <summary>
    /// Removes every subscription this class can hold, including the ones ShowDialog adds. Removing
    /// a handler that was never added does nothing for C# events, so this can run in any state.
    /// </summary>
    private void UnregisterEvents()
    {
        Player.EventWeaponsActivated -= EvWeaponsActivated;
        DialogConsoleGamePanel.EventSloMotionEnabled -= EvSlomoEnabled;
        SaveGame.EventNumLaserChanged -= EvLaserNumSlotsChanaged;
        SaveGame.EventNumEnergyShieldChanged -= EvEnergyShieldNumSlotsChanged;
        SaveGame.EventNumMegabombsChanged -= EvMegabombNumSlotsChanged;
        SlomoPowerupsInputController.EventBtnResumePressed -= SlomoPowerupsInputController_EventBtnResumePressed;
        SlomoPowerupsInputController.EventBtnLaserPressed -= SlomoPowerupsInputController_EventBtnLaserPressed;
        SlomoPowerupsInputController.EventBtnEShieldPressed -= SlomoPowerupsInputController_EventBtnEShieldPressed;
        SlomoPowerupsInputController.EventBtnMegaBombPressed -= SlomoPowerupsInputController_EventBtnMegaBombPressed;
        GameInput.EventMainControllerDisconnected -= GameInput_EventMainControllerDisconnected;
        DialogConsoleGamePanel.EventGameOver -= EvGameOver;
        DialogConsoleGamePanel.EventStageCompleted -= EvStageCompleted;
    }

    /// <summary>
    /// The power-up event fires first, then the resume path runs, so listeners see the weapon
    /// choice before the dialog hides and resume is raised.
    /// </summary>
    private void SlomoPowerupsInputController_EventBtnLaserPressed()
    {
        if (EventBtnLaserPressed != null)
            EventBtnLaserPressed();
        SlomoPowerupsInputController_EventBtnResumePressed();
    }

    private void SlomoPowerupsInputController_EventBtnEShieldPressed()
    {
        if (EventBtnEnergyShieldPressed != null)
            EventBtnEnergyShieldPressed();
        SlomoPowerupsInputController_EventBtnResumePressed();
    }

    private void SlomoPowerupsInputController_EventBtnMegaBombPressed()
    {
        if (EventBtnMegaBombPressed != null)
            EventBtnMegaBombPressed();
        SlomoPowerupsInputController_EventBtnResumePressed();        
    }

    /// <summary>
    /// Common exit for every choice: hide, play the default touch sound, then tell listeners that
    /// play resumes.
    /// </summary>
    private void SlomoPowerupsInputController_EventBtnResumePressed()
    {
        HideDialog();
        TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();

        if (EventBtnResumePressed != null)
            EventBtnResumePressed();
    }
    
    protected override void Start()
    {
        base.Start();
        // Hidden immediately, so the dialog stays invisible until slow motion is enabled.
        HideDialogNow();
    }

    private void EvWeaponsActivated(bool activated, bool emp)
    {
        m_bWeaponActivated = activated;
        m_bHitByEMP = emp;
    }

    private void EvSlomoEnabled()
    {
        ShowDialog();
    }

    /// <summary>
    /// The count argument is ignored; the buttons reread SaveGame themselves through
    /// CurrentNumPowerUps when they get the forwarded event.
    /// </summary>
    private void EvLaserNumSlotsChanaged(int nNumLaser)
    {
        if (EventNumCollectedLaserChanged != null)
            EventNumCollectedLaserChanged();
    }

    private void EvEnergyShieldNumSlotsChanged(int nUpgradeLevel)
    {
        if (EventNumCollectedEnergyShieldChanged != null)
            EventNumCollectedEnergyShieldChanged();
    }

    private void EvMegabombNumSlotsChanged(int nUpgradeLevel)
    {
        if (EventNumCollectedMegabombChanged != null)
            EventNumCollectedMegabombChanged();
    }

    public override void ShowDialog()
    {
        // Listeners are told before the subscriptions and the base show run.
        if (EventDialogShowed != null)
            EventDialogShowed();

        // Removing before adding keeps exactly one subscription per handler, even if ShowDialog
        // runs twice without HideDialog in between.
        SaveGame.EventNumLaserChanged -= EvLaserNumSlotsChanaged;
        SaveGame.EventNumEnergyShieldChanged -= EvEnergyShieldNumSlotsChanged;
        SaveGame.EventNumMegabombsChanged -= EvMegabombNumSlotsChanged;
        DialogConsoleGamePanel.EventGameOver -= EvGameOver;
        DialogConsoleGamePanel.EventStageCompleted -= EvStageCompleted;

        SaveGame.EventNumLaserChanged += EvLaserNumSlotsChanaged;
        SaveGame.EventNumEnergyShieldChanged += EvEnergyShieldNumSlotsChanged;
        SaveGame.EventNumMegabombsChanged += EvMegabombNumSlotsChanged;
        DialogConsoleGamePanel.EventGameOver += EvGameOver;
        DialogConsoleGamePanel.EventStageCompleted += EvStageCompleted;
        base.ShowDialog();

        enabled = true;
    }

    /// <summary>
    /// Drops the count and end-of-stage listeners, so changes made while hidden are not forwarded.
    /// </summary>
    public override void HideDialog()
    {
        SaveGame.EventNumLaserChanged -= EvLaserNumSlotsChanaged;
        SaveGame.EventNumEnergyShieldChanged -= EvEnergyShieldNumSlotsChanged;
        SaveGame.EventNumMegabombsChanged -= EvMegabombNumSlotsChanged;
        DialogConsoleGamePanel.EventGameOver -= EvGameOver;
        DialogConsoleGamePanel.EventStageCompleted -= EvStageCompleted;
        base.HideDialog();
    }

    /// <summary>
    /// Closes the dialog as a resume, then detaches everything, including the slow-motion listener,
    /// so this dialog cannot reopen afterwards.
    /// </summary>
    private void EvGameOver()
    {
        SlomoPowerupsInputController_EventBtnResumePressed();
        UnregisterEvents();
    }

    private void EvStageCompleted()
    {
        SlomoPowerupsInputController_EventBtnResumePressed();
        UnregisterEvents();
    }
}
