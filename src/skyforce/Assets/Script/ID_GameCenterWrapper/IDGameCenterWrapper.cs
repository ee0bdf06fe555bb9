/*
 * A default game-service wrapper, kept as a single instance, that covers sign-in, friends and app
 * friends, avatars, leaderboard scores, achievements and the service's panels. Each request builds
 * an action object, subscribes this class's handlers or the caller's callbacks, and hands it to
 * m_vGameCenterActions. The handlers clear the matching in-flight field and relay the outcome
 * through the static IDEvent fields. Score and achievement caches are loaded from
 * PlayerPrefsWrapper in Awake and saved again on pause and on quit. Many virtual members return
 * fixed defaults here: not logged in, and score reports fail as NOT_SUPPORTED.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using Prime31;
/// <summary>
/// Game Center Wrapper Class
/// </summary>
public class IDGameCenterWrapper : TSingleton<IDGameCenterWrapper> 
{
	/// <summary>
	/// Size requested when users or avatars are retrieved; it is passed straight to the action
	/// constructors, and NONE is 0.
	/// </summary>
	public enum EAvatarSize
	{
		NONE = 0,
		SMALL,
        BIG
	}
	
 	/// <summary>
 	/// These events are static, so they are shared by every instance; listeners subscribe here and
 	/// the wrapper raises them only through its Fire helpers.
 	/// </summary>
 	public static IDEvent	EventStartLoggingIn;
	public static IDEvent 	EventLogInSuccess;
	public static IDEvent	EventLoggedForTheFirstTime;
	public static IDEvent<string> EventLogInFailed;
	public static IDEvent	EventLogOutSuccess;
	public static IDEvent<Dictionary<string, IDSocialUserData>>	EventRetrieveFriendsSuccess;
	public static IDEvent<string>	EventRetrieveFriendsFailed;
	public static IDEvent<string, Dictionary<string, IDSocialUserData>>	EventRetrieveAppFriendsSuccess;
	public static IDEvent<string, string>	EventRetrieveAppFriendsFailed;
	public static IDEvent<List<IDSocialUserData>>	EventRetrieveAppFriendsCompleted;
	public static IDEvent<string>		EventReportScoreSuccess;
	public static IDEvent<string, string>		EventReportScoreFailed;
	public static IDEvent<string, float>	EventAchievementInitialized;
	public static IDEvent<Texture2D>		EventRetrieveLocalUserAvatarSuccess;
	public static IDEvent<string>		EventRetrieveLocalUserAvatarFailed;
	
	/// <summary>
	/// Raised only from Log(string), so it fires only in builds where DEBUG_GC is defined.
	/// </summary>
	public static IDEvent<string>			EventPrintLog;
	
	/// <summary>
	/// Replaced with a new dictionary on each successful friends retrieval, never edited in place;
	/// a failure leaves the previous contents.
	/// </summary>
	protected Dictionary<string, IDSocialUserData> m_vFriends = new Dictionary<string, IDSocialUserData>();
	/// <summary>
	/// Keyed by player id, and each entry's _Value acts as the score used for sorting; replaced on
	/// each successful app-friends retrieval.
	/// </summary>
	protected Dictionary<string, IDSocialUserData> m_vAppFriends = new Dictionary<string, IDSocialUserData>();
	/// <summary>
	/// Snapshot taken by CacheAppFriends and persisted as JSON under "CashedGCAppFriends"; it
	/// shares user objects with m_vAppFriends because the copy is shallow.
	/// </summary>
	protected Dictionary<string, IDSocialUserData> m_vCachedAppFriends = new Dictionary<string, IDSocialUserData>();
	/// <summary>
	/// Leaderboard name mapped to the best score cached for it; CacheScore only ever raises an
	/// entry.
	/// </summary>
	protected Dictionary<string, long> m_vCashedLeaderboards = new Dictionary<string, long>();
	/// <summary>
	/// Achievement id mapped to percent; IsAchievementCompleted counts an entry only at 100 or
	/// above.
	/// </summary>
	protected Dictionary<string, float> m_vCompletedAchievements = new Dictionary<string, float>();
	protected Dictionary<string, float> m_vCashedAchievements = new Dictionary<string, float>();
	
	protected bool m_bSystemAllowChallenges = false;
	protected Texture2D m_LocalPlayerAvatar = null;
	
	/// <summary>
	/// A non-null action field marks a request in flight; the start methods skip while it is set,
	/// and the handlers set it back to null.
	/// </summary>
	protected IDGCActionLogIn m_GCActionLogIn = null;
	protected IDGCActionRetrieveFriends m_GCActionRetrieveFriends = null;
	protected IDGCActionRetrieveAppFriends m_GCActionRetrieveAppFriends = null;
	protected IDGCActionRetrieveAvatars m_GCActionRetrieveLocalUserAvatar = null;
	protected IDGCActionShowPanelLeaderboard m_GCActionShowPanelLeaderboard = null;
	protected IDGCActionShowPanelAchievements m_GCActionShowPanelAchievements = null;
	
	/// <summary>
	/// Runs every action started through StartAction; it is disposed in OnDestroy after the
	/// individual actions.
	/// </summary>
	protected IDSystemActionManager m_vGameCenterActions = new IDSystemActionManager();
	
	public IDGameCenterWrapper(){}
	
	public virtual string ServiceName { get { return "Unity Editor"; } }
	
	public virtual string ShortServiceName { get { return "U3D"; } }
	
	public bool PlatformCurrentGameWasCancelPressed { get { return false; } }
	
	public bool PlatformWasCancelPressed { get { return false; } }
	
	public int NumCachedAppFriends { get { return m_vCachedAppFriends.Count; } }
	
	#region Game Manager Events / MonoBehaviour
	
	/// <summary>
	/// Only the instance that actually holds the singleton subscribes to quit and loads the caches,
	/// so a duplicate instance never touches the shared saved data.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		// Singleton Patch
		if(TSingleton<IDGameCenterWrapper>.singleton == this)
		{
			SystemManager.EventOnApplicationQuit += EvOnApplicationQuit;
			LoadCachedScores();
			LoadCachedAchievements();
		}
	}
	
	/// <summary>
	/// Mirrors Awake: only the live singleton tears down its actions and unsubscribes, so
	/// destroying a duplicate cannot dispose the state of the active instance.
	/// </summary>
	protected override void OnDestroy ()
	{
		// Singleton Patch
		if(TSingleton<IDGameCenterWrapper>.singleton == this)
		{
			if(m_GCActionLogIn != null)
			{
				m_GCActionLogIn.Dispose();
				m_GCActionLogIn = null;
			}
			
			if(m_GCActionRetrieveFriends != null)
			{
				m_GCActionRetrieveFriends.Dispose();
				m_GCActionRetrieveFriends = null;
			}
			
			if(m_GCActionRetrieveAppFriends != null)
			{
				m_GCActionRetrieveAppFriends.Dispose();
				m_GCActionRetrieveAppFriends = null;
			}
			
			if(m_GCActionRetrieveLocalUserAvatar != null)
			{
				m_GCActionRetrieveLocalUserAvatar.Dispose();
				m_GCActionRetrieveLocalUserAvatar = null;
			}
			
			if(m_GCActionShowPanelLeaderboard != null)
			{
				m_GCActionShowPanelLeaderboard.Dispose();
				m_GCActionShowPanelLeaderboard = null;
			}
			
			if(m_GCActionShowPanelAchievements != null)
			{
				m_GCActionShowPanelAchievements.Dispose();
				m_GCActionShowPanelAchievements = null;
			}
			
			m_vGameCenterActions.Dispose();
	
			SystemManager.EventOnApplicationQuit -= EvOnApplicationQuit;
		}

		// Runs for every instance, whether or not it is the singleton.
		base.OnDestroy ();		
	}
	
	/// <summary>
	/// System Events for Pause / Continue
	/// </summary>
	protected virtual void OnApplicationPause(bool bPause)
	{
		// Caches are written only when the app goes to the background; resuming, where bPause is
		// false, does nothing.
		if(bPause)
		{
			SaveCashedScores();
			SaveCashedAchievements();
		}
	}
	
	/// <summary>
	/// System Events for Quit
	/// </summary>
	protected virtual void EvOnApplicationQuit()
	{
		SaveCashedScores();
		SaveCashedAchievements();
	}
	
	#endregion
	
	#region System
	
	public virtual bool IsServiceReady { get{ return true; } }
	
	/// <summary>
	/// Stored as 0 or 1 under "GC_Canceled", so the flag survives restarts; a failed login that
	/// mentions cancelled or disabled sets it, and a successful login clears it.
	/// </summary>
	public bool WasCancelPressed
	{
		get { return PlayerPrefsWrapper.GetInt("GC_Canceled", 0) == 1; }
		set { PlayerPrefsWrapper.SetInt("GC_Canceled", value ? 1 : 0); }
	}
	
	/// <summary>
	/// Always false in this class, so LogIn starts an action on every call and every logged-in
	/// branch in this file is skipped unless a subclass overrides it.
	/// </summary>
	public virtual bool IsLoggedIn 
	{ 
		get { return false; } 
	}
	
	public bool IsLogging { get { return m_GCActionLogIn != null; } }
	
	/// <summary>
	/// Reads the same secure "LoggedToGC" key that EvLogInSuccess checks directly to detect the
	/// first login.
	/// </summary>
	public static bool HasLoggedToGC
	{
		get { return PlayerPrefsWrapper.GetIntSecure("LoggedToGC", 0) > 0; }
		set { PlayerPrefsWrapper.SetIntSecure("LoggedToGC", value ? 1 : 0); }	
	}
	
	/// <summary>
	/// When already logged in, success is fired at once without an action. Otherwise calls made
	/// while a login is pending are dropped, so listeners see only one result per attempt.
	/// </summary>
	public virtual void LogIn ()
	{
		if(!IsLoggedIn)
		{
			if(IsLogging == false)
			{
				m_GCActionLogIn = new IDGCActionLogIn();
				m_GCActionLogIn.EventSuccess += EvLogInSuccess;
				m_GCActionLogIn.EventFailed += EvLogInFailed;
				m_GCActionLogIn.EventStartLoggingIn += EvLogInStarted;
				m_vGameCenterActions.StartAction(m_GCActionLogIn);
			}
		}
		else
		{
			FireEventLogInSuccess();
		}
	}
	
	protected void EvLogInStarted( IDGCActionLogIn pAction )
	{
		FireEventStartLoggingIn();
	}
	
	/// <summary>
	/// The field is cleared first so IsLogging is false before any listener runs and may call LogIn
	/// again. On the first login LoggedToGC is 0, so InitAchievements runs and the flag is set to
	/// 1; later logins skip this branch. The first-time event fires before the success event.
	/// </summary>
	protected virtual void EvLogInSuccess( IDGCActionLogIn pAction )
	{
		m_GCActionLogIn = null;
		
		WasCancelPressed = false;
		
		if( PlayerPrefsWrapper.GetIntSecure("LoggedToGC", 0) == 0 )
		{
			InitAchievements();
			EvLoggedToGCForTheFirstTime();
		}
		
		FireEventLogInSuccess();
	}
	
	/// <summary>
	/// The check is a case-sensitive substring match; for example "operation cancelled" sets
	/// WasCancelPressed, while any other error leaves the flag as it was.
	/// </summary>
	protected virtual void EvLogInFailed( IDGCActionLogIn pAction )
	{
		m_GCActionLogIn = null;
		if( pAction.ErrorDescription.Contains("cancelled") || pAction.ErrorDescription.Contains("disabled") )
		{
			WasCancelPressed = true;
		}
		FireEventLogInFailed(pAction.ErrorDescription);
	}
	
	/// <summary>
	/// Only raises the log-out event; no state is changed here.
	/// </summary>
	public virtual void LogOut()
	{
		FireEventLogOutCompleted();
	}
	
	/// <summary>
	/// The flag is written before the event, so listeners already see HasLoggedToGC as true.
	/// </summary>
	protected virtual void EvLoggedToGCForTheFirstTime()
	{
		PlayerPrefsWrapper.SetIntSecure("LoggedToGC", 1);
		
		EventLoggedForTheFirstTime.FastInvoke();
	}
	
	protected void FireEventLogInSuccess()
	{
		EventLogInSuccess.FastInvoke();
	}
	
	protected void FireEventLogInFailed( string strError )
	{
		EventLogInFailed.FastInvoke(strError);
	}
	
	protected void FireEventLogOutCompleted()
	{
		EventLogOutSuccess.FastInvoke();
	}
	
	protected void FireEventStartLoggingIn()
	{
		EventStartLoggingIn.FastInvoke();
	}
	
	#endregion
	
	#region User
	
	/// <summary>
	/// Stays null until a local avatar retrieval succeeds with at least one user.
	/// </summary>
	public virtual Texture2D LocalPlayerAvatar 
	{ 
		get
		{
			return m_LocalPlayerAvatar;	
		}
	}

	public int PlayerAvatarId {
		get {
			return 0;
		}
	}
	
	/// <summary>
	/// Returns false when not logged in or when the id is null or empty, and otherwise compares the
	/// id with PlayerIdentifier exactly.
	/// </summary>
	public bool IsLocalPlayerID( string strPlayerID )
	{
		return IsLoggedIn && string.IsNullOrEmpty(strPlayerID) == false && PlayerIdentifier.Equals(strPlayerID);
	}
	
	/// <summary>
	/// Derived from the device name, so a device named "MyPhone" yields "ID_MyPhone".
	/// </summary>
	public virtual string PlayerIdentifier { get { return "ID_" + SystemInfo.deviceName; } }
	
	public virtual string PlayerAlias { get { return SystemInfo.deviceName; } }
	
	public virtual void LoadProfilePhotoForLocalPlayer ()
	{
		
	}
	
	protected virtual void SendGCAlias () {}
	
	#endregion
	
	#region Friends
	
	public int NumFriends { get { return m_vFriends.Count; } }
	
	/// <summary>
	/// Returns a new dictionary, so callers may add or remove entries freely, but the
	/// IDSocialUserData objects inside it are the same instances.
	/// </summary>
	public Dictionary<string, IDSocialUserData> GetFriends()
	{
		return new Dictionary<string, IDSocialUserData>(m_vFriends);
	}
	
	/// <summary>
	/// IsFriend and HasFriend perform the same check.
	/// </summary>
	public bool IsFriend( string strPlayerID )
	{
		return string.IsNullOrEmpty(strPlayerID) == false && m_vFriends.ContainsKey(strPlayerID);
	}
	
	public bool HasFriend(string strPlayerID)
	{
		return string.IsNullOrEmpty(strPlayerID) == false && m_vFriends.ContainsKey(strPlayerID);
	}
	
	/// <summary>
	/// Returns null for an empty or unknown id rather than throwing; the stored object is returned,
	/// not a copy.
	/// </summary>
	public IDSocialUserData GetFriend( string strFriendID )
	{
		if( string.IsNullOrEmpty(strFriendID) == false && m_vFriends.ContainsKey(strFriendID) )
		{
			return m_vFriends[strFriendID];
		}
		return null;
	}
	
	/// <summary>
	/// Not gated on login; a call made while a retrieval is pending is ignored.
	/// </summary>
	public virtual void RetrieveFriends ()
	{
		if(m_GCActionRetrieveFriends == null)
		{
			m_GCActionRetrieveFriends = new IDGCActionRetrieveFriends();
			m_GCActionRetrieveFriends.EventSuccess += EvRetrieveFriendsSuccess;
			m_GCActionRetrieveFriends.EventFailed += EvRetrieveFriendsFailed;
			m_vGameCenterActions.StartAction(m_GCActionRetrieveFriends);
		}
	}
	
	/// <summary>
	/// A copy is stored, while listeners receive the action's own dictionary. The field is cleared
	/// only after firing, so RetrieveFriends called from a listener is ignored.
	/// </summary>
	protected virtual void EvRetrieveFriendsSuccess( IDGCActionRetrieveFriends pAction )
	{
		m_vFriends = new Dictionary<string, IDSocialUserData>(pAction.FriendsData);
		FireEventRetrieveFriendsSuccess( pAction.FriendsData );
		m_GCActionRetrieveFriends = null;
	}
	
	protected virtual void EvRetrieveFriendsFailed( IDGCActionRetrieveFriends pAction )
	{
		FireEventRetrieveFriendsFailed( pAction.ErrorDescription );
		m_GCActionRetrieveFriends = null;
	}
	
	protected void FireEventRetrieveFriendsSuccess( Dictionary<string, IDSocialUserData> vFriends )
	{
		EventRetrieveFriendsSuccess.FastInvoke( vFriends );
	}
	
	protected void FireEventRetrieveFriendsFailed( string strError )
	{
		EventRetrieveFriendsFailed.FastInvoke( strError );
	}
	
	#endregion
	
	#region App Friends
	
	/// <summary>
	/// Sorts in descending order of _Value because it compares the second user to the first; for
	/// example values 10 and 30 put 30 first.
	/// </summary>
	public static int SortAppFriends( IDSocialUserData pUser1, IDSocialUserData pUser2 )
	{
		return pUser2._Value.CompareTo(pUser1._Value);
	}
	
	public int NumAppFriends { get { return m_vAppFriends.Count; } }
	
	public Dictionary<string, IDSocialUserData> GetAppFriends()
	{
		return new Dictionary<string, IDSocialUserData>(m_vAppFriends);
	}
	
	/// <summary>
	/// A new list each call, sorted by score, holding the same user objects as the dictionary.
	/// </summary>
	public List<IDSocialUserData> GetSortedAppFriends()
	{
		List<IDSocialUserData> vList = new List<IDSocialUserData>(m_vAppFriends.Values);
		
		vList.Sort(SortAppFriends);
		
		return vList;
	}
	
	public List<IDSocialUserData> GetSortedCashedAppFriends()
	{
		List<IDSocialUserData> vList = new List<IDSocialUserData>(m_vCachedAppFriends.Values);
		
		vList.Sort(SortAppFriends);
		
		return vList;
	}
	
	/// <summary>
	/// Only raises the stored score, and only when the local player is in the list: an entry of 500
	/// with nScore 800 becomes 800, while nScore 300 changes nothing. The user object is shared, so
	/// a cached snapshot holding the same object also changes.
	/// </summary>
	public void SetLocalPlayerHiScore( int nScore )
	{
		if(IsLoggedIn && m_vAppFriends.ContainsKey( PlayerIdentifier ) && m_vAppFriends[PlayerIdentifier]._Value < nScore)
		{
			m_vAppFriends[PlayerIdentifier]._Value = nScore;
		}
	}
	
	public void SetLocalPlayerHiScoreInCache( int nScore )
	{
		if(IsLoggedIn && m_vCachedAppFriends.ContainsKey( PlayerIdentifier ) && m_vCachedAppFriends[PlayerIdentifier]._Value < nScore)
		{
			m_vCachedAppFriends[PlayerIdentifier]._Value = nScore;
		}
	}
	
	/// <summary>
	/// Unlike the sorted lists, this returns a new copy of the user built with the copy
	/// constructor, so editing it leaves the stored entry unchanged.
	/// </summary>
	public IDSocialUserData GetAppFriend( string strId )
	{
		if( string.IsNullOrEmpty(strId) == false && m_vAppFriends.ContainsKey(strId) )
		{
			return new IDSocialUserData( m_vAppFriends[strId] );
		}
		return null;
	}
	
	public bool HasAppFriend(string strPlayerID)
	{
		return string.IsNullOrEmpty(strPlayerID) == false && m_vAppFriends.ContainsKey(strPlayerID);
	}
	
	/// <summary>
	/// Only one retrieval can run at a time whatever the leaderboard, so a request for another
	/// leaderboard made while one is pending is dropped.
	/// </summary>
	public virtual void RetrieveAppFriends( string strLeadernboardID)
	{
		if(m_GCActionRetrieveAppFriends == null)
		{
			m_GCActionRetrieveAppFriends = new IDGCActionRetrieveAppFriends( strLeadernboardID );
			m_GCActionRetrieveAppFriends.EventSuccess += EvRetrieveAppFriendsSuccess;
			m_GCActionRetrieveAppFriends.EventFailed += EvRetrieveAppFriendsFailed;
			m_vGameCenterActions.StartAction(m_GCActionRetrieveAppFriends);
		}
	}
	
	/// <summary>
	/// Order matters: the success listeners run while the field is still set, so a new request
	/// started from them is ignored. The completed listeners run after it is cleared.
	/// </summary>
	protected virtual void EvRetrieveAppFriendsSuccess( IDGCActionRetrieveAppFriends pAction )
	{
		m_vAppFriends = new Dictionary<string, IDSocialUserData>(pAction.AppFriendsData);
		FireEventRetrieveAppFriendsSuccess( pAction.LeaderboardID, pAction.AppFriendsData );
		m_GCActionRetrieveAppFriends = null;
		FireEventRetrieveAppFriendsCompleted( pAction.LeaderboardID, pAction.AppFriendsData );
	}
	
	/// <summary>
	/// Completed still fires on failure, passing the previous m_vAppFriends, so completed listeners
	/// always get a list, which may be stale or empty.
	/// </summary>
	protected virtual void EvRetrieveAppFriendsFailed( IDGCActionRetrieveAppFriends pAction )
	{
		FireEventRetrieveAppFriendsFailed( pAction.LeaderboardID, pAction.ErrorDescription );
		m_GCActionRetrieveAppFriends = null;
		FireEventRetrieveAppFriendsCompleted( pAction.LeaderboardID, m_vAppFriends );
	}
	
	protected void FireEventRetrieveAppFriendsSuccess( string strLeaderboardID, Dictionary<string, IDSocialUserData> vFriends )
	{
		EventRetrieveAppFriendsSuccess.FastInvoke( strLeaderboardID, vFriends );
	}
	
	/// <summary>
	/// The leaderboard id is not forwarded; listeners get the values in dictionary order, not
	/// sorted.
	/// </summary>
	protected void FireEventRetrieveAppFriendsCompleted( string strLeaderboardID, Dictionary<string, IDSocialUserData> vFriends )
	{
		EventRetrieveAppFriendsCompleted.FastInvoke(new List<IDSocialUserData>(vFriends.Values) );
	}
	
	protected void FireEventRetrieveAppFriendsFailed( string strLeaderboardID, string strError )
	{
		EventRetrieveAppFriendsFailed.FastInvoke( strLeaderboardID, strError );
	}
	
	/// <summary>
	/// Caches the app friends.
	/// </summary>
	public void CacheAppFriends()
	{
		// An empty list never overwrites an existing cache, so a failed or empty retrieval keeps
		// the last good snapshot.
		if(m_vAppFriends.Count > 0)
		{
			m_vCachedAppFriends = new Dictionary<string, IDSocialUserData>( m_vAppFriends );
		}
	}
	
	/// <summary>
	/// Loads cache game center app Friends.
	/// </summary>
	public void LoadCachedAppFriends()
	{
		// Awake does not call this, so the cached list stays empty until it is called. A decode
		// exception is logged and the previous cache is kept.
		try
		{
			string strFriends = PlayerPrefsWrapper.GetString("CashedGCAppFriends", string.Empty);
			if(string.IsNullOrEmpty(strFriends) == false)
			{
				m_vCachedAppFriends = Json.decode<Dictionary<string, IDSocialUserData>>(strFriends);
			}
		}
		catch(Exception pEx)
		{
			Debug.LogException(pEx);
		}
		
		// Check if we manage to load something in the dictionary of cached values
		if(m_vCachedAppFriends == null)
		{
			m_vCachedAppFriends = new Dictionary<string, IDSocialUserData>();
		}
	}
	
	/// <summary>
	/// Saves cached game center App Friends.
	/// </summary>
	public void SaveCachedAppFriends()
	{
		// Nothing is written when the cache is empty, so the previously stored string stays in
		// place.
		if(m_vCachedAppFriends.Count > 0)
		{
			try
			{
				PlayerPrefsWrapper.SetString("CashedGCAppFriends", Json.encode(m_vCachedAppFriends));
			}
			catch(Exception pEx)
			{
				Debug.LogException(pEx);
			}
		}
	}

	#endregion
	
	#region Users
	
	/// <summary>
	/// No in-flight guard: each call creates a new action and returns it through pAction, and the
	/// callbacks are attached before StartAction.
	/// </summary>
	public virtual void RetrieveUsers( string[] strPlayerIdArray, EAvatarSize eAvatarSize, 
	                                   out IDGCActionRetrieveUsers pAction, 
	                                   Action<IDGCActionRetrieveUsers> EventRetrieveUsersSuccess,
	                                   Action<IDGCActionRetrieveUsers> EventRetrieveUsersFailed
	                                 )
	{
		pAction = new IDGCActionRetrieveUsers( strPlayerIdArray, eAvatarSize );
		pAction.EventSuccess += EventRetrieveUsersSuccess;
		pAction.EventFailed += EventRetrieveUsersFailed;
		m_vGameCenterActions.StartAction(pAction);
	}
	
	#endregion
	
	#region Avatars
	
	public virtual void RetrieveUsersAvatar( string strPlayerId, out IDGCActionRetrieveAvatars pAction, EAvatarSize eAvatarSize, 
	                                       Action<IDGCActionRetrieveAvatars> EventRetrieveAvatarsSuccess,
	                                       Action<IDGCActionRetrieveAvatars> EventRetrieveAvatarsFailed)
	{
		// Wraps the single id in a one-element array and defers to the same action type as the
		// array overload.
		pAction = new IDGCActionRetrieveAvatars( new string[1] {strPlayerId}, eAvatarSize );
		pAction.EventSuccess += EventRetrieveAvatarsSuccess;
		pAction.EventFailed += EventRetrieveAvatarsFailed;
		m_vGameCenterActions.StartAction(pAction);
	}

	public virtual void RetrieveUsersAvatar( string[] strPlayerIdArray, out IDGCActionRetrieveAvatars pAction, EAvatarSize eAvatarSize, 
	                                       Action<IDGCActionRetrieveAvatars> EventRetrieveAvatarsSuccess,
	                                       Action<IDGCActionRetrieveAvatars> EventRetrieveAvatarsFailed)
	{
		pAction = new IDGCActionRetrieveAvatars( strPlayerIdArray, eAvatarSize );
		pAction.EventSuccess += EventRetrieveAvatarsSuccess;
		pAction.EventFailed += EventRetrieveAvatarsFailed;
		m_vGameCenterActions.StartAction(pAction);
	}
	
	public virtual void RetrieveLocalUserAvatar()
	{
		// Requires login and no pending local-avatar request; the action is kept in
		// m_GCActionRetrieveLocalUserAvatar through the out parameter.
		if(IsLoggedIn && m_GCActionRetrieveLocalUserAvatar == null)
		{
			RetrieveUsersAvatar( PlayerIdentifier , out m_GCActionRetrieveLocalUserAvatar , EAvatarSize.BIG, 
			                     EvRetrieveLocalUserAvatarSuccess, 
								 EvRetrieveLocalUserAvatarFailed 
			                   );
		}
	}
	
	private void EvRetrieveLocalUserAvatarSuccess( IDGCActionRetrieveAvatars action )
	{
		// The handlers are detached from the stored action before the result is used.
		if(m_GCActionRetrieveLocalUserAvatar != null)
		{
			m_GCActionRetrieveLocalUserAvatar.EventSuccess -= EvRetrieveLocalUserAvatarSuccess;
			m_GCActionRetrieveLocalUserAvatar.EventFailed -= EvRetrieveLocalUserAvatarFailed;
		}
		
		// Takes the first user's avatar; with no users, the previous avatar, possibly null, is
		// raised instead.
		if(action.Users.Count > 0)
		{
			m_LocalPlayerAvatar = action.Users[0].Avatar;
		}
		
		EventRetrieveLocalUserAvatarSuccess.FastInvoke(m_LocalPlayerAvatar);
	}
	
	private void EvRetrieveLocalUserAvatarFailed(IDGCActionRetrieveAvatars pAction)
	{
		if(m_GCActionRetrieveLocalUserAvatar != null)
		{
			m_GCActionRetrieveLocalUserAvatar.EventSuccess -= EvRetrieveLocalUserAvatarSuccess;
			m_GCActionRetrieveLocalUserAvatar.EventFailed -= EvRetrieveLocalUserAvatarFailed;
		}
		
		// A failure keeps any earlier avatar in m_LocalPlayerAvatar.
		EventRetrieveLocalUserAvatarFailed.FastInvoke(pAction.ErrorDescription);
	}
	
	#endregion
	
	#region Scores
	
	public virtual void ReportScore( long lScore, string strLeaderboardName )
	{
		// The default implementation reports nothing and at once fires a failure carrying the enum
		// name "NOT_SUPPORTED"; the score is not cached.
		FireEventReportScoreFailed(strLeaderboardName , IDGCError.EErrorCode.NOT_SUPPORTED.ToString());
	}
	
	public virtual void SubmitCachedScores()
	{
		
	}
	
	public virtual void RetrieveUserScore( 	string strUserID, 
										string strLeaderboardID,
										out IDGCActionRetrieveScores pAction,
										Action<IDGCActionRetrieveScores> eventSuccess,
										Action<IDGCActionRetrieveScores> eventFailed)
	{
		// Wraps the single user id in a one-element array for the multi-user path.
		RetrieveUsersScores(new string[1]{strUserID}, strLeaderboardID, out pAction, eventSuccess, eventFailed);
	}
	
	public virtual void RetrieveUsersScores( 	string[] strUsersIdArray, 
												string strLeaderboardID,
												out IDGCActionRetrieveScores pAction,
												Action<IDGCActionRetrieveScores> eventSuccess,
												Action<IDGCActionRetrieveScores> eventFailed)
	{
		pAction = new IDGCActionRetrieveScores( strLeaderboardID, strUsersIdArray );
		pAction.EventSuccess += eventSuccess;
		pAction.EventFailed += eventFailed;
		m_vGameCenterActions.StartAction(pAction);
	}
	
	protected void SaveCashedScores()
	{
		// Writes the count and then indexed pairs; two entries give Leaderboard_id0 and
		// Leaderboard_val0, then Leaderboard_id1 and Leaderboard_val1, with a count of 2. The
		// value is stored as an int. An empty cache writes nothing.
		int nCashedPairs = m_vCashedLeaderboards.Count;
	
		if(nCashedPairs > 0)
		{
			PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", nCashedPairs);
			int i = 0;
			foreach( KeyValuePair<string, long> pPair in m_vCashedLeaderboards )
			{
				PlayerPrefsWrapper.SetStringSecure("Leaderboard_id" + i, pPair.Key);
				PlayerPrefsWrapper.SetIntSecure("Leaderboard_val" + i, (int)pPair.Value);
				i++;
			}
		}
	}
	
	protected void LoadCachedScores()
	{
		// Entries with an empty name are skipped, and the rest are merged through CacheScore, so a
		// score already in memory that is higher wins.
		int numCached = PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard", 0);
		string strLeaderboardName = string.Empty;
		for( int i = 0; i < numCached; ++i )
		{
			strLeaderboardName = PlayerPrefsWrapper.GetStringSecure("Leaderboard_id" + i, string.Empty);
			if(strLeaderboardName != string.Empty)
				CacheScore( 
						   PlayerPrefsWrapper.GetIntSecure("Leaderboard_val" + i, 0),
							  strLeaderboardName	
						   );
		}
		
		// The count is reset after loading so the same entries are not read twice; older indexed
		// keys stay but are ignored past the count.
		PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", 0);			
	}
	
	/// <summary>
	/// Keeps the maximum: an existing 1200 stays when 900 arrives, and becomes 1500 when 1500
	/// arrives.
	/// </summary>
	protected void CacheScore( long lScore, string strLeaderboardName )
	{
		if(m_vCashedLeaderboards.ContainsKey(strLeaderboardName) == false)
		{
			m_vCashedLeaderboards.Add( strLeaderboardName, lScore );
		}
		else if(m_vCashedLeaderboards[strLeaderboardName] < lScore)
		{
			m_vCashedLeaderboards[strLeaderboardName] = lScore;
		}
	}

	protected void UncacheScore( string strLeaderboardName )
	{
		if(m_vCashedLeaderboards.ContainsKey(strLeaderboardName) == true)
		{
			m_vCashedLeaderboards.Remove( strLeaderboardName );
		}
	}
	
	protected void FireEventReportScoreSuccess( string strCategory )
	{
		EventReportScoreSuccess.FastInvoke( strCategory );
	}
	
	protected void FireEventReportScoreFailed( string strLeaderboard, string eError )
	{
		EventReportScoreFailed.FastInvoke( strLeaderboard, eError );
	}
	
	#endregion
	
	#region Achievements
	
	/// <summary>
	/// Called once on the first successful login; it does nothing here.
	/// </summary>
	protected virtual void InitAchievements() {}
	
	public virtual bool IsAchievementCompleted( string strAchievementID )
	{
		// An entry below 100, such as 99.5, does not count as completed.
		return m_vCompletedAchievements.ContainsKey( strAchievementID ) &&
		       m_vCompletedAchievements[strAchievementID] >= 100.0f;
	}
	
	public virtual void ReportAchievement( string strAchievementID )
	{
		// completely unlock it.
		ReportAchievement( strAchievementID, 100.0f );
	}

	/// <summary>
	/// Does nothing here; both other overloads end up here.
	/// </summary>
	public virtual void ReportAchievement( string strAchievementID, float fPercent )
	{
		
	}
	
	/// <summary>
	/// Turns progress into a percentage: 3 of 10 reports 30, and any value at or above the maximum,
	/// such as 12 of 10, reports exactly 100.
	/// </summary>
	public virtual void ReportAchievement( string strAchievementID, float fCurrentValue, float fMaxValue )
	{
		if(fCurrentValue < fMaxValue)
			ReportAchievement( strAchievementID, 100.0f * (fCurrentValue / fMaxValue));
		else
			ReportAchievement( strAchievementID, 100.0f );
	}
	
	public virtual void ReportCachedAchievements()
	{
	}
	
	public virtual void ResetAchievements()
	{
		
	}
	
	/// <summary>
	/// Both dictionaries are saved as JSON in secure strings, and a write is skipped only when
	/// encoding yields null or empty.
	/// </summary>
	protected void SaveCashedAchievements()
	{
		// save cached achievements
		string strCashedAchievements = Json.encode(m_vCashedAchievements);
		if(string.IsNullOrEmpty(strCashedAchievements) == false)
		{
			PlayerPrefsWrapper.SetStringSecure("CachedAchievements", strCashedAchievements);
		}
	
		strCashedAchievements = Json.encode(m_vCompletedAchievements);
		if(string.IsNullOrEmpty(strCashedAchievements) == false)
		{
			PlayerPrefsWrapper.SetStringSecure("CompletedAchievements", strCashedAchievements);
		}
	}
	
	/// <summary>
	/// A null decode result leaves the existing dictionary, initially empty, in place for each of
	/// the two keys.
	/// </summary>
	protected void LoadCachedAchievements()
	{
		// load cached achievements
		string strCashedAchievements = PlayerPrefsWrapper.GetStringSecure("CachedAchievements", string.Empty);
		if(string.IsNullOrEmpty(strCashedAchievements) == false)
		{
			Dictionary<string, float> vCachedAchievements = Json.decode<Dictionary<string, float>>(strCashedAchievements);
			if(vCachedAchievements != null)
			{
				m_vCashedAchievements = vCachedAchievements;
			}
		}
		
		strCashedAchievements = PlayerPrefsWrapper.GetStringSecure("CompletedAchievements", string.Empty);
		if(string.IsNullOrEmpty(strCashedAchievements) == false)
		{
			Dictionary<string, float> vCompleteAchievements = Json.decode<Dictionary<string, float>>(strCashedAchievements);
			if(vCompleteAchievements != null)
			{
				m_vCompletedAchievements = vCompleteAchievements;
			}
		}
	}
	
	/// <summary>
	/// Unlike CacheScore, this overwrites the stored percent even when the new value is lower.
	/// </summary>
	protected virtual void CacheAchievement( string strAchievementName, float fPercent )
	{
		// Check if this achievement is one we attempted to cache
		if( m_vCashedAchievements.ContainsKey(strAchievementName) )
		{
			m_vCashedAchievements[strAchievementName] = fPercent;
		}
		else
		{
			m_vCashedAchievements.Add( strAchievementName, fPercent );
		}
	}
	
	protected void FireEventAchievementInitialized( string strAchievementID, float fPercent )
	{
		EventAchievementInitialized.FastInvoke( strAchievementID, fPercent );
	}
	
	#endregion
	
	#region Challenges
	
	public bool SystemAllowChallenges { get { return m_bSystemAllowChallenges; } }
	
	/// <summary>
	/// True only when SystemManager reports an OS version of at least 6.0.
	/// </summary>
	public static bool CanSendChallengeOsVersion() { return SystemManager.IsMinOSVersion(6.0f); }
	
	public virtual void IssueScoreChallenge( int nScore, int nContext, string strLeaderboardId, string[] tPlayerIds, string strMessage )
	{
		
	}
	
	#endregion
	
	#region Panels
	
	public void ShowPanelLeaderboard()
	{
		// The empty string is passed on as the leaderboard id.
		ShowPanelLeaderboard(string.Empty);
	}
	
	public virtual void ShowPanelLeaderboard(string strLeaderboardID)
	{
		// When logged in, the panel action is started directly and disposed at once, so the field
		// is non-null only during this call.
		if(IsLoggedIn)
		{
			if(m_GCActionShowPanelLeaderboard == null)
			{
				m_GCActionShowPanelLeaderboard = new IDGCActionShowPanelLeaderboard(strLeaderboardID);
				m_GCActionShowPanelLeaderboard.Start();
				m_GCActionShowPanelLeaderboard.Dispose();
				m_GCActionShowPanelLeaderboard = null;
			}
		}
		else if(IsServiceReady)
		{
			// When not logged in but the service is ready, login is started and the panel action
			// is queued on the manager, which keeps the only reference. If the service is not
			// ready, nothing happens.
			LogIn();
			// ANDROID QUICK FIX
			if(m_GCActionShowPanelLeaderboard == null)
			{
				m_GCActionShowPanelLeaderboard = new IDGCActionShowPanelLeaderboard(strLeaderboardID);
				m_vGameCenterActions.StartAction(m_GCActionShowPanelLeaderboard);
				m_GCActionShowPanelLeaderboard = null;
			}
		}
	}
	
	public void ShowPanelAchievements()
	{
		// Follows the same two paths as ShowPanelLeaderboard: a direct start and dispose when
		// logged in, or login plus a queued action when only the service is ready.
		if(IsLoggedIn)
		{
			if(m_GCActionShowPanelAchievements == null)
			{
				m_GCActionShowPanelAchievements = new IDGCActionShowPanelAchievements();
				m_GCActionShowPanelAchievements.Start();
				m_GCActionShowPanelAchievements.Dispose();
				m_GCActionShowPanelAchievements = null;
			}
		}
		else if(IsServiceReady)
		{
			LogIn();
			// ANDROID QUICK FIX
			if(m_GCActionShowPanelAchievements == null)
			{
				m_GCActionShowPanelAchievements = new IDGCActionShowPanelAchievements();
				m_vGameCenterActions.StartAction(m_GCActionShowPanelAchievements);
				m_GCActionShowPanelAchievements = null;
			}
		}
	}
	
	public virtual void ShowPanel()
	{
		
	}
	
	public bool CheckCanSubmitData(bool bShowAlert)
	{
		// Connectivity is checked before login, so with no network only the connection alert is
		// shown.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			if(bShowAlert)
			{
				IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "No internet connection!", new string[1]{"OK"});
			}
			return false;
		}
		
		// Because IsLoggedIn is false in this class, this returns false here unless a subclass
		// overrides it.
		if(IsLoggedIn == false)
		{
			if(bShowAlert)
			{
				IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Please login to Game Center!", new string[1]{"OK"});
			}
			return false;
		}
		
		return true;
	}
	#endregion
	
	#region Testing
	
	public void PrintFriends()
	{
		print("Print GC Friends -> Count = " + m_vFriends.Count);
		foreach(KeyValuePair<string, IDSocialUserData> pPair in m_vFriends)
		{
			print("GC Friend -> id: " + pPair.Value._Id + " Alias: " + pPair.Value._Alias);
		}
	}
	
	public void PrintAppFriends()
	{
		print("Print App GC Friends -> Count = " + m_vAppFriends.Count);
		foreach(KeyValuePair<string, IDSocialUserData> pPair in m_vAppFriends)
		{
			print("App GC Friend -> id: " + pPair.Value._Id + " Alias: " + pPair.Value._Alias);
		}
	}
	
	public virtual void PrintAchievements() {}
	
	/// <summary>
	/// With the Conditional attribute, calls and their argument evaluation are removed at compile
	/// time unless DEBUG_GC is defined where the call is made.
	/// </summary>
	[Conditional("DEBUG_GC")]
	public static void Log( string strLog )
	{
		Debug.Log(strLog);
		EventPrintLog.FastInvoke(strLog);
	}
	
	/// <summary>
	/// The loop body is empty, so this only walks the list.
	/// </summary>
	[Conditional("DEBUG_GC")]
	public static void Log( List<IDSocialUserData> vList )
	{
		for(int i = 0; i < vList.Count; ++i)
		{
		}
	}
	
	/// <summary>
	/// Returns false here; only an override can report otherwise.
	/// </summary>
	public virtual bool IsSkyForceAnniversaryInstalled()
	{
		return false;
	}
	
	[Conditional("DEBUG_GC")]
	public static void Log( Dictionary<string, IDSocialUserData> vList )
	{
		foreach(KeyValuePair<string, IDSocialUserData> pPair in vList)
		{
		}
	}
	
	#endregion
}
