/*
 * Card pickup that raises EventCardCreated after the base Start. It raises EventCardCollected
 * after the base collection path has played its sound, raised EventCollected and removed the
 * bonus, and it never counts as a primary weapon.
 */
using UnityEngine;

public class BonusCard : Bonus
{

    public static event System.Action<BonusCard> EventCardCreated;
    public static event System.Action<BonusCard> EventCardCollected;

	public string _CardID;

	protected override void Start ()
	{
		base.Start ();
        if (EventCardCreated != null)
            EventCardCreated(this);
	}
    
    protected override void EvCollected(Player player) {
        base.EvCollected(player);

		if (EventCardCollected != null)
            EventCardCollected(this);
    }

    public override bool isPrimaryWeapon() {
        return false;
    }
} 
