/*
 * Progress counts how many friends the player finished above in a normal tournament. Starting such
 * a stage sets a persisted flag and stores the leaderboard ID and the date returned by
 * TournamentStartNextDate(0); the flag is cleared once the current time passes that date. When the
 * tournament singleton reports it is ready, the normal tournament is inactive and the flag is
 * still set, friends' scores for the stored leaderboard are requested. The reply is ranked by
 * score and the number of friends below the local player is added to the progress. The flag is
 * cleared after every parsed reply, so each played tournament is counted once.
 */
using UnityEngine;
using System.Collections.Generic;
using IDHighScoreSystem;
using IDUtils;

public class PrestigeMissionBeatFriendsTournament : PrestigeMission 
{
	#region members
	/// <summary>
	/// Rebuilt from each successfully decoded score reply.
	/// </summary>
	public List<IDSocialUserData>			m_vCurrentLeaderboard							= new List<IDSocialUserData>();
	/// <summary>
	/// Persisted as 0/1 under "PrestigeMissionPlayedTournament" so a played tournament is still
	/// counted after a restart.
	/// </summary>
	bool									m_bPlayedInTournament							= false;
	#endregion

	#region unity
	protected override void				Awake()
	{
		base.Awake();
		if( !IsAllStarsCollected )
		{
			// Restores the flag and drops it if the stored date has already passed.
			m_bPlayedInTournament							= (PlayerPrefsWrapper.GetInt("PrestigeMissionPlayedTournament", 0) == 1);
			if( m_bPlayedInTournament )
			{
				System.DateTime dtTSND						= IDUtils.UtilTime.LoadTime("PrestigeMissionTournamentTSND");
				if( System.DateTime.Now >= dtTSND )
				{
					m_bPlayedInTournament					= false;
					PlayerPrefsWrapper.SetInt("PrestigeMissionPlayedTournament",0);
				}
			}
			DialogConsoleEquipShip.EventStartStagePressed 	+= EvBtnPlayPressed;
			Tournament.EventTournamentStatusChanged +=EvTournamentStatusChanged;
		}
	}
	protected override void				OnDestroy()
	{
		base.OnDestroy();
		DialogConsoleEquipShip.EventStartStagePressed 		-= EvBtnPlayPressed;
		Tournament.EventTournamentStatusChanged -=EvTournamentStatusChanged;
	}
	#endregion

	#region callbacks
	protected void									EvBtnPlayPressed()
	{
		// Only the first normal-tournament start while the flag is clear records the ID and date;
		// later starts keep the first ones.
		if( GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.NORMAL && !m_bPlayedInTournament )
		{
			m_bPlayedInTournament = true;
			PlayerPrefsWrapper.SetInt("PrestigeMissionPlayedTournament",1);
			PlayerPrefsWrapper.SetString("PrestigeMissionTournamentID", TSingleton<Tournament>.singleton.LeaderboardID(Tournament.ETourtnamentType.NORMAL));
			IDUtils.UtilTime.SaveTime("PrestigeMissionTournamentTSND", TSingleton<Tournament>.singleton.TournamentStartNextDate(0));
		}
	}

	public override void  CollectStars()
	{ 
		if( IsStarReadyToCollect )
		{
			base.CollectStars();
			// Once complete, the tournament handlers are removed here; the base class handlers
			// stay until OnDestroy.
			if( IsAllStarsCollected )
			{
				DialogConsoleEquipShip.EventStartStagePressed 			-= EvBtnPlayPressed;
				Tournament.EventTournamentStatusChanged                  -=EvTournamentStatusChanged;
			}
		}
	}

	private void EvTournamentStatusChanged()
	{
		if(TSingleton<Tournament>.singleton.IsReady)
		{
			
			if(m_bPlayedInTournament)
			{
				System.DateTime dtTSND						= IDUtils.UtilTime.LoadTime("PrestigeMissionTournamentTSND");
				// The expiry check runs before the score request, so a flag that has expired
				// triggers no request.
				if( System.DateTime.Now >= dtTSND )
				{
					m_bPlayedInTournament					= false;
					PlayerPrefsWrapper.SetInt("PrestigeMissionPlayedTournament",0);
				}
			}
			
			if(!TSingleton<Tournament>.singleton.GetIsTournamentActive(Tournament.ETourtnamentType.NORMAL))
			{
				if(m_bPlayedInTournament)
				{
					
					var vFriends = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriends();
					
					// A request is made only when more than one app friend is known. The friend
					// IDs are sent as a JSON array, and ":GLOB" is appended to the stored
					// leaderboard ID, which falls back to the current one if none was stored.
					if(vFriends !=null && vFriends.Count>1)
					{
						string[] keys = new List<string>(vFriends.Keys).ToArray();
						IDLeaderboards.getFriendsScore( PlayerPrefsWrapper.GetString("PrestigeMissionTournamentID",TSingleton<Tournament>.singleton.LeaderboardID(Tournament.ETourtnamentType.NORMAL))+":GLOB", Prime31.Json.encode(keys),EvRetrieveTournamentScoresCompleted);
					}
					
				}
			}
			
		}
	}
	
