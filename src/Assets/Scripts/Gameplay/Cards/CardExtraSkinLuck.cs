/*
 * Reports _ExtraLuck through GetValue; once three or more skins are collected, its probability is
 * five times the base, so 0.02 becomes 0.1.
 */
using UnityEngine;
using System;

public class CardExtraSkinLuck : TCard
{	
	[Range (0, 1)]
	public float _ExtraLuck = 0.05f;

	public override float GetValue()
	{
		return _ExtraLuck;
	}

	public sealed override float GetProbability (EGameDifficulty eDifficulty)
	{
		if (!SkinsManager.IsSingletonCreated || SkinsManager.singleton.NumCollectedSkins < 3) {
			return base.GetProbability (eDifficulty);
		}
		else {
			return base.GetProbability (eDifficulty) * 5;
		}
	}
}
