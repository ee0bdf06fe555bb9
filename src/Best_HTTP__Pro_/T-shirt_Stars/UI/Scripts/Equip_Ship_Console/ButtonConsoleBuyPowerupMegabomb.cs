using UnityEngine;
using System;

// Buys megabomb charges; the ship drops a demo megabomb when the button gets the focus or a charge is bought
public class ButtonConsoleBuyPowerupMegabomb : ButtonConsoleBuyPowerup
{
	public static event Action<ButtonConsoleBuyPowerupMegabomb> EventButtonMegabombSelected;

	protected override int UpgradeLevel
	{
		get { return SaveGame.UpgradeLevelMegaBomb; }
	}

	protected override int CurrentNumPowerups
	{
		get { return SaveGame.CollectedNumMegaBomb; }
		set { SaveGame.CollectedNumMegaBomb = value; }
	}

	protected override int MaxNumPowerups
	{
		get { return TSingleton<GlobalGameData>.singleton._MaxNumCollectedMegaBomb; }
	}

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);

		if (bSelected)
		{
			if (EventButtonMegabombSelected != null)
			{
				EventButtonMegabombSelected(this);
			}
		}
	}
}
