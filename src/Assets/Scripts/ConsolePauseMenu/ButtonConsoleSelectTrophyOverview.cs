using UnityEngine;

/// <summary>
/// Button that selects the trophies overview
/// </summary>
public class ButtonConsoleSelectTrophyOverview : ButtonConsoleSelectOption
{	
	#region EVENTS
	/// <summary>
	/// Fires the event button selected.
	/// </summary>
	public static event System.Action<ButtonConsoleSelectTrophyOverview> EventButtonSelected;

	/// <summary>
	/// Fires the event button unselected.
	/// </summary>
	public static event System.Action<ButtonConsoleSelectTrophyOverview> EventButtonUnselected;
	#endregion

    #region METHODS
    public override void Init()
	{
        base.Init();
    }

	protected override void SetSelected (bool bSelected)
	{
		// Read before base.SetSelected changes IsSelected, so unselected fires only when leaving
		// the selected state.
		if (IsSelected == true && bSelected == false)
		{
			if (EventButtonUnselected != null)
			{
				EventButtonUnselected(this);
			}
		}

		base.SetSelected (bSelected);

		// Fires after the base update, on every call with true, including repeats.
		if (bSelected == true)
		{
			if (EventButtonSelected != null)
			{
				EventButtonSelected(this);
			}
		}
	}

	public override void EvVirtualButtonPressed (GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
	{
		base.EvVirtualButtonPressed (eButton, playerId, performAction);
	}
	#endregion
}
