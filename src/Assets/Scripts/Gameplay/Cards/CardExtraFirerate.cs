using UnityEngine;
using System;

/// <summary>
/// Collecting this Card increases firerate of player weapons.
/// </summary>
public class CardExtraFirerate : TCard
{
	public static event Action EventCollected;

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();
		
		// The card's only addition is announcing collection after the base handling.
		if (EventCollected != null) {
			EventCollected ();
		}
	}
}
