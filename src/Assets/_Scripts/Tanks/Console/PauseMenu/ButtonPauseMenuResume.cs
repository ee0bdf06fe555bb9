/*
 * A pause-menu resume button that reports selection changes and gamepad presses through static
 * events. Unselected fires only when a selected button loses selection, selected fires on every
 * SetSelected(true), and pressed fires after the base press handling. The pause dialog hides
 * itself on that press unless its short input guard is still active.
 */
using UnityEngine;
using System;

public class ButtonPauseMenuResume : ButtonConsoleSelectOption
{
    public static event Action<ButtonPauseMenuResume> EventButtonPressed;
    public static event Action<ButtonPauseMenuResume> EventButtonUnselected;
    public static event Action<ButtonPauseMenuResume> EventButtonSelected;

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnDestroy()
    {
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
}
