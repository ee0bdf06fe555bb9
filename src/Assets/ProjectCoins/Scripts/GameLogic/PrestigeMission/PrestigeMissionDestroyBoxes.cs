/*
 * Adds one to progress for each killed enemy tagged "Bonus", signalling completion only when that
 * kill makes a star ready; the handler is removed once all stars are collected.
 */
using UnityEngine;

public class PrestigeMissionDestroyBoxes : PrestigeMission 
{
	#region unity
	protected override void					Awake()
	{
		base.Awake();
		if( !IsAllStarsCollected )
		{
			Enemy.onKilledEvent		 			+= EvBoxDestroyed;
		}
	}

	public override void CollectStars()
	{ 
		if( IsStarReadyToCollect )
		{
			base.CollectStars();
			if( IsAllStarsCollected )
			{
				Enemy.onKilledEvent 			-= EvBoxDestroyed;
			}
		}
	}
	
	protected override void					OnDestroy()
	{
		base.OnDestroy();
		Enemy.onKilledEvent	 		-= EvBoxDestroyed;
	}
	#endregion

	#region callbacks
	void EvBoxDestroyed(Enemy pEnemy)
	{
		if(pEnemy.CompareTag("Bonus"))
		{
			// Kills after a star is already ready still add to progress but do not signal again.
			if( !IsStarReadyToCollect )
			{
				++m_nCurrentVal;
				if( IsStarReadyToCollect )
				{
					FireEventMissionCompleted();	
				}
			}
			else
			{
				++m_nCurrentVal;
			}
		}
	}
	#endregion
}
