/*
 * Asset holding twelve colours for upgrade-shop slots, one for each pairing of slot state (not
 * upgraded, upgraded, upgrading on, upgrading off, just upgraded, max) with selected or not
 * selected.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Settings/UpgradeShopSlotStatesColor", fileName="UpgradeShopSlotStatesColor")]
public class SOUpgradeShopSlotStatesColor : ScriptableObject
{
	public SOColor _NotUpgradedNotSelected;

	public SOColor _NotUpgradedSelected;

	public SOColor _UpgradedNotSelected;

	public SOColor _UpgradedSelected;

	public SOColor _UpgradingOnNotSelected;

	public SOColor _UpgradingOnSelected;

	public SOColor _UpgradingOffNotSelected;

	public SOColor _UpgradingOffSelected;

	public SOColor _JustUpgradedNotSelected;

	public SOColor _JustUpgradedSelected;

	public SOColor _MaxNotSelected;

	public SOColor _MaxSelected;

	public SOUpgradeShopSlotStatesColor()
	{
	}
}
