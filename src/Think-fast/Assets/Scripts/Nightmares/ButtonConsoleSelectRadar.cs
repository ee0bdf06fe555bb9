/*
 * Radar button in the bestiary's main list. Init enables it only while the radar is usable. Static
 * selection events wrap the base selection change, and a pressed event follows the base gamepad
 * handler.
 */
using System;
using UnityEngine;


public class ButtonConsoleSelectRadar : ButtonConsoleSelectOption
{
    public static event System.Action<ButtonConsoleSelectRadar> EventButtonSelected;
    public static event System.Action<ButtonConsoleSelectRadar> EventButtonUnselected;
    public static event System.Action<ButtonConsoleSelectRadar> EventButtonPressed;

    private bool IsRadarEnabled
    {
        get
        {
            // The radar is usable when no radar card has been generated yet and at least one card
            // can still spawn on an available stage.
            return !TSingleton<CardsManager>.singleton.IsRadarCardGenerated && TSingleton<CardsManager>.singleton.CanSpawnAnyCardOnAvailableStages();
        }
    }

    public override void Init()
    {
        Enabled = IsRadarEnabled;
        base.Init();
    }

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

        // Presses on a disabled radar button reach the base handler but raise no event.
        if(Enabled && EventButtonPressed !=  null)
        {
            EventButtonPressed(this);
        }
    }

}
