/*
 * Radar stop button that only adds static events to its base. Unselected is raised before the base
 * change, and only if the button was selected; selected is raised after the change. Pressed is
 * raised after the base gamepad handler on every press, whether or not the button is enabled.
 */
using System;
using UnityEngine;


public class ButtonConsoleRadarStop : ButtonConsoleSelectOption
{
    public static event System.Action<ButtonConsoleRadarStop> EventButtonSelected;
    public static event System.Action<ButtonConsoleRadarStop> EventButtonUnselected;
    public static event System.Action<ButtonConsoleRadarStop> EventButtonPressed;

    protected override void SetSelected(bool bSelected)
    {
        if (!bSelected && IsSelected)
        {
            if (EventButtonUnselected != null)
            {
                EventButtonUnselected(this);
            }
        }

        base.SetSelected(bSelected);

        if (bSelected)
        {
            if (EventButtonSelected != null)
            {
                EventButtonSelected(this);
            }
        }
    }

    public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        base.EvGamePadBtnDown(performAction, playerId);

        if (EventButtonPressed != null)
        {
            EventButtonPressed(this);
        }
    }
}
