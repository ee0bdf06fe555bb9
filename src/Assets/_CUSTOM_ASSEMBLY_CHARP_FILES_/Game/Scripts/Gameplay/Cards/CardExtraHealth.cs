/*
 * Holds _DampingSpeed and _MaxHealthModyficator but overrides no TCard behaviour.
 */
using UnityEngine;


public class CardExtraHealth : TCard
{
	[Header ("Specific Card Data")]
	public float _DampingSpeed = 9f;
	public float _MaxHealthModyficator = 1.5f;

	public CardExtraHealth()
	{
	}
}
