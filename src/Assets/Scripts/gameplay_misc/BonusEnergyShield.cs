/*
 * Shield pickup that raises EventEnergyShieldCollected after the base collection path, so
 * listeners can read Shields; it never counts as a primary weapon.
 */
using UnityEngine;

public class BonusEnergyShield : Bonus
{
    public static event System.Action<BonusEnergyShield> EventEnergyShieldCollected;

	public int Shields;

    protected override void EvCollected(Player player) 
    {
        base.EvCollected(player);

        if (EventEnergyShieldCollected != null)
            EventEnergyShieldCollected(this);
    }

    public override bool isPrimaryWeapon() {
        return false;
    }
}
