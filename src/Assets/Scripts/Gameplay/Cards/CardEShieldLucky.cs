/*
 * Raises a static EventCollected on collection and reports _LuckModificator, limited to 0–1 in the
 * Inspector, through GetValue.
 */
using UnityEngine;
using System;

public class CardEShieldLucky : TCard
{
	public static event Action EventCollected;
	
	[Header ("Specific Card Data")]
	[Range (0, 1)]
	public float _LuckModificator = 0.2f;
	
	public CardEShieldLucky()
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
		return _LuckModificator;
	}

	public override bool IsAvailable ()
	{
		// Offered only when the base check passes and the energy shield upgrade level is not
		// negative.
		return base.IsAvailable () && SaveGame.UpgradeLevelEnergyShield >= 0;
	}
}
