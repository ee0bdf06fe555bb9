/*
 * Skin pickup tagged with a _SkinID string. It raises EventSkinCreated after the base Start and
 * EventSkinCollected after the base collect, so listeners see it from spawn to pickup.
 */
using UnityEngine;

public class BonusSkin : Bonus
{
    public static event System.Action<BonusSkin> EventSkinCreated;
    public static event System.Action<BonusSkin> EventSkinCollected;

    public string _SkinID;

    protected override void Start()
    {
        base.Start();
        if (EventSkinCreated != null)
            EventSkinCreated(this);
    }

    protected override void EvCollected(Player player)
    {
        base.EvCollected(player);

        if (EventSkinCollected != null)
            EventSkinCollected(this);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