	private void EvRetrieveTournamentScoresCompleted(bool p_bSuccess, string p_jsonStr)
	{
		if(p_bSuccess){
			EvRetrieveTournamentScoreSuccess(p_jsonStr);
		}
		else
			EvRetrieveTournamentScoresFailed();
	}
	
	private void EvRetrieveTournamentScoreSuccess(string p_jsonStr)
	{
		
		string retUser = null;
		List<object> retVals = null;
		// If the reply cannot be decoded, the previous leaderboard and the flag are left
		// unchanged.
		if(!IDLeaderboards.DecodeGetScores(p_jsonStr, ref retUser, ref retVals))
			return;
		
		m_vCurrentLeaderboard.Clear();
		foreach( var item in retVals)
		{
			Prime31.JsonObject obj = null;
			try
			{
				// An entry that fails to decode is logged and skipped without ending the loop.
				obj = (Prime31.JsonObject) Prime31.Json.decode(item.ToString());
			}
			catch(System.Exception e)
			{
				
				obj = null;
				Debug.LogError("DialogMobileTournamentFriendsToBeat -> EvRetrieveTournamentScoreSuccess -> jsonDecode -> Failed " + e.Message);
			}
			if(obj!=null)
			{
				string id = obj["id"].ToString();
				
				int val;
				
				bool bIdValid = !string.IsNullOrEmpty(id);
				bool bValueValid = int.TryParse(obj["val"].ToString() ,out val);
				
				// An entry is kept only with a non-empty id, an integer val and an app friend
				// matching that id; the alias comes from that friend.
				if( bIdValid && bValueValid)
				{
					var user = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriend(id);
					if(user != null)
					{
						m_vCurrentLeaderboard.Add(new IDSocialUserData(id,user.Alias,string.Empty,val,false));
					}
				}
				
			}
		}
		// Needs at least two entries. After the descending sort, friends beaten equals the count
		// minus the local index minus 1: with five entries and the local player at index 1, that
		// is 3. A missing local player or a shorter list gives 0. List.Sort is unstable, so tied
		// scores may land in either order.
		if(m_vCurrentLeaderboard.Count>1)
		{
			this.m_vCurrentLeaderboard.Sort(SortFriends);
			
			int nIndexLocal = -1;
			for(int i=0; i<m_vCurrentLeaderboard.Count; ++i)
			{
				if(TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(m_vCurrentLeaderboard[i]._Id))
				{
					nIndexLocal = i;
					break;
				}
			}
			
			if(nIndexLocal>-1)
			{
				EvBeatedFriends(m_vCurrentLeaderboard.Count - nIndexLocal -1);
			}
			else
				EvBeatedFriends(0);
		}
		else
			EvBeatedFriends(0);
	}
	
	private void EvRetrieveTournamentScoresFailed()
	{
	}
	#endregion

	#region game logic
	void							EvBeatedFriends(int p_nNumFriends)
	{
		// Clears the flag even when 0 friends were beaten. The new value is not saved here; the
		// base class saves it on its next trigger.
		m_bPlayedInTournament = false;
		PlayerPrefsWrapper.SetInt("PrestigeMissionPlayedTournament",0);

		// Completion fires only when this call makes a star ready, not when one already was.
		if( !IsStarReadyToCollect )
		{
			m_nCurrentVal += p_nNumFriends;
			if( IsStarReadyToCollect )
			{
				FireEventMissionCompleted();
			}
		}
		else
		{
			m_nCurrentVal += p_nNumFriends;
		}
	}
	/// <summary>
	/// Sorts by descending score; equal scores compare as 0.
	/// </summary>
	int SortFriends(IDSocialUserData cFr1, IDSocialUserData cFr2)
	{
		if(cFr1._Value < cFr2._Value)
			return 1;
		else
		if(cFr1._Value > cFr2._Value)
			return -1;
		else
			return 0;
	}
	#endregion
	
	#region Util
	[System.Diagnostics.Conditional ("DEBUG_PRESTIGE_MISSIONS")]
	void							PrintDownloadedTournamentFriends()
	{
		for( int i=0;i<m_vCurrentLeaderboard.Count;++i )
		{
			
		}
	}
	#endregion
}
