/*
 * Mega bomb pickup: after the base collect it raises the static EventMegaBombCollected with
 * itself, and it reports that it is not a primary weapon.
 */
using UnityEngine;

public class BonusMegaBomb : Bonus
{
    public static event System.Action<BonusMegaBomb> EventMegaBombCollected;

    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventMegaBombCollected != null)
            EventMegaBombCollected.Invoke(this);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
