using UnityEngine;

/// <summary>
/// Asset holding eleven upgrade-slot colors: on, off, selected on, and just bought, unavailable and
/// upgrading, each with selected and not-selected variants. It also has max and selected max. All
/// default to white.
/// </summary>
public class UpgradeSlotColor : ScriptableObject {

    public Color _ColorUpgradeSlotOn = Color.white;
    public Color _ColorUpgradeSlotOff = Color.white;

    public Color _ColorUpgradeSlotSelectedOn = Color.white;

    public Color _ColorUpgradeSlotJustBoughtNotSelected = Color.white;
    public Color _ColorUpgradeSlotJustBoughtSelected = Color.white;

    public Color _ColorUpgradeSlotMax = Color.white;
    public Color _ColorUpgradeSlotSelectedMax = Color.white;
    public Color _ColorUpgradeSlotUnavailableNotSelected = Color.white;
    public Color _ColorUpgradeSlotUnavailableSelected = Color.white;
    public Color _ColorUpgradeSlotUpgradingSelected = Color.white;
    public Color _ColorUpgradeSlotUpgradingNotSelected = Color.white;
}
