/*
 * Counts rescued humans toward a prestige mission, one for each Human.EventCollected, and accepts
 * a larger "HR" value from cloud stats. Completion fires only when the count first makes a star
 * ready; counting continues after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrestigeMissionSaveHumans : PrestigeMission
{
	public PrestigeMissionSaveHumans()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (!IsAllStarsCollected)
		{
			Human.EventCollected += EvHumanCollected;
			PrestigeManager.EventSynchroWithStats += EvSynchroWithStats;
		}
	}

	public override void CollectStars()
	{
		if (IsStarReadyToCollect)
		{
			base.CollectStars();
			if (IsAllStarsCollected)
			{
				Human.EventCollected -= EvHumanCollected;
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Human.EventCollected -= EvHumanCollected;
		PrestigeManager.EventSynchroWithStats -= EvSynchroWithStats;
	}

	private void EvHumanCollected(Human pHuman)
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

	protected override void SaveData()
	{
		base.SaveData();
	}

	protected override void EvSynchroWithStats(Dictionary<string, int> vStats)
	{
		// Null stats, a missing "HR" key or a value not above the local count change nothing;
		// otherwise the count is replaced and cloud-data listeners are notified.
		if (vStats != null && vStats.ContainsKey("HR") && vStats["HR"] > m_nCurrentVal)
		{
			if (!IsStarReadyToCollect)
			{
				m_nCurrentVal = vStats["HR"];
				if (IsStarReadyToCollect)
				{
					FireEventMissionCompleted();
				}
			}
			else
			{
				m_nCurrentVal = vStats["HR"];
			}
			FireEventNewDataFromCloud();
		}
	}
}
