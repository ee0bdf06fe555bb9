using UnityEngine;
using System;

/// <summary>
/// Collecting this Card adds an extra laser to the player weapons.
/// </summary>
public class CardExtraLaser : TCard
{
	public static event Action EventCollected;

	public override void EvCollectedCard()
	{
		base.EvCollectedCard();

		if (EventCollected != null) {
			EventCollected();
		}
    }

    public override bool IsAvailable()
    {
        // Offered only when the laser upgrade level is 0 or higher.
        return base.IsAvailable() && SaveGame.UpgradeLevelLaser >= 0;
    }
}
