/*
 * Option button that only raises static events on selection changes, unselected before the base
 * state changes and only if it was selected, selected after; DialogConsoleHelp listens to both.
 */
using System;

public class ButtonConsoleHelp : ButtonConsoleSelectOption
{
	public static event Action<ButtonConsoleHelp> EventButtonSelected;

	public static event Action<ButtonConsoleHelp> EventButtonUnselected;

	protected override void SetSelected(bool bSelected)
	{
		if (!bSelected && base.IsSelected && ButtonConsoleHelp.EventButtonUnselected != null)
		{
			ButtonConsoleHelp.EventButtonUnselected(this);
		}
		base.SetSelected(bSelected);
		if (bSelected && ButtonConsoleHelp.EventButtonSelected != null)
		{
			ButtonConsoleHelp.EventButtonSelected(this);
		}
	}
}
