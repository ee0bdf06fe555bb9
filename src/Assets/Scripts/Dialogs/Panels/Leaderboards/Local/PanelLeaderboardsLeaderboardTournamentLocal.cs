/*
 * Runs a leaderboard panel that shows tournament rankings for local players and tracks
 * connectivity, login and data retrieval in an EState. Each time the leaderboards dialog shows,
 * InitPanel resets the panel and picks a starting state. When the player is logged in, a completed
 * app-friends retrieval asks Tournament for leaderboards, then the avatars of the returned local
 * players are fetched, then one slot is built per unique player id and the scroll list is focused.
 * The console button selects, unselects and presses the panel, and while it is selected
 * UpdatePanelState shows the fader that matches State. Wrapper and Tournament handlers are removed
 * before being added, so no handler is attached twice, and they are detached again on success,
 * failure, hide, unselect or destroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelLeaderboardsLeaderboardTournamentLocal : MonoBehaviour
{
	/// <summary>
	/// UPDATING is also used after a login starts (EvStartLoggingIn) and after a login succeeds,
	/// not only while leaderboard data is loading.
	/// </summary>
	public enum EState
	{
		UPDATING,
		ERROR,
		NO_INTERNET,
		NOT_LOGGED_IN,
		LOGGING_IN,
		ACTIVE,
	}

	/// <summary>
	/// Static events are raised by every instance, and each one passes the panel that raised it, so
	/// listeners must check the sender when there are several panels.
	/// </summary>
	public static event Action <PanelLeaderboardsLeaderboardTournamentLocal> EventStateChanged;
	public static event Action <PanelLeaderboardsLeaderboardTournamentLocal> EventSelected;
	public static event Action <PanelLeaderboardsLeaderboardTournamentLocal> EventUnselected;

	[Header("Panel Settings")]
	public IDScrollableListVerticalSlots	_Scroll;
	public GameObject						_FriendPrefab;
	public SOColor							_SOPlayerNameColor;

	[Header("Faders")]
	public DialogFadeInOut					_FaderLeaderboard;
	public DialogFadeInOut					_FaderStateError;
	public DialogFadeInOut					_FaderStateUpdating;
	public DialogFadeInOut					_FaderStateNoInternet;
	public DialogFadeInOut					_FaderStateNotLoggedIn;
	
	[Header("Laurs")]
	public PanelLeaderboardsLeaderboardTournamentLaurs	_Laurs;

	private	EState									m_eState;
	public	EState									State
	{
		get
		{
			return m_eState;
		}
		
		// Every assignment raises EventStateChanged, even when the new value equals the old one,
		// so DelayedShowSlots setting ACTIVE after InitSlots already did notifies listeners twice.
		private set
		{
			m_eState = value;
			
			if( EventStateChanged != null )
			{
				EventStateChanged( this );
			}
		}
	}

	/// <summary>
	/// Index into m_vFriendsSlot of the local player's slot, or -1 when no slot matches. InitSlots
	/// sets it and InitFocus reads it to choose where to scroll.
	/// </summary>
	private	int										m_nPlayerIndex			= -1;
	private	bool									m_bIsSelected			= false;

	private List <HiScoreEntryStageFriendToBeat>	m_vFriendsSlot 			= new List <HiScoreEntryStageFriendToBeat>();
	/// <summary>
	/// Local player entries from the last successful tournament reply. Avatars are written into
	/// these entries, and the list is the source for InitSlots and InitFocus.
	/// </summary>
	private	List <IDSocialUserData>					m_vFriendsScores		= new List <IDSocialUserData>();
	/// <summary>
	/// Keyed by player id so that InitSlots can reject repeated ids. It holds the same components
	/// as m_vFriendsSlot.
	/// </summary>
	private Dictionary <string, HiScoreEntryStageFriendToBeat>	m_vFriendsSlotDictionary = new Dictionary <string, HiScoreEntryStageFriendToBeat>();
	
	/// <summary>
	/// Pending avatar request, kept so its callbacks can be detached when a newer request replaces
	/// it or the object is destroyed.
	/// </summary>
	private	IDGCActionRetrieveAvatars				m_pActionRetieveAvatars	= null;

	/// <summary>
	/// Button and dialog subscriptions last for the object's lifetime. Login, friends and
	/// Tournament handlers are attached later, only when a flow needs them.
	/// </summary>
	private void Awake()
	{
		ButtonConsoleLeaderboardTournamentLocal.EventButtonSelected 	+= EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardTournamentLocal.EventButtonUnselected 	+= EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardTournamentLocal.EventButtonPressed 		+= EvButtonLeaderboarHiScorePressed;

		DialogConsoleLeaderboards.EventShowed 			+= EvDialogLeaderboardsShowed;
		DialogConsoleLeaderboards.EventHided 			+= EvDialogLeaderboardsHided;
	}

	private void OnDestroy()
	{
		Tournament.EventRetrieveTournamentLeaderboardSuccees	-= EvRetrieveLeaderboardTournamentSuccess;

		ButtonConsoleLeaderboardTournamentLocal.EventButtonSelected 		-= EvButtonHiScoreSelected;
		ButtonConsoleLeaderboardTournamentLocal.EventButtonUnselected 		-= EvButtonHiScoreUnselected;
		ButtonConsoleLeaderboardTournamentLocal.EventButtonPressed 			-= EvButtonLeaderboarHiScorePressed;
		
		DialogConsoleLeaderboards.EventShowed 			-= EvDialogLeaderboardsShowed;
		DialogConsoleLeaderboards.EventHided 			-= EvDialogLeaderboardsHided;

		IDGameCenterWrapper.EventStartLoggingIn 					-= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess 						-= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed 						-= EvLogInFailed;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		-= EvRetrieveAllAppFriendsCompleted;

		if( m_pActionRetieveAvatars != null ) 
		{
			m_pActionRetieveAvatars.EventFailed		-= EvRetrieveAvatarsFailed;
			m_pActionRetieveAvatars.EventSuccess	-= EvRetrieveAvatarsSuccess;
			
			m_pActionRetieveAvatars = null;
		}
	}

	/// <summary>
	/// Scroll input is registered before listeners are told and before the faders are refreshed for
	/// the current State.
	/// </summary>
	private void EvButtonHiScoreSelected(ButtonConsoleLeaderboardTournamentLocal pButton)
	{
		m_bIsSelected = true;
		
		_Scroll.RegisterInputs();
		
		if( EventSelected != null )
			EventSelected( this );
		
		UpdatePanelState();
	}

	/// <summary>
	/// Only the login handlers are detached here. A friends or tournament retrieval already under
	/// way keeps running, and its results are built without being shown because m_bIsSelected is
	/// false.
	/// </summary>
	private void EvButtonHiScoreUnselected(ButtonConsoleLeaderboardTournamentLocal pButton)
	{
		IDGameCenterWrapper.EventStartLoggingIn 					-= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess 						-= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed 						-= EvLogInFailed;

		_Scroll.UnregisterInputs();
		
		HideLeaderboard();
		
		HideAllStates();
		
		m_bIsSelected = false;
		
		if( EventUnselected != null )
			EventUnselected( this );
	}

	/// <summary>
	/// Waits one frame before re-evaluating, so the change is applied outside the callback that
	/// scheduled it.
	/// </summary>
	private IEnumerator DelayedUpdatePanelState()
	{
		yield return null;
		
		UpdatePanelState();
	}

	/// <summary>
	/// Shows one fader chosen from connectivity, login and State. Offline gives NO_INTERNET. When
	/// logged in, ACTIVE shows the leaderboard, ERROR shows the error fader, and any other state
	/// shows updating. When not logged in, LOGGING_IN keeps the updating fader and waits for the
	/// login result, and any other state becomes NOT_LOGGED_IN. State changes only in the offline
	/// and not-logged-in branches.
	/// </summary>
	private void UpdatePanelState()
	{
		HideAllStates();
		
		if( SystemManager.IsInternetConnection )
		{
			if( TSingleton <IDGameCenterWrapper>.singleton.IsLoggedIn )
			{
				if( State == EState.ACTIVE )
					ShowLeaderboard();
				else if( State == EState.ERROR )
					_FaderStateError.Visible = true;
				else
					_FaderStateUpdating.Visible = true;
			}
			else
			{
				if( State == EState.LOGGING_IN )
				{
					_FaderStateUpdating.Visible = true;

					// Removing before adding keeps a single subscription, because InitPanel,
					// EvStartLoggingIn and this method can all attach the same handlers.
					IDGameCenterWrapper.EventLogInSuccess 	-= EvLogInSuccess;
					IDGameCenterWrapper.EventLogInSuccess 	+= EvLogInSuccess;
					
					IDGameCenterWrapper.EventLogInFailed 	-= EvLogInFailed;
					IDGameCenterWrapper.EventLogInFailed 	+= EvLogInFailed;
				}
				else
				{
					IDGameCenterWrapper.EventStartLoggingIn 	-= EvStartLoggingIn;
					IDGameCenterWrapper.EventStartLoggingIn 	+= EvStartLoggingIn;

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

	/// <summary>
	/// The panel is reset every time the dialog shows, so data from an earlier opening is not
	/// reused.
	/// </summary>
	private void EvDialogLeaderboardsShowed( DialogConsoleLeaderboards pDialog )
	{
		InitPanel();
	}

	/// <summary>
	/// Stops input and detaches the login and friends handlers. Tournament and avatar callbacks
	/// that are still pending stay attached and can still build slots.
	/// </summary>
	private void EvDialogLeaderboardsHided( DialogConsoleLeaderboards pDialog )
	{
		_Scroll.UnregisterInputs();

		IDGameCenterWrapper.EventStartLoggingIn 					-= EvStartLoggingIn;
		IDGameCenterWrapper.EventLogInSuccess 						-= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed 						-= EvLogInFailed;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		-= EvRetrieveAllAppFriendsCompleted;
	}
	
	private void HideAllStates()
	{
		_FaderStateError.Visible 		= false;
		_FaderStateUpdating.Visible 	= false;
		_FaderStateNoInternet.Visible 	= false;
		_FaderStateNotLoggedIn.Visible 	= false;
	}
		
	private void SetAllStatesVisible(bool bVisible)
	{
		_FaderStateError.SetVisible( bVisible );
		_FaderStateUpdating.SetVisible( bVisible );
		_FaderStateNoInternet.SetVisible(bVisible);
		_FaderStateNotLoggedIn.SetVisible( bVisible );
	}
	
	/// <summary>
	/// Existing slots are only deactivated here. They are destroyed when InitSlots rebuilds them.
	/// In the logged-in case this method waits for EventRetrieveAppFriendsCompleted but does not
	/// request the retrieval itself.
	/// </summary>
	private void InitPanel()
	{
		m_vFriendsSlotDictionary.Clear();
		m_vFriendsScores.Clear();
		
		_Scroll.Clear();
		
		m_nPlayerIndex	= -1;
		
		for( int i = 0; i < m_vFriendsSlot.Count; i++ )
		{
			m_vFriendsSlot[i].gameObject.SetActive( false );
		}
		
		_FaderLeaderboard.SetVisible( false );
		_Laurs.SetVisible( false );
		
		if( SystemManager.IsInternetConnection )
		{
			if( TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
			{
				State = EState.UPDATING;
				
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		-= EvRetrieveAllAppFriendsCompleted;
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		+= EvRetrieveAllAppFriendsCompleted;
			}
			else if( TSingleton<IDGameCenterWrapper>.singleton.IsLogging )
			{
				IDGameCenterWrapper.EventLogInSuccess 	-= EvLogInSuccess;
				IDGameCenterWrapper.EventLogInSuccess 	+= EvLogInSuccess;
				
				IDGameCenterWrapper.EventLogInFailed 	-= EvLogInFailed;
				IDGameCenterWrapper.EventLogInFailed 	+= EvLogInFailed;

				State = EState.LOGGING_IN;
			}
			else
			{
				IDGameCenterWrapper.EventStartLoggingIn 	-= EvStartLoggingIn;
				IDGameCenterWrapper.EventStartLoggingIn 	+= EvStartLoggingIn;

				State = EState.NOT_LOGGED_IN;
			}
		}
		else
		{
			State = EState.NO_INTERNET;
		}
	}
	
	/// <summary>
	/// Destroys the previous slots, then builds one per entry in list order, skipping empty ids and
	/// ids already seen. For example, ids A, B, A and an empty id produce two slots, A and B, plus
	/// two warnings.
	/// </summary>
	private void InitSlots(List <IDSocialUserData> vAllAppFriends)
	{
		_Scroll.Clear();
		
		for( int i = 0; i < m_vFriendsSlot.Count; i++ )
		{
			_FaderLeaderboard.RemoveGameObject( m_vFriendsSlot[i].gameObject );
			
			Destroy( m_vFriendsSlot[i].gameObject );
		}
		
		m_vFriendsSlot.Clear();
		m_vFriendsSlotDictionary.Clear();
		
		for( int i = 0; i < vAllAppFriends.Count; i++ )
		{
			if( !string.IsNullOrEmpty( vAllAppFriends[i]._Id ) && !m_vFriendsSlotDictionary.ContainsKey( vAllAppFriends[i]._Id ) )
			{
				GameObject pFriend = Instantiate( _FriendPrefab ) as GameObject;
				
				m_vFriendsSlot.Add( pFriend.GetComponent <HiScoreEntryStageFriendToBeat>() );
				m_vFriendsSlotDictionary.Add( vAllAppFriends[i]._Id, m_vFriendsSlot[m_vFriendsSlot.Count-1] );
				
				// (i + 1) % 2 uses the source index i, so skipped entries do not shift it: i=0
				// gives 1, i=1 gives 0, i=2 gives 1.
				m_vFriendsSlot[m_vFriendsSlot.Count-1].InitForGC(  
						vAllAppFriends[i]._Rank,
						vAllAppFriends[i]._Alias,
						(int)vAllAppFriends[i]._Value,
						( i + 1 ) % 2,
						vAllAppFriends[i]._IsFriend,
						vAllAppFriends[i]._Id );
				
				m_vFriendsSlot[m_vFriendsSlot.Count-1].SetAvatar( vAllAppFriends[i].Avatar, vAllAppFriends[i].Id );
				
				// The local player's slot gets the configured colour. m_nPlayerIndex stores the
				// slot index, which differs from the source index i when earlier entries were
				// skipped.
				if( TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID( vAllAppFriends[i]._Id ) )
				{
					m_vFriendsSlot[m_vFriendsSlot.Count-1].AvatarBgrVisible = true;
					
					m_vFriendsSlot[m_vFriendsSlot.Count-1].FriendNameColor 	= _SOPlayerNameColor._Color;
					m_vFriendsSlot[m_vFriendsSlot.Count-1].FriendScoreColor = _SOPlayerNameColor._Color;
					m_vFriendsSlot[m_vFriendsSlot.Count-1].IndexColor 		= _SOPlayerNameColor._Color;
					
					m_nPlayerIndex	= m_vFriendsSlot.Count - 1;
				}
				else
				{
					m_vFriendsSlot[m_vFriendsSlot.Count-1].AvatarBgrVisible = false;
				}
				
				_FaderLeaderboard.AddGameObject( pFriend );
			}
			else
			{
				Logger.LogWarning( this, "Add Slot -> Rank:" + vAllAppFriends[i]._Rank + " - Name:" + vAllAppFriends[i]._Alias + " - Score:" + (int)vAllAppFriends[i]._Value + " - IsFriend:" + vAllAppFriends[i]._IsFriend + " HAS REPEATED ID OR EMPTY ID" );
			}
		}
		
		// Hides the first slot's background line when there are scores and at least one slot was
		// built.
		if( m_vFriendsScores.Count > 0 && m_vFriendsSlot.Count > 0 )
		{
			m_vFriendsSlot[0].BgrLineVisile	= false;
		}
		
		List <IDScrollableItem> vItems = new List<IDScrollableItem>();
		for( int i = 0; i < m_vFriendsSlot.Count; i++ )
		{
			vItems.Add( m_vFriendsSlot[i].GetComponent <IDScrollableItem>() );
		}
		
		_Scroll.AddRange( vItems.ToArray() );
		
		// Focuses the first item for now; DelayedShowSlots then moves the focus through InitFocus.
		_Scroll.SetFocusOnItem( 0 );
		
		// Sets ACTIVE and clears the faders but does not show the leaderboard. That happens only
		// through UpdatePanelState while the panel is selected.
		HideAllStates();
		
		State = EState.ACTIVE;
	}

	/// <summary>
	/// Raised when a login starts elsewhere. The panel swaps the not-logged-in fader for updating
	/// and waits for the outcome.
	/// </summary>
	private void EvStartLoggingIn()
	{
		IDGameCenterWrapper.EventLogInSuccess 	-= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInSuccess 	+= EvLogInSuccess;
		
		IDGameCenterWrapper.EventLogInFailed 	-= EvLogInFailed;
		IDGameCenterWrapper.EventLogInFailed 	+= EvLogInFailed;

		_FaderStateNotLoggedIn.Visible 	= false;
		_FaderStateUpdating.Visible		= true;

		State = EState.UPDATING;
	}

	/// <summary>
	/// Both login handlers are one-shot and are detached first. The friends request starts the rest
	/// of the loading chain.
	/// </summary>
	private void EvLogInSuccess()
	{
		IDGameCenterWrapper.EventLogInSuccess 	-= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed 	-= EvLogInFailed;

		_FaderStateUpdating.Visible = true;

		State = EState.UPDATING;
		
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		-= EvRetrieveAllAppFriendsCompleted;
		IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		+= EvRetrieveAllAppFriendsCompleted;

		TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends( "SFR_GlobalHS" );
	}

	/// <summary>
	/// Returns the panel to NOT_LOGGED_IN, so a later button press can start another login.
	/// </summary>
	private void EvLogInFailed(string strError)
	{
		IDGameCenterWrapper.EventLogInSuccess 	-= EvLogInSuccess;
		IDGameCenterWrapper.EventLogInFailed 	-= EvLogInFailed;

		_FaderStateUpdating.Visible 	= false;
		_FaderStateNotLoggedIn.Visible 	= true;
		
		State = EState.NOT_LOGGED_IN;
	}

	/// <summary>
	/// Connectivity and login are checked again because either can change while the friends
	/// retrieval runs. Any failure goes through the same error path as a failed tournament
	/// retrieval.
	/// </summary>
	private void EvRetrieveAllAppFriendsCompleted(List <IDSocialUserData> vAllAppFriends)
	{
		if( SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
		{
			Tournament.EventRetrieveTournamentLeaderboardSuccees 		-= EvRetrieveLeaderboardTournamentSuccess;
			Tournament.EventRetrieveTournamentLeaderboardSuccees 		+= EvRetrieveLeaderboardTournamentSuccess;
			
			Tournament.EventRetrieveTournamentLeaderboardFailed 		-= EvRetrieveLeaderboardTournamentFailed;
			Tournament.EventRetrieveTournamentLeaderboardFailed 		+= EvRetrieveLeaderboardTournamentFailed;

			
				TSingleton<Tournament>.singleton.RetrieveTournamentLeaderboards();	
		}
		else
		{
			EvRetrieveLeaderboardTournamentFailed();
		}
	}

	/// <summary>
	/// Detaches both Tournament handlers, so each request gets at most one reply. Only
	/// vLocalPlayers is used; the world, surroundings and friends lists are ignored.
	/// </summary>
	private void EvRetrieveLeaderboardTournamentSuccess( List <IDSocialUserData> vWorldPlayers, List <IDSocialUserData> vLocalPlayers, 
	                                                  List <IDSocialUserData> vSurroundingsPlayers, List <IDSocialUserData> vFriendsPlayers )
	{
		Tournament.EventRetrieveTournamentLeaderboardSuccees 		-= EvRetrieveLeaderboardTournamentSuccess;
		Tournament.EventRetrieveTournamentLeaderboardFailed 		-= EvRetrieveLeaderboardTournamentFailed;

		if( TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
		{
			// An empty reply is replaced with a single entry for the local player, with rank 1 and
			// score 0, so the board still shows the player.
			if( vLocalPlayers.Count == 0 )
			{
				// NO DATA
				
				if( TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
				{
					IDSocialUserData pUser 	= new IDSocialUserData();
					// The user is added in first place because the user could be a friend in the app
					pUser._IsFriend 		= true;
					pUser._Id				= TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier;
					pUser._Alias			= TSingleton<IDGameCenterWrapper>.singleton.PlayerAlias;
					pUser._Value			= 0;
					pUser._AvatarId  		= TSingleton<IDGameCenterWrapper>.singleton.PlayerAvatarId;
					pUser._Rank				= 1;
					
					vLocalPlayers.Add( pUser );
				}
				else
				{
					TSingleton<CoroutineManager>.singleton.StartChildCoroutine( DelayShowError() );
					return;
				}
			}

			// Copied into a field because the avatar callbacks run later and read it from there.
			m_vFriendsScores.Clear();
			m_vFriendsScores.AddRange( vLocalPlayers );
			
			string[] vAllPlayersID = new string[vLocalPlayers.Count];
			
			for( int i = 0; i < vAllPlayersID.Length; i++ )
			{
				vAllPlayersID[i]	= vLocalPlayers[i].Id;
			}
			
			// Detaching the previous request means a late reply to it cannot trigger a second slot
			// build.
			if( m_pActionRetieveAvatars != null )
			{
				m_pActionRetieveAvatars.EventFailed		-= EvRetrieveAvatarsFailed;
				m_pActionRetieveAvatars.EventSuccess	-= EvRetrieveAvatarsSuccess;
			}

			// The new request is written into m_pActionRetieveAvatars through the out parameter,
			// so OnDestroy and the next request can detach its callbacks.
			TSingleton<IDGameCenterWrapper>.singleton.RetrieveUsersAvatar( vAllPlayersID, out m_pActionRetieveAvatars, IDGameCenterWrapper.EAvatarSize.BIG, EvRetrieveAvatarsSuccess, EvRetrieveAvatarsFailed );
			
		}
		else
		{
			// The player logged out between the request and the reply, so the data is dropped. If
			// the panel is selected, its faders are re-evaluated one frame later.
			m_vFriendsScores.Clear();

			if( m_bIsSelected )
			{
				Logger.LogWarning( this, "RetrieveLeaderboardsTournament -> " + "SUCESS -> USER IS NOT LOGGED" );

				TSingleton<CoroutineManager>.singleton.StartChildCoroutine( DelayedUpdatePanelState() );
			}
		}
	}
	
	/// <summary>
	/// A failed avatar request still builds the slots, using the avatars the entries already have.
	/// </summary>
	private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars	= null;
		
		TSingleton<CoroutineManager>.singleton.StartChildCoroutine( DelayedShowSlots() );
	}
	
	/// <summary>
	/// Builds a map from id to texture, keeping the first texture for each id. Score entries whose
	/// Id matches get that texture; the others keep their current avatar.
	/// </summary>
	private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars	= null;
		
		Dictionary <string, Texture2D> vAvatars = new Dictionary<string, Texture2D>();
		
		for( int i = 0; i < pAction.Users.Count; i++ )
		{
			if( !vAvatars.ContainsKey( pAction.Users[i]._Id ) )
				vAvatars.Add( pAction.Users[i]._Id, pAction.Users[i].Avatar );
		}
		
		for( int i = 0; i < m_vFriendsScores.Count; i++ )
		{
			if( vAvatars.ContainsKey( m_vFriendsScores[i].Id ) )
				m_vFriendsScores[i].Avatar	= vAvatars[m_vFriendsScores[i].Id];
		}

		TSingleton<CoroutineManager>.singleton.StartChildCoroutine( DelayedShowSlots() );
	}
	
	/// <summary>
	/// Also called directly by EvRetrieveAllAppFriendsCompleted when offline or logged out, so the
	/// handlers may not be attached when they are removed here.
	/// </summary>
	private void EvRetrieveLeaderboardTournamentFailed()
	{
		Tournament.EventRetrieveTournamentLeaderboardSuccees	-= EvRetrieveLeaderboardTournamentSuccess;
		Tournament.EventRetrieveTournamentLeaderboardFailed 	-= EvRetrieveLeaderboardTournamentFailed;
		
		Logger.LogWarning( this, "RetrieveLeaderboardsTournament -> " + "Failed");

		TSingleton<CoroutineManager>.singleton.StartChildCoroutine( DelayShowError() );
	}
	
	/// <summary>
	/// Delays one frame, then rebuilds the slots, moves the focus and sets ACTIVE. The view
	/// refreshes only if the panel is selected.
	/// </summary>
	private IEnumerator DelayedShowSlots()
	{
		yield return null;

		InitSlots( m_vFriendsScores );
		
		InitFocus();
		
		if( m_vFriendsScores.Count > 0 )
		{
			string[] vIds	= new string[m_vFriendsScores.Count];
			
			for( int i = 0; i < m_vFriendsScores.Count; i++ )
			{
				vIds[i]		= m_vFriendsScores[i]._Id;
			}
		}

		State = EState.ACTIVE;
		
		if( m_bIsSelected )
		{
			UpdatePanelState();
		}
	}
	
	/// <summary>
	/// Sets ERROR one frame later, and refreshes the view only while the panel is selected.
	/// </summary>
	private IEnumerator DelayShowError()
	{
		yield return null;

		State = EState.ERROR;
		
		if( m_bIsSelected )
			UpdatePanelState();
	}
	
	/// <summary>
	/// ERROR retries the whole chain from the friends request when online and logged in, and
	/// otherwise plays the disabled sound. NO_INTERNET plays the disabled sound. NOT_LOGGED_IN
	/// calls LogIn, except when the wrapper reports that a cancel was pressed and the player is not
	/// logged in. Other states do nothing.
	/// </summary>
	private void EvButtonLeaderboarHiScorePressed(ButtonConsoleLeaderboardTournamentLocal pButton)
	{
		switch( State )
		{
		case EState.UPDATING:
			break;
		case EState.ERROR:

			if( SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
			{
				HideLeaderboard();
				
				_FaderStateUpdating.Visible	= true;
				
				State = EState.UPDATING;
				
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		-= EvRetrieveAllAppFriendsCompleted;
				IDGameCenterWrapper.EventRetrieveAppFriendsCompleted		+= EvRetrieveAllAppFriendsCompleted;
				TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends( "SFR_GlobalHS" );

				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
			}
			else
			{
				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
			}
			break;
		case EState.NO_INTERNET:
			
			TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
			
			break;
		case EState.NOT_LOGGED_IN:

			if( TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
			{
				TSingleton<IDGameCenterWrapper>.singleton.LogIn();
				
				TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
			}
			else if( !TSingleton<IDGameCenterWrapper>.singleton.PlatformCurrentGameWasCancelPressed )
			{
				TSingleton<IDGameCenterWrapper>.singleton.LogIn();
			}
			break;
			
		case EState.LOGGING_IN:
			break;
		case EState.ACTIVE:
			break;
		}
	}
	
	/// <summary>
	/// Shows the rows and the Laurs element, naming it with the country code from
	/// IDEtceteraWrapper.
	/// </summary>
	private void ShowLeaderboard()
	{
		_FaderLeaderboard.Visible			= true;
		
		_Laurs.Visible		= true;
		_Laurs.SetName( IDEtceteraWrapper.GetCountryCode() );
	}
	
	private void HideLeaderboard()
	{
		_FaderLeaderboard.Visible			= false;

		_Laurs.Visible		= false;
	}
	
	/// <summary>
	/// With fewer than 10 scores the focus is at the middle (7 scores gives 3). With 10 or more and
	/// no local player it is 4. With 10 or more and a local player it is at the player, pulled back
	/// near the end: for player 12 of 14, 12+4 &gt;= 14, so it becomes 12-(16-14)=10, then it is
	/// clamped to 0..13.
	/// </summary>
	private void InitFocus()
	{
		if( m_vFriendsScores.Count > 0 )
		{
			int nIndexFocus				= 0;
			
			if( m_nPlayerIndex > -1 )
			{
				if( m_vFriendsScores.Count < 10 )
				{
					nIndexFocus			= m_vFriendsScores.Count / 2;
				}
				else
				{
					nIndexFocus			= m_nPlayerIndex;
					
					if( nIndexFocus+ 4 >= m_vFriendsScores.Count )
					{
						nIndexFocus		-= m_nPlayerIndex+ 4 - m_vFriendsScores.Count;
					}
					
					nIndexFocus			= Mathf.Clamp( nIndexFocus, 0, m_vFriendsScores.Count - 1 );
				}
			}
			else
			{
				if( m_vFriendsScores.Count < 10 )
				{
					nIndexFocus			= m_vFriendsScores.Count / 2;
				}
				else
				{
					nIndexFocus			= 4;
				}
			}
			
			_Scroll.SetFocusOnItem( nIndexFocus );
		}
	}
	
	/// <summary>
	/// Calls to this method are compiled out unless the DEBUG_DIALOG_GC symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional( "DEBUG_DIALOG_GC" )]
	private void Log(string strMessage)
	{
		Debug.Log( GetType().Name + " -> " + strMessage );
	}
}
