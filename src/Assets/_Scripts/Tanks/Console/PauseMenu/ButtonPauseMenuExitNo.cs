/*
 * The "no" button of the pause menu's exit confirmation. It reports selection changes and presses
 * through static events with the same rules as the other pause-menu buttons. Unselected fires only
 * when the button leaves a selected state, selected fires on every SetSelected(true), and pressed
 * fires after the base press handling. The pause dialog answers a press by returning to the
 * options scroll.
 */
using UnityEngine;
using System;

public class ButtonPauseMenuExitNo : ButtonConsoleSelectOption
{
    public static event Action<ButtonPauseMenuExitNo> EventButtonPressed;
    public static event Action<ButtonPauseMenuExitNo> EventButtonUnselected;
    public static event Action<ButtonPauseMenuExitNo> EventButtonSelected;

    protected override void Awake()
    {
        base.Awake();
        DialogConsolePauseMenu.EventButtonBackFromExitOptionsPressed += EvBtnBackFromExitOptionsPressed;
    }

    private void OnDestroy()
    {
        DialogConsolePauseMenu.EventButtonBackFromExitOptionsPressed -= EvBtnBackFromExitOptionsPressed;
    }

    public override void Init()
    {
        base.Init();
    }

    protected override void SetSelected(bool bSelected)
    {
        if (!bSelected && IsSelected)
        {
            if (EventButtonUnselected != null)
                EventButtonUnselected(this);
        }
        base.SetSelected(bSelected);
        if (bSelected)
        {
            if (EventButtonSelected != null)
                EventButtonSelected(this);
        }
    }

    public override void EvGamePadBtnDown(Action<TDialogComponent, Int32, Camera> performAction, Int32 playerId = -1)
    {
        base.EvGamePadBtnDown(performAction, playerId);
        if (EventButtonPressed != null)
            EventButtonPressed(this);
    }

    /// <summary>
    /// Turns the pause menu's back-from-exit event into this button's pressed event, so backing out
    /// of the exit choices acts like pressing this button. The subscription made in Awake is
    /// removed in OnDestroy.
    /// </summary>
    void EvBtnBackFromExitOptionsPressed()
    {
        if (EventButtonPressed != null)
            EventButtonPressed(this);
    }
}
