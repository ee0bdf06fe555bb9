/*
 * Single-shot pickup: after the base collect it raises EventSingleShotCollected, and it is the
 * only pickup shown whose isPrimaryWeapon returns true.
 */
using UnityEngine;

public class BonusSingleShot : Bonus
{
    public static event System.Action<BonusSingleShot> EventSingleShotCollected;

    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventSingleShotCollected != null)
            EventSingleShotCollected.Invoke(this);
    }

    public override bool isPrimaryWeapon()
    {
        return true;
    }
}
