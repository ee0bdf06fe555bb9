/*
 * Declares a card that adds nothing to the TCard base class.
 */
using UnityEngine;

public class CardDisableEMPField : TCard
{
	public CardDisableEMPField()
	{
	}
}
