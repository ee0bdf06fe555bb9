/*
 * Missile pickup: after the base collect it raises the static EventMissileCollected with itself,
 * and it reports that it is not a primary weapon.
 */
using UnityEngine;

public class BonusMissile : Bonus
{
    public static event System.Action<BonusMissile> EventMissileCollected;

    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventMissileCollected != null)
            EventMissileCollected.Invoke(this);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
