/*
 * Sets progress to the completed-mission count from MissionsManager, refreshed only when the
 * stage-select intro finishes initializing. When a star is ready after a refresh, completion is
 * signalled. Once all stars are collected the handler is removed; otherwise the value is re-read
 * and saved after collection.
 */
using UnityEngine;

public class PrestigeMissionCollectMedals : PrestigeMission 
{
	#region unity
	protected override void					Awake()
	{
		base.Awake();
		if( !IsAllStarsCollected )
		{
			DialogConsoleSelectStage.EventIntroEndInitializing 	+= EvDialogConsoleSelectStageEndInitializing;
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
			}
		}
	}

	protected override void					OnDestroy()
	{
		base.OnDestroy();
		DialogConsoleSelectStage.EventIntroEndInitializing 	-= EvDialogConsoleSelectStageEndInitializing;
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
	#endregion

	#region game logic
	private void			RefreshCurrentVal()
	{
		m_nCurrentVal = TSingleton<MissionsManager>.singleton.GetMissionsCompletedNum();
	}
	#endregion
}
