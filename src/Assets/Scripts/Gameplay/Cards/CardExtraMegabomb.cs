/*
 * Raises a static EventCollected when collected, and is offered only while the saved megabomb
 * upgrade level is zero or higher.
 */
using UnityEngine;
using System;

public class CardExtraMegabomb : TCard
{
	public static event Action EventCollected;

	public override void EvCollectedCard()
	{
		base.EvCollectedCard ();

		if (EventCollected != null) {
			EventCollected ();
		}
	}

    public override bool IsAvailable()
    {
        return base.IsAvailable() && SaveGame.UpgradeLevelMegaBomb >= 0;
    }
}
