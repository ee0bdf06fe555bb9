using UnityEngine;

/// <summary>
/// Collecting this Card allows to regenerate player EShield allong the missions.
/// </summary>
public class CardEShieldPowerStation : TCard
{
	public CardEShieldPowerStation()
	{
	}

	public override bool IsAvailable ()
	{
		// Offered only when the energy shield upgrade level is 0 or higher.
		return base.IsAvailable () && SaveGame.UpgradeLevelEnergyShield >= 0;
	}
}
