/*
 * Counts enemy kills, except those tagged Bonus, toward a prestige mission. If the intro has not
 * been played yet, counting starts only when the stage intro completes, and cloud stats can raise
 * the count. Completion fires when a kill or a sync moves the mission into a star-ready state.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrestigeMissionKillEnemies : PrestigeMission
{
	public PrestigeMissionKillEnemies()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (!IsAllStarsCollected)
		{
			if (SaveGame.IsIntroPlayed)
			{
				Enemy.onKilledEvent += EvEnemyKilled;
			}
			else
			{
				StageIntro.EventIntroCompleted += EvIntroCompleted;
				PrestigeManager.EventSynchroWithStats += EvSynchroWithStats;
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Enemy.onKilledEvent -= EvEnemyKilled;
		StageIntro.EventIntroCompleted -= EvIntroCompleted;
		PrestigeManager.EventSynchroWithStats -= EvSynchroWithStats;
	}

	private void EvIntroCompleted()
	{
		// Detaches itself so that the kill handler is added only once.
		StageIntro.EventIntroCompleted -= EvIntroCompleted;
		Enemy.onKilledEvent += EvEnemyKilled;
	}

	public override void CollectStars()
	{
		if (IsStarReadyToCollect)
		{
			base.CollectStars();
			if (IsAllStarsCollected)
			{
				Enemy.onKilledEvent -= EvEnemyKilled;
			}
		}
	}

	private void EvEnemyKilled(Enemy pEnemy)
	{
		if (!pEnemy.CompareTag("Bonus"))
		{
			// Checking readiness before and after the increment raises completion only on the kill
			// that crosses the threshold.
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

	protected override void EvSynchroWithStats(Dictionary<string, int> vStats)
	{
		// The cloud "UD" stat replaces the local count only when it is larger, so a sync never
		// lowers progress.
		if (vStats != null && vStats.ContainsKey("UD") && vStats["UD"] > m_nCurrentVal)
		{
			if (!IsStarReadyToCollect)
			{
				m_nCurrentVal = vStats["UD"];
				if (IsStarReadyToCollect)
				{
					FireEventMissionCompleted();
				}
			}
			else
			{
				m_nCurrentVal = vStats["UD"];
			}
			FireEventNewDataFromCloud();
		}
	}
}
