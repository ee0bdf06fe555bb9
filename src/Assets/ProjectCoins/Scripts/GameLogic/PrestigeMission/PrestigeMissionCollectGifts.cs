/*
 * Adds one to progress for each consumed gift and signals completion after every increment that
 * leaves a star ready, even if one was already ready.
 */
using UnityEngine;

public class PrestigeMissionCollectGifts : PrestigeMission 
{
	#region unity
	protected override void					Awake()
	{
		base.Awake();
		if( !IsAllStarsCollected )
		{
			GiftsManager.EventGiftConsumed 			+= EvGiftCollected;
		}
	}

	public override void CollectStars()
	{ 
		if( IsStarReadyToCollect )
		{
			base.CollectStars();
			if( IsAllStarsCollected )
			{
				GiftsManager.EventGiftConsumed 			-= EvGiftCollected;
			}
		}
	}
	
	protected override void					OnDestroy()
	{
		base.OnDestroy();
		GiftsManager.EventGiftConsumed 			-= EvGiftCollected;
	}
	#endregion

	#region callbacks
	void							EvGiftCollected()
	{
		++m_nCurrentVal;
		if( IsStarReadyToCollect )
		{
			FireEventMissionCompleted();	
		}
	}
	#endregion
}
