/*
 * Laser pickup: after the base collect it raises the static EventLaserCollected with itself, and
 * it reports that it is not a primary weapon.
 */
using UnityEngine;

public class BonusLaser : Bonus
{
    public static event System.Action<BonusLaser> EventLaserCollected;

    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventLaserCollected != null)
            EventLaserCollected.Invoke(this);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
