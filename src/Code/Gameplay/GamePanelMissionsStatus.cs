/*
 * Shows one icon per mission and marks failed missions. When every mission has started, it caches
 * the mission array from the manager and sets each icon to its in-progress material. A failure
 * event finds that mission's index and turns on its failed marker. Co-op disable fades the panel
 * in. In a tournament stage the panel deactivates itself and subscribes to nothing.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GamePanelMissionsStatus : MonoBehaviour
{
	public DialogFadeInOut _Fader;

	#region MEMBER VARIABLES

	/// <summary>
	/// Cached when all missions start. Its indices line up with _Missions.
	/// </summary>
	private TMission[] m_tMissions;

	[ArrayPrettyIndexer(firstPrefix="Mission")]
	public MissionData[] _Missions;
	
	[Serializable]
	public class MissionData
	{
		public Renderer _MissionsIcon;
		public GameObject _MissionFailed;
	}
	#endregion

	#region MONOBEHAVIOUR
	private void Awake()
	{
		if (!GameSettings.IsSelectedTournamentStage)
		{
			MissionsManager.EventAllMissionsStarted += EvAllMissionsStarted;		
			Stage.EventDisableCoop += Stage_EventDisableCoop;
			TMission.EventMissionFailed += EvMissionFailed;
		} else
		{
			gameObject.SetActive(false);
		}
	}
	
	private void OnDestroy()
	{
		MissionsManager.EventAllMissionsStarted -= EvAllMissionsStarted;
		TMission.EventMissionFailed -= EvMissionFailed;
		Stage.EventDisableCoop -= Stage_EventDisableCoop;
	}

	private void Start()
	{
		_Fader.SetVisible(false);
	}
	#endregion

	#region EVENTS
	private void EvAllMissionsStarted()
	{
		m_tMissions = TSingleton<MissionsManager>.singleton._Missions;
		// Missions beyond the number of configured icons are ignored.
		for (int i = 0; i < m_tMissions.Length; i++)
		{
			if(i < _Missions.Length)
			{
				_Missions[i]._MissionsIcon.material = m_tMissions[i]._MaterialIconMissionInProgress;
			}
		}
	}

	private void EvEndAnimFlyIntoStage(Player pPlayer)
	{
		_Fader.Visible = true;
	}
	
	void Stage_EventDisableCoop ()
	{
		_Fader.Visible = true;
	}

	/// <summary>
	/// Finds the mission by reference in the cached array, so it depends on EvAllMissionsStarted
	/// having run first.
	/// </summary>
	private void EvMissionFailed(TMission pMission)
	{
		for (int i = 0; i < m_tMissions.Length; i++)
		{
			if (m_tMissions[i] == pMission)
			{
				if( i < _Missions.Length)
				{
					_Missions[i]._MissionFailed.SetActive(true);
				}
				break;
			}
		}
	}
	#endregion
}
