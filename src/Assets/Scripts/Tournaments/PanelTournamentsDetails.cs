/*
 * Shows the details panel for a tournament stage: a status area, a countdown with a progress ring,
 * and a four-row friends leaderboard. Show or SetVisible subscribe to tournament and login events,
 * and each event re-runs Init on the stored stage. Init picks exactly one status root from a fixed
 * order of checks. Only in the unlocked case does it start the once-per-second UpdateIt timer and
 * fill the leaderboard. The leaderboard comes from a cached per-type TournamentData, or from an
 * asynchronous friends-score request whose callback fills the cache and lays out the slots.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class PanelTournamentsDetails : MonoBehaviour
{
	public DialogFadeInOut _Fade;

	[Header("Roots")]
	public GameObject _RootNormalDescription;
	public GameObject _RootChristmasDescription;
	public GameObject _RootUnlocked;
	public GameObject _RootLogIn;
	public GameObject _RootError;
	public GameObject _RootUpdating;
	public GameObject _RootNoInternet;
	public GameObject _RootUpdateRequired;
	public GameObject _RootFriends;
	public GameObject _RootFirstPlace;
	public GameObject _RootFirstPlaceSeparator;
	public Vector3 _RootFirstPlaceOffset;

	[Header("Progress Ring")]
	public TextMesh _TextMeshTimeDescription;
	public Renderer _ProgressRing;
	public TextMesh _TextMeshTimer;
	public Renderer _Icon;
	public Material _IconUnlocked;
	public Material _IconLocked;
	public AlignItemsHorizontal _Align;

	[Header("Localization")]
	public string _TextIDTournamentActive;
	public string _TextIDTournamentNotActive;

	[Header("Colors")]
	public SOColor _SOColorTextTimerTournamentActive;
	public SOColor _SOColorTextTimerTournamentNotActive;
	public SOColor _SOColorLocalPlayerName;
	public SOColor _SOColorNotLocalPlayerName;
	public SOColor _SOColorLocalPlayerScore;
	public SOColor _SOColorNotLocalPlayerScore;

	[Header("Timer")]
	public TournamentTimer _ProgressTimer;

	[Header("Friends")]
	public FriendSlot[] _FriendsList;

	/// <summary>
	/// Friend scores cached per tournament type, so reopening the panel reuses them instead of
	/// requesting again; entries are created on demand by GetSelectedTournament.
	/// </summary>
	private Dictionary<Tournament.ETourtnamentType, TournamentData> m_vTournamentsData = new Dictionary<Tournament.ETourtnamentType, TournamentData>();
	private bool m_bTournamentIsActvie = false;
	private bool m_bIsUnlocked = false;

	private Vector3 m_vProgressRingInitScale = Vector3.one;
	/// <summary>
	/// Copy of the ring's initial scale with X negated, set in Awake; active tournaments use it to
	/// mirror the ring.
	/// </summary>
	private Vector3 m_vProgressRingIvertScale = Vector3.one;
	private Vector3 m_vRootFriendsInitPos = Vector3.zero;

	/// <summary>
	/// Last stage passed to Init; the refresh paths (events, resume, UpdateStatus, UpdateIt) do
	/// nothing while it is null.
	/// </summary>
	private TournamentStageData m_TournamentStageData = null;

	/// <summary>
	/// Each status-root setter turns its own root on or off, and when set true hides the other
	/// status roots, so at most one shows at a time.
	/// </summary>
	public bool RootUnlockedVisible
	{
		set
		{
			_RootUnlocked.SetActive(value);

			if(value)
			{
				_RootLogIn.SetActive(false);
				_RootError.SetActive(false);
				_RootUpdating.SetActive(false);
				_RootNoInternet.SetActive(false);
				_RootUpdateRequired.SetActive(false);
			}
		}
	}

	public bool RootLogInVisible
	{
		set
		{
			_RootLogIn.SetActive(value);

			if(value)
			{
				_RootUnlocked.SetActive(false);
				_RootError.SetActive(false);
				_RootUpdating.SetActive(false);
				_RootNoInternet.SetActive(false);
				_RootUpdateRequired.SetActive(false);
			}
		}
	}

	public bool RootErrorVisible
	{
		set
		{
			_RootError.SetActive(value);

			if(value)
			{
				_RootUnlocked.SetActive(false);
				_RootLogIn.SetActive(false);
				_RootUpdating.SetActive(false);
				_RootNoInternet.SetActive(false);
				_RootUpdateRequired.SetActive(false);
			}
		}
	}

	public bool RootUpdatingVisible
	{
		set
		{
			_RootUpdating.SetActive(value);

			if(value)
			{
				_RootUnlocked.SetActive(false);
				_RootLogIn.SetActive(false);
				_RootError.SetActive(false);
				_RootNoInternet.SetActive(false);
				_RootUpdateRequired.SetActive(false);
			}
		}
	}

	public bool RootNoInternetVisible
	{
		set
		{
			_RootNoInternet.SetActive(value);

			if(value)
			{
				_RootUnlocked.SetActive(false);
				_RootLogIn.SetActive(false);
				_RootError.SetActive(false);
				_RootUpdating.SetActive(false);
				_RootUpdateRequired.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Setting this only hides the other status roots and shows nothing of its own; setting it
	/// false does nothing.
	/// </summary>
	public bool RootFriendsRequiredVisible
	{
		set
		{
			if(value)
			{
				_RootUnlocked.SetActive(false);
				_RootLogIn.SetActive(false);
				_RootError.SetActive(false);
				_RootUpdating.SetActive(false);
				_RootNoInternet.SetActive(false);
				_RootUpdateRequired.SetActive(false);
			}
		}
	}

	public bool RootUpdateRequiredVisible
	{
		set
		{
			_RootUpdateRequired.SetActive(value);

			if(value)
			{
				_RootUnlocked.SetActive(false);
				_RootLogIn.SetActive(false);
				_RootError.SetActive(false);
				_RootUpdating.SetActive(false);
				_RootNoInternet.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Toggles the friends list together with the first-place row, which is laid out inside
	/// InitAllSlots.
	/// </summary>
	private bool RootFriendsVisible
	{
		set
		{
			_RootFriends.SetActive(value);
			_RootFirstPlace.SetActive(value);
		}
	}

	/// <summary>
	/// Cache the initial transforms before any Init changes them; the friends root is moved between
	/// this position and _RootFirstPlaceOffset.
	/// </summary>
	private void Awake()
	{
		m_vProgressRingInitScale = _ProgressRing.transform.localScale;
		m_vProgressRingIvertScale = m_vProgressRingInitScale;
		m_vProgressRingIvertScale.x *= -1.0f;

		m_vRootFriendsInitPos = _RootFriends.transform.localPosition;
	}

	private void OnDestroy()
	{
		UnregisterEvents();
	}

	/// <summary>
	/// Removing a handler that is not subscribed is harmless for C# events, so this is safe to call
	/// before RegisterEvents or twice.
	/// </summary>
	private void UnregisterEvents()
	{
		Tournament.EventServerDataCompleted -= RefreshPanel;
		IDGameCenterWrapper.EventLogInSuccess -= RefreshPanel;
		IDGameCenterWrapper.EventLogInSuccess -= RefreshPanel;
	}

	/// <summary>
	/// Unsubscribing first keeps repeated Show or SetVisible calls from adding one more handler
	/// each time.
	/// </summary>
	private void RegisterEvents()
	{
		UnregisterEvents();

		Tournament.EventServerDataCompleted += RefreshPanel;
		IDGameCenterWrapper.EventLogInSuccess += RefreshPanel;
		IDGameCenterWrapper.EventLogInSuccess += RefreshPanel;
	}

	/// <summary>
	/// On resume, drop cached scores so the leaderboard is requested again, but only while this
	/// panel is visible for a tournament stage.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
		if(false == bPause && null != m_TournamentStageData && _Fade.Visible && GameSettings.EStageType.TOURNAMENT == GameSettings.SelectedStageType)
		{
			ResetAllLeaderboards();
			Init(m_TournamentStageData);
		}
	}

	/// <summary>
	/// Clears each cached list and dictionary in place; the TournamentData objects and leaderboard
	/// IDs are kept.
	/// </summary>
	private void ResetAllLeaderboards()
	{
		Dictionary<Tournament.ETourtnamentType, TournamentData>.Enumerator eTorDataEnum = m_vTournamentsData.GetEnumerator();

		while(eTorDataEnum.MoveNext())
		{
			if(null != eTorDataEnum.Current.Value)
			{
				eTorDataEnum.Current.Value.m_vFriendsLeaderboardsDictionary.Clear();
				eTorDataEnum.Current.Value.m_vFriendsLeaderboardsList.Clear();
			}
		}
	}

	/// <summary>
	/// Event handler: re-reads the stage status first so Init works on current values.
	/// </summary>
	private void RefreshPanel()
	{
		if(null != m_TournamentStageData)
		{
			m_TournamentStageData.UpdateStatus();
			Init(m_TournamentStageData);
		}
	}

	/// <summary>
	/// Never returns null; adds an empty entry for the selected type the first time it is seen.
	/// </summary>
	private TournamentData GetSelectedTournament()
	{
		if(false == m_vTournamentsData.ContainsKey(GameSettings.SelectedTournamentType))
		{
			m_vTournamentsData.Add(GameSettings.SelectedTournamentType, new TournamentData());
		}

		return m_vTournamentsData[GameSettings.SelectedTournamentType];
	}

	public void Show(TournamentStageData cStage)
	{
		_Fade.Visible = true;
		RegisterEvents();
		Init(cStage);
	}

	/// <summary>
	/// Stops the repeating timer started in Init and detaches from events.
	/// </summary>
	public void Hide()
	{
		_Fade.Visible = false;
		UnregisterEvents();
		CancelInvoke("UpdateIt");
	}

	/// <summary>
	/// Unlike Show, this does not call Init, so the panel shows whatever state it last drew.
	/// </summary>
	public void SetVisible(bool bVisible)
	{
		RegisterEvents();
		_Fade.SetVisible(bVisible);
	}

	/// <summary>
	/// Stores the stage for later refreshes, then picks one status root. The order matters: no
	/// internet wins over login, login over friend count, and so on, down to the unlocked view.
	/// </summary>
	void Init(TournamentStageData cStage)
	{
		m_TournamentStageData = cStage;
		m_bTournamentIsActvie = cStage.IsTournamentActive;
		m_bIsUnlocked = cStage.Unlocked;

		_RootNormalDescription.SetActive(cStage._TournamentType != Tournament.ETourtnamentType.CHRISTMAS);
		_RootChristmasDescription.SetActive(cStage._TournamentType == Tournament.ETourtnamentType.CHRISTMAS);

		if(false == SystemManager.IsInternetConnection)
		{
			RootNoInternetVisible = true;
		}
		else if(false == TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			RootLogInVisible = true;
		}
		else if(false == cStage.HasRequiredNumFriends)
		{
			RootFriendsRequiredVisible = true;
		}
		else if(false == TSingleton<Tournament>.singleton.IsReady)
		{
			RootErrorVisible = true;
		}
		else if(true == TSingleton<Tournament>.singleton.IsUpdateNeeded)
		{
			RootUpdateRequiredVisible = true;
		}
		else if(true == TSingleton<Tournament>.singleton.IsDownloading)
		{
			RootUpdatingVisible = true;
		}
		else if(true == m_bIsUnlocked)
		{
			RootUnlockedVisible = true;

			// Text, ring and icon all switch between the active and not-active look on the same
			// flag.
			_TextMeshTimeDescription.text = (true == cStage.IsTournamentActive ? TSingleton<LocalizationManager>.singleton.GetText(_TextIDTournamentActive) : TSingleton<LocalizationManager>.singleton.GetText(_TextIDTournamentNotActive));
			_TextMeshTimeDescription.SetColorKeepAlpha(true == cStage.IsTournamentActive ? _SOColorTextTimerTournamentActive : _SOColorTextTimerTournamentNotActive);

			_ProgressRing.transform.localScale = (true == cStage.IsTournamentActive ? m_vProgressRingIvertScale : m_vProgressRingInitScale);
			_ProgressRing.material.SetColorKeepAlpha(true == cStage.IsTournamentActive ? _SOColorTextTimerTournamentActive : _SOColorTextTimerTournamentNotActive);
			_Icon.SetMaterialKeepAlpha(true == cStage.IsTournamentActive ? _IconUnlocked : _IconLocked);

			_TextMeshTimer.SetColorKeepAlpha(true == cStage.IsTournamentActive ? _SOColorTextTimerTournamentActive : _SOColorTextTimerTournamentNotActive);

			// Draw the timer at once instead of waiting one second for the first repeat.
			UpdateIt();

			// An empty cache means nothing has been fetched for this type yet (or it was reset on
			// resume), so request scores; otherwise lay out the cached ones.
			if(0 == GetSelectedTournament().m_vFriendsLeaderboardsList.Count)
			{
				RetrieveSurrounding();
			}
			else
			{
				InitAllSlots();
			}

			InvokeRepeating("UpdateIt", 1.0f, 1.0f);
		}
	}

	/// <summary>
	/// Called once per second by InvokeRepeating. Computes progress as remaining time over total
	/// time, guarding against a zero total with Max(1, total).
	/// </summary>
	private void UpdateIt()
	{
		if(null != m_TournamentStageData)
		{
			float fCurrent = (float)TSingleton<Tournament>.singleton.getTimeSpan(m_TournamentStageData._TournamentType).TotalSeconds;
			float fTotal = (float)TSingleton<Tournament>.singleton.getTotalTimeSpan(m_TournamentStageData._TournamentType).TotalSeconds;
			float fProgress = fCurrent / Mathf.Max(1, fTotal);

			// The ring texture scrolls in opposite directions depending on the stored active flag.
			// Example: at progress 0.25 the offset is -0.25 when active and 0.25 when not.
			if(m_bTournamentIsActvie)
			{
				_ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + fProgress, 0.0f));
			}
			else
			{
				_ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(0.5f - fProgress, 0.0f));
			}

			// Seconds are rounded up, so 3724.2 s becomes 3725 s.
			System.TimeSpan cTimeSpan = new System.TimeSpan(0, 0, Mathf.CeilToInt(fCurrent));

			// Under one day the format is hours:minutes:seconds, for example 3725 s gives
			// "01:02:05". From one day up the format is days:hours:minutes:seconds, for example
			// 90062 s gives "01:01:01:02".
			if(0 >= Mathf.FloorToInt((float)cTimeSpan.TotalDays))
			{
				_TextMeshTimer.text = Mathf.FloorToInt((float)cTimeSpan.TotalHours).ToString("D2") + ":" + cTimeSpan.Minutes.ToString("D2") + ":" + cTimeSpan.Seconds.ToString("D2");

			}
			else
			{
				_TextMeshTimer.text = Mathf.FloorToInt((float)cTimeSpan.TotalDays).ToString("D2") + ":" + cTimeSpan.Hours.ToString("D2") + ":" + cTimeSpan.Minutes.ToString("D2") + ":" + cTimeSpan.Seconds.ToString("D2");

			}

			// The timer text width changes, so re-align the horizontal group after each update.
			_Align.Align();
		}
	}

	/// <summary>
	/// Hides all slots, then asks for friends' scores. The app friend IDs are sent as a JSON array,
	/// and the reply arrives in a type-specific callback. With no friends the friends list is
	/// hidden and no request is made.
	/// </summary>
	private void RetrieveSurrounding()
	{
		for(int i = 0; i < _FriendsList.Length; ++i)
		{
			_FriendsList[i].Visible = false;
		}

		Dictionary<string, IDSocialUserData> vFriendsIds = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriends();

		if(null != vFriendsIds && 0 < vFriendsIds.Count)
		{
			string[] vFriendsKeys = (new List<string>(vFriendsIds.Keys)).ToArray();

			if(0 < vFriendsKeys.Length)
			{
				// The leaderboard ID is stored on the selected tournament's data, which also
				// creates that entry. The success handler relies on this entry existing.
				GetSelectedTournament().m_strLeaderboardID = TSingleton<Tournament>.singleton.LeaderboardID(GameSettings.SelectedTournamentType) + ":GLOB";

				// The callback is chosen by type so the reply is stored under the type that was
				// requested, even if the selection changes before it returns.
				if(Tournament.ETourtnamentType.NORMAL == GameSettings.SelectedTournamentType)
				{
					IDLeaderboards.getFriendsScore(GetSelectedTournament().m_strLeaderboardID, Prime31.Json.encode(vFriendsKeys), EvRetrieveNormalTournamentAllScoresCompleted);
				}
				else
				{
					IDLeaderboards.getFriendsScore(GetSelectedTournament().m_strLeaderboardID, Prime31.Json.encode(vFriendsKeys), EvRetrieveChristmasTournamentAllScoresCompleted);
				}
			}
			else
			{
				RootFriendsVisible = false;
			}
		}
		else
		{
			RootFriendsVisible = false;
		}
	}

	/// <summary>
	/// Uses the same connection-then-login order as Init, and falls back to the generic error root.
	/// </summary>
	void ShowError(string strError)
	{
		if(false == SystemManager.IsInternetConnection)
		{
			RootNoInternetVisible = true;
		}
		else if(false == TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			RootLogInVisible = true;
		}
		else
		{
			RootErrorVisible = true;
		}
	}

	/// <summary>
	/// Routes the reply for a normal-tournament request to the shared success or failure handler.
	/// </summary>
	private void EvRetrieveNormalTournamentAllScoresCompleted(bool bSuccess, string jSon)
	{
		if(true == bSuccess)
		{
			EvRetrieveFriendsDataSuccess(jSon, Tournament.ETourtnamentType.NORMAL);
		}
		else
		{
			EvRetrieveFriendsDataFailed(jSon);
		}
	}

	private void EvRetrieveChristmasTournamentAllScoresCompleted(bool bSuccess, string jSon)
	{
		if(true == bSuccess)
		{
			EvRetrieveFriendsDataSuccess(jSon, Tournament.ETourtnamentType.CHRISTMAS);
		}
		else
		{
			EvRetrieveFriendsDataFailed(jSon);
		}
	}

	/// <summary>
	/// Parses the reply into entries and adds only IDs not already cached, so a repeated reply does
	/// not duplicate rows. The alias is left empty and filled later by InitSlot.
	/// </summary>
	private void EvRetrieveFriendsDataSuccess(string strData, Tournament.ETourtnamentType eType)
	{
		List<IDSocialUserData> vLeaderboardData = new List<IDSocialUserData>();

		string strPlayerId = null;
		List<object> vLeaderboards = null;

		// An undecodable reply is treated like a failed request and hides the friends list.
		if(false == IDLeaderboards.DecodeGetScores(strData, ref strPlayerId, ref vLeaderboards))
		{
			EvRetrieveFriendsDataFailed(strData);
			return;
		}

		string strId = string.Empty;
		string strAlias = string.Empty;
		int nUserCenterIndex = 0;
		int nValue = 0;

		// Results are stored only if RetrieveSurrounding created the entry for this type;
		// otherwise the reply is dropped.
		if(m_vTournamentsData.ContainsKey(eType))
		{
			TournamentData tTourData = m_vTournamentsData[eType];

			foreach(object vData in vLeaderboards)
			{
				Dictionary<string, object> vFriend = Prime31.Json.decode<Dictionary<string, object>>(vData.ToString(), null);

				strId = vFriend["id"].ToString();
				// A value that does not parse leaves nValue at 0, and Max clamps negative scores
				// to 0.
				int.TryParse(vFriend["val"].ToString(), out nValue);
				nValue = Mathf.Max(0, nValue);

				if(false == tTourData.m_vFriendsLeaderboardsDictionary.ContainsKey(strId))
				{
					IDSocialUserData vSocialNew = new IDSocialUserData(strId, strAlias, nUserCenterIndex, nValue, false);
					tTourData.m_vFriendsLeaderboardsList.Add(vSocialNew);
					tTourData.m_vFriendsLeaderboardsDictionary.Add(vSocialNew._Id, vSocialNew);
				}
			}

			InitAllSlots();
		}

	}

	/// <summary>
	/// Sorts the selected type's cache by score and shows four rows around the local player. Any
	/// exception, such as a missing "id" key, hides the list instead of propagating.
	/// </summary>
	void InitAllSlots()
	{
		for(int i = 0; i < _FriendsList.Length; ++i)
		{
			_FriendsList[i].Visible = false;
		}

		try
		{
			string strMe = string.Empty;

			if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			{
				strMe = TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier;
			}

			if(false == string.IsNullOrEmpty(strMe))
			{
				// Sorting happens on every layout; with List.Sort, players on equal scores may
				// come out in any order.
				GetSelectedTournament().m_vFriendsLeaderboardsList.Sort(SortFriends);

				// If the local player is not in the cached scores, this stays 0 and the top four
				// are shown as if the player were first.
				int nMyIndex = 0;

				if(false == string.IsNullOrEmpty(strMe) && GetSelectedTournament().m_vFriendsLeaderboardsDictionary.ContainsKey(strMe))
				{
					nMyIndex = GetSelectedTournament().m_vFriendsLeaderboardsList.IndexOf(GetSelectedTournament().m_vFriendsLeaderboardsDictionary[strMe]);
				}

				if(0 <= nMyIndex)
				{
					// Indices 0 to 3 fit in the first four rows, so those rows are shown at the
					// initial position without a separator.
					if(0 == nMyIndex)
					{
						InitSlot(0, nMyIndex);
						InitSlot(1, nMyIndex + 1);
						InitSlot(2, nMyIndex + 2);
						InitSlot(3, nMyIndex + 3);

						_RootFriends.transform.localPosition = m_vRootFriendsInitPos;
						_RootFirstPlaceSeparator.SetActive(false);
					}
					else if(1 == nMyIndex)
					{
						InitSlot(0, nMyIndex - 1);
						InitSlot(1, nMyIndex);
						InitSlot(2, nMyIndex + 1);
						InitSlot(3, nMyIndex + 2);

						_RootFriends.transform.localPosition = m_vRootFriendsInitPos;
						_RootFirstPlaceSeparator.SetActive(false);
					}
					else if(2 == nMyIndex)
					{

						InitSlot(0, nMyIndex - 2);
						InitSlot(1, nMyIndex - 1);
						InitSlot(2, nMyIndex);
						InitSlot(3, nMyIndex + 1);

						_RootFriends.transform.localPosition = m_vRootFriendsInitPos;
						_RootFirstPlaceSeparator.SetActive(false);
					}
					else if(3 == nMyIndex)
					{
						InitSlot(0, nMyIndex - 3);
						InitSlot(1, nMyIndex - 2);
						InitSlot(2, nMyIndex - 1);
						InitSlot(3, nMyIndex);

						_RootFriends.transform.localPosition = m_vRootFriendsInitPos;
						_RootFirstPlaceSeparator.SetActive(false);
					}
					else if(GetSelectedTournament().m_vFriendsLeaderboardsList.Count - 1 == nMyIndex)
					{
						InitSlot(0, 0);
						InitSlot(1, nMyIndex - 2);
						InitSlot(2, nMyIndex - 1);
						InitSlot(3, nMyIndex);

						_RootFriends.transform.localPosition = _RootFirstPlaceOffset;
						_RootFirstPlaceSeparator.SetActive(true);
					}
					else
					{
						InitSlot(0, 0);
						InitSlot(1, nMyIndex - 1);
						InitSlot(2, nMyIndex);
						InitSlot(3, nMyIndex + 1);

						_RootFriends.transform.localPosition = _RootFirstPlaceOffset;
						_RootFirstPlaceSeparator.SetActive(true);
					}

					RootFriendsVisible = true;
				}
				else
				{
					RootFriendsVisible = false;
				}
			}
			else
			{
				RootFriendsVisible = false;
			}
		}
		catch(System.Exception)
		{
			RootFriendsVisible = false;
		}
	}

	void EvRetrieveFriendsDataFailed(string strError)
	{
		RootFriendsVisible = false;
	}

	/// <summary>
	/// Comparison for a descending sort: a higher _Value comes first, and equal values compare as
	/// 0.
	/// </summary>
	int SortFriends(IDSocialUserData cFr1, IDSocialUserData cFr2)
	{
		if(cFr1._Value < cFr2._Value)
		{
			return 1;
		}
		else if(cFr1._Value > cFr2._Value)
		{
			return -1;
		}

		return 0;
	}

	/// <summary>
	/// An out-of-range friend index hides the slot, so short lists simply show fewer rows. The
	/// displayed rank is the sorted index plus one.
	/// </summary>
	void InitSlot(int nSlotIndex, int nFriendIndex)
	{
		if(0 <= nFriendIndex && nFriendIndex < GetSelectedTournament().m_vFriendsLeaderboardsList.Count)
		{
			// The alias is resolved on each layout from the current app-friends list; unknown IDs
			// fall back to a fixed placeholder name.
			IDSocialUserData cFriendDataSocial = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriend(GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Id);

			if(null != cFriendDataSocial)
			{
				GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Alias = cFriendDataSocial.Alias;
			}
			else
			{
				GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Alias = "PLAYER";
			}
			
			// Rows whose ID matches the logged-in player get the local-player colors for name and
			// score.
			SOColor cAliasColor = GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Id == TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier ? _SOColorLocalPlayerName : _SOColorNotLocalPlayerName;
			SOColor cScoreColor = GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Id == TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier ? _SOColorLocalPlayerScore : _SOColorNotLocalPlayerScore;

			_FriendsList[nSlotIndex].Init(nFriendIndex + 1, GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Alias, (int)GetSelectedTournament().m_vFriendsLeaderboardsList[nFriendIndex]._Value, cAliasColor, cScoreColor);
			_FriendsList[nSlotIndex].Visible = true;
		}
		else
		{
			_FriendsList[nSlotIndex].Visible = false;
		}
	}

	/// <summary>
	/// Public re-run of Init with the stored stage. Unlike RefreshPanel, it does not call the
	/// stage's UpdateStatus first.
	/// </summary>
	public void UpdateStatus()
	{
		if(null != m_TournamentStageData)
		{
			Init(m_TournamentStageData);
		}
	}

	#region Utility

	/// <summary>
	/// Calls to this method are compiled out unless the DEBUG_TOURNAMENT symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_TOURNAMENT")]
	private void Log(string strLog)
	{
		Debug.Log(GetType() + " -> " + strLog);
	}

	#endregion

	#region FriendSlot

	/// <summary>
	/// Serializable so the three text meshes of each leaderboard row can be assigned in the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class FriendSlot
	{
		public TextMesh _Rank;
		public TextMesh _Alias;
		public TextMesh _Score;

		/// <summary>
		/// Applies one color to rank, alias and score, and shows the score as a plain integer.
		/// </summary>
		public void Init(int nRank, string strAlias, int nScore, SOColor vColor)
		{
			_Rank.text = nRank.ToString();
			_Rank.SetColorKeepAlpha(vColor._Color);

			_Alias.text = strAlias.ToUpper();
			_Alias.SetColorKeepAlpha(vColor._Color);

			_Score.text = nScore.ToString();
			_Score.SetColorKeepAlpha(vColor._Color);
		}

		/// <summary>
		/// The rank takes the alias color. The score is formatted by the shared score formatter and
		/// uses its own color.
		/// </summary>
		public void Init(int nRank, string strAlias, int nScore, SOColor vAliasColor, SOColor vScoreColor)
		{
			_Rank.text = nRank.ToString();
			_Rank.SetColorKeepAlpha(vAliasColor._Color);

			_Alias.text = strAlias.ToUpper();
			_Alias.SetColorKeepAlpha(vAliasColor._Color);

			_Score.text = IDUtils.UtilText.FormatScore(nScore, "D9", " ", new int[] { 3, 7 });
			_Score.SetColorKeepAlpha(vScoreColor._Color);
		}

		/// <summary>
		/// Shows or hides all three text meshes of the row together.
		/// </summary>
		public bool Visible
		{
			set
			{
				_Rank.gameObject.SetActive(value);
				_Alias.gameObject.SetActive(value);
				_Score.gameObject.SetActive(value);
			}
		}
	}

	#endregion

	#region TournamentData

	/// <summary>
	/// Per-type cache. The list holds the sorted display order, and the dictionary indexes the same
	/// objects by player ID for duplicate checks and lookup of the local player.
	/// </summary>
	private class TournamentData
	{
		public List<IDSocialUserData> m_vFriendsLeaderboardsList = new List<IDSocialUserData>();
		public Dictionary<string, IDSocialUserData> m_vFriendsLeaderboardsDictionary = new Dictionary<string, IDSocialUserData>();
		public string m_strLeaderboardID = string.Empty;
	}

	#endregion
}
