/*
 * Magnet pickup: after the base collect it raises the static EventMagnetCollected with itself, and
 * it reports that it is not a primary weapon.
 */
using UnityEngine;

public class BonusMagnet : Bonus
{
    public static event System.Action<BonusMagnet> EventMagnetCollected;

    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventMagnetCollected != null)
            EventMagnetCollected.Invoke(this);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
