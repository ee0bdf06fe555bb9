/*
 * Counts each start of a tournament stage from the ship-equip dialog toward a prestige mission,
 * raising completion on the start that makes a star ready.
 */
using UnityEngine;

public class PrestigeMissionPlayTournament : PrestigeMission
{
	public PrestigeMissionPlayTournament()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (!IsAllStarsCollected)
		{
			DialogConsoleEquipShip.EventStartStagePressed += EvBtnPlayPressed;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		DialogConsoleEquipShip.EventStartStagePressed -= EvBtnPlayPressed;
	}

	protected void EvBtnPlayPressed()
	{
		// Starts of other stage types are ignored.
		if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT)
		{
			if (!IsStarReadyToCollect)
			{
				m_nCurrentVal++;
				if (IsStarReadyToCollect)
				{
					FireEventMissionCompleted();
				}
			}
			else
			{
				m_nCurrentVal++;
			}
		}
	}

	public override void CollectStars()
	{
		if (IsStarReadyToCollect)
		{
			base.CollectStars();
			if (IsAllStarsCollected)
			{
				// Detaching after the last star stops any further counting.
				DialogConsoleEquipShip.EventStartStagePressed -= EvBtnPlayPressed;
			}
		}
	}
}
