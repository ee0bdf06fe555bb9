/*
 * Reads and writes the energy shield's upgrade level, charge count and maximum through SaveGame
 * and GlobalGameData, and adds shield focus events around the base SetSelected.
 */
using UnityEngine;
using System;

// Buys energy shield charges; the ship shows its demo shield while the button has the focus
public class ButtonConsoleBuyPowerupEnergyShield : ButtonConsoleBuyPowerup
{
	public static event Action<ButtonConsoleBuyPowerupEnergyShield> EventButtonEnergyShieldSelected;

	public static event Action<ButtonConsoleBuyPowerupEnergyShield> EventButtonEnergyShieldUnselected;

	protected override int UpgradeLevel
	{
		get { return SaveGame.UpgradeLevelEnergyShield; }
	}

	protected override int CurrentNumPowerups
	{
		get { return SaveGame.CollectedNumEnergyShield; }
		set { SaveGame.CollectedNumEnergyShield = value; }
	}

	protected override int MaxNumPowerups
	{
		get { return TSingleton<GlobalGameData>.singleton._MaxNumCollectedEnergyShield; }
	}

	protected override void SetSelected(bool bSelected)
	{
		// Checked before the base call; the unselect event fires only when a selected button is
		// being unselected.
		if ((!bSelected) && (IsSelected))
		{
			if (EventButtonEnergyShieldUnselected != null)
			{
				EventButtonEnergyShieldUnselected(this);
			}
		}

		base.SetSelected(bSelected);

		// Fires after the base call, which has already raised EventButtonSelected.
		if (bSelected)
		{
			if (EventButtonEnergyShieldSelected != null)
			{
				EventButtonEnergyShieldSelected(this);
			}
		}
	}
}
