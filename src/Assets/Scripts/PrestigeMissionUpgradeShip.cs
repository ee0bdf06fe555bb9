/*
 * Tracks ship upgrades for a prestige mission by copying UpgradeManager's total of bought upgrades
 * instead of counting events. The value is refreshed when the stage-select dialog finishes
 * initializing and whenever an upgrade completes.
 */
using UnityEngine;

public class PrestigeMissionUpgradeShip : PrestigeMission
{
	public PrestigeMissionUpgradeShip()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (!IsAllStarsCollected)
		{
			DialogConsoleSelectStage.EventIntroEndInitializing += EvDialogConsoleSelectStageEndInitializing;
			UpgradeManager.EventUpgradeCompleted += EvUpgradeCompleted;
		}
	}

	public override void CollectStars()
	{
		if (IsStarReadyToCollect)
		{
			base.CollectStars();
			if (!IsAllStarsCollected)
			{
				// With stars left, the value is reread and saved right away, so the mission state
				// matches the current upgrade total.
				RefreshCurrentVal();
				SaveData();
				return;
			}
			DialogConsoleSelectStage.EventIntroEndInitializing -= EvDialogConsoleSelectStageEndInitializing;
			UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		DialogConsoleSelectStage.EventIntroEndInitializing -= EvDialogConsoleSelectStageEndInitializing;
		UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
	}

	private void EvDialogConsoleSelectStageEndInitializing(DialogConsoleSelectStage coDialog)
	{
		RefreshCurrentVal();
		// Completion is raised on every refresh that finds a star ready.
		if (IsStarReadyToCollect)
		{
			FireEventMissionCompleted();
		}
	}

	private void EvUpgradeCompleted(UpgradeManager.EShipEquipmentType eUpgradeType, int nUpgradeLevel, int nMaxUpgradeLevel)
	{
		RefreshCurrentVal();
		if (IsStarReadyToCollect)
		{
			FireEventMissionCompleted();
		}
	}

	private void RefreshCurrentVal()
	{
		m_nCurrentVal = TSingleton<UpgradeManager>.singleton.TotalNumBoughtUpgrades;
	}
}
