/*
 * Drives the friends tab of the tournament leaderboard panel. It reacts to the tab button being
 * selected, unselected or pressed and to the leaderboards dialog showing or hiding, and keeps an
 * EState that decides whether the list or one of the status faders is shown. Data moves from the
 * friends-retrieval completion event to a tournament leaderboard request, then to an avatar
 * request for the friend entries, and one frame later into InitSlots and InitFocus, which rebuild
 * the scroll list. Game center and Tournament events are attached while a step is awaited and
 * dropped when it ends, when the dialog hides or on destroy. m_vFriendsScores carries the data
 * between these steps, and m_bIsSelected decides whether a finished step also redraws the panel.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/*//////////////////////////////////////////////////////////////////////////////////////////
//		CLASS
//////////////////////////////////////////////////////////////////////////////////////////*/

public class PanelLeaderboardsLeaderboardTournamentFriends : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////////////////////
	// member variables (public)
	
	#region Member Variables (Public)
	
	[Header("Panel Settings")]
	public IDScrollableListVerticalSlots _Scroll;
	public GameObject _FriendPrefab;
	public SOColor _SOPlayerNameColor;
	
	[Header("Faders")]
	public DialogFadeInOut _FaderLeaderboard;
	public DialogFadeInOut _FaderStateError;
	public DialogFadeInOut _FaderStateUpdating;
	public DialogFadeInOut _FaderStateNoInternet;
	public DialogFadeInOut _FaderStateNotLoggedIn;
	
	[Header("Laurs")]
	public PanelLeaderboardsLeaderboardTournamentLaurs _Laurs;
	
	#endregion
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// member variables (private)
	
	#region Member Variables (Private)
	
	private EState m_eState;
	/// <summary>
	/// Index in m_vFriendsSlot of the local player's entry, or -1 when no entry belongs to them;
	/// InitFocus uses it to place the scroll focus.
	/// </summary>
	private int m_nPlayerIndex = -1;
	/// <summary>
	/// True between the tab button's selected and unselected events; finished async steps redraw
	/// the faders only while it is set.
	/// </summary>
	private bool m_bIsSelected;
	
	/// <summary>
	/// Pending avatar request; its handlers are detached before a new request replaces it and on
	/// destroy, and the field is cleared when either callback runs.
	/// </summary>
	private IDGCActionRetrieveAvatars m_pActionRetieveAvatars;
	
	/// <summary>
	/// Instantiated entry components in list order; the dictionary below maps each friend ID to its
	/// entry, so a repeated ID gets one slot.
	/// </summary>
	private List<HiScoreEntryStageFriendToBeat> m_vFriendsSlot = new List<HiScoreEntryStageFriendToBeat>();
	/// <summary>
	/// Latest friend scores from the tournament leaderboard, with avatars filled in once they
	/// arrive; InitSlots builds the list from it.
	/// </summary>
	private List<IDSocialUserData> m_vFriendsScores = new List<IDSocialUserData>();
	
	private Dictionary<string, HiScoreEntryStageFriendToBeat> m_vFriendsSlotDictionary = new Dictionary<string, HiScoreEntryStageFriendToBeat>();
	#endregion
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// events
	
	#region Event
	
	public static event Action<PanelLeaderboardsLeaderboardTournamentFriends> EventStateChanged;
	public static event Action<PanelLeaderboardsLeaderboardTournamentFriends> EventSelected;
	public static event Action<PanelLeaderboardsLeaderboardTournamentFriends> EventUnselected;
	
	#endregion
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// properties
	
	#region Properties
	
	public EState State
	{
		get
		{
			return m_eState;
		}
		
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
	
	#endregion
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// functions
	
	#region Unity Functions
	
	void Awake()
	{
		// Button and dialog events stay wired for the component's whole lifetime; game center and
		// Tournament events are attached only while a step is pending.
		ButtonConsoleLeaderboardTournamentFriends.EventButtonSelected += EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardTournamentFriends.EventButtonUnselected += EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardTournamentFriends.EventButtonPressed += EvButtonLeaderboarHiScorePressed;
        DialogConsoleLeaderboards.EventShowed += EvDialogLeaderboardsShowed;
        DialogConsoleLeaderboards.EventHided += EvDialogLeaderboardsHided;
    }
    
    void OnDestroy()
    {
        // Static events would keep calling into this component after it is destroyed, so its
        // handlers are detached here; removing a handler that was never added does nothing.
        Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
        ButtonConsoleLeaderboardTournamentFriends.EventButtonSelected -= EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardTournamentFriends.EventButtonUnselected -= EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardTournamentFriends.EventButtonPressed -= EvButtonLeaderboarHiScorePressed;
        DialogConsoleLeaderboards.EventShowed -= EvDialogLeaderboardsShowed;
        DialogConsoleLeaderboards.EventHided -= EvDialogLeaderboardsHided;
        
        IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
        IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;

        
        // Detaching from a pending avatar request keeps its later callbacks from reaching this
        // destroyed component.
        if (m_pActionRetieveAvatars != null)
        {
	        m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
	        m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
	        m_pActionRetieveAvatars = null;
        }
        
    }
    
	#endregion
	
	#region Private Functions

    private void EvButtonHiScoreSelected(ButtonConsoleLeaderboardTournamentFriends pButton)
    {
        m_bIsSelected = true;
        // Selection enables scroll input, notifies listeners, then chooses the visible view for
        // the current state.
        _Scroll.RegisterInputs();
        if (EventSelected != null)
        {
            EventSelected(this);
        }
        UpdatePanelState();

    }
    
    private void EvButtonHiScoreUnselected(ButtonConsoleLeaderboardTournamentFriends pButton)
    {
        // Losing selection drops the login listeners and hides everything; friends and Tournament
        // handlers stay attached, so loading goes on and the list is ready if the tab is selected
        // again.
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
	/// Defers the redraw by one frame, so it runs on the next frame rather than inside the callback
	/// that scheduled it.
	/// </summary>
	IEnumerator DelayedUpdatePanelState()
	{
		yield return null;
        UpdatePanelState();
    }
    
    /// <summary>
    /// Hides every status fader and then shows one view: the list when logged in and ACTIVE, the
    /// error fader for ERROR, and the updating fader for any other logged-in state. Without login
    /// it waits on login events, and without internet it forces NO_INTERNET.
    /// </summary>
    private void UpdatePanelState()
    {
        HideAllStates();
        if (SystemManager.IsInternetConnection)
        {
            if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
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
                // While a login is in progress only its outcome is awaited; otherwise the panel
                // waits for a login to start and shows the not-logged-in prompt.
                if (State == EState.LOGGING_IN)
                {
                    _FaderStateUpdating.Visible = true;
                
                    // Removing before adding keeps the handler attached once however often this
                    // runs; every subscription in this class uses the same pattern.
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
        	State = EState.NO_INTERNET;
            _FaderStateNoInternet.Visible = true;
        }
	}

    void EvDialogLeaderboardsShowed(DialogConsoleLeaderboards pDialog)
    {
        // Each showing of the dialog resets the panel and restarts the wait for data.
        InitPanel();
    }
    
    void EvDialogLeaderboardsHided(DialogConsoleLeaderboards pDialog)
    {
        // Hiding drops scroll input and the game center listeners; Tournament and avatar handlers
        // stay attached, so a result still pending updates the data.
        _Scroll.UnregisterInputs();
        
        IDGameCenterWrapper.EventStartLoggingIn -= EvStartLoggingIn;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;
        IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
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

    /// <summary>
    /// Clears earlier results and deactivates old entries without destroying them; InitSlots
    /// destroys them on the next rebuild. The state then follows connectivity and login: UPDATING
    /// with a wait for the friends list, LOGGING_IN with a wait for the login result, NOT_LOGGED_IN
    /// with a wait for a login to start, or NO_INTERNET. No status fader is shown here;
    /// UpdatePanelState does that on selection.
    /// </summary>
    private void InitPanel()
    {
        m_vFriendsSlotDictionary.Clear();
        m_vFriendsScores.Clear();
        _Scroll.Clear();
        m_nPlayerIndex = -1;
        
        for (int i = 0; i < m_vFriendsSlot.Count; ++i)
        {
            m_vFriendsSlot[i].gameObject.SetActive(false);
        }
        
		_FaderLeaderboard.SetVisible(false);
		_Laurs.SetVisible(false);
		
        if (SystemManager.IsInternetConnection)
        {
            if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
            {
                State = EState.UPDATING;
                IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvRetrieveAllAppFriendsCompleted;
                IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvRetrieveAllAppFriendsCompleted;
            }
            else
            {
                if (TSingleton<IDGameCenterWrapper>.singleton.IsLogging)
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
        }
        else
        {
            State = EState.NO_INTERNET;
        }
    }

	/// <summary>
	/// Rebuilds the scroll list from scratch: old entries are removed from the leaderboard fader
	/// and destroyed, then one entry is created for each friend in list order.
	/// </summary>
	private void InitSlots(List<IDSocialUserData> vAllAppFriends)
    {
        _Scroll.Clear();
        
        for (int i = 0; i < m_vFriendsSlot.Count; ++i)
        {
            _FaderLeaderboard.RemoveGameObject(m_vFriendsSlot[i].gameObject);
            Destroy(m_vFriendsSlot[i].gameObject);
        }
        m_vFriendsSlot.Clear();
        m_vFriendsSlotDictionary.Clear();

        for (int i = 0; i < vAllAppFriends.Count; ++i)
        {
	        // Entries with a null, empty or already seen ID are skipped, so there can be fewer
	        // slots than input entries.
	        if (!string.IsNullOrEmpty(vAllAppFriends[i]._Id) && !m_vFriendsSlotDictionary.ContainsKey(vAllAppFriends[i]._Id))
	        {
	            GameObject pEntry = Instantiate(_FriendPrefab);
	            m_vFriendsSlot.Add(pEntry.GetComponent<HiScoreEntryStageFriendToBeat>());
	            m_vFriendsSlotDictionary.Add(vAllAppFriends[i]._Id, m_vFriendsSlot[m_vFriendsSlot.Count - 1]);
	            
	            // The parity argument comes from the input index i, not the slot index: i = 0
	            // gives 1 and i = 1 gives 0.
	            m_vFriendsSlot[m_vFriendsSlot.Count - 1].InitForGC(vAllAppFriends[i]._Rank, vAllAppFriends[i]._Alias, (int)vAllAppFriends[i]._Value, (i + 1) % 2, vAllAppFriends[i]._IsFriend, vAllAppFriends[i]._Id);
	            
		        m_vFriendsSlot[m_vFriendsSlot.Count - 1].SetAvatar(vAllAppFriends[i].Avatar, vAllAppFriends[i].Id);
	            
	            // The local player's entry gets the avatar background and the configured colour on
	            // name, score and index, and its slot index is kept for InitFocus.
	            if (TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(vAllAppFriends[i]._Id))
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
	            
	            // Adds the entry to the objects the leaderboard fader controls; the removal above
	            // undoes this before an entry is destroyed.
	            _FaderLeaderboard.AddGameObject(pEntry);
	        }
        }
        
        if (m_vFriendsScores.Count > 0 && m_vFriendsSlot.Count > 0)
        {
        	// Hides the background line of the first entry whenever there are both scores and at
        	// least one slot.
        	m_vFriendsSlot[0].BgrLineVisile = false;
		}
        
        List<IDScrollableItem> vItemsToAdd = new List<IDScrollableItem>();
        for (int i = 0; i < m_vFriendsSlot.Count; ++i)
        {
        	vItemsToAdd.Add(m_vFriendsSlot[i].GetComponent<IDScrollableItem>());
        }
        
        _Scroll.AddRange(vItemsToAdd.ToArray());
        // Focus starts on the first item; DelayedShowSlots calls InitFocus right after this to
        // move it.
        _Scroll.SetFocusOnItem(0);

        HideAllStates();
        // DelayedShowSlots sets ACTIVE again right after this, so EventStateChanged fires twice
        // for one rebuild.
        State = EState.ACTIVE;
    }
    
    /// <summary>
    /// A login started elsewhere swaps the not-logged-in prompt for the updating fader and waits
    /// for the login result.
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
	/// Once logged in, the login handlers are dropped and the friends list is requested; its
	/// completion starts the tournament request.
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
    /// A failed login returns to the not-logged-in prompt; a later button press in that state
    /// requests login again.
    /// </summary>
    void EvLogInFailed(string strError)
    {
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInSuccess;
        IDGameCenterWrapper.EventLogInFailed -= EvLogInFailed;

        _FaderStateUpdating.Visible = false;
        _FaderStateNotLoggedIn.Visible = true;
        State = EState.NOT_LOGGED_IN;
    }
    
    void EvRetrieveAllAppFriendsCompleted(List<IDSocialUserData> vAllAppFriends)
    {
        // Connectivity and login are checked again because either may have changed while the
        // friends list loaded; if one is gone, the failure path shows the error.
        if (SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
        {
        	Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
	        Tournament.EventRetrieveTournamentLeaderboardSuccees += EvRetrieveLeaderboardTournamentSuccess;
	        Tournament.EventRetrieveTournamentLeaderboardFailed -= EvRetrieveLeaderboardTournamentFailed;
	        Tournament.EventRetrieveTournamentLeaderboardFailed += EvRetrieveLeaderboardTournamentFailed;
	        TSingleton<Tournament>.singleton.RetrieveTournamentLeaderboards();
        }
        else
        {
	        EvRetrieveLeaderboardTournamentFailed();
	    }
	}
    
	void EvRetrieveLeaderboardTournamentSuccess(List<IDSocialUserData> vWorldPlayers, List<IDSocialUserData> vLocalPlayers, List<IDSocialUserData> vSurroundingsPlayers, List<IDSocialUserData> vFriendsPlayers)
	{
		// Both handlers are removed first so each request is answered once.
		Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
		Tournament.EventRetrieveTournamentLeaderboardFailed -= EvRetrieveLeaderboardTournamentFailed;
		
        if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
	        // An empty friends result is replaced by one rank-1 entry with score 0 for the local
	        // player, so the list shows at least the player.
	        if (vFriendsPlayers.Count == 0)
	        {
	            if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
	            {
	            	IDSocialUserData data = new IDSocialUserData();
	            	data._IsFriend = true;
					data._Id = TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier;
					data._Alias = TSingleton<IDGameCenterWrapper>.singleton.PlayerAlias;
					data._Value = 0;
					data._AvatarId = TSingleton<IDGameCenterWrapper>.singleton.PlayerAvatarId;
					data._Rank = 1;
					vFriendsPlayers.Add(data);
	            }
	            else
	            {
	            	TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayShowError());
	                return;
	            }
	        }
	        
	        m_vFriendsScores.Clear();
	        m_vFriendsScores.AddRange(vFriendsPlayers);
	
	        string[] vPlayersId = new string[vFriendsPlayers.Count];
	        for (int i = 0; i < vPlayersId.Length; ++i)
	        {
	        	vPlayersId[i] = vFriendsPlayers[i].Id;
	        }
	        
	        // An earlier pending avatar request is detached so its late callbacks are ignored.
	        if (m_pActionRetieveAvatars != null)
	        {
		        m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
		        m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
	        }
	        // The wrapper hands back the new request through the out parameter; success and
	        // failure both end in DelayedShowSlots.
	        TSingleton<IDGameCenterWrapper>.singleton.RetrieveUsersAvatar(vPlayersId, out m_pActionRetieveAvatars, IDGameCenterWrapper.EAvatarSize.BIG, EvRetrieveAvatarsSuccess, EvRetrieveAvatarsFailed);
	    }
	    else
	    {
        	// If the player logged out meanwhile, the scores are cleared and a selected panel
        	// redraws next frame, where the not-logged-in logic applies.
        	m_vFriendsScores.Clear();
            if (m_bIsSelected)
            {
            	TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayedUpdatePanelState());
            }
        }
    }
	
	/// <summary>
	/// Without avatars the list is still built; each score keeps the Avatar it already had.
	/// </summary>
	private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayedShowSlots());
	}

	private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		// Maps user ID to texture and keeps the first texture when an ID repeats; scores with no
		// matching user keep their previous Avatar.
		Dictionary<string, Texture2D> vUsersTextures = new Dictionary<string, Texture2D>();
		for (int i = 0; i < pAction.Users.Count; ++i)
		{
			if (!vUsersTextures.ContainsKey(pAction.Users[i]._Id))
			{
				vUsersTextures.Add(pAction.Users[i]._Id, pAction.Users[i].Avatar);
			}
		}
		
		for (int i = 0; i < m_vFriendsScores.Count; ++i)
		{
			if (vUsersTextures.ContainsKey(m_vFriendsScores[i].Id))
			{
				m_vFriendsScores[i].Avatar = vUsersTextures[m_vFriendsScores[i].Id];
			}
		}
		
		TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayedShowSlots());
	}
	
	/// <summary>
	/// Removes both Tournament handlers whether it was reached through the event or called
	/// directly, then shows the error one frame later.
	/// </summary>
	private void EvRetrieveLeaderboardTournamentFailed()
	{
		Tournament.EventRetrieveTournamentLeaderboardSuccees -= EvRetrieveLeaderboardTournamentSuccess;
		Tournament.EventRetrieveTournamentLeaderboardFailed -= EvRetrieveLeaderboardTournamentFailed;
	
        TSingleton<CoroutineManager>.singleton.StartChildCoroutine(DelayShowError());
    }
    
    /// <summary>
    /// One frame later builds the list, places the focus, marks the panel ACTIVE and, if the tab is
    /// selected, swaps the updating fader for the list.
    /// </summary>
    IEnumerator DelayedShowSlots()
    {
    	yield return null;
        InitSlots(m_vFriendsScores);
        InitFocus();
        if (m_vFriendsScores.Count > 0)
        {
        	string[] vPlayersId = new string[m_vFriendsScores.Count];
        	for (int i = 0; i < m_vFriendsScores.Count; ++i)
        	{
        		vPlayersId[i] = m_vFriendsScores[i]._Id;
        	}
        }
        
        State = EState.ACTIVE;
        if (m_bIsSelected)
        {
            UpdatePanelState();
		}
    }
    
    /// <summary>
    /// Sets ERROR on the next frame; the list stays hidden until a button press retries.
    /// </summary>
    IEnumerator DelayShowError()
    {
    	yield return null;
        State = EState.ERROR;
        if (m_bIsSelected)
        {
            UpdatePanelState();
        }
    }
    
    private void EvButtonLeaderboarHiScorePressed(ButtonConsoleLeaderboardTournamentFriends pButton)
    {
        // Only ERROR and NOT_LOGGED_IN act on a press; NO_INTERNET plays the disabled sound, and
        // the other states ignore it.
        switch (State)
        {
            case EState.UPDATING:
            {
                
                break;
            }
            case EState.ERROR:
            {
                // Retrying requests the friends list again with the updating fader shown,
                // restarting the whole chain; without connection or login only the disabled sound
                // plays.
                if (SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
                {
	                HideLeaderboard();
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
                // Login is requested with the touch sound when the wrapper reports logged in,
                // otherwise without a sound unless PlatformCurrentGameWasCancelPressed is set.
                if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
                {
                    TSingleton<IDGameCenterWrapper>.singleton.LogIn();
                    TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
				}
				else if (!TSingleton<IDGameCenterWrapper>.singleton.PlatformCurrentGameWasCancelPressed)
				{
					TSingleton<IDGameCenterWrapper>.singleton.LogIn();
				}
                break;
            }
            case EState.LOGGING_IN:
            {
                break;
            }
            case EState.ACTIVE:
            {
                break;
            }
        }
    }
    
    private void ShowLeaderboard()
    {
        _FaderLeaderboard.Visible = true;
        _Laurs.Visible = true;
    }
    
    private void HideLeaderboard()
    {
        _FaderLeaderboard.Visible = false;
		_Laurs.Visible = false;
    }
    
    /// <summary>
    /// Chooses the item to focus. Under 10 scores the middle item is used, e.g. 7 scores give 3.
    /// With 10 or more and the player present, focus goes to the player's slot, pulled back to at
    /// most four from the end: 12 scores with the player at 10 give 10 - (14 - 12) = 8. Without the
    /// player it is item 4.
    /// </summary>
    private void InitFocus()
    {
        if (m_vFriendsScores.Count > 0)
        {
            int nSlotFocus = 0;
            if (m_nPlayerIndex > -1)
            {
                if (m_vFriendsScores.Count < 10)
                {
                    nSlotFocus = m_vFriendsScores.Count / 2;
                }
                else
                {
                    nSlotFocus = m_nPlayerIndex;
                	
                	if (nSlotFocus + 4 >= m_vFriendsScores.Count)
                    {
                        nSlotFocus -= (m_nPlayerIndex + 4) - (m_vFriendsScores.Count);
                    }
                	// The clamp keeps the index within 0 to count - 1.
                	nSlotFocus = Mathf.Clamp(nSlotFocus, 0, m_vFriendsScores.Count - 1);
                }
            }
            else
            {
                if (m_vFriendsScores.Count < 10)
                {
                    nSlotFocus = m_vFriendsScores.Count / 2;
                }
                else
                {
                    nSlotFocus = 4;
                }
            }
            _Scroll.SetFocusOnItem(nSlotFocus);
        }
    }

	/// <summary>
	/// Built only when DEBUG_DIALOG_GC is defined; otherwise calls to Log, argument building
	/// included, are removed from the build.
	/// </summary>
	[Conditional("DEBUG_DIALOG_GC")]
	private void Log(string strMessage)
	{
		UnityEngine.Debug.Log(GetType().Name + " -> " + strMessage);
	}
	
	#endregion
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// enums
	
	#region Enum
	
	public enum EState
	{
		UPDATING,
		ERROR,
		NO_INTERNET,
		NOT_LOGGED_IN,
		LOGGING_IN,
		ACTIVE,
	};
	#endregion
}
