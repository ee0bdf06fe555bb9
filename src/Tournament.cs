/*
 * Keeps tournament timing and leaderboard state for the game, driven by server replies and
 * platform events. RefreshServerData asks the server for tournament timers, and OnServerData turns
 * the reply into one cConfig per tournament, indexed by ETourtnamentType. getTimeSpan projects the
 * server clock forward by local elapsed time and, as a side effect, sets each tournament's active
 * flag, which raises EventTournamentStatusChanged. RetrieveTournamentLeaderboards fetches friend,
 * regional, surrounding and global scores in one call, parses them into parallel list/dictionary
 * pairs, then looks up aliases before raising the success event with all four lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Prime31;

public class Tournament : TSingleton<Tournament>
{
	/// <summary>
	/// Timing snapshot for one tournament as sent by the server. m_DateTimeLocalNow records the
	/// local clock when the snapshot was taken, so later reads can estimate the current server
	/// time.
	/// </summary>
	public class cConfig
	{
		public string m_strConfig;
		public DateTime m_DateTimeNow;
		public DateTime m_DateTimeStart;
		public DateTime m_DateTimeEnd;
		public DateTime m_DateTimePrev;
		public DateTime m_DateTimeStartNext;
		/// <summary>
		/// Local time at parse; getTimeSpan and getTotalTimeSpan subtract it from DateTime.Now to
		/// get the time elapsed since download.
		/// </summary>
		public DateTime m_DateTimeLocalNow;
		private bool m_bIsTournamentActive;
		private int m_nIndex;
		/// <summary>
		/// Stays true unless the server sends a "visible" value; bool.TryParse sets it to false
		/// when that value is not a valid boolean.
		/// </summary>
		public bool m_bIsVisible = true;

		/// <summary>
		/// nIndex is the position the config will take in m_Configs and is only used by ToString.
		/// </summary>
		public cConfig(int nIndex)
		{
			m_nIndex = nIndex;
		}

		/// <summary>
		/// Builds a multi-line dump of the now, start, end and index fields and the config string,
		/// for logging.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			string text2 = text;
			text = text2 + "now = " + m_DateTimeNow + "\n";
			text2 = text;
			text = text2 + "start = " + m_DateTimeStart + "\n";
			text2 = text;
			text = text2 + "end = " + m_DateTimeEnd + "\n";
			text2 = text;
			text = text2 + "index = " + m_nIndex + "\n";
			return text + "config = " + m_strConfig;
		}

		public bool IsTournamentActive
		{
			get
			{
				return m_bIsTournamentActive;
			}
			// The event fires only on a real change, so repeated getTimeSpan calls that give the
			// same state raise nothing.
			set
			{
				if (m_bIsTournamentActive != value)
				{
					m_bIsTournamentActive = value;
					if (Tournament.EventTournamentStatusChanged != null)
					{
						Tournament.EventTournamentStatusChanged();
					}
				}
			}
		}
	}

	/// <summary>
	/// Each value's integer is used directly as an index into m_Configs, so the order of entries in
	/// the server array decides which config is NORMAL (0) and which is CHRISTMAS (1).
	/// </summary>
	public enum ETourtnamentType
	{
		NORMAL = 0,
		CHRISTMAS = 1
	}

	/// <summary>
	/// Public static delegate field rather than an event, raised by cConfig.IsTournamentActive and
	/// FireEventTournamentStatusChanged.
	/// </summary>
	public static Action EventTournamentStatusChanged;

	private bool m_bIsReady;

	private bool m_bIsDownloading;

	private bool m_bIsRetrievingTournamentLeaderboards;

	/// <summary>
	/// Pending alias lookup; kept so its handlers can be detached before a new lookup or on
	/// destroy.
	/// </summary>
	private IDGCActionRetrieveUsers m_pActionRetrieveUsers;

	/// <summary>
	/// Leaderboard id fixed when a tournament stage is started; stays empty until then.
	/// </summary>
	private string m_LeaderboardId = string.Empty;

	/// <summary>
	/// Each leaderboard has a list, which keeps display order, and a dictionary keyed by player id
	/// that holds the same entry objects, so alias updates made through the dictionary show up in
	/// the list.
	/// </summary>
	private List<IDSocialUserData> m_vWorldLeaderboardsList = new List<IDSocialUserData>();

	private List<IDSocialUserData> m_vLocalLeaderboardsList = new List<IDSocialUserData>();

	private List<IDSocialUserData> m_vLocalLeaderboardsSurroundingList = new List<IDSocialUserData>();

	private List<IDSocialUserData> m_vFriendsLeaderboardsList = new List<IDSocialUserData>();

	private Dictionary<string, IDSocialUserData> m_vAllPlayersDictionary = new Dictionary<string, IDSocialUserData>();

	private Dictionary<string, IDSocialUserData> m_vWorldLeaderboardsDictionary = new Dictionary<string, IDSocialUserData>();

	private Dictionary<string, IDSocialUserData> m_vLocalLeaderboardsDictionary = new Dictionary<string, IDSocialUserData>();

	private Dictionary<string, IDSocialUserData> m_vLocalLeaderboardsSurroundingDictionary = new Dictionary<string, IDSocialUserData>();

	private Dictionary<string, IDSocialUserData> m_vFriendsLeaderboardsDictionary = new Dictionary<string, IDSocialUserData>();

	/// <summary>
	/// Time of the last server request, in seconds of UnityEngine.Time.time. The start value of
	/// -1000 lets the first RefreshServerData pass the 60 second throttle.
	/// </summary>
	private float m_UpdateTime = -1000f;

	private List<cConfig> m_Configs = new List<cConfig>();

	public static event Action EventServerDataCompleted;

	public static event Action<List<IDSocialUserData>, List<IDSocialUserData>, List<IDSocialUserData>, List<IDSocialUserData>> EventRetrieveTournamentLeaderboardSuccees;

	public static event Action EventRetrieveTournamentLeaderboardFailed;

	/// <summary>
	/// Ready only when timers were parsed with at least one tournament having time left and the
	/// device is online. IsUpdateNeeded returns false, so it does not block this.
	/// </summary>
	public bool IsReady
	{
		get
		{
			return m_bIsReady && !IsUpdateNeeded && SystemManager.IsInternetConnection;
		}
		private set
		{
			m_bIsReady = value;
		}
	}

	public bool IsDownloading
	{
		get
		{
			return m_bIsDownloading;
		}
		private set
		{
			m_bIsDownloading = value;
		}
	}

	public bool IsUpdateNeeded
	{
		get
		{
			return false;
		}
	}

	public bool IsRetrievingTournamentLeaderboards
	{
		get
		{
			return m_bIsRetrievingTournamentLeaderboards;
		}
	}

	/// <summary>
	/// Indexes by the enum value; a type with no parsed config reads as inactive.
	/// </summary>
	public bool GetIsTournamentActive(ETourtnamentType eType)
	{
		if ((int)eType < m_Configs.Count)
		{
			return m_Configs[(int)eType].IsTournamentActive;
		}
		return false;
	}

	public bool GetIsTournamentVisible(ETourtnamentType eType)
	{
		if ((int)eType < m_Configs.Count)
		{
			return m_Configs[(int)eType].m_bIsVisible;
		}
		return false;
	}

	public void SetIsTournamentActive(ETourtnamentType eType, bool bActive)
	{
		if ((int)eType < m_Configs.Count)
		{
			m_Configs[(int)eType].IsTournamentActive = bActive;
		}
	}

	/// <summary>
	/// Only the instance that became the singleton subscribes and persists across scene loads;
	/// OnDestroy mirrors this check so duplicates never unsubscribe the live instance's handlers.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (TSingleton<Tournament>.singleton == this)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			IDGameCenterWrapper.EventLogInSuccess += EvLogInToGCSuccess;
			IDGameCenterWrapper.EventLogOutSuccess += EvLogOutFromGC;
			IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAppFriendsSuccess;
			SystemManager.EventEndRefreshingInternetConnection += EvInternetConnectionChanged;
			DialogConsoleSelectStage.EventTournamentStarted += EvBtnStartStagePressed;
		}
	}

	protected override void OnDestroy()
	{
		if (TSingleton<Tournament>.singleton == this)
		{
			IDGameCenterWrapper.EventLogInSuccess -= EvLogInToGCSuccess;
			IDGameCenterWrapper.EventLogOutSuccess -= EvLogOutFromGC;
			IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAppFriendsSuccess;
			SystemManager.EventEndRefreshingInternetConnection -= EvInternetConnectionChanged;
			DialogConsoleSelectStage.EventTournamentStarted -= EvBtnStartStagePressed;
			if (m_pActionRetrieveUsers != null)
			{
				m_pActionRetrieveUsers.EventSuccess -= EvRetrieveUsersSuccess;
				m_pActionRetrieveUsers.EventFailed -= EvRetrieveUsersFailed;
				m_pActionRetrieveUsers = null;
			}
		}
		base.OnDestroy();
	}

	protected override void SingletonStart()
	{
		base.SingletonStart();
	}

	/// <summary>
	/// Resuming the app triggers a refresh; the 60 second throttle in RefreshServerData still
	/// applies.
	/// </summary>
	private void OnApplicationPause(bool bPause)
	{
		if (!bPause)
		{
			RefreshServerData();
		}
	}

	/// <summary>
	/// Requests new timers only when online and logged in, and at most once per 60 seconds: with
	/// the last request at 100 s, a call at 130 s returns early while one at 161 s sends. Starting
	/// a request clears the ready flag until the reply is parsed.
	/// </summary>
	public void RefreshServerData()
	{
		if (SystemManager.IsInternetConnection && !IsUpdateNeeded && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			// The early return also skips the status event, which only fires when no request is
			// attempted or one is sent.
			if (UnityEngine.Time.time - m_UpdateTime < 60f)
			{
				return;
			}
			m_UpdateTime = UnityEngine.Time.time;
			m_bIsReady = false;
			m_bIsDownloading = true;
			string uniqueDeviceIdentifier = "STEAM";
			// The fixed string is the request payload; the reply arrives in OnServerData.
			NetTransporter.SendData("get_tournament_timers", uniqueDeviceIdentifier, OnServerData, null);
		}
		FireEventTournamentStatusChanged();
	}

	/// <summary>
	/// Parses the timer reply: a JSON array whose elements are string-to-string objects with
	/// "start", "end", "now", "endprev" and "startnext" dates plus optional "visible" and "config".
	/// </summary>
	private void OnServerData(bool result, string data)
	{
		IsDownloading = false;
		if (!result)
		{
			return;
		}
		if (data == null)
		{
			return;
		}
		// Old configs are discarded before parsing, so a failed or partial parse leaves fewer
		// configs and GetIsTournamentActive reads false for missing types.
		m_Configs.Clear();
		JsonArray jsonArray = null;
		try
		{
			jsonArray = Json.decode<JsonArray>(data);
		}
		catch (Exception)
		{
			return;
		}
		if (jsonArray == null || jsonArray.GetType() != typeof(JsonArray))
		{
			return;
		}
		for (int i = 0; i != jsonArray.Count; i++)
		{
			Dictionary<string, string> dictionary = null;
			// Gets the next list position, so an element that cannot be decoded is skipped and
			// later tournaments shift down one index.
			cConfig cConfig = new cConfig(m_Configs.Count);
			try
			{
				dictionary = Json.decode<Dictionary<string, string>>(jsonArray[i].ToString());
			}
			catch (Exception)
			{
			}
			if (dictionary == null)
			{
				continue;
			}
			try
			{
				// A missing key throws and an unparsable date fails TryParse; either ends the
				// whole parse, keeping configs added so far but skipping the ready check and both
				// events below.
				if (!DateTime.TryParse(dictionary["start"], out cConfig.m_DateTimeStart))
				{
					return;
				}
				if (!DateTime.TryParse(dictionary["end"], out cConfig.m_DateTimeEnd))
				{
					return;
				}
				if (!DateTime.TryParse(dictionary["now"], out cConfig.m_DateTimeNow))
				{
					return;
				}
				if (!DateTime.TryParse(dictionary["endprev"], out cConfig.m_DateTimePrev))
				{
					return;
				}
				if (!DateTime.TryParse(dictionary["startnext"], out cConfig.m_DateTimeStartNext))
				{
					return;
				}
				if (dictionary.ContainsKey("visible"))
				{
					bool.TryParse(dictionary["visible"], out cConfig.m_bIsVisible);
				}
				if (dictionary.ContainsKey("config"))
				{
					cConfig.m_strConfig = dictionary["config"];
				}
			}
			catch (Exception)
			{
				return;
			}
			cConfig.m_DateTimeLocalNow = DateTime.Now;
			m_Configs.Add(cConfig);
		}
		// Ready if either tournament has time remaining, whether until its end, its start or its
		// next start.
		IsReady = false;
		// getTimeSpan also sets each config's active flag here, which can raise
		// EventTournamentStatusChanged before EventServerDataCompleted.
		if (getTimeSpan(ETourtnamentType.NORMAL).TotalSeconds > 0.0)
		{
			IsReady = true;
		}
		if (getTimeSpan(ETourtnamentType.CHRISTMAS).TotalSeconds > 0.0)
		{
			IsReady = true;
		}
		if (EventServerDataCompleted != null)
		{
			EventServerDataCompleted();
		}
		FireEventTournamentStatusChanged();
	}

	/// <summary>
	/// Length of the current phase: the tournament's duration while the estimated server time is
	/// strictly between start and end, otherwise the gap from the previous end to this start.
	/// Example: prev end day 1, start day 3, end day 10; at day 5 it returns 7 days, at day 2 it
	/// returns 2 days.
	/// </summary>
	public TimeSpan getTotalTimeSpan(ETourtnamentType eType)
	{
		int num = (int)eType;
		if (num >= 0 && num < m_Configs.Count)
		{
			TimeSpan timeSpan = default(TimeSpan);
			timeSpan = DateTime.Now - m_Configs[num].m_DateTimeLocalNow;
			DateTime d = m_Configs[num].m_DateTimeNow.Add(timeSpan);
			TimeSpan result = default(TimeSpan);
			result = m_Configs[num].m_DateTimeStartNext - m_Configs[num].m_DateTimeEnd;
			if (d > m_Configs[num].m_DateTimeStart && d < m_Configs[num].m_DateTimeEnd)
			{
				return m_Configs[num].m_DateTimeEnd - m_Configs[num].m_DateTimeStart;
			}
			return m_Configs[num].m_DateTimeStart - m_Configs[num].m_DateTimePrev;
		}
		return default(TimeSpan);
	}

	/// <summary>
	/// Time left in the current phase, based on estimated server time (server now plus local time
	/// since download). Example: server now 10:00 stored at local 12:00, read at local 12:05 gives
	/// 10:05; with start 09:00 and end 11:00 the tournament is marked active and 55 minutes is
	/// returned.
	/// </summary>
	public TimeSpan getTimeSpan(ETourtnamentType eType)
	{
		int num = (int)eType;
		if (num < m_Configs.Count)
		{
			TimeSpan timeSpan = default(TimeSpan);
			timeSpan = DateTime.Now - m_Configs[num].m_DateTimeLocalNow;
			DateTime d = m_Configs[num].m_DateTimeNow.Add(timeSpan);
			TimeSpan result = default(TimeSpan);
			// Start and end are inclusive for the active state; before start it counts down to
			// start, after end it counts down to startnext.
			if (d >= m_Configs[num].m_DateTimeStart && d <= m_Configs[num].m_DateTimeEnd)
			{
				m_Configs[num].IsTournamentActive = true;
				result = m_Configs[num].m_DateTimeEnd - d;
			}
			if (d < m_Configs[num].m_DateTimeStart)
			{
				m_Configs[num].IsTournamentActive = false;
				result = m_Configs[num].m_DateTimeStart - d;
			}
			if (d > m_Configs[num].m_DateTimeEnd)
			{
				m_Configs[num].IsTournamentActive = false;
				result = m_Configs[num].m_DateTimeStartNext - d;
			}
			return result;
		}
		return default(TimeSpan);
	}

	/// <summary>
	/// When a tournament stage is launched, its leaderboard id is recorded so the score goes to the
	/// board that was current at start, even if the tournament ends during play.
	/// </summary>
	private void EvBtnStartStagePressed(DialogConsoleSelectStage pDialog)
	{
		if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT)
		{
			Participate();
		}
	}

	private void Participate()
	{
		m_LeaderboardId = LeaderboardID(GameSettings.SelectedTournamentType);
	}

	public string ParticipatedLeaderboardID()
	{
		return m_LeaderboardId;
	}

	/// <summary>
	/// Builds the leaderboard key from the config's level number. getTimeSpan is called first only
	/// to refresh the active flag. A non-Christmas tournament that is not active uses the previous
	/// level, and any result of zero or less becomes 5. Example: config "7" while inactive gives 6;
	/// config "1" while inactive gives 0, then 5.
	/// </summary>
	public string LeaderboardID(ETourtnamentType eType)
	{
		int num = LevelID(eType);
		getTimeSpan(eType);
		if (eType != ETourtnamentType.CHRISTMAS && !GetIsTournamentActive(eType))
		{
			num--;
		}
		if (num <= 0)
		{
			num = 5;
		}
		return "tournament:leaderboard:steam:" + num;
	}

	/// <summary>
	/// Returns 1 when no config exists for the type. When one exists, int.TryParse sets result to 0
	/// on a null or non-numeric config string, so LevelID is 0 and LeaderboardID maps it to 5.
	/// </summary>
	public int LevelID(ETourtnamentType eType)
	{
		int result = 1;
		if ((int)eType < m_Configs.Count)
		{
			int.TryParse(m_Configs[(int)eType].m_strConfig, out result);
		}
		return result;
	}

	private void EvLogInToGCSuccess()
	{
		RefreshServerData();
	}

	private void EvLogOutFromGC()
	{
		FireEventTournamentStatusChanged();
	}

	private void EvRetrieveAppFriendsSuccess(List<IDSocialUserData> vAppFriends)
	{
		FireEventTournamentStatusChanged();
	}

	private void EvInternetConnectionChanged(bool bInternetAvailable)
	{
		if (bInternetAvailable)
		{
			RefreshServerData();
		}
	}

	private void FireEventTournamentStatusChanged()
	{
		if (EventTournamentStatusChanged != null)
		{
			EventTournamentStatusChanged();
		}
	}

	/// <summary>
	/// Index past the parsed configs returns the current local time rather than a tournament date.
	/// </summary>
	public DateTime TournamentEndDate(int index)
	{
		if (m_Configs.Count <= index)
		{
			return DateTime.Now;
		}
		return m_Configs[index].m_DateTimeEnd;
	}

	public DateTime TournamentStartNextDate(int index)
	{
		if (m_Configs.Count <= index)
		{
			return DateTime.Now;
		}
		return m_Configs[index].m_DateTimeStartNext;
	}

	/// <summary>
	/// Starts one combined score request unless one is already running. It needs a login and at
	/// least one app friend; otherwise it raises the failure event at once. Scores are always read
	/// from the NORMAL leaderboard.
	/// </summary>
	public void RetrieveTournamentLeaderboards()
	{
		if (IsRetrievingTournamentLeaderboards)
		{
			return;
		}
		if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			Dictionary<string, IDSocialUserData> appFriends = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriends();
			if (appFriends != null && appFriends.Count > 0)
			{
				m_bIsRetrievingTournamentLeaderboards = true;
				// Friend ids are sent as a JSON array of strings.
				string[] jSon = new List<string>(appFriends.Keys).ToArray();
				IDLeaderboards.getAllScore(LeaderboardID(ETourtnamentType.NORMAL), Json.encode(jSon), EvRetrieveTournamentAllScoresCompleted);
			}
			else if (EventRetrieveTournamentLeaderboardFailed != null)
			{
				EventRetrieveTournamentLeaderboardFailed();
			}
		}
		else if (EventRetrieveTournamentLeaderboardFailed != null)
		{
			EventRetrieveTournamentLeaderboardFailed();
		}
	}

	/// <summary>
	/// Expects a JSON object with optional "friends", "regional", "local_surrounding" and "global"
	/// arrays; a missing key passes null to its parser. The parsers share vAllPlayers so each id is
	/// created once and then sent to a single alias lookup.
	/// </summary>
	private void EvRetrieveTournamentAllScoresCompleted(bool bSuccess, string jSon)
	{
		if (bSuccess && Json.decode(jSon) is JsonObject jsonObject)
		{
			Dictionary<string, IDSocialUserData> vAllPlayers = new Dictionary<string, IDSocialUserData>();
			EvRetrieveFriendsScoresCompleted(jsonObject.ContainsKey("friends") ? ((JsonArray)jsonObject["friends"]) : null, ref vAllPlayers);
			EvRetrieveRegionalScoresCompleted(jsonObject.ContainsKey("regional") ? ((JsonArray)jsonObject["regional"]) : null, jsonObject.ContainsKey("local_surrounding") ? ((JsonArray)jsonObject["local_surrounding"]) : null, ref vAllPlayers);
			EvRetrieveWorldScoresCompleted(jsonObject.ContainsKey("global") ? ((JsonArray)jsonObject["global"]) : null, ref vAllPlayers);
			if (vAllPlayers.Count > 0)
			{
				// Detaching the previous lookup's handlers keeps an older reply from firing the
				// success or failure events after being replaced.
				if (m_pActionRetrieveUsers != null)
				{
					m_pActionRetrieveUsers.EventSuccess -= EvRetrieveUsersSuccess;
					m_pActionRetrieveUsers.EventFailed -= EvRetrieveUsersFailed;
				}
				TSingleton<IDGameCenterWrapper>.singleton.RetrieveUsers(new List<string>(vAllPlayers.Keys).ToArray(), IDGameCenterWrapper.EAvatarSize.NONE, out m_pActionRetrieveUsers, EvRetrieveUsersSuccess, EvRetrieveUsersFailed);
			}
			else if (EventRetrieveTournamentLeaderboardFailed != null)
			{
				EventRetrieveTournamentLeaderboardFailed();
			}
		}
		else if (EventRetrieveTournamentLeaderboardFailed != null)
		{
			EventRetrieveTournamentLeaderboardFailed();
		}
		// Cleared on every path when this callback returns, so a new retrieval may start before
		// the alias lookup reports back.
		m_bIsRetrievingTournamentLeaderboards = false;
	}

	/// <summary>
	/// Copies each returned alias into every leaderboard that holds that id. The dictionaries share
	/// entry objects with the lists, so the lists passed to the success event carry the new
	/// aliases.
	/// </summary>
	private void EvRetrieveUsersSuccess(IDGCActionRetrieveUsers pAction)
	{
		m_pActionRetrieveUsers = null;
		List<IDSocialUserData> usersData = pAction.UsersData;
		for (int i = 0; i < usersData.Count; i++)
		{
			if (m_vFriendsLeaderboardsDictionary.ContainsKey(usersData[i].Id))
			{
				m_vFriendsLeaderboardsDictionary[usersData[i].Id].Alias = usersData[i].Alias;
			}
			if (m_vLocalLeaderboardsDictionary.ContainsKey(usersData[i].Id))
			{
				m_vLocalLeaderboardsDictionary[usersData[i].Id].Alias = usersData[i].Alias;
			}
			if (m_vLocalLeaderboardsSurroundingDictionary.ContainsKey(usersData[i].Id))
			{
				m_vLocalLeaderboardsSurroundingDictionary[usersData[i].Id].Alias = usersData[i].Alias;
			}
			if (m_vWorldLeaderboardsDictionary.ContainsKey(usersData[i].Id))
			{
				m_vWorldLeaderboardsDictionary[usersData[i].Id].Alias = usersData[i].Alias;
			}
		}
		if (Tournament.EventRetrieveTournamentLeaderboardSuccees != null)
		{
			Tournament.EventRetrieveTournamentLeaderboardSuccees(m_vWorldLeaderboardsList, m_vLocalLeaderboardsList, m_vLocalLeaderboardsSurroundingList, m_vFriendsLeaderboardsList);
		}
	}

	private void EvRetrieveUsersFailed(IDGCActionRetrieveUsers pAction)
	{
		m_pActionRetrieveUsers = null;
		if (EventRetrieveTournamentLeaderboardFailed != null)
		{
			EventRetrieveTournamentLeaderboardFailed();
		}
	}

	/// <summary>
	/// Each element is an object with "id", "al" (alias) and "av" (avatar); an unparsable avatar
	/// becomes 0. The dictionary is cleared first, and Add throws on a repeated id.
	/// </summary>
	private void EvRetrieveAllTournamentPlayersCompleted(JsonArray pAllPlayers, ref Dictionary<string, IDSocialUserData> vAllPlayers)
	{
		vAllPlayers.Clear();
		if (pAllPlayers != null)
		{
			foreach (object item in pAllPlayers)
			{
				Dictionary<string, object> dictionary = Json.decode<Dictionary<string, object>>(item.ToString());
				int result = 0;
				string text = dictionary["id"].ToString();
				if (int.TryParse(dictionary["av"].ToString(), out result))
				{
					vAllPlayers.Add(text, new IDSocialUserData(text, dictionary["al"].ToString(), result, false));
				}
				else
				{
					vAllPlayers.Add(text, new IDSocialUserData(text, dictionary["al"].ToString(), 0, false));
				}
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning("EvRetrieveAllTournamentPlayersCompleted -> pAllPlayers == null!");
		}
	}

	/// <summary>
	/// The array alternates id and score, as in ["a","120","b","x"]: "a" gets score 120 and "b"
	/// gets 0 because "x" is not an integer. Empty or repeated ids are skipped, and a trailing id
	/// without a score is ignored.
	/// </summary>
	private void EvRetrieveFriendsScoresCompleted(JsonArray friendsScores, ref Dictionary<string, IDSocialUserData> vAllPlayers)
	{
		m_vFriendsLeaderboardsDictionary.Clear();
		m_vFriendsLeaderboardsList.Clear();
		if (friendsScores != null)
		{
			int num = 0;
			string text = string.Empty;
			foreach (object item in friendsScores)
			{
				if (num % 2 == 0)
				{
					text = item.ToString();
				}
				else
				{
					int result = 0;
					if (int.TryParse(item.ToString(), out result))
					{
						if (!string.IsNullOrEmpty(text) && !m_vFriendsLeaderboardsDictionary.ContainsKey(text))
						{
							// GetPlayer adds an unknown id to vAllPlayers with its id as alias, so
							// every listed player is included in the later alias lookup.
							IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
							if (player != null)
							{
								IDSocialUserData entry = new IDSocialUserData(text, player._Alias, player._AvatarId, (long)result, m_vFriendsLeaderboardsList.Count + 1, false);
								m_vFriendsLeaderboardsList.Add(entry);
								m_vFriendsLeaderboardsDictionary.Add(entry._Id, entry);
								if (!vAllPlayers.ContainsKey(entry._Id))
								{
									vAllPlayers.Add(entry._Id, entry);
								}
							}
						}
					}
					else if (!string.IsNullOrEmpty(text) && !m_vFriendsLeaderboardsDictionary.ContainsKey(text))
					{
						IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
						if (player != null)
						{
							IDSocialUserData entry = new IDSocialUserData(text, player._Alias, player._AvatarId, 0L, m_vFriendsLeaderboardsList.Count + 1, false);
							m_vFriendsLeaderboardsList.Add(entry);
							m_vFriendsLeaderboardsDictionary.Add(entry._Id, entry);
							if (!vAllPlayers.ContainsKey(entry._Id))
							{
								vAllPlayers.Add(entry._Id, entry);
							}
						}
					}
				}
				num++;
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning("EvRetrieveFriendsScoresCompleted -> friendsScores == null!");
		}
		// Unlike the other boards, friends are re-ranked by score, highest first; the ranks set
		// during parsing only reflect arrival order. List.Sort is not stable, so tied scores may
		// come out in any order.
		if (m_vFriendsLeaderboardsList.Count > 0)
		{
			m_vFriendsLeaderboardsList.Sort(SortFriends);
			for (int i = 0; i < m_vFriendsLeaderboardsList.Count; i++)
			{
				m_vFriendsLeaderboardsList[i]._Rank = i + 1;
			}
		}
	}

	/// <summary>
	/// Same id/score pair format as the friends parser, but entries keep the server's order and
	/// rank by arrival. This list is cleared even when the array is null; the surrounding list is
	/// handled afterwards with the same shared dictionary.
	/// </summary>
	private void EvRetrieveRegionalScoresCompleted(JsonArray regionalScores, JsonArray regionalSurroundingScores, ref Dictionary<string, IDSocialUserData> vAllPlayers)
	{
		m_vLocalLeaderboardsDictionary.Clear();
		m_vLocalLeaderboardsList.Clear();
		if (regionalScores != null)
		{
			int num = 0;
			string text = string.Empty;
			foreach (object item in regionalScores)
			{
				if (num % 2 == 0)
				{
					text = item.ToString();
				}
				else
				{
					int result = 0;
					if (int.TryParse(item.ToString(), out result))
					{
						if (!string.IsNullOrEmpty(text) && !m_vLocalLeaderboardsDictionary.ContainsKey(text))
						{
							IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
							if (player != null)
							{
								IDSocialUserData entry = new IDSocialUserData(text, vAllPlayers[text]._Alias, vAllPlayers[text]._AvatarId, (long)result, m_vLocalLeaderboardsList.Count + 1, false);
								m_vLocalLeaderboardsList.Add(entry);
								m_vLocalLeaderboardsDictionary.Add(entry._Id, entry);
								if (!vAllPlayers.ContainsKey(entry._Id))
								{
									vAllPlayers.Add(entry._Id, entry);
								}
							}
						}
					}
					else if (!string.IsNullOrEmpty(text) && !m_vLocalLeaderboardsDictionary.ContainsKey(text))
					{
						IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
						if (player != null)
						{
							IDSocialUserData entry = new IDSocialUserData(text, vAllPlayers[text]._Alias, vAllPlayers[text]._AvatarId, 0L, m_vLocalLeaderboardsList.Count + 1, false);
							m_vLocalLeaderboardsList.Add(entry);
							m_vLocalLeaderboardsDictionary.Add(entry._Id, entry);
							if (!vAllPlayers.ContainsKey(entry._Id))
							{
								vAllPlayers.Add(entry._Id, entry);
							}
						}
					}
				}
				num++;
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning("EvRetrieveRegionalScoresCompleted -> regionalScores == null!");
		}
		EvRetrieveRegionalSurroundingScoresCompleted(regionalSurroundingScores, ref vAllPlayers);
	}

	/// <summary>
	/// Clears its list and dictionary only when the array is present, so a null array leaves the
	/// previous surrounding results in place.
	/// </summary>
	private void EvRetrieveRegionalSurroundingScoresCompleted(JsonArray regionalSurroundingScores, ref Dictionary<string, IDSocialUserData> vAllPlayers)
	{
		if (regionalSurroundingScores != null)
		{
			int num = 0;
			string text = string.Empty;
			m_vLocalLeaderboardsSurroundingDictionary.Clear();
			m_vLocalLeaderboardsSurroundingList.Clear();
			foreach (object item in regionalSurroundingScores)
			{
				if (num % 2 == 0)
				{
					text = item.ToString();
				}
				else
				{
					int result = 0;
					if (int.TryParse(item.ToString(), out result))
					{
						if (!string.IsNullOrEmpty(text) && !m_vLocalLeaderboardsSurroundingDictionary.ContainsKey(text))
						{
							IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
							if (player != null)
							{
								IDSocialUserData entry = new IDSocialUserData(text, vAllPlayers[text]._Alias, vAllPlayers[text]._AvatarId, (long)result, m_vLocalLeaderboardsSurroundingList.Count + 1, false);
								m_vLocalLeaderboardsSurroundingList.Add(entry);
								m_vLocalLeaderboardsSurroundingDictionary.Add(entry._Id, entry);
								if (!vAllPlayers.ContainsKey(entry._Id))
								{
									vAllPlayers.Add(entry._Id, entry);
								}
							}
						}
					}
					else if (!string.IsNullOrEmpty(text) && !m_vLocalLeaderboardsSurroundingDictionary.ContainsKey(text))
					{
						IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
						if (player != null)
						{
							IDSocialUserData entry = new IDSocialUserData(text, vAllPlayers[text]._Alias, vAllPlayers[text]._AvatarId, 0L, m_vLocalLeaderboardsSurroundingList.Count + 1, false);
							m_vLocalLeaderboardsSurroundingList.Add(entry);
							m_vLocalLeaderboardsSurroundingDictionary.Add(entry._Id, entry);
							if (!vAllPlayers.ContainsKey(entry._Id))
							{
								vAllPlayers.Add(entry._Id, entry);
							}
						}
					}
				}
				num++;
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning("EvRetrieveRegionalSurroundingScoresCompleted -> regionalSurroundingScores == null!");
		}
	}

	/// <summary>
	/// Like the surrounding parser, clears only when the array is present; entries keep server
	/// order with rank equal to arrival position.
	/// </summary>
	private void EvRetrieveWorldScoresCompleted(JsonArray globalScores, ref Dictionary<string, IDSocialUserData> vAllPlayers)
	{
		if (globalScores != null)
		{
			int num = 0;
			string text = string.Empty;
			m_vWorldLeaderboardsDictionary.Clear();
			m_vWorldLeaderboardsList.Clear();
			foreach (object item in globalScores)
			{
				if (num % 2 == 0)
				{
					text = item.ToString();
				}
				else
				{
					int result = 0;
					if (int.TryParse(item.ToString(), out result))
					{
						if (!string.IsNullOrEmpty(text) && !m_vWorldLeaderboardsDictionary.ContainsKey(text))
						{
							IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
							if (player != null)
							{
								IDSocialUserData entry = new IDSocialUserData(text, vAllPlayers[text]._Alias, vAllPlayers[text]._AvatarId, (long)result, m_vWorldLeaderboardsList.Count + 1, false);
								m_vWorldLeaderboardsList.Add(entry);
								m_vWorldLeaderboardsDictionary.Add(entry._Id, entry);
								if (!vAllPlayers.ContainsKey(entry._Id))
								{
									vAllPlayers.Add(entry._Id, entry);
								}
							}
						}
					}
					else if (!string.IsNullOrEmpty(text) && !m_vWorldLeaderboardsDictionary.ContainsKey(text))
					{
						IDSocialUserData player = GetPlayer(ref vAllPlayers, text);
						if (player != null)
						{
							IDSocialUserData entry = new IDSocialUserData(text, vAllPlayers[text]._Alias, vAllPlayers[text]._AvatarId, 0L, m_vWorldLeaderboardsList.Count + 1, false);
							m_vWorldLeaderboardsList.Add(entry);
							m_vWorldLeaderboardsDictionary.Add(entry._Id, entry);
							if (!vAllPlayers.ContainsKey(entry._Id))
							{
								vAllPlayers.Add(entry._Id, entry);
							}
						}
					}
				}
				num++;
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning("EvRetrieveWorldScoresCompleted -> globalScores == null!");
		}
	}

	/// <summary>
	/// Returns the known player, or creates and registers a placeholder whose alias is the id until
	/// the alias lookup replaces it. Returns null for a null dictionary or an empty id.
	/// </summary>
	private IDSocialUserData GetPlayer(ref Dictionary<string, IDSocialUserData> vPlayers, string strID)
	{
		if (vPlayers != null && !string.IsNullOrEmpty(strID))
		{
			if (vPlayers.ContainsKey(strID))
			{
				return vPlayers[strID];
			}
			IDSocialUserData iDSocialUserData = new IDSocialUserData(strID, strID, false);
			vPlayers.Add(strID, iDSocialUserData);
			return iDSocialUserData;
		}
		return null;
	}

	/// <summary>
	/// Comparison for List.Sort that orders by _Value descending, so higher scores come first.
	/// </summary>
	private int SortFriends(IDSocialUserData cFr1, IDSocialUserData cFr2)
	{
		if (cFr1._Value < cFr2._Value)
		{
			return 1;
		}
		if (cFr1._Value > cFr2._Value)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to Log are removed from builds that do not
	/// define DEBUG_TOURNAMENT, including the evaluation of their arguments.
	/// </summary>
	[Conditional("DEBUG_TOURNAMENT")]
	private void Log(string strLog)
	{
		UnityEngine.Debug.Log(GetType().Name + " -> " + strLog);
	}
}
