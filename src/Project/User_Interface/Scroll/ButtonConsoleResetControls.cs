/*
 * A reset-controls button that, like the control type button, announces its selection changes and
 * presses through static events. A press also plays the default touch sound before the event is
 * raised.
 */
using System;
using UnityEngine;

public class ButtonConsoleResetControls : ButtonConsoleSelectOption
{
    public static event Action<ButtonConsoleResetControls> EventButtonSelected;
    public static event Action<ButtonConsoleResetControls> EventButtonUnselected;
    public static event Action<ButtonConsoleResetControls> EventButtonPressed;

    protected override void SetSelected(bool bSelected)
    {
        // Raised only when leaving a selected state, since IsSelected still holds the old value
        // here.
        if (!bSelected && IsSelected && EventButtonUnselected != null)
            EventButtonUnselected(this);

        base.SetSelected(bSelected);

		if (bSelected)
			_BtnConfirm.SetActive(true);

        if (bSelected && EventButtonSelected != null)
            EventButtonSelected(this);
    }

    public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();

        if (EventButtonPressed != null)
            EventButtonPressed(this);
    }
}
