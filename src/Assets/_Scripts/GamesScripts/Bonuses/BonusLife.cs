/*
 * Life pickup with a Lifes count set in the Inspector: after the base collect it raises
 * EventLifeCollected with itself, and it is not a primary weapon.
 */
using UnityEngine;


public class BonusLife : Bonus
{
    public static event System.Action<BonusLife> EventLifeCollected;

    public int Lifes;


    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventLifeCollected != null)
            EventLifeCollected.Invoke(this);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
