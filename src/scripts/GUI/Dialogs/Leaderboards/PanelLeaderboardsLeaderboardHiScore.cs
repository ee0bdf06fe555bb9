/*
 * Drives a leaderboard panel that shows the app friends' global high scores from the game-center
 * wrapper, mixed with fake entries, in a vertical scroll list. When the leaderboards dialog is
 * shown, the panel resets and either requests the friends list or waits on login events. The
 * returned list is stored, big avatars are requested for it, and after that request succeeds or
 * fails the slots are rebuilt one frame later and the state becomes ACTIVE. Selecting the panel's
 * console button picks which fader is visible from connection, login and current state; pressing
 * it retries, logs in or forwards the pressed entry. Friends saved as newly added are highlighted
 * once any fade screen ends.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Prime31;

public class PanelLeaderboardsLeaderboardHiScore : MonoBehaviour
{
	/// <summary>
	/// Panel status that picks the visible fader. UPDATING is 0, so a new panel starts in UPDATING
	/// until InitPanel sets a state.
	/// </summary>
	public enum EState
	{
		UPDATING = 0,
		ERROR,
		NO_INTERNET,
		NOT_LOGGED_IN,
		LOGGING_IN,
		ACTIVE
	}
	
	[HeaderAttribute("Panel Settings")]
	public IDScrollableListVerticalSlots	_Scroll;
	public GameObject						_FriendPrefab;
	public SOColor							_SOPlayerNameColor;
	
	[HeaderAttribute("Faders")]
	public DialogFadeInOut					_FaderLeaderboard;
	public DialogFadeInOut					_FaderStateError;
	public DialogFadeInOut					_FaderStateUpdating;
	public DialogFadeInOut					_FaderStateNoInternet;
	public DialogFadeInOut					_FaderStateNotLoggedIn;
	
	[HeaderAttribute("Fake Scores")]
	public FakeHiScoreManager				_FakeScoresManager;
	
	/// <summary>
	/// True when the scroll's selected slot is the local player's slot; with m_nPlayerIndex at -1
	/// this is false.
	/// </summary>
	public bool IsSelectedPlayer
	{
		get { return _Scroll.SelectedSlot == m_nPlayerIndex; }
	}
	
	/// <summary>
	/// Fake entries built in InitSlots get ids starting with "_FHS_", so this is true only for a
	/// real entry that carries a HiScoreEntryLeaderboards component.
	/// </summary>
	public bool IsSelectedNotFakePlayer
	{
		get { return _Scroll.SelectedSlot < _Scroll.NumItems && _Scroll.GetItem(_Scroll.SelectedSlot).GetComponent<HiScoreEntryLeaderboards>() != null && !_Scroll.GetItem(_Scroll.SelectedSlot).GetComponent<HiScoreEntryLeaderboards>().FriendID.Contains("_FHS_"); }
	}
	
	public EState State
	{
		get { return m_eState; }
		// Raises EventStateChanged on every assignment, even when the value does not change.
		private set
		{
			m_eState = value;

			if (EventStateChanged != null)
			{
				EventStateChanged(this);
			}
		}
	}
	
	private EState							m_eState;
	private bool							m_bIsSelected;
	/// <summary>
	/// Slot index of the local player in m_vFriendsSlot, or -1 when no slot matches. InitPanel
	/// resets it; InitSlots only sets it.
	/// </summary>
	private int								m_nPlayerIndex = -1;
	
	/// <summary>
	/// Slot components in list order; index i here is scroll item i.
	/// </summary>
	private List<HiScoreEntryStageFriendToBeat>	m_vFriendsSlot = new List<HiScoreEntryStageFriendToBeat>();
	/// <summary>
	/// Entries behind the slots. InitSlots receives this list itself, so fake entries are appended
	/// to it and it is re-sorted, keeping score i aligned with slot i while no entry is skipped.
	/// </summary>
	private List<IDSocialUserData>				m_vFriendsScores = new List<IDSocialUserData>();
	
	/// <summary>
	/// Set of player ids (key and value are the same) to highlight as newly added once slots exist.
	/// </summary>
	private Dictionary<string, string>					m_vNewAppFriendAdded = new Dictionary<string, string>();
	private Dictionary<string, HiScoreEntryStageFriendToBeat>	m_vFriendsSlotDictionary = new Dictionary<string, HiScoreEntryStageFriendToBeat>();
	
	/// <summary>
	/// Pending avatar request; its handlers are detached before a new request or on destroy, so an
	/// older request can no longer call back.
	/// </summary>
	private IDGCActionRetrieveAvatars		m_pActionRetieveAvatars;
	
	public static event Action<PanelLeaderboardsLeaderboardHiScore> EventStateChanged;
	public static event Action<PanelLeaderboardsLeaderboardHiScore> EventSelected;
	public static event Action<PanelLeaderboardsLeaderboardHiScore> EventUnselected;
	public static event Action<IDSocialUserData> EventFriendSelected;
	public static event Action<IDSocialUserData> EventLocalPlayerSelected;
	public static event Action<IDSocialUserData> EventFriendPressed;
	public static event Action<IDSocialUserData> EventLocalPlayerPressed;
	
	// Use this for initialization
	void Awake()
	{
		// Subscriptions last for the object's lifetime and are removed in OnDestroy.
		ButtonConsoleLeaderboardHiScore.EventButtonSelected += EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardHiScore.EventButtonUnselected += EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardHiScore.EventButtonPressed += EvButtonLeaderboarHiScorePressed;

		DialogConsoleLeaderboards.EventShowed += EvDialogLeaderboardsShowed;
		DialogConsoleLeaderboards.EventHided += EvDialogLeaderboardsHided;

		_Scroll.EventItemSelected += EvPlayerSelected;
	}

	void OnDestroy()
	{
		ButtonConsoleLeaderboardHiScore.EventButtonSelected -= EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardHiScore.EventButtonUnselected -= EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardHiScore.EventButtonPressed -= EvButtonLeaderboarHiScorePressed;
		
		DialogConsoleLeaderboards.EventShowed -= EvDialogLeaderboardsShowed;
		DialogConsoleLeaderboards.EventHided -= EvDialogLeaderboardsHided;
		
		// Also detaches login, fade and retrieval handlers that other methods attach on demand.
		FadeScreen.EventEndHiding -= EvEndFadingToShowAddedFriend;
		
		IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;

		if (m_pActionRetieveAvatars != null)
		{
			m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
			m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
			
			m_pActionRetieveAvatars = null;
		}
	}
	
	private void EvButtonHiScoreSelected(ButtonConsoleLeaderboardHiScore pButton)
	{
		// Takes scroll input and reports selection before UpdatePanelState picks the fader for the
		// current state.
		_Scroll.RegisterInputs();
		
		m_bIsSelected = true;

		if(EventSelected != null)
		{
			EventSelected(this);
		}
		
		UpdatePanelState();
	}
	
	private void EvButtonHiScoreUnselected(ButtonConsoleLeaderboardHiScore pButton)
	{
		// Drops the login listeners so an unselected panel does not react to login events.
		IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		
		_Scroll.UnregisterInputs();
		
		_FaderLeaderboard.Visible = false;
		
		HideAllStates();
		
		m_bIsSelected = false;

		if(EventUnselected != null)
		{
			EventUnselected(this);
		}
	}
	
	/// <summary>
	/// Waits one frame before re-evaluating the panel.
	/// </summary>
	private System.Collections.IEnumerator DelayedUpdatePanelState()
	{
		yield return null;
		
		UpdatePanelState();
	}
	
	/// <summary>
	/// Shows exactly one view. Example: connected, logged in, State UPDATING gives the updating
	/// fader; connected, not logged in, State NOT_LOGGED_IN gives the not-logged-in fader and a
	/// listener for the start of login.
	/// </summary>
	private void UpdatePanelState()
	{
		HideAllStates();
		
		if(SystemManager.IsInternetConnection)
		{
			if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			{
				if(State == EState.ACTIVE)
				{
					_FaderLeaderboard.Visible = true;
				}
				else
				{
					_FaderStateUpdating.Visible = true;
				}
			}
			else if(State == EState.LOGGING_IN)
			{
				_FaderStateUpdating.Visible = true;
				
				// Removing before adding keeps a single subscription however often this runs.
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
		else
		{
			// No connection overrides any state, even ACTIVE, and the leaderboard fader is not
			// shown.
			State = EState.NO_INTERNET;
			
			_FaderStateNoInternet.Visible = true;
		}
	}
	
	private void EvDialogLeaderboardsShowed(DialogConsoleLeaderboards pDialog)
	{
		InitPanel();
	}
	
	/// <summary>
	/// Retrieval results are ignored while hidden; InitPanel subscribes again on the next show.
	/// </summary>
	private void EvDialogLeaderboardsHided(DialogConsoleLeaderboards pDialog)
	{
		
		_Scroll.UnregisterInputs();
		IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
	}
	
	#region FADERS
	/// <summary>
	/// Clears the four state faders; the leaderboard fader is left alone.
	/// </summary>
	private void HideAllStates()
	{
		_FaderStateError.Visible = false;
		_FaderStateUpdating.Visible = false;
		_FaderStateNoInternet.Visible = false;
		_FaderStateNotLoggedIn.Visible = false;
	}
	
	/// <summary>
	/// Applies one visibility value to all four state faders through SetVisible.
	/// </summary>
	private void SetAllStatesVisible(bool bVisible)
	{
		_FaderStateError.SetVisible(bVisible);
		_FaderStateUpdating.SetVisible(bVisible);
		_FaderStateNoInternet.SetVisible(bVisible);
		_FaderStateNotLoggedIn.SetVisible(bVisible);
	}
	#endregion
	
	#region FriendsLBs
	/// <summary>
	/// Runs on each dialog show: loads saved new-friend ids, clears previous results and starts
	/// retrieval or waits for login.
	/// </summary>
	private void InitPanel()
	{
		// Check if there is new friends added
		if(PlayerPrefsWrapper.HasKey("NewFriendsAddedList"))
		{
			try
			{
				// Expects a JSON array of id strings. On a decode failure the catch empties the
				// whole new-friend set, not only this batch.
				List<string> friendsToInit = Json.decode<List<string>>(PlayerPrefsWrapper.GetString("NewFriendsAddedList", string.Empty));
				
				if(friendsToInit != null)
				{
					for (int i=0; i < friendsToInit.Count; ++i)
					{
						AddNewAppFriend(friendsToInit[i]);
					}
				}
			}
			catch(Exception e)
			{
				Debug.Log(GetType().Name + " -> InitDialog -> Decode NewFriendsAddedList -> " + e.Message);
				m_vNewAppFriendAdded.Clear();
			}
			
		}
		
		// Reset Local Player List
		PlayerPrefsWrapper.DeleteKey("NewFriendsAddedList");
		
		m_vFriendsSlotDictionary.Clear();
		m_vFriendsScores.Clear();
		
		_Scroll.Clear();
		
		m_nPlayerIndex = -1;
		
		// Old slots are only deactivated here; InitSlots destroys them when new results arrive.
		for(int i = 0; i < m_vFriendsSlot.Count; ++i)
		{
			m_vFriendsSlot[i].gameObject.SetActive(false);
		}

		_FaderLeaderboard.SetVisible(false);

		if(SystemManager.IsInternetConnection)
		{
			if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			{
				State = EState.UPDATING;
				
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;
				// EvRetrieveAllAppFriendsCompleted continues the flow when the list arrives.
				TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends("SFR_GlobalHS");
			}
			else if(TSingleton<IDGameCenterWrapper>.singleton.IsLogging)
			{
				IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
				IDGameCenterWrapper.EventLogInSuccess += EvLogInSuccess;
				
				IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
				IDGameCenterWrapper.EventLogInFailed += EvLogInFailed;
				
				// Login is already running, so only success and failure are awaited.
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
	/// Ignores null, empty and already-stored ids.
	/// </summary>
	private void AddNewAppFriend(string strPlayedId)
	{
		if(!string.IsNullOrEmpty(strPlayedId) && !m_vNewAppFriendAdded.ContainsKey(strPlayedId))
		{
			m_vNewAppFriendAdded.Add(strPlayedId, strPlayedId);
		}
	}
	
	/// <summary>
	/// Rebuilds every slot from the given list, merges fake scores, marks the local player and
	/// hands the slots to the scroll in list order.
	/// </summary>
	private void InitSlots(List<IDSocialUserData> vAllAppFriends)
	{
		_Scroll.Clear();
		
		for(int i = 0; i < m_vFriendsSlot.Count; ++i)
		{
			_FaderLeaderboard.RemoveGameObject(m_vFriendsSlot[i].gameObject);
			Destroy(m_vFriendsSlot[i].gameObject);
		}
		
		m_vFriendsSlot.Clear();
		m_vFriendsSlotDictionary.Clear();

		// With fake scores, the real and fake entries are sorted together and ranks are rewritten
		// 1..n; without them, ranks stay as received.
		if(_FakeScoresManager != null && _FakeScoresManager.NumFakeScores > 0)
		{
			for(int i = 0; i < _FakeScoresManager.NumFakeScores; ++i)
			{
				IDSocialUserData pPlayer = new IDSocialUserData("_FHS_" + i, TSingleton<LocalizationManager>.singleton.GetText(_FakeScoresManager._FakeHiScores[i]._NameID), false);
				// Provisional rank; the loop after the sort overwrites it.
				pPlayer._Rank = i + 1;
				pPlayer.Avatar = _FakeScoresManager._FakeHiScores[i]._Avatar;
				pPlayer._Value = _FakeScoresManager._FakeHiScores[i]._Score;

				vAllAppFriends.Add(pPlayer);
			}
			
			vAllAppFriends.Sort(IDGameCenterWrapper.SortAppFriends);
			
			for(int i = 0; i < vAllAppFriends.Count; ++i)
			{
				vAllAppFriends[i]._Rank = i + 1;
			}
		}
		
		for (int i=0; i < vAllAppFriends.Count; ++i)
		{
			// Avoid duplcates entries
			if(!string.IsNullOrEmpty(vAllAppFriends[i]._Id) && !m_vFriendsSlotDictionary.ContainsKey(vAllAppFriends[i]._Id))
			{
				GameObject pFriend = Instantiate(_FriendPrefab) as GameObject;
				
				m_vFriendsSlot.Add(pFriend.GetComponent<HiScoreEntryStageFriendToBeat>());
				m_vFriendsSlotDictionary.Add(vAllAppFriends[i]._Id, m_vFriendsSlot[m_vFriendsSlot.Count - 1]);
				
				// (i + 1) % 2 alternates 1, 0, 1, ... by position in the source list, so skipped
				// entries do not change later values.
				m_vFriendsSlot[m_vFriendsSlot.Count - 1].InitForGC(vAllAppFriends[i]._Rank, vAllAppFriends[i]._Alias, (int)vAllAppFriends[i]._Value, (i + 1) % 2, vAllAppFriends[i]._IsFriend, vAllAppFriends[i]._Id);
				
				m_vFriendsSlot[m_vFriendsSlot.Count - 1].SetAvatar(vAllAppFriends[i].Avatar, vAllAppFriends[i].Id);
				
				if(TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(vAllAppFriends[i]._Id))
				{
					//Local Player
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].AvatarBgrVisible = true;
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].FriendNameColor = _SOPlayerNameColor._Color;
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].FriendScoreColor = _SOPlayerNameColor._Color;
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].IndexColor = _SOPlayerNameColor._Color;
					// The local player's slot gets the player colour and its slot index is stored
					// for selection and focus.
					m_nPlayerIndex = m_vFriendsSlot.Count - 1;
				}
				else
				{
					m_vFriendsSlot[m_vFriendsSlot.Count - 1].AvatarBgrVisible = false;
				}
				
				_FaderLeaderboard.AddGameObject(pFriend);
			}
		}

		// When there are scores, the first slot's background line is turned off.
		if(m_vFriendsScores.Count > 0 && m_vFriendsSlot.Count > 0)
		{
			m_vFriendsSlot[0].BgrLineVisile = false;
		}
	
		List<IDScrollableItem> vSlots = new List<IDScrollableItem>();
		for(int i = 0; i < m_vFriendsSlot.Count; ++i)
		{
			vSlots.Add(m_vFriendsSlot[i].GetComponent<IDScrollableItem>());
		}
		
		_Scroll.AddRange(vSlots.ToArray());
		// Focus starts on the first item; DelayedShowSlots may move it afterwards.
		_Scroll.SetFocusOnItem(0);
		
		HideAllStates();
		
		// InitSlots sets ACTIVE itself; DelayedShowSlots sets it again after focusing.
		State = EState.ACTIVE;
	}
	
	/// <summary>
	/// Runs once after the fade screen ends, plays the highlight on the new friends' slots and
	/// empties the set.
	/// </summary>
	private void EvEndFadingToShowAddedFriend()
	{
		FadeScreen.EventEndHiding -= EvEndFadingToShowAddedFriend;	
		
		if(m_vNewAppFriendAdded.Count > 0)
		{
			for(int i = 0; i < m_vFriendsSlot.Count; ++i)
			{
				if(!string.IsNullOrEmpty(m_vFriendsSlot[i].FriendID) && m_vNewAppFriendAdded.ContainsKey(m_vFriendsSlot[i].FriendID))
				{
					m_vFriendsSlot[i].ShowJustUnlocked();
				}
			}
			
			m_vNewAppFriendAdded.Clear();
		}
	}
	#endregion
	
	#region GC_Callbacks
	/// <summary>
	/// Login has started: wait for its result and show the updating view.
	/// </summary>
	void EvStartLoggingIn()
	{
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInSuccess += EvLogInSuccess;
		
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		IDGameCenterWrapper.EventLogInFailed += EvLogInFailed;
		
		_FaderStateNotLoggedIn.Visible = false;
		_FaderStateUpdating.Visible = true;
		
		State = EState.UPDATING;
	}
	
	/// <summary>
	/// After login, handlers are released and the friends list is requested, as InitPanel does for
	/// a logged-in player.
	/// </summary>
	void EvLogInSuccess()
	{
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		
		_FaderStateUpdating.Visible = true;
		State = EState.UPDATING;
		
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;
		TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends("SFR_GlobalHS");
	}
	
	/// <summary>
	/// Back to the not-logged-in view; EvStartLoggingIn is not re-attached here.
	/// </summary>
	private void EvLogInFailed(string strError)
	{
		IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
		
		_FaderStateUpdating.Visible = false;
		_FaderStateNotLoggedIn.Visible = true;
		
		State = EState.NOT_LOGGED_IN;
	}
	
	/// <summary>
	/// Stores the retrieved list and requests big avatars for it. If the wrapper reports no login,
	/// the stored scores are cleared and a selected panel is refreshed next frame.
	/// </summary>
	void EvRetrieveAllAppFriendsCompleted(List<IDSocialUserData> vAllAppFriends)
	{
		if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			// An empty list becomes one entry for the local player: rank 1, value
			// GlobalGameData.GlobalHiScore.
			if(vAllAppFriends.Count == 0 )
			{
				if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
				{
					IDSocialUserData pPlayer = new IDSocialUserData();
					pPlayer._IsFriend = true;
					pPlayer._Id = TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier;
					pPlayer._Alias = TSingleton<IDGameCenterWrapper>.singleton.PlayerAlias;
					pPlayer._Value = GlobalGameData.GlobalHiScore;
					pPlayer._AvatarId = TSingleton<IDGameCenterWrapper>.singleton.PlayerAvatarId;
					pPlayer._Rank = 1;
					
					vAllAppFriends.Add(pPlayer);
				}
				else
				{
					TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayShowError());
					
					return;
				}
			}
			
			m_vFriendsScores.Clear();
			m_vFriendsScores.AddRange(vAllAppFriends);
			
			// One id per entry, in list order, for the avatar request.
			string[] avatarIDs = new string[vAllAppFriends.Count];
			for(int i = 0; i < avatarIDs.Length; ++i)
			{
				avatarIDs[i] = vAllAppFriends[i].Id;
			}
				
			if(m_pActionRetieveAvatars != null)
			{
				m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
				m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
			}
			
			// The out parameter stores the new request; both callbacks lead to DelayedShowSlots.
			TSingleton<IDGameCenterWrapper>.singleton.RetrieveUsersAvatar(avatarIDs, out m_pActionRetieveAvatars, IDGameCenterWrapper.EAvatarSize.BIG, EvRetrieveAvatarsSuccess, EvRetrieveAvatarsFailed);
		}
		else
		{
			m_vFriendsScores.Clear();

			if(m_bIsSelected)
			{
				TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayedUpdatePanelState());
			}
		}
	}
	
	/// <summary>
	/// Without avatars the slots are still built from the stored scores.
	/// </summary>
	private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayedShowSlots());
	}
	
	/// <summary>
	/// Maps id to texture, keeping the first texture for a repeated id, then copies textures onto
	/// matching score entries.
	/// </summary>
	private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		Dictionary<string, Texture2D> vAvatars = new Dictionary<string, Texture2D>();
		
		for(int i = 0; i < pAction.Users.Count; ++i)
		{
			if(!vAvatars.ContainsKey(pAction.Users[i]._Id))
			{
				vAvatars.Add(pAction.Users[i]._Id, pAction.Users[i].Avatar);
			}
		}
		
		for(int i = 0; i < m_vFriendsScores.Count; ++i)
		{
			if(vAvatars.ContainsKey(m_vFriendsScores[i].Id))
			{
				m_vFriendsScores[i].Avatar = vAvatars[m_vFriendsScores[i].Id];
			}
		}
		
		TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayedShowSlots());
	}
	
	/// <summary>
	/// One frame later, builds slots, highlights newly added friends or picks a default focus, then
	/// sets ACTIVE.
	/// </summary>
	private System.Collections.IEnumerator DelayedShowSlots()
	{
		yield return null;
		
		InitSlots(m_vFriendsScores);
		
		if(m_vNewAppFriendAdded.Count > 0)
		{
			int just_unlocked_index = -1;
			
			for(int i = 0; i < m_vFriendsSlot.Count; ++i)
			{
				// For each slot whose id was saved as new: prepare the highlight, play it now if
				// no fade screen is visible, or defer it to EvEndFadingToShowAddedFriend.
				if(!string.IsNullOrEmpty(m_vFriendsSlot[i].FriendID) && m_vNewAppFriendAdded.ContainsKey(m_vFriendsSlot[i].FriendID))
				{
					just_unlocked_index = i;
					m_vFriendsSlot[i].InitJustUnlocked();
					
					if(!TSingleton<FadeScreen>.singleton.Visible)
					{
						m_vFriendsSlot[i].ShowJustUnlocked();
					}
					else
					{
						FadeScreen.EventEndHiding -= EvEndFadingToShowAddedFriend;
						FadeScreen.EventEndHiding += EvEndFadingToShowAddedFriend;
					}
				}
			}
			
			// Focus goes to the last matching slot, because later matches overwrite the index.
			if(just_unlocked_index >= 0)
			{
				_Scroll.SetFocusOnItem(just_unlocked_index);
			}
			
			// While a fade is visible the set is kept, since the deferred handler still needs it.
			if(!TSingleton<FadeScreen>.singleton.Visible)
			{
				m_vNewAppFriendAdded.Clear();
			}
		}
		else
		{
			InitFocus();
		}
		
		string[] avatarIDs = new string[0];
		
		if(m_vFriendsScores.Count > 0)
		{
			avatarIDs = new string[m_vFriendsScores.Count];
			for(int i = 0; i < avatarIDs.LongLength; ++i)
			{
				avatarIDs[i] = m_vFriendsScores[i]._Id;
			}
		}
		
		State = EState.ACTIVE;
		
		// Only a selected panel swaps faders; otherwise the view updates on the next selection.
		if(m_bIsSelected)
		{
			UpdatePanelState();
		}
	}
	
	/// <summary>
	/// Sets ERROR one frame later and refreshes a selected panel.
	/// </summary>
	private System.Collections.IEnumerator DelayShowError()
	{
		yield return null;
		
		State = EState.ERROR;
		
		if(m_bIsSelected)
		{
			UpdatePanelState();
		}
	}
	
	/// <summary>
	/// Picks the item to focus. Under 10 entries it is the middle (6 entries give 3). Otherwise,
	/// with a local player it is near their slot (player 12 of 14: 12 + 4 &gt;= 14, so 12 - 2 = 10,
	/// clamped to 0..13); without one it is 4.
	/// </summary>
	private void InitFocus()
	{
		if(m_vFriendsScores.Count > 0)
		{
			int index = 0;
			
			if(m_nPlayerIndex > -1)
			{
				if(m_vFriendsScores.Count < 10)
				{
					index = m_vFriendsScores.Count / 2;
				}
				else
				{
					index = m_nPlayerIndex;
					
					if(index + 4 >= m_vFriendsScores.Count)
					{
						index -= (((m_nPlayerIndex + 4) - m_vFriendsScores.Count));
					}
					
					index = Mathf.Clamp(index, 0, m_vFriendsScores.Count -1);
				}
			}
			else
			{
				if(m_vFriendsScores.Count < 10)
				{
					index = m_vFriendsScores.Count / 2;
				}
				else
				{
					index = 4;
				}
			}
			
			_Scroll.SetFocusOnItem(index);
		}
	}
	#endregion
	
	#region PanelBehaviour
	/// <summary>
	/// The action depends on State; UPDATING and LOGGING_IN do nothing.
	/// </summary>
	private void EvButtonLeaderboarHiScorePressed(ButtonConsoleLeaderboardHiScore pButton)
	{
		switch(State)
		{
		case EState.ERROR:
		{
			// A retry is possible only when connected and logged in; otherwise the disabled sound
			// plays.
			if(SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			{
				_FaderLeaderboard.Visible = false;	
				_FaderStateUpdating.Visible = true;
				State = EState.UPDATING;
				
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;
				TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends("SFR_GlobalHS");
				
				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
			}
			else
			{
				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
			}
			break;
		}

		case EState.NO_INTERNET:
		{
			TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
			break;
		}
		
		case EState.NOT_LOGGED_IN:
		{
			// Both branches call LogIn; only the first plays the touch sound.
			if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			{
				TSingleton<IDGameCenterWrapper>.singleton.LogIn();
				
				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
			}
			else if(!TSingleton<IDGameCenterWrapper>.singleton.PlatformCurrentGameWasCancelPressed)
			{
				// iOS -> due to platform bug when cancelling viewcontroller the token isn't updated :c
				TSingleton<IDGameCenterWrapper>.singleton.LogIn();
			}
			
			break;
		}
		
		case EState.ACTIVE:
		{
			EvPlayerPressed();
			break;
		}
		
		default:
		{
			break;
		}
		}
	}

	/// <summary>
	/// Sends the selected entry to the local-player or friend event; only a friend press plays the
	/// touch sound here.
	/// </summary>
	void EvPlayerPressed()
	{
		// The selected slot must index into m_vFriendsScores.
		if(State == EState.ACTIVE && m_vFriendsScores.Count > 0 && _Scroll.SelectedSlot < m_vFriendsScores.Count)
		{
			if(_Scroll.SelectedSlot == m_nPlayerIndex)
			{
				if(EventLocalPlayerPressed != null)
				{
					EventLocalPlayerPressed(m_vFriendsScores[_Scroll.SelectedSlot]);
				}
			}
			else
			{
				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
			
				if(EventFriendPressed != null)
				{
					EventFriendPressed(m_vFriendsScores[_Scroll.SelectedSlot]);
				}
			}
		}
	}

	/// <summary>
	/// Scroll selection handler: forwards the entry at the selected index to the local-player or
	/// friend event, ignoring indexes outside m_vFriendsScores.
	/// </summary>
	void EvPlayerSelected(int nPlayerIndex)
	{
		if(nPlayerIndex >= 0 && nPlayerIndex < m_vFriendsScores.Count)
		{
			if(nPlayerIndex == m_nPlayerIndex)
			{
				if(EventLocalPlayerSelected != null)
				{
					EventLocalPlayerSelected(m_vFriendsScores[nPlayerIndex]);
				}
			}
			else
			{
				if(EventFriendSelected != null)
				{
					EventFriendSelected(m_vFriendsScores[nPlayerIndex]);
				}
			}
		}
	}
	#endregion
	
	#region Debug
	/// <summary>
	/// Calls to Log are compiled in only when the DEBUG_DIALOG_GC symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_DIALOG_GC")]
	void Log(string strMessage)
	{
		Debug.Log(GetType().Name + " -> " + strMessage);
	}
	#endregion
}
