using UnityEngine;
using System;

/// <summary>
/// Collecting this Card increases the internal hangar space of the player ship.
/// </summary>
public class CardHangarExtraSpace : TCard
{
	public static event Action EventCollected;

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();

		// Raised after the base handling.
		if (EventCollected != null) {
			EventCollected ();
		}
	}
}
