/*
 * Sets progress to the collected-card count from CardsManager each time the stage-select intro
 * finishes initializing and each time a card is collected. It signals completion on every refresh
 * that leaves a star ready, so the signal can repeat. Handlers are hooked only while stars remain,
 * and are removed once the last star is collected.
 */
using UnityEngine;

public class PrestigeMissionCollectCards : PrestigeMission 
{
	#region unity
	protected override void					Awake()
	{
		base.Awake();
		if( !IsAllStarsCollected )
		{
			DialogConsoleSelectStage.EventIntroEndInitializing 	+= EvDialogConsoleSelectStageEndInitializing;
			CardsManager.EventCollectedCard 					+= EvColectedCard;
		}
	}

	public override void CollectStars()
	{ 
		if( IsStarReadyToCollect )
		{
			base.CollectStars();
			// While stars remain, the count is re-read and saved so the stored value matches the
			// card total after collection.
			if( !IsAllStarsCollected )
			{
				RefreshCurrentVal();
				SaveData();
			}
			else
			{
				DialogConsoleSelectStage.EventIntroEndInitializing 	-= EvDialogConsoleSelectStageEndInitializing;
				CardsManager.EventCollectedCard 					-= EvColectedCard;
			}
		}
	}

	protected override void					OnDestroy()
	{
		base.OnDestroy();
		DialogConsoleSelectStage.EventIntroEndInitializing 	-= EvDialogConsoleSelectStageEndInitializing;
		CardsManager.EventCollectedCard 					-= EvColectedCard;
	}
	#endregion

	#region callbacks
	void			EvDialogConsoleSelectStageEndInitializing( DialogConsoleSelectStage coDialog )
	{
		RefreshCurrentVal();
		if( IsStarReadyToCollect )
		{
			FireEventMissionCompleted();	
		}
	}

	void			EvColectedCard( CardsManager.CardData pCardData )
	{
		RefreshCurrentVal();
		if( IsStarReadyToCollect )
		{
			FireEventMissionCompleted();	
		}
	}
	#endregion

	#region game logic
	private void			RefreshCurrentVal()
	{
		m_nCurrentVal = TSingleton<CardsManager>.singleton.NumCollectedCards;
	}
	#endregion
}
