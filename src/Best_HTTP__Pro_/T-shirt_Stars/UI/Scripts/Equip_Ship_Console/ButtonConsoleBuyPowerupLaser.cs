/*
 * Ties the base buying logic to the laser's SaveGame values and GlobalGameData maximum, and raises
 * laser focus events around SetSelected.
 */
using UnityEngine;
using System;

// Buys laser charges; the ship fires its demo laser while the button has the focus
public class ButtonConsoleBuyPowerupLaser : ButtonConsoleBuyPowerup
{
	public static event Action<ButtonConsoleBuyPowerupLaser> EventButtonLaserSelected;

	public static event Action<ButtonConsoleBuyPowerupLaser> EventButtonLaserUnselected;

	protected override int UpgradeLevel
	{
		get { return SaveGame.UpgradeLevelLaser; }
	}

	protected override int CurrentNumPowerups
	{
		get { return SaveGame.CollectedNumLaser; }
		set { SaveGame.CollectedNumLaser = value; }
	}

	protected override int MaxNumPowerups
	{
		get { return TSingleton<GlobalGameData>.singleton._MaxNumCollectedLaser; }
	}

	protected override void SetSelected(bool bSelected)
	{
		// Tested before the base call, so only a selected button losing the focus raises the
		// unselect event.
		if ((!bSelected) && (IsSelected))
		{
			if (EventButtonLaserUnselected != null)
			{
				EventButtonLaserUnselected(this);
			}
		}

		base.SetSelected(bSelected);

		// Raised after the base call has raised its own EventButtonSelected.
		if (bSelected)
		{
			if (EventButtonLaserSelected != null)
			{
				EventButtonLaserSelected(this);
			}
		}
	}
}
