/*
 * Base for a staged mission: each MissionData entry is one star with a progress threshold
 * (_MaxVal) and a reward (_PrestigeVal). m_nNumCollectedMissionStars indexes the next uncollected
 * star, and m_nCurrentVal is the progress that subclasses raise from game events, calling
 * FireEventMissionCompleted when a star becomes ready. CollectStars advances past every ready star
 * and reports their summed reward through EventStarCollected, which the manager adds to its total.
 * Both counters are persisted in secure prefs per _MissionID. They are saved on collection, reset
 * and cloud merge, and, while the mission is active, when the next button is pressed or the app
 * pauses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrestigeMission : MonoBehaviour
{
	#region Events
	public event System.Action<PrestigeMission>						EventMissionCompleted;
	public event System.Action<PrestigeMission,int>					EventStarCollected;
	public event System.Action										EventNewDataFromCloud;
	#endregion
	
	#region Serializable Classes
	[System.Serializable]
	public class MissionData
	{
		/// <summary>
		/// Per-star settings; the properties below compare m_nCurrentVal against _MaxVal from the
		/// next uncollected star onward.
		/// </summary>
		public int											_MaxVal						= 1;
		public int											_PrestigeVal				= 100;
	}
	#endregion

	#region Serializable Members
	[Header("Mission Settings")]
	public int													_MissionID;
	public Texture2D											_MissionIcon;
	[ArrayPrettyIndexerAttribute(1, "Star")]
	public MissionData[]											_MissionsData;		
	
	[Header("Localization Settings")]
	public string												_NameID;
	public string												_DescriptionID;
	#endregion
	
	#region Protected
	protected int												m_nCurrentVal;
	protected int												m_nNumCollectedMissionStars;
	/// <summary>
	/// Cleared once every star is collected; it gates the save on application pause.
	/// </summary>
	protected bool												m_bIsActive = true;
	#endregion
	
	#region Mission Properties
	public int													AchievementID
	{ 
		get { return _MissionID; } 
	}

	public string												AchievementName
	{ 
		get { return TSingleton<LocalizationManager>.singleton.GetText(_NameID); }
	}

	public bool													IsStarReadyToCollect
	{
		get 
		{ 
			// Compares against the next star only. With thresholds 5,10,20, one star collected and
			// a value of 12, this is true because 12 >= 10.
			return ( !IsAllStarsCollected && ( m_nCurrentVal >= _MissionsData[m_nNumCollectedMissionStars]._MaxVal ));
		}
	}
	
	public int													NumStarsReadyToCollect
	{
		get
		{
			int nNumStarsReadyToCollect = 0;
			if( !IsAllStarsCollected )
			{
				// Counts every remaining star whose threshold the value reaches, not only
				// consecutive ones. With thresholds 5,10,20, none collected and a value of 12,
				// this gives 2.
				for( int i= m_nNumCollectedMissionStars; i < _MissionsData.Length; ++i )
				{
					if( m_nCurrentVal >= _MissionsData[i]._MaxVal )
					{
						++nNumStarsReadyToCollect;
					}
				}
			}
			return nNumStarsReadyToCollect;
		}
	}
		
	public int													NumPrestigeReadyToCollect
	{
		get
		{
			int nNumPrestigeReadyToCollect = 0;
			if( !IsAllStarsCollected )
			{
				// Same scan as NumStarsReadyToCollect, summing rewards instead: with rewards
				// 100,200,300 and a value of 12, this gives 300.
				for( int i= m_nNumCollectedMissionStars; i < _MissionsData.Length; ++i )
				{
					if( m_nCurrentVal >= _MissionsData[i]._MaxVal )
					{
						nNumPrestigeReadyToCollect += _MissionsData[i]._PrestigeVal;
					}
				}	
			}
			return nNumPrestigeReadyToCollect;
		}
	}

	public int													PrestigeToCollect
	{
		get
		{
			return   ( IsAllStarsCollected ) ? 0 : _MissionsData[m_nNumCollectedMissionStars]._PrestigeVal;
		}
	}
	
	public bool													IsAllStarsCollected
	{
		get
		{
			// Guards every index into _MissionsData; an empty array counts as complete.
			return ( m_nNumCollectedMissionStars >= _MissionsData.Length );
		}
	}

	public int													NumCollectedMissionStars
	{
		get
		{
			return m_nNumCollectedMissionStars;
		}
		// Sets the count without clamping or saving; callers save when needed.
		set
		{
			m_nNumCollectedMissionStars = value;
		}
	}

	public float												PercentCompletion
	{
		get
		{
			// Progress toward CurrentMaxValCompletion, clamped to 0..1: 12 against 20 gives 0.6.
			// It is 0 once every star is collected.
			return ( IsAllStarsCollected ) ? 0.0f : Mathf.Clamp01( (float)CurrentValCompletion / (float)CurrentMaxValCompletion );
		}
	}

	public int													CurrentValCompletion
	{ 
		get 
		{ 
			return m_nCurrentVal; 
		}
		set 
		{ 
			m_nCurrentVal = value;
		}
	}

	public int													CurrentMaxValCompletion
	{ 
		get 
		{ 
			if( !IsAllStarsCollected )
			{
				// Takes the threshold of the furthest ready star, or of the next star if none is
				// ready. With thresholds 5,10,20, none collected and a value of 12, two stars are
				// ready, so the index is 0+1 and the result is 10; with a value of 3 it is 5.
				return _MissionsData[Mathf.Clamp( m_nNumCollectedMissionStars + Mathf.Max(NumStarsReadyToCollect-1,0),0,_MissionsData.Length-1)]._MaxVal;
			}
			else
			{
				return _MissionsData[_MissionsData.Length-1]._MaxVal; 
			}
		}
	}

	public int													TotalCollectedPrestigePoints
	{
		get
		{
			int nNumCollectedPrestigePoints = 0;
			// Sums the rewards of the collected stars, bounded by the array length: two stars with
			// rewards 100,200 give 300. The manager rebuilds its total from this.
			for( int i=0; i < _MissionsData.Length && i < m_nNumCollectedMissionStars; ++i )
			{
				nNumCollectedPrestigePoints += _MissionsData[i]._PrestigeVal;
			}
			return nNumCollectedPrestigePoints;
		}
	}
	
	#endregion
	
	#region Unity Functions
	protected virtual void Awake()
	{
		// _MissionID is serialized, so it is already set when the per-mission keys are built here.
		m_nNumCollectedMissionStars 								= PlayerPrefsWrapper.GetIntSecure("PrestigeMissionStars"+_MissionID, 0);
		m_nCurrentVal 											= PlayerPrefsWrapper.GetIntSecure("PrestigeMissionVal"+_MissionID, 0);
		// A mission that was already complete at load never hooks the save triggers and stays
		// inactive.
		if( !IsAllStarsCollected )
		{
			DialogConsoleStageSummary.EventBtnNextPressed 		+= EvBtnNextPressed;
			PrestigeManager.EventNewDataFromCloud 				+= EvNewDataFromCloud;
			SystemManager.EventOnApplicationPause 				+= EvApplicationPause;
		}
		else
		{
			m_bIsActive = false;
		}
	}
	
	protected virtual void OnDestroy()
	{
		// Removes every handler unconditionally; removing a handler that was never added has no
		// effect on a C# event.
		DialogConsoleStageSummary.EventBtnNextPressed 		-= EvBtnNextPressed;
		PrestigeManager.EventNewDataFromCloud 				-= EvNewDataFromCloud;
		PrestigeManager.EventSynchroWithStats 				-= EvSynchroWithStats;
		SystemManager.EventOnApplicationPause 				-= EvApplicationPause;
	}
	#endregion

	#region Callbacks
	void EvBtnNextPressed()
	{
		SaveData();
	}
	
	void EvApplicationPause( bool bPause )
	{
		if( bPause && m_bIsActive )
		{
			SaveData();
		}
	}
	#endregion
	
	#region Game Logic

	public void												Reset()
	{
		m_bIsActive = true;
		m_nCurrentVal = 0;
		m_nNumCollectedMissionStars = 0;
		SaveData();
	}

	public virtual void CollectStars()
	{
		if( IsStarReadyToCollect )
		{
			// The reward is read before the count moves, because NumPrestigeReadyToCollect depends
			// on it. With a value of 12, thresholds 5,10,20 and none collected, 300 is captured,
			// stars go to 2, the mission is saved, and then 300 is reported.
			int nNumPrestigePoints = NumPrestigeReadyToCollect;
			m_nNumCollectedMissionStars += NumStarsReadyToCollect;
			SaveData();
			FireEventStarCollected( nNumPrestigePoints );
		}
	}
	
	protected void 											FireEventStarCollected( int nNumPrestigePoints )
	{
		if( EventStarCollected != null )
		{
			EventStarCollected( this, nNumPrestigePoints );
		}
	}

	protected void 											FireEventMissionCompleted()
	{
		if( EventMissionCompleted != null )
		{
			EventMissionCompleted( this );
		}
	}

	protected virtual void										SaveData()
	{
		PlayerPrefsWrapper.SetIntSecure("PrestigeMissionStars"+_MissionID, m_nNumCollectedMissionStars);
		PlayerPrefsWrapper.SetIntSecure("PrestigeMissionVal"+_MissionID, m_nCurrentVal);
	}

	/// <summary>
	/// Missing keys count as 0. Cloud data with fewer stars than local is ignored. More stars takes
	/// both the cloud stars and value, and equal stars keeps the larger value: local 1 star and
	/// value 4 against cloud Stars=1, Value=7 gives value 7. No star event is raised; the manager
	/// sums the result afterwards.
	/// </summary>
	protected virtual void										EvNewDataFromCloud( Dictionary<string,int> vValues )
	{
		int nStars = 0;
		int nVal = 0;
		if( vValues.ContainsKey("Stars"+_MissionID) )
		{
			nStars = vValues["Stars"+_MissionID];
		}
		if( nStars >= NumCollectedMissionStars )
		{
			if( vValues.ContainsKey("Value"+_MissionID) )
			{
				nVal = vValues["Value"+_MissionID];
			}
			if( nStars > NumCollectedMissionStars )
			{ 
				NumCollectedMissionStars = nStars;
				CurrentValCompletion = nVal;
			}
			else if( nVal > CurrentValCompletion )
			{
				CurrentValCompletion = nVal;
			}
			SaveData();
			m_bIsActive = (!IsAllStarsCollected);
		}		
	}

	protected void										FireEventNewDataFromCloud()
	{
		if( EventNewDataFromCloud != null )
		{
			EventNewDataFromCloud();
		}
	}

	protected virtual void										EvSynchroWithStats( Dictionary<string,int> vStats )
	{
	}
	#endregion
	
	#region Util
	[System.Diagnostics.Conditional ("DEBUG_PRESTIGE_MISSIONS")]
	protected void											Log( string strLog )
	{
		Debug.Log( GetType().Name + " -> " + strLog );
	}
	#endregion
}
