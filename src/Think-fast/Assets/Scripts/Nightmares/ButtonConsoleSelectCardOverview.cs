/*
 * Overview button that adds static selection events to its base. Unselected is raised before the
 * base change, only if the button was selected; selected is raised after it. Init and the virtual
 * button handler just pass through to the base.
 */
using System;
using UnityEngine;

public class ButtonConsoleSelectCardOverview : ButtonConsoleSelectOption
{
    public static event System.Action<ButtonConsoleSelectCardOverview> EventButtonSelected;
    public static event System.Action<ButtonConsoleSelectCardOverview> EventButtonUnselected;

    public override void Init()
    {
        base.Init();
    }

    protected override void SetSelected(bool bSelected)
    {
        if (IsSelected && !bSelected)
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

    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);
    }
}
