/*
 * Raises a static EventCollected when collected and returns _ExtraLuck, kept within 0–1 in the
 * Inspector, from GetValue.
 */
using UnityEngine;
using System;

public class CardExtraLuck : TCard
{	
    public static event Action EventCollected;

	[Range (0, 1)]
	public float _ExtraLuck = 0.05f;

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();

		if (EventCollected != null) {
			EventCollected();
		}
	}
    
	public override float GetValue()
	{
		return _ExtraLuck;
	}
}
