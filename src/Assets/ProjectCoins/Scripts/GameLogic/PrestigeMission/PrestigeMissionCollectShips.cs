/*
 * Sets progress to the collected-skin count from SkinsManager each time the stage-select intro
 * finishes initializing and each time a skin is collected. It signals completion on every refresh
 * that leaves a star ready. After a collection that leaves stars remaining, the count is re-read
 * and saved; after the last star, both handlers are removed.
 */
using UnityEngine;

public class PrestigeMissionCollectShips : PrestigeMission 
{
	#region unity
	protected override void					Awake()
	{
		base.Awake();
		if( !IsAllStarsCollected )
		{
			DialogConsoleSelectStage.EventIntroEndInitializing 	+= EvDialogConsoleSelectStageEndInitializing;
			SkinsManager.EventCollectedSkin 					+= EvColectedSkin;
		}
	}

	public override void CollectStars()
	{ 
		if( IsStarReadyToCollect )
		{
			base.CollectStars();
			if( !IsAllStarsCollected )
			{
				RefreshCurrentVal();
				SaveData();
			}
			else
			{
				DialogConsoleSelectStage.EventIntroEndInitializing 	-= EvDialogConsoleSelectStageEndInitializing;
				SkinsManager.EventCollectedSkin 					-= EvColectedSkin;
			}
		}
	}

	protected override void					OnDestroy()
	{
		base.OnDestroy();
		DialogConsoleSelectStage.EventIntroEndInitializing 	-= EvDialogConsoleSelectStageEndInitializing;
		SkinsManager.EventCollectedSkin 					-= EvColectedSkin;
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

	void			EvColectedSkin( SkinsManager.SkinData pSkinData, Skin.SkinParts pSkinParts )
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
		m_nCurrentVal = TSingleton<SkinsManager>.singleton.NumCollectedSkins;
	}
	#endregion
}
