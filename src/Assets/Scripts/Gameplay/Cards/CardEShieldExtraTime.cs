/*
 * Raises a static EventCollected after the base collection handling, and GetValue returns
 * _TimeModificator, 0.1 by default.
 */
using UnityEngine;
using System;

public class CardEShieldExtraTime : TCard
{
	public static event Action EventCollected;
	
	[Header ("Specific Card Data")]
	public float _TimeModificator = 0.1f;

	public CardEShieldExtraTime()
	{
	}

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();

		if (EventCollected != null) {
			EventCollected ();
		}
	}

	public override float GetValue()
	{
		return _TimeModificator;
	}
}
