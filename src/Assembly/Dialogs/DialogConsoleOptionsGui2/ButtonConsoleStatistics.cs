/*
 * Gives input to the _Slider scrollable list while this option is selected. Losing selection
 * unregisters the list's inputs and raises the unselected event; gaining it registers them after
 * the base update and raises the selected event.
 */
using System;

public class ButtonConsoleStatistics : ButtonConsoleSelectOption
{
	public IDScrollableListVerticalSlots _Slider;

	public static event Action<ButtonConsoleSelectOption> EventButtonSelected;

	public static event Action<ButtonConsoleSelectOption> EventButtonUnselected;

	protected override void SetSelected(bool bSelected)
	{
		if (!bSelected && base.IsSelected)
		{
			_Slider.UnregisterInputs();
			if (ButtonConsoleStatistics.EventButtonUnselected != null)
			{
				ButtonConsoleStatistics.EventButtonUnselected(this);
			}
		}
		base.SetSelected(bSelected);
		if (bSelected)
		{
			_Slider.RegisterInputs();
			if (ButtonConsoleStatistics.EventButtonSelected != null)
			{
				ButtonConsoleStatistics.EventButtonSelected(this);
			}
		}
	}
}
