/*
 * Drives a leaderboard panel that lists world tournament scores with avatars, moving through the
 * EState values as connectivity and login change. Showing the leaderboards dialog resets the panel
 * through InitPanel. A login success then asks the wrapper for app friends, and that result
 * triggers a tournament leaderboard request. The tournament result triggers an avatar request, and
 * the avatar result builds the rows one frame later. Selecting the panel's button registers scroll
 * input and shows the fader for the current State, while unselecting hides everything. Most
 * wrapper and Tournament handlers are attached with a remove-then-add pair, so each is registered
 * at most once.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

public class PanelLeaderboardsLeaderboardTournamentWorld : MonoBehaviour
{
	/// <summary>
	/// Panel status that UpdatePanelState reads to choose a fader, and that the button press
	/// handler reads to choose its reaction.
	/// </summary>
	public enum EState
	{
		UPDATING,
		ERROR,
		NO_INTERNET,
		NOT_LOGGED_IN,
		LOGGING_IN,
		ACTIVE
	}

	[Header("Panel Settings")]
	public IDScrollableListVerticalSlots	_Scroll;
	/// <summary>
	/// Instantiated once per row; the code reads its HiScoreEntryStageFriendToBeat and
	/// IDScrollableItem components without null checks.
	/// </summary>
	public GameObject						_FriendPrefab;
	/// <summary>
	/// Colour applied to the name, score and index of the local player's row.
	/// </summary>
	public SOColor							_SOPlayerNameColor;

	[Header("Faders")]
	public DialogFadeInOut					_FaderLeaderboard;
	public DialogFadeInOut					_FaderStateError;
	public DialogFadeInOut					_FaderStateUpdating;
	public DialogFadeInOut					_FaderStateNoInternet;
	public DialogFadeInOut					_FaderStateNotLoggedIn;

	[Header("Laurs")]
	public PanelLeaderboardsLeaderboardTournamentLaurs		_Laurs;

	private EState		m_eState;

	/// <summary>
	/// Every assignment, even to the same value, raises the static EventStateChanged, so listeners
	/// hear each step of the fetch chain.
	/// </summary>
	public EState State
	{
		get
		{
			return m_eState;
		}
		private set
		{
			m_eState = value;

			if (EventStateChanged != null)
			{
				EventStateChanged(this);
			}
		}
	}

	/// <summary>
	/// These static events are shared by all instances; each passes the panel that raised it.
	/// </summary>
	public static event System.Action<PanelLeaderboardsLeaderboardTournamentWorld>	EventStateChanged;
	public static event System.Action<PanelLeaderboardsLeaderboardTournamentWorld>	EventSelected;
	public static event System.Action<PanelLeaderboardsLeaderboardTournamentWorld>	EventUnselected;
	
	private bool							m_bIsSelected;
	private IDGCActionRetrieveAvatars		m_pActionRetieveAvatars;
	/// <summary>
	/// Slot index of the local player found by InitSlots, or -1 when the player is not listed;
	/// InitFocus uses it.
	/// </summary>
	private int								m_nPlayerIndex = -1;

	// Friend Slots
	private List<HiScoreEntryStageFriendToBeat>	m_vFriendsSlot = new List<HiScoreEntryStageFriendToBeat>();

	// Data
	private List<IDSocialUserData>					m_vFriendsScores = new List<IDSocialUserData>();
	/// <summary>
	/// Maps each player id to its slot, so InitSlots can skip repeated ids.
	/// </summary>
	private Dictionary<string, HiScoreEntryStageFriendToBeat>	m_vFriendsSlotDictionary = new Dictionary<string, HiScoreEntryStageFriendToBeat>();

	//------------------------------------------------------------------------//
	// METHODS																  //
	//------------------------------------------------------------------------//
	private void Awake()
	{
		// Button and dialog handlers stay attached for the panel's whole lifetime; wrapper and
		// Tournament handlers are added later, step by step.
		ButtonConsoleLeaderboardTournamentWorld.EventButtonSelected += EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardTournamentWorld.EventButtonUnselected += EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardTournamentWorld.EventButtonPressed += EvButtonLeaderboarHiScorePressed;

		DialogConsoleLeaderboards.EventShowed += EvDialogLeaderboardsShowed;
		DialogConsoleLeaderboards.EventHided += EvDialogLeaderboardsHided;
	}

	private void OnDestroy()
	{
		// Every handler this class may have attached is removed here, because the static events
		// would otherwise keep references to this destroyed object.
		Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
		
		ButtonConsoleLeaderboardTournamentWorld.EventButtonSelected -= EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardTournamentWorld.EventButtonUnselected -= EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardTournamentWorld.EventButtonPressed -= EvButtonLeaderboarHiScorePressed;

		DialogConsoleLeaderboards.EventShowed -= EvDialogLeaderboardsShowed;
		DialogConsoleLeaderboards.EventHided -= EvDialogLeaderboardsHided;

		IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;

		// Detaches from a pending avatar request, so its late result does not reach this panel.
		if (m_pActionRetieveAvatars != null)
		{
			m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
			m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
			m_pActionRetieveAvatars = null;
		}
	}

	private void EvButtonHiScoreSelected(ButtonConsoleLeaderboardTournamentWorld pButton)
	{
		m_bIsSelected = true;

		// Scroll input is live only while the button is selected; UpdatePanelState then shows
		// whatever the current State calls for.
		_Scroll.RegisterInputs();
		
		if (EventSelected != null)
		{
			EventSelected(this);
		}

		UpdatePanelState();
	}

	private void EvButtonHiScoreUnselected(ButtonConsoleLeaderboardTournamentWorld pButton)
	{
		// A login that finishes while the button is unselected is not observed by this panel.
		IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;

		_Scroll.UnregisterInputs();

		HideLeaderboard();
		HideAllStates();

		m_bIsSelected = false;

		if (EventUnselected != null)
		{
			EventUnselected(this);
		}
	}

	/// <summary>
	/// Waits one frame before refreshing the view; it is used when tournament data arrives with no
	/// logged-in player.
	/// </summary>
	private IEnumerator DelayedUpdatePanelState()
	{
		yield return null;
		UpdatePanelState();
	}

	/// <summary>
	/// Hides every fader, then checks connection, then login, then State to show at most one. For
	/// example, online and logged in with State ERROR shows only the error fader, while UPDATING or
	/// NOT_LOGGED_IN shows the updating fader.
	/// </summary>
	private void UpdatePanelState()
	{
		HideAllStates();

		if (SystemManager.IsInternetConnection)
		{
			if (IDGameCenterWrapper.singleton.IsLoggedIn)
			{
				if (State == EState.ACTIVE)
				{
					ShowLeaderboard();
				}
				else if (State == EState.ERROR)
				{
					_FaderStateError.Visible = true;
				}
				else
				{
					_FaderStateUpdating.Visible = true;
				}
			}
			else
			{
				// When not logged in, a login already in progress keeps waiting for its result;
				// otherwise the panel waits for a login to start.
				if (State == EState.LOGGING_IN)
				{
					_FaderStateUpdating.Visible = true;

					IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
					IDGameCenterWrapper.EventLogInSuccess += EvLogInSuccess;

					IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
					IDGameCenterWrapper.EventLogInFailed += EvLogInFailed;
				}
				else
				{
					IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
					IDGameCenterWrapper.EventStartLoggingIn += EvStartLoggingIn;

					State = EState.NOT_LOGGED_IN;
					_FaderStateNotLoggedIn.Visible = true;
				}
			}
		}
		else
		{
			// Losing the connection overrides any State, including ACTIVE.
			State = EState.NO_INTERNET;
			_FaderStateNoInternet.Visible = true;
		}
	}

	private void EvDialogLeaderboardsShowed(DialogConsoleLeaderboards pDialog)
	{
		// The panel is rebuilt each time the dialog opens.
		InitPanel();
	}

	private void EvDialogLeaderboardsHided(DialogConsoleLeaderboards pDialog)
	{
		// InitPanel attaches whatever it needs again when the dialog next opens.
		IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;

		_Scroll.UnregisterInputs();
	}

	private void HideAllStates()
	{
		_FaderStateError.Visible = false;
		_FaderStateUpdating.Visible = false;
		_FaderStateNoInternet.Visible = false;
		_FaderStateNotLoggedIn.Visible = false;
	}

	private void SetAllStatesVisible(bool bVisible)
	{
		_FaderStateError.SetVisible(bVisible);
		_FaderStateUpdating.SetVisible(bVisible);
		_FaderStateNoInternet.SetVisible(bVisible);
		_FaderStateNotLoggedIn.SetVisible(bVisible);
	}

	private void ShowLeaderboard()
	{
		_Scroll.Visible = true;
		_Laurs.Visible = true;
	}

	private void HideLeaderboard()
	{
		_Scroll.Visible = false;
		_Laurs.Visible = false;
	}

	/// <summary>
	/// Clears cached scores, the id map and the local player index. It deactivates existing row
	/// objects without destroying them; InitSlots later destroys and rebuilds them.
	/// </summary>
	private void InitPanel()
	{
		m_vFriendsSlotDictionary.Clear();
		m_vFriendsScores.Clear();

		_Scroll.Clear();

		m_nPlayerIndex = -1;

		for (int i = 0; i < m_vFriendsSlot.Count; i++)
		{
			m_vFriendsSlot[i].gameObject.SetActive(false);
		}

		_Scroll.SetVisible(false);
		_Laurs.SetVisible(false);

		// When logged in, it only subscribes to the app friends result, which
		// EvRetrieveAllAppFriendsCompleted turns into a tournament request. The other branches
		// wait for the login flow.
		if (SystemManager.IsInternetConnection)
		{
			if (IDGameCenterWrapper.singleton.IsLoggedIn)
			{
				State = EState.UPDATING;

				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;
			}
			else if (IDGameCenterWrapper.singleton.IsLogging)
			{
				IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
				IDGameCenterWrapper.EventLogInSuccess += EvLogInSuccess;

				IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
				IDGameCenterWrapper.EventLogInFailed += EvLogInFailed;

				State = EState.LOGGING_IN;
			}
			else
			{
				IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
				IDGameCenterWrapper.EventStartLoggingIn += EvStartLoggingIn;

				State = EState.NOT_LOGGED_IN;
			}
		}
		else
		{
			State = EState.NO_INTERNET;
		}
	}

	/// <summary>
	/// Destroys the previous rows, then creates one row per entry in list order, skipping entries
	/// with empty or already seen ids. The (i + 1) % 2 argument uses the source index, not the slot
	/// index: entry 0 gets 1 and entry 1 gets 0, even if an entry between them was skipped.
	/// </summary>
	private void InitSlots(List<IDSocialUserData> vAllAppFriends)
	{
		_Scroll.Clear();

		for (int i = 0; i < m_vFriendsSlot.Count; i++)
		{
			// Removed from the fader first, so the fader stops tracking it before it is destroyed.
			_FaderLeaderboard.RemoveGameObject(m_vFriendsSlot[i].gameObject);
			Object.Destroy(m_vFriendsSlot[i].gameObject);
		}

		m_vFriendsSlot.Clear();
		m_vFriendsSlotDictionary.Clear();

		for (int i = 0; i < vAllAppFriends.Count; i++)
		{
			if (!string.IsNullOrEmpty(vAllAppFriends[i]._Id) && !m_vFriendsSlotDictionary.ContainsKey(vAllAppFriends[i]._Id))
			{
				GameObject pSlot = GameObject.Instantiate(_FriendPrefab) as GameObject;

				m_vFriendsSlot.Add(pSlot.GetComponent<HiScoreEntryStageFriendToBeat>());
				m_vFriendsSlotDictionary.Add(vAllAppFriends[i]._Id, m_vFriendsSlot[m_vFriendsSlot.Count - 1]);

				m_vFriendsSlot[m_vFriendsSlot.Count - 1].InitForGC(vAllAppFriends[i]._Rank, vAllAppFriends[i]._Alias, (int)vAllAppFriends[i]._Value,
					(i + 1) % 2, vAllAppFriends[i]._IsFriend, vAllAppFriends[i]._Id);

				m_vFriendsSlot[m_vFriendsSlot.Count - 1].SetAvatar(vAllAppFriends[i].Avatar, vAllAppFriends[i].Id);

				// The local player's row gets the avatar background and the player colour on name,
				// score and index, and its slot index is kept for InitFocus.
				if (IDGameCenterWrapper.singleton.IsLocalPlayerID(vAllAppFriends[i]._Id))
				{
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].AvatarBgrVisible = true;
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].FriendNameColor = _SOPlayerNameColor._Color;
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].FriendScoreColor = _SOPlayerNameColor._Color;
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].IndexColor = _SOPlayerNameColor._Color;
					
					m_nPlayerIndex = m_vFriendsSlot.Count - 1;
				}
				else
				{
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].AvatarBgrVisible = false;
				}

				_FaderLeaderboard.AddGameObject(pSlot);
			}
		}

		if (m_vFriendsScores.Count > 0 && m_vFriendsSlot.Count > 0)
		{
			m_vFriendsSlot[0].BgrLineVisile = false;
		}

		List<IDScrollableItem>	m_vFriendsScrollItems = new List<IDScrollableItem>();
		
		for (int i = 0; i < m_vFriendsSlot.Count; i++)
		{
			m_vFriendsScrollItems.Add(m_vFriendsSlot[i].GetComponent<IDScrollableItem>());
		}

		_Scroll.AddRange(m_vFriendsScrollItems.ToArray());

		// Focus starts on the first item; DelayedShowSlots moves it afterwards through InitFocus.
		_Scroll.SetFocusOnItem(0);
		HideAllStates();
		State = EState.ACTIVE;
	}

	//
	// GAME CENTER
	//
	private void EvStartLoggingIn()
	{
		// A login started elsewhere switches the panel to the updating view and hooks the handlers
		// for its outcome.
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInSuccess += EvLogInSuccess;
		
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		IDGameCenterWrapper.EventLogInFailed += EvLogInFailed;
		
		_FaderStateNotLoggedIn.Visible = false;
		_FaderStateUpdating.Visible = true;
		
		State = EState.UPDATING;
	}

	private void EvLogInSuccess()
	{
		// The outcome handlers work once: both are removed, whichever one fires.
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;

		_FaderStateUpdating.Visible = true;
		State = EState.UPDATING;

		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;
		// Requests the app friends; their completion only triggers the tournament request, and the
		// returned list itself is not used.
		IDGameCenterWrapper.singleton.RetrieveAppFriends("SFR_GlobalHS");
	}

	private void EvLogInFailed(string strError)
	{
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;

		_FaderStateUpdating.Visible = false;
		_FaderStateNotLoggedIn.Visible = true;
		State = EState.NOT_LOGGED_IN;
	}

	private void EvRetrieveAllAppFriendsCompleted(List<IDSocialUserData> vAllAppFriends)
	{
		// Connection and login are checked again because either may have changed during the
		// friends fetch. If either is gone, the failure path shows the error one frame later.
		if (SystemManager.IsInternetConnection && IDGameCenterWrapper.singleton.IsLoggedIn)
		{
			Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
			Tournament.EventRetrieveTournamentLeaderboardSuccees += EvRetrieveLeaderboardTournamentSuccess;

			Tournament.EventRetrieveTournamentLeaderboardFailed -= EvRetrieveLeaderboardTournamentFailed;
			Tournament.EventRetrieveTournamentLeaderboardFailed += EvRetrieveLeaderboardTournamentFailed;

			Tournament.singleton.RetrieveTournamentLeaderboards();
		}
		else
		{
			EvRetrieveLeaderboardTournamentFailed();	
		}
	}

	private void EvRetrieveLeaderboardTournamentSuccess(List<IDSocialUserData> vWorldPlayers, List<IDSocialUserData> vLocalPlayers, List<IDSocialUserData> vSurroundingsPlayers, List<IDSocialUserData> vFriendsPlayers)
	{
		Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
		Tournament.EventRetrieveTournamentLeaderboardFailed -= EvRetrieveLeaderboardTournamentFailed;

		if (IDGameCenterWrapper.singleton.IsLoggedIn)
		{
			// An empty world list is replaced by a single row for the local player, with rank 1
			// and score 0, so the player still sees an entry.
			if (vWorldPlayers.Count == 0)
			{
				if (IDGameCenterWrapper.singleton.IsLoggedIn)
				{
					IDSocialUserData pLocalScore = new IDSocialUserData();

					pLocalScore._IsFriend = true;
					pLocalScore._Id = IDGameCenterWrapper.singleton.PlayerIdentifier;
					pLocalScore._Alias = IDGameCenterWrapper.singleton.PlayerAlias;
					pLocalScore._Value = 0;
					pLocalScore._AvatarId = IDGameCenterWrapper.singleton.PlayerAvatarId;
					pLocalScore._Rank = 1;

					vWorldPlayers.Add(pLocalScore);
				}
				else
				{
					CoroutineManager.singleton.StartChildCoroutine(DelayShowError());
					return;
				}
			}
			
			// Scores are cached here so the avatar callbacks can fill in their Avatar fields, and
			// DelayedShowSlots can build rows from them.
			m_vFriendsScores.Clear();
			m_vFriendsScores.AddRange(vWorldPlayers);

			string[] vPlayerIds = new string[vWorldPlayers.Count];
			
			for(int i = 0; i < vPlayerIds.Length; i++)
			{
				vPlayerIds[i] = vWorldPlayers[i].Id;
			}
			
			// Detaches from any avatar request still running, so only the newest request reaches
			// this panel.
			if (m_pActionRetieveAvatars != null)
			{
				m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
				m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
			}

			IDGameCenterWrapper.singleton.RetrieveUsersAvatar(vPlayerIds, out m_pActionRetieveAvatars, IDGameCenterWrapper.EAvatarSize.BIG, EvRetrieveAvatarsSuccess, EvRetrieveAvatarsFailed);
		}
		else
		{
			// Login was lost, so the scores are dropped. If the button is selected, the view
			// refreshes next frame and shows the not-logged-in state.
			m_vFriendsScores.Clear();

			if (m_bIsSelected)
			{
				CoroutineManager.singleton.StartChildCoroutine(DelayedUpdatePanelState());
			}
		}
	}

	/// <summary>
	/// Rows are still built without avatars, using whatever Avatar values the entries already
	/// carry.
	/// </summary>
	private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		CoroutineManager.singleton.StartChildCoroutine(DelayedShowSlots());
	}
	
	private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		// Indexes avatars by user id, keeping the first avatar for a repeated id, then copies them
		// onto matching score entries. Entries with no match keep their current Avatar.
		Dictionary<string, Texture2D>	vUsers = new Dictionary<string, Texture2D>();
		
		for (int i = 0; i < pAction.Users.Count; i++)
		{
			if (!vUsers.ContainsKey(pAction.Users[i]._Id))
			{
				vUsers.Add(pAction.Users[i]._Id, pAction.Users[i].Avatar);
			}
		}
		
		for (int i = 0; i < m_vFriendsScores.Count; i++)
		{
			if (vUsers.ContainsKey(m_vFriendsScores[i].Id))
			{
				m_vFriendsScores[i].Avatar = vUsers[m_vFriendsScores[i].Id];
			}
		}
		
		CoroutineManager.singleton.StartChildCoroutine(DelayedShowSlots());
	}

	private void EvRetrieveLeaderboardTournamentFailed()
	{
		Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
		Tournament.EventRetrieveTournamentLeaderboardFailed -= EvRetrieveLeaderboardTournamentFailed;

		CoroutineManager.singleton.StartChildCoroutine(DelayShowError());
	}

	/// <summary>
	/// Builds the rows one frame after the callback, then sets ACTIVE; the visible faders change
	/// only if the button is selected.
	/// </summary>
	private IEnumerator DelayedShowSlots()
	{
		yield return null;

		InitSlots(m_vFriendsScores);

		InitFocus();

		State = EState.ACTIVE;

		if (m_bIsSelected)
		{
			UpdatePanelState();
		}
	}
	
	/// <summary>
	/// Chooses the row the scroll focuses on. Under 10 entries it is the middle row, e.g. 7 entries
	/// gives 3. With 10 or more entries and the local player listed, it is the player's index,
	/// pulled back when fewer than 4 rows follow it: 20 entries with the player at 18 gives 18 -
	/// (18 + 4 - 20) = 16, then clamped to 0..19. With 10 or more entries and no local player, it
	/// is 4.
	/// </summary>
	private void InitFocus()
	{
		if (m_vFriendsScores.Count > 0)
		{
			int nIndex = 0;
			
			if (m_nPlayerIndex > -1)
			{
				if (m_vFriendsScores.Count < 10)
				{
					nIndex = m_vFriendsScores.Count / 2;
				}
				else
				{
					nIndex = m_nPlayerIndex;
					
					if (nIndex + 4 >= m_vFriendsScores.Count)
					{
						nIndex -= (m_nPlayerIndex + 4 - m_vFriendsScores.Count);
					}
					
					nIndex = Mathf.Clamp(nIndex, 0, m_vFriendsScores.Count - 1);
				}
			}
			else
			{
				if (m_vFriendsScores.Count < 10)
				{
					nIndex = m_vFriendsScores.Count / 2;
				}
				else
				{
					nIndex = 4;
				}
			}
			
			_Scroll.SetFocusOnItem(nIndex);
		}
	}

	/// <summary>
	/// Sets ERROR one frame later; when the button is unselected, only State changes, and the error
	/// appears on the next selection.
	/// </summary>
	private IEnumerator DelayShowError()
	{
		yield return null;

		State = EState.ERROR;

		if (m_bIsSelected)
		{
			UpdatePanelState();
		}
	}

	//
	// BUTTON INPUTS
	//
	private void EvButtonLeaderboarHiScorePressed(ButtonConsoleLeaderboardTournamentWorld pButton)
	{
		// A press acts only in ERROR, NO_INTERNET and NOT_LOGGED_IN; the other states ignore it.
		switch (State)
		{
		case EState.UPDATING:
			break;
		case EState.ERROR:
			// A retry restarts the chain at the app friends request, and only when online and
			// logged in; otherwise the disabled sound plays.
			if (SystemManager.IsInternetConnection && IDGameCenterWrapper.singleton.IsLoggedIn)
			{
				HideLeaderboard();
				_FaderStateUpdating.Visible = true;
				State = EState.UPDATING;
				
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;

				IDGameCenterWrapper.singleton.RetrieveAppFriends("SFR_GlobalHS");
				
				DialogManager.singleton.PlayDefaultSfxOnTouchDown();
			}
			else
			{
				DialogManager.singleton.PlayDefaultSfxOnTouchDownDisabled();
			}
			break;
		case EState.NO_INTERNET:
			DialogManager.singleton.PlayDefaultSfxOnTouchDownDisabled();
			break;
		case EState.NOT_LOGGED_IN:
			// Both branches call LogIn, but only the first plays a sound. The second skips the
			// call while PlatformCurrentGameWasCancelPressed is true.
			if (IDGameCenterWrapper.singleton.IsLoggedIn)
			{
				IDGameCenterWrapper.singleton.LogIn();
				DialogManager.singleton.PlayDefaultSfxOnTouchDown();
			}
			else if (!IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed)
			{
				IDGameCenterWrapper.singleton.LogIn();
			}
			break;
		case EState.LOGGING_IN:
			break;
		case EState.ACTIVE:
			break;
		}
	}


	//------------------------------------------------------------------------//
	// DEBUG																  //
	//------------------------------------------------------------------------//
	[Conditional("DEBUG_DIALOG_GC")]
	private void Log(string strMessage)
	{
		// Calls to Log are removed at compile time unless DEBUG_DIALOG_GC is defined; each message
		// is prefixed with the runtime type name.
		UnityEngine.Debug.Log(GetType().Name + " -> " + strMessage);
	}
}
