/*
 * Keeps the player's prestige total and owns the prestige missions, which it instantiates from
 * prefabs in Awake as its children and keys by _MissionID. It listens to each mission: a star
 * collection adds the reported points to the total, and a mission completion is relayed through
 * the static EventMissionCompleted. The total is clamped at zero, persisted in secure prefs and
 * announced on every change. Cloud or refund JSON is decoded and broadcast to the missions, which
 * merge their own progress; the total is then rebuilt from what the missions have collected.
 * GetDataForCloud writes the same "Stars<id>"/"Value<id>" keys that the merge reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrestigeManager : TSingleton<PrestigeManager>
{
	#region Events
	public static event System.Action<PrestigeMission>							EventMissionCompleted;
	public static event System.Action<int> 										EventNumPrestigeChanged;
	public static event System.Action<int> 										EventPrestigeCollected;
	/// <summary>
	/// Raised with the decoded cloud or refund dictionary before the total is rebuilt, so that
	/// missions subscribed to it have merged their progress before they are summed.
	/// </summary>
	public static event System.Action<Dictionary<string, int>> 					EventNewDataFromCloud;
	/// <summary>
	/// Relays the downloaded statistics dictionary, at most once per install, until the
	/// "PrestigeSynchroStats" flag is cleared.
	/// </summary>
	public static event System.Action<Dictionary<string, int>> 					EventSynchroWithStats;
	#endregion

	#region  Serialized 
	[ArrayPrettyIndexerAttribute(1, "Mission")]
	public GameObject[]							_PrestigeMissions;
	#endregion
	
	#region  Members
	// Mision IndexID / Mission
	private	Dictionary<int, PrestigeMission>	m_vPrestigeMissions				= new Dictionary<int, PrestigeMission>();
	// Number of prestige points
	private int									m_nPrevNumPrestige;
	private int									m_nCurrentNumPrestige;
	#endregion

	#region  Properties
	/// <summary>
	/// Counts the serialized prefabs, not the instantiated missions, so it can be read before Awake
	/// has run.
	/// </summary>
	public int									NumMissions
	{
		get
		{
			return _PrestigeMissions.Length;
		}
	}
	
	/// <summary>
	/// A mission counts here only when its star count has reached the length of its star data.
	/// </summary>
	public int									NumCompletedMissions
	{
		get
		{
			int nCompletedMissions = 0;
			foreach( PrestigeMission rPrestigeMission in m_vPrestigeMissions.Values )
			{
				if( rPrestigeMission.IsAllStarsCollected )
				{
					++nCompletedMissions;
				}
			}
			return nCompletedMissions;
		}
	}

	public bool									IsStarReadyToCollect
	{
		get
		{
			foreach( PrestigeMission rPrestigeMission in m_vPrestigeMissions.Values )
			{
				if( rPrestigeMission.IsStarReadyToCollect )
				{
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Negative values are clamped to 0, and nothing happens if the value is unchanged; for example
	/// current 50 set to -10 stores 0 and leaves PrevNumPrestige at 50. Otherwise the new value is
	/// persisted under the same key that Awake reads, and then the change event is raised.
	/// </summary>
	public int									CurrentNumPrestige
	{ 
		set
		{
			value = Mathf.Max( 0, value );
			if( m_nCurrentNumPrestige != value )
			{
				m_nPrevNumPrestige = m_nCurrentNumPrestige;
				m_nCurrentNumPrestige = value;
				PlayerPrefsWrapper.SetIntSecure( "CurrNumPrestige", m_nCurrentNumPrestige );
				if( EventNumPrestigeChanged != null )
				{
					EventNumPrestigeChanged( this.CurrentNumPrestige );
				}
			}
		}
		get { return m_nCurrentNumPrestige; }
	}

	public int									PrevNumPrestige
	{
		get { return m_nPrevNumPrestige; } 
	}
	#endregion
	
	#region  Unity Functions
	protected override void Awake()
	{
		base.Awake();

		// Only the instance that became the singleton loads state and creates missions, so a
		// duplicate manager creates no second set of missions.
		if( singleton == this )
		{
			m_nCurrentNumPrestige = PlayerPrefsWrapper.GetIntSecure( "CurrNumPrestige", 0 );
			m_nPrevNumPrestige = m_nCurrentNumPrestige;
			for( int i=0;i<_PrestigeMissions.Length;++i )
			{
				// Each mission is parented under the manager so it is destroyed with it, and its
				// events are hooked before it is registered by ID.
				GameObject goMission 							= (GameObject)GameObject.Instantiate(_PrestigeMissions[i]);
				goMission.transform.parent						= transform;
				PrestigeMission rMission 						= goMission.GetComponent<PrestigeMission>();
				rMission.EventStarCollected 					+= EvPrestigeCollected;
				rMission.EventMissionCompleted 					+= EvMissionCompleted;
				m_vPrestigeMissions.Add( rMission._MissionID,rMission );
			}
			IDCloudGameSpecific.EventPrestigeFromCloud			+= EvNewDataFromCloud;
			IDRefundator.EventPrestigeFromRefundator			+= EvNewDataFromCloud;

			// Add once
			if( PlayerPrefsWrapper.GetInt("PrestigeSynchroStats", 1) == 1 )
			{
				HerokuStatistics.EventStatisticsDownloaded			-= EvSynchroWithStats;
				HerokuStatistics.EventStatisticsDownloaded			+= EvSynchroWithStats;
			}
		}
	}
	
	protected override void OnDestroy()
	{		
		// Teardown mirrors Awake and runs only for the singleton instance, unhooking mission and
		// static handlers before the dictionary is cleared.
		if( singleton == this )
		{
			foreach( PrestigeMission rPrestigeMission in m_vPrestigeMissions.Values )
			{
				rPrestigeMission.EventStarCollected 			-= EvPrestigeCollected;
				rPrestigeMission.EventMissionCompleted 			-= EvMissionCompleted;
			}
			m_vPrestigeMissions.Clear();
			IDCloudGameSpecific.EventPrestigeFromCloud			-= EvNewDataFromCloud;
			IDRefundator.EventPrestigeFromRefundator			-= EvNewDataFromCloud;
			HerokuStatistics.EventStatisticsDownloaded			-= EvSynchroWithStats;
		}
		base.OnDestroy();
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Goes through the CurrentNumPrestige setter, so the clamp, persistence and
	/// EventNumPrestigeChanged all happen before EventPrestigeCollected reports the added amount.
	/// </summary>
	void EvPrestigeCollected( PrestigeMission pPrestigeMission, int nNumPrestige )
	{
		CurrentNumPrestige += nNumPrestige;
		if( EventPrestigeCollected != null )
		{
			EventPrestigeCollected( nNumPrestige );
		}
	}

    /// <summary>
    /// Returns null for an unknown ID rather than throwing.
    /// </summary>
    public PrestigeMission          GetMission( int nMissionID )
	{
		if( m_vPrestigeMissions.ContainsKey(nMissionID) )
		{
			return m_vPrestigeMissions[nMissionID];
		}
		return null;
	}
	
	/// <summary>
	/// Builds a new array on each call, in dictionary enumeration order.
	/// </summary>
	public PrestigeMission[]        GetAllMissions()
	{
		return (new List<PrestigeMission>( m_vPrestigeMissions.Values )).ToArray();
	}

    void EvMissionCompleted( PrestigeMission pMission )
    { 
        if( EventMissionCompleted != null )
        { 
            EventMissionCompleted( pMission );
        }
    }

	/// <summary>
	/// The total is replaced, not increased: if the missions have collected 100 and 250 points
	/// after the merge, the total becomes 350 whatever it was before. A payload that decodes to
	/// null changes nothing.
	/// </summary>
	protected void EvNewDataFromCloud( string strJson )
	{
		Dictionary<string,int> vValues = Prime31.Json.decode<Dictionary<string,int>>(strJson, null);
		if( vValues != null )
		{	
			if( EventNewDataFromCloud != null )
			{
				EventNewDataFromCloud( vValues );
			}
			int nCurrNumPrestige = 0;
			foreach( PrestigeMission rPrestigeMission in m_vPrestigeMissions.Values )
			{
				nCurrNumPrestige += rPrestigeMission.TotalCollectedPrestigePoints;
			}
			CurrentNumPrestige = nCurrNumPrestige;
		}
	}

	/// <summary>
	/// Relays the statistics, then unhooks itself and persists the flag, so the sync runs only on
	/// the first download.
	/// </summary>
	protected void EvSynchroWithStats( Dictionary<string,int> vStats )
	{
		if( EventSynchroWithStats != null )
		{
			EventSynchroWithStats( vStats );
		}
		HerokuStatistics.EventStatisticsDownloaded			-= EvSynchroWithStats;
		PlayerPrefsWrapper.SetInt("PrestigeSynchroStats",0);
	}
	#endregion

	#region Util
	/// <summary>
	/// A mission with ID 3, 2 stars and value 7 adds {"Stars3":2,"Value3":7}; these are the keys
	/// PrestigeMission.EvNewDataFromCloud looks up.
	/// </summary>
	public string									GetDataForCloud()
	{
		Dictionary<string,int> vDataForCloud = new Dictionary<string, int>();
		foreach( PrestigeMission rMission in m_vPrestigeMissions.Values )
		{
			vDataForCloud.Add( "Stars" + rMission._MissionID, rMission.NumCollectedMissionStars );
			vDataForCloud.Add( "Value" + rMission._MissionID, rMission.CurrentValCompletion );
		}
		return Prime31.Json.encode( vDataForCloud );
	}

	/// <summary>
	/// Zeroes the total first, which raises the change event if it was non-zero, then resets each
	/// mission, which also saves it.
	/// </summary>
	public void										Reset()
	{
		CurrentNumPrestige = 0;
		foreach( PrestigeMission rMission in m_vPrestigeMissions.Values )
		{
			rMission.Reset();
		}
	}
	#endregion

	#region Editor
	/// <summary>
	/// Calls are compiled only with CONSOLE_ENABLED. It lists missions sorted by ID, lets stars
	/// move between 0 and 3 (changing stars also zeroes the value) and, while under 3 stars, lets
	/// the value move between 0 and CurrentMaxValCompletion. vPos is passed by ref so the caller
	/// continues its layout below: a row takes 30 units, and a mission showing its value row takes
	/// 60.
	/// </summary>
	[System.Diagnostics.Conditional("CONSOLE_ENABLED")]
	public void										OnGUIConsole( ref Vector2 vPos, ref Vector2 vOffset )
	{
		float fWidth = 175.0f;
		float fButtonSize = 40.0f;
		float fHeight = 25.0f;
		List<PrestigeMission> vSortedMissions = new List<PrestigeMission>( m_vPrestigeMissions.Values );
		vSortedMissions.Sort( (PrestigeMission A, PrestigeMission B) => A._MissionID.CompareTo(B._MissionID));
		for(int i=0;i<vSortedMissions.Count;++i)
		{
			PrestigeMission rMission = vSortedMissions[i];		
			GUI.Label(new Rect(vPos.x,vPos.y,fWidth,fHeight), "Mission "+rMission._MissionID+" Stars "+rMission.NumCollectedMissionStars+"/3" );
			if( GUI.Button(new Rect(vPos.x+fWidth+5,vPos.y,fButtonSize,fHeight), "+") )
			{ 
				if( rMission.NumCollectedMissionStars < 3 )
				{ 
					++rMission.NumCollectedMissionStars; 
					rMission.CurrentValCompletion = 0;
				}
			}				
			if( GUI.Button(new Rect(vPos.x+fWidth+fButtonSize+10,vPos.y,fButtonSize,fHeight), "-") )
			{
				if( rMission.NumCollectedMissionStars > 0 )
				{ 
					--rMission.NumCollectedMissionStars; 
					rMission.CurrentValCompletion = 0;
				}
			}	

			if( rMission.NumCollectedMissionStars < 3 )
			{ 
				vPos.y += 30.0f;
				GUI.Label(new Rect(vPos.x,vPos.y,fWidth,fHeight), "Mission "+rMission._MissionID+" Value "+rMission.CurrentValCompletion + "/" + rMission.CurrentMaxValCompletion );
				if( GUI.Button(new Rect(vPos.x+fWidth+5,vPos.y,fButtonSize,fHeight), "+") )
				{ 
					if( rMission.CurrentValCompletion < rMission.CurrentMaxValCompletion )
					{ 
						++rMission.CurrentValCompletion; 
					}
				}				
				if( GUI.Button(new Rect(vPos.x+fWidth+fButtonSize+10,vPos.y,fButtonSize,fHeight), "-") )
				{
					if( rMission.CurrentValCompletion > 0 )
					{ 
						--rMission.CurrentValCompletion; 
					}
				}	
				if( GUI.Button(new Rect(vPos.x+fWidth+2.0f*fButtonSize+15,vPos.y,fButtonSize,fHeight), "Min") )
				{
					rMission.CurrentValCompletion = 0;
				}	
				if( GUI.Button(new Rect(vPos.x+fWidth+3.0f*fButtonSize+20,vPos.y,fButtonSize,fHeight), "Max") )
				{
					rMission.CurrentValCompletion = rMission.CurrentMaxValCompletion;
				}	
			}	
			vPos.y += fHeight + 5.0f;

		}
	}
		
	/// <summary>
	/// Calls are removed unless DEBUG_PRESTIGE is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_PRESTIGE")]
	void							Log( string strLog )
	{
		Debug.Log( GetType().Name + " -> " + strLog );
	}
	#endregion
}
