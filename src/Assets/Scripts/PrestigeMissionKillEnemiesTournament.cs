/*
 * Counts non-Bonus enemy kills toward a prestige mission, but only during tournament stages, which
 * is decided each time the start-stage button is pressed.
 */
using UnityEngine;

public class PrestigeMissionKillEnemiesTournament : PrestigeMission
{
	public PrestigeMissionKillEnemiesTournament()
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
		Enemy.onKilledEvent -= EvEnemyKilled;
		DialogConsoleEquipShip.EventStartStagePressed -= EvBtnPlayPressed;
	}

	protected void EvBtnPlayPressed()
	{
		// Removing first keeps a single subscription across repeated presses and stops counting
		// when a non-tournament stage is started.
		Enemy.onKilledEvent -= EvEnemyKilled;
		if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT)
		{
			Enemy.onKilledEvent += EvEnemyKilled;
		}
	}

	public override void CollectStars()
	{
		if (IsStarReadyToCollect)
		{
			base.CollectStars();
			if (IsAllStarsCollected)
			{
				Enemy.onKilledEvent -= EvEnemyKilled;
				DialogConsoleEquipShip.EventStartStagePressed -= EvBtnPlayPressed;
			}
		}
	}

	private void EvEnemyKilled(Enemy pEnemy)
	{
		if (!pEnemy.CompareTag("Bonus"))
		{
			if (!IsStarReadyToCollect)
			{
				// Completion fires only on the kill that makes a star ready.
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
}
