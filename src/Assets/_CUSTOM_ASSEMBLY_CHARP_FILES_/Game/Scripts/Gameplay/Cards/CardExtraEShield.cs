/*
 * Raises a static EventCollected when collected; offered only if the base check passes and the
 * energy shield upgrade level is not negative.
 */
using UnityEngine;
using System;

public class CardExtraEShield : TCard
{
	public static event Action EventCollected;

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();
		
		if (EventCollected != null) {
			EventCollected ();
		}
	}

    public override bool IsAvailable()
    {
        return base.IsAvailable() && SaveGame.UpgradeLevelEnergyShield >= 0;
    }
}
