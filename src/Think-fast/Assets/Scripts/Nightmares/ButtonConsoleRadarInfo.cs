/*
 * Adds static selection events to a radar info option. Unselected is raised before the base
 * change, and only if the button was selected; selected is raised after the change on every call
 * with true.
 */
using UnityEngine;

public class ButtonConsoleRadarInfo : ButtonConsoleSelectOption
{
    public static event System.Action<ButtonConsoleRadarInfo> EventButtonSelected;
    public static event System.Action<ButtonConsoleRadarInfo> EventButtonUnselected;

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

}
