using UnityEngine;
using System;

/// <summary>
/// Collecting this Card increases the power of the player drones.
/// </summary>
public class CardDroneExtraPower : TCard
{
	public static event Action EventCollected;
	
	[Header ("Specific Card Data")]
	public float _PowerModificator = 0.1f;

	public CardDroneExtraPower()
	{
	}

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();

		// Raised after the base handling, with no arguments.
		if (EventCollected != null) {
			EventCollected ();
		}
	}

	/// <summary>
	/// Drone power modifier, 0.1 by default.
	/// </summary>
	public override float GetValue()
	{
		return _PowerModificator;
	}
}
