/*
 * Option button that asks for a confirm prompt and raises static events on selection changes: the
 * unselected event fires before the base state changes and only if the button was selected, and
 * the selected event fires after it.
 */
using System;

public class ButtonConsoleControls : ButtonConsoleSelectOption
{
	public static event Action<ButtonConsoleControls> EventButtonSelected;

	public static event Action<ButtonConsoleControls> EventButtonUnselected;

	protected override bool ShowConfirm => true;

	protected override void SetSelected(bool bSelected)
	{
		if (!bSelected && base.IsSelected && ButtonConsoleControls.EventButtonUnselected != null)
		{
			ButtonConsoleControls.EventButtonUnselected(this);
		}
		base.SetSelected(bSelected);
		if (bSelected && ButtonConsoleControls.EventButtonSelected != null)
		{
			ButtonConsoleControls.EventButtonSelected(this);
		}
	}
}
