/*
 * Shows the friends' high-score list after a stage, animates how rows moved since the last cached
 * list, lets the player collect stars earned from friends, and then loads the StageSelector stage.
 * Data comes from the IDGameCenterWrapper singleton: a login reports the global hi-score, a
 * successful report requests the app friends, and EvAllAppFriendsLoaded passes the cached and
 * fresh sorted lists to EvBeatenFriend. EvBeatenFriend merges them into m_vCashedFriendsList,
 * builds one slot per entry, and StartAnim picks one entry to move at a time. Update then steps a
 * small state machine (refresh score, move the row, wait, pick the next move) until the cached
 * list matches the current one, and EvAnimationCompleted then hands the final slot order to the
 * scroller. Offline with a non-empty cache, InitDialog feeds the cached friends into the same
 * path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogConsoleStageFriendsToBeat : TDialog
{
	/// <summary>
	/// Raised at the start of ShowDialog, before the base dialog is shown.
	/// </summary>
	public static event System.Action EventDialogShowed;
	public static event System.Action EventDialogActivated;
	/// <summary>
	/// Steps of the row animation run by Update. UPDATING_SCORES has no case in Update, so nothing
	/// advances in it; EvBeatenFriend switches it to WAIT_TO_REFRESH_SCORE when a move is pending.
	/// </summary>
	private enum EAnimState
	{
		NOT_ACTIVE = 0,
		MOVING_PLAYER = 1,
		WAIT_AFTER_MOVING_PLAYER = 2,
		MOVING_FOCUS = 3,
		WAIT_TO_REFRESH_SCORE = 4,
		WAIT_AFTER_REFRESH_SCORE = 5,
		UPDATING_SCORES = 6,
	}


	[Header("Dialog Friends To Beat")]
	public AnimationCurve _AnimTimeFocus;
	
	
	[Header("Prefabs")]
	public GameObject _FriendPrefab;
	
	
	[Header("Scroll Settings")]
	public Transform _AllItems;
	public DialogCOScrollerOpt _Scroll;
	public float _AnimScrollSpeed = -82.0f;
	
	[Header("Colors")]
	public SOColor _SOPlayerNameColor;
	public Color _PlayerChangedColor;
	
	[Header("Dialog Status")]
	public GameObject _TextUpdating;
	public GameObject _TextError;
	public TextMesh _TextErrorDescription;
	
	[Header("Switchers")]
	public SliderHorizontal _AndroidSwitcherGPlus;
	
	[Header("Times")]
	public float _TimeWaitBeforeRefreshScore = 0.5f;
	public float _TimeWaitAfterRefreshScore = 0.5f;
	public float _TimeMovingPlayer = 0.5f;
	public float _TimeWaitAfterMovingPlayer = 0.5f;
	public float _TimeMovingFocus = 0.5f;
	
	[Header("Localization")]
	public string _LIDErrorNoInternet = "ID_M_083";
	public string _LIDErrorUnknown = "ID_M_077";
	public string _LIDErrorNoEntries = "ID_M_078";
	public string _LIDErrorRetrievingFriends = "ID_M_074";
	public string _LIDErrorReportingScore = "ID_M_076";
	
	[Header("Sfx")]
	public AudioSource _SfxCollectStars;
	/// <summary>
	/// Seconds between two harvest steps in StartAnimCollectingStars.
	/// </summary>
	public float _TimeBtwCollectingStars = 0.15f;
	
	[Header("Fake Scores")]
	public FakeHiScoreManager _FakeScoresManager;
	
	
	/// <summary>
	/// Connectivity remembered at pause, so resuming can tell that the connection has come back.
	/// </summary>
	protected bool m_bWasInternetBeforePause = true;
	
	private EAnimState m_eAnimState;
	/// <summary>
	/// One slot per entry of m_vCashedFriendsList, in the same order. StartAnim reorders both with
	/// the same RemoveAt/Insert pair, so slot i always shows cached entry i.
	/// </summary>
	protected List<HiScoreEntryStageFriendToBeat> m_vFriendsSlot = new List<HiScoreEntryStageFriendToBeat>();
	/// <summary>
	/// Slot lookup by friend id, filled in InitSlot and used to route avatars that arrive later.
	/// </summary>
	protected Dictionary<string, HiScoreEntryStageFriendToBeat> m_vFriendsSlotDictionary = new Dictionary<string, HiScoreEntryStageFriendToBeat>();
	/// <summary>
	/// Order currently on screen, brought toward m_vCurrentFriendsList one move at a time. It is
	/// the list object passed to EvBeatenFriend, not a copy.
	/// </summary>
	protected List<IDSocialUserData> m_vCashedFriendsList = new List<IDSocialUserData>();
	/// <summary>
	/// Freshly retrieved sorted list that the animation works toward.
	/// </summary>
	protected List<IDSocialUserData> m_vCurrentFriendsList  = new List<IDSocialUserData>();
	/// <summary>
	/// Id lookups for both lists; entries with a null or empty id are left out.
	/// </summary>
	protected Dictionary<string, IDSocialUserData> m_vCachedFriendsDictionary = new  Dictionary<string, IDSocialUserData>();
	protected Dictionary<string, IDSocialUserData> m_vCurrentFriendsDictionary  = new Dictionary<string, IDSocialUserData>();
	
	protected bool m_bError		= false;
	/// <summary>
	/// Set when the global hi-score report succeeds and cleared on Stage.EventStartGame.
	/// </summary>
	protected bool m_bReportScoreCompleted = false;
	protected bool m_bRetrievingAppFriends = false;
	/// <summary>
	/// When true, every timed step jumps its timer to the end, so a move finishes in one frame.
	/// StartAnim sets it from the negation of _Scroll.ItemsVisible.
	/// </summary>
	protected bool m_bSkipSlotAnimation = false;
	
	
	
	/// <summary>
	/// -1 when no move is pending. Otherwise end is the first index where the lists differ and
	/// start is the last cached index that holds that entry. Example: cached [A,B,P,C] and current
	/// [A,C,B,P] give end 1 and start 3.
	/// </summary>
	protected int m_nStartAnimIndex		= -1;
	protected int m_nEndAnimIndex		= -1;
	/// <summary>
	/// Index of the local player's slot, -1 if absent. StartAnim keeps it in step as rows move.
	/// </summary>
	protected int m_nPlayerIndex;
	/// <summary>
	/// Friends that overtook the player. CalcNumPlayersBeatedMe clamps it to 0..6, and StartAnim
	/// decrements it for each move that passes the player, so it can go below zero.
	/// </summary>
	protected int m_nNumPlayersBeatedMe;
	/// <summary>
	/// Stars harvested during this visit, saved to PlayerPrefs when leaving.
	/// </summary>
	protected int m_nNumCollectedStars 	= 0;
	/// <summary>
	/// Slot index where CollectSelectedStar resumes its scan; it only moves forward.
	/// </summary>
	private int m_nCollectedStarIndex = 0;
	
	/// <summary>
	/// One timer per animation state. Each is reset to 0 when its state finishes.
	/// </summary>
	protected float m_fUpdateMovingTimer			= 0.0f;
	protected float m_fUpdateWaitToRefreshTimer		= 0.0f;
	protected float m_fUpdateWaitAfterRefreshTimer	= 0.0f;
	protected float m_fUpdateWaitAfterMovingPlayerTimer = 0.0f;
	
	/// <summary>
	/// Total distance for the current MOVING_PLAYER step. Align applies to the rows pushed down,
	/// Selected to the climbing row, and All to the whole list when the climbing row is the player.
	/// </summary>
	protected float m_fDeltaFocusAlign		= 0.0f;
	protected float m_fDeltaFocusAll		= 0.0f;
	protected float m_fDeltaFocusSelected	= 0.0f;
	
	/// <summary>
	/// Portion of each total already applied, so each frame moves only the difference up to the
	/// curve's new target.
	/// </summary>
	protected float m_fPrevDeltaFocusAlign		= 0.0f;
	protected float m_fPrevDeltaFocusAll			= 0.0f;
	protected float m_fPrevDeltaFocusSelected		= 0.0f;
	
	/// <summary>
	/// Guard so InitStart runs only once.
	/// </summary>
	protected bool m_bInitStartPerformed;
	/// <summary>
	/// Scroller's local position from the scene, captured in Awake.
	/// </summary>
	protected Vector3 m_vScrollInitPos;
	
	/// <summary>
	/// Copied from TutorialManager.IsCompleted in EvBeatenFriend; when false, every slot starts
	/// with zero stars.
	/// </summary>
	protected bool m_bShowCollectCoins = true;
	
	/// <summary>
	/// True while at least one slot still has stars to harvest.
	/// </summary>
	public bool HasStarsToCollect
	{
		get
		{
			for(int i=0; i<m_vFriendsSlot.Count; i++)
			{
				if(m_vFriendsSlot[i].HasStarsToHarvest)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Setting true also hides the error text. That nested assignment sets false, so the two
	/// setters never recurse more than one level.
	/// </summary>
	protected bool TextUpdatingVisible
	{
		set
		{
			_TextUpdating.SetActive(value);

			if(value)
				TextErrorVisible = false;
		}
	}

	protected bool TextErrorVisible
	{
		set
		{
			_TextError.SetActive(value);
			
			if(value)
				TextUpdatingVisible = false;		
		}
	}

	/// <summary>
	/// True clears both status texts; false changes nothing.
	/// </summary>
	protected bool DialogSocialsVisible
	{
		set
		{
			if(value)
			{
				TextUpdatingVisible = false;
				TextErrorVisible = false;
			}
			else
			{
			}
		}
	}

	public bool IsError
	{
		get
		{
			return m_bError;
		}
	}
	
	/// <summary>
	/// AudioSource on this object, played by SwitchSlots when present.
	/// </summary>
	protected AudioSource m_COAudio;
	/// <summary>
	/// _Components as configured in the scene, kept in Awake so InitSlots can restore them after
	/// rebuilding slots.
	/// </summary>
	protected TDialogComponent[] m_tBaseComponents;
	
	public int NumCollectedStars
	{
		get
		{
			return m_nNumCollectedStars;
		}
	}
	
	/// <summary>
	/// Skips forward over slots with no stars, then harvests the first slot that has some, adds its
	/// count to the total and plays the sound. The cursor stays on that slot, so the next call
	/// starts its scan there. Past the last slot it does nothing.
	/// </summary>
	public void CollectSelectedStar()
	{
		while(m_nCollectedStarIndex < m_vFriendsSlot.Count && m_vFriendsSlot[m_nCollectedStarIndex].StarsToHarvest == 0)
		{
			m_nCollectedStarIndex++;
		}
		if(m_nCollectedStarIndex < m_vFriendsSlot.Count)
		{
			m_nNumCollectedStars += m_vFriendsSlot[m_nCollectedStarIndex].StarsToHarvest;
			m_vFriendsSlot[m_nCollectedStarIndex].HarvestStars();
			_SfxCollectStars.PlayOneShot(_SfxCollectStars.clip);
		}
	}
	
	/// <summary>
	/// Harvests every slot and returns the sum without adding it to m_nNumCollectedStars;
	/// EvBtnNextPressed adds it.
	/// </summary>
	public int CollectAllStars()
	{
		int nNumCollectedStars = 0;
		for(int i=0; i<m_vFriendsSlot.Count; i++)
		{
			nNumCollectedStars += m_vFriendsSlot[i].StarsToHarvest;
			m_vFriendsSlot[i].HarvestStars();
		}
		return nNumCollectedStars;
	}

	public override void ShowDialog()
	{
		if(EventDialogShowed != null)
			EventDialogShowed();
		
		base.ShowDialog();

		// Removing before adding keeps a single subscription even when the dialog is shown again
		// without being destroyed.
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;
		FadeScreen.EventEndHiding += EvFadeScreenEndHiding;

		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
		
		_Scroll.ScrollEnabled = false;

		// Chooses between the error text, the login state and loading friends, based on login,
		// connection and cache.
		InitDialog();
	}

	/// <summary>
	/// The Select virtual button behaves like the Next button.
	/// </summary>
	void GameInput_EventVirtualButtonPressed (GameInput.EVirtualButton eButton, int nPlayerID)
	{
		if(eButton == GameInput.EVirtualButton.Select)
		{
			EvBtnNextPressed();
		}
	}

	
	public override void HideDialog()
	{
		base.HideDialog();
	}
	
	/// <summary>
	/// -1 never counts as the player, even when m_nPlayerIndex is -1 itself.
	/// </summary>
	private bool IsPlayer(int nPlayerIndex)
	{
		return nPlayerIndex != -1 && m_nPlayerIndex == nPlayerIndex;
	}
	
	/// <summary>
	/// True while a move is pending, i.e. both indices are set.
	/// </summary>
	private bool IsAnimActive
	{
		get{ return m_nStartAnimIndex != -1 && m_nEndAnimIndex != -1; }
	}
	
	
	public override void Awake()
	{
		base.Awake();
		
		// Keeps the scene's component list, because InitSlots reassigns _Components after building
		// slots.
		m_tBaseComponents = _Components;
		
		// Subscriptions to static events; OnDestroy removes them so a destroyed dialog is not
		// called back.
		Stage.EventStartGame += EvStartGame;
		
		RegisterEventsForScore();
		
		m_COAudio = GetComponent<AudioSource>();
		
		_AndroidSwitcherGPlus.EventBtnUp += EvSwitcherGPlusUp;
		_AndroidSwitcherGPlus.EventBtnClick += EvSwitcherGPlusClick;
		
		_Scroll.EventClicked += EvScrollerClicked;
		
		m_vScrollInitPos = _Scroll.transform.localPosition;
	}

	/// <summary>
	/// Detaches every static handler and any pending avatar request, so that no callback reaches
	/// this object after destruction.
	/// </summary>
	public override void OnDestroy()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		Stage.EventStartGame -= EvStartGame;
		UnregisterEventsForScore();
		UnregisterEventsForGameCenter();
		IDGameCenterWrapper.EventLogInSuccess -= EvLoggedToIDServiceSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLoggedToGCFailed;
		
		if(m_pActionRetieveAvatars != null)
		{
			m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
			m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
			m_pActionRetieveAvatars = null;
		}
		
		base.OnDestroy();
	}
	
	protected override void Start()
	{
		base.Start();

		InitStart();
	}
	
	/// <summary>
	/// Runs once: hides the dialog with the updating text shown and turns Update off until an
	/// animation starts.
	/// </summary>
	protected virtual void InitStart()
	{
		if(m_bInitStartPerformed)
			return;
		
		TextUpdatingVisible = true;
		HideDialog();
	    enabled = false;
		
		m_bInitStartPerformed = true;
	}
	
	/// <summary>
	/// Not logged in, or offline with an empty friend cache: offline-without-cache shows the
	/// no-internet error, and otherwise the status texts are simply cleared. Logged in with a
	/// connection or a cache: shows the updating text, hides it again at once if a move is pending
	/// or a current list already exists, and when offline loads the cached friends immediately.
	/// </summary>
	protected virtual void InitDialog()
	{
		if(!TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn || (!SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.NumCachedAppFriends == 0))
		{
			if(!SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.NumCachedAppFriends == 0)
				ShowError(TSingleton<LocalizationManager>.singleton.GetText(_LIDErrorNoInternet));
			else
				DialogSocialsVisible = true;
		}
		else
		{
			TextUpdatingVisible = true;

			if(m_vFriendsSlot.Count == 0)
				DialogSocialsVisible = false;
			
			// Update stays off here; EvFadeScreenEndHiding or EvBeatenFriend enables it when a
			// move is ready.
			enabled = false;
			
			if(m_nEndAnimIndex != -1 && m_nStartAnimIndex != -1 || m_vCurrentFriendsList.Count > 0)
				TextUpdatingVisible = false;
			
			if(!SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.NumCachedAppFriends > 0)
				EvAllAppFriendsLoaded(TSingleton<IDGameCenterWrapper>.singleton.GetSortedAppFriends());
		}
	}
	
	/// <summary>
	/// Called only while the component is enabled; NOT_ACTIVE disables it, so the state machine
	/// stops ticking.
	/// </summary>
	private void Update()
	{
		switch(m_eAnimState)
		{
		case EAnimState.NOT_ACTIVE:
			enabled = false;
			break;
			
			case EAnimState.MOVING_FOCUS:
			UpdateMovingFocus();
			break;

			case EAnimState.MOVING_PLAYER:
			UpdateMovingPlayer();
			break;

			case EAnimState.WAIT_TO_REFRESH_SCORE:
			UpdateWaitToRefreshScore();
			break;
			
			case EAnimState.WAIT_AFTER_MOVING_PLAYER:
			UpdateWaitAfterMovingPlayer();
			break;
			
			case EAnimState.WAIT_AFTER_REFRESH_SCORE:
			UpdateWaitAfterRefreshScore();
			break;
		}
	}
	
	/// <summary>
	/// Pausing records connectivity. Resuming while visible, with a connection that was missing at
	/// pause time, re-runs InitDialog and, when logged in, hides the old slots and requests the
	/// friends again.
	/// </summary>
	private void OnApplicationPause(bool bPause)
	{
		if(bPause)
		{
			m_bWasInternetBeforePause = SystemManager.IsInternetConnection;
		}
		else if(!m_bWasInternetBeforePause && SystemManager.IsInternetConnection && Visible)
		{
			InitDialog();
			
			if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
			{
				HideAllSlots();
				TextUpdatingVisible = true;
	        	RegisterEventsForGameCenter();
				// The result arrives through EvAllAppFriendsLoaded, which was just re-subscribed.
				TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends("SFR_GlobalHS");
			}
		}
	}
	
	private void UpdateWaitAfterMovingPlayer()
	{
		// With skipping on, the timer is set to the limit, so the step ends on this frame.
		if(!m_bSkipSlotAnimation)
		{
			m_fUpdateWaitAfterMovingPlayerTimer += Time.deltaTime;
		}
		else
		{
			m_fUpdateWaitAfterMovingPlayerTimer = _TimeWaitAfterMovingPlayer;
		}
		if(m_fUpdateWaitAfterMovingPlayerTimer >= _TimeWaitAfterMovingPlayer)
		{
			m_fUpdateWaitAfterMovingPlayerTimer = 0.0f;
			// EvEndMovingPlayer completes the move and decides whether another one follows.
			EvEndMovingPlayer();
		}
	}
	
	/// <summary>
	/// Moves the climbing row and the rows it passes with eased, incremental deltas. When the timer
	/// reaches _TimeMovingPlayer, it switches to the wait after moving.
	/// </summary>
	private void UpdateMovingPlayer()
	{
		if(!m_bSkipSlotAnimation)
		{
			m_fUpdateMovingTimer += Time.deltaTime;
		}
		else
		{
			m_fUpdateMovingTimer = _TimeMovingPlayer;
		}

		// Clamping makes the last frame evaluate the curve at exactly 1, so the accumulated
		// movement equals curve(1) times the total.
		if(m_fUpdateMovingTimer >= _TimeMovingPlayer)
			m_fUpdateMovingTimer = _TimeMovingPlayer;

		float fDelta = 0.0f;
		float fAlignDelta = 0.0f;
		
		// Target minus already-applied gives this frame's step. Example: total -10, curve 0.5 at
		// the previous frame and 0.8 now gives -8 - (-5) = -3.
		fDelta = _AnimTimeFocus.Evaluate(m_fUpdateMovingTimer / _TimeMovingPlayer) * m_fDeltaFocusAlign - m_fPrevDeltaFocusAlign;
		m_fPrevDeltaFocusAlign += fDelta;
		// Rows end+1..start move by the align delta, i.e. one row height down, to open the gap
		// above them.
		_Scroll.MoveItems(fDelta, m_nEndAnimIndex + 1, m_nStartAnimIndex);
		fAlignDelta = fDelta;
		fDelta = _AnimTimeFocus.Evaluate(m_fUpdateMovingTimer / _TimeMovingPlayer) * m_fDeltaFocusSelected - m_fPrevDeltaFocusSelected;
		m_fPrevDeltaFocusSelected += fDelta;
		// The climbing row alone moves up by its full distance.
		_Scroll.MoveItems(fDelta, m_nEndAnimIndex, m_nEndAnimIndex);

		// When the climbing row is the player, the whole list scrolls by the All delta as well.
		if(IsPlayer(m_nEndAnimIndex))
		{
			fDelta = _AnimTimeFocus.Evaluate(m_fUpdateMovingTimer / _TimeMovingPlayer) * m_fDeltaFocusAll - m_fPrevDeltaFocusAll;
			m_fPrevDeltaFocusAll += fDelta;
			_Scroll.MoveItems(fDelta, 0, _Scroll._Items.Length-1);
		}
		else if(m_nEndAnimIndex < m_nPlayerIndex && m_nStartAnimIndex >= m_nPlayerIndex && m_nPlayerIndex >= 7 && m_nNumPlayersBeatedMe < 0 && _Scroll.CanMoveUp(-fAlignDelta))
		{
			_Scroll.MoveItems(-fAlignDelta, 0, _Scroll._Items.Length-1);
		}
		
		if(m_fUpdateMovingTimer >= _TimeMovingPlayer)
		{
			m_fUpdateMovingTimer = 0.0f;
			m_eAnimState = EAnimState.WAIT_AFTER_MOVING_PLAYER;
		}
	}

	private void UpdateAfterMovingPlayer()
	{
		if(!m_bSkipSlotAnimation)
		{
			m_fUpdateWaitAfterMovingPlayerTimer += Time.deltaTime;
		}
		else
		{
			m_fUpdateWaitAfterMovingPlayerTimer = _TimeWaitAfterMovingPlayer;
		}
		if(m_fUpdateWaitAfterMovingPlayerTimer >= _TimeWaitAfterMovingPlayer)
		{
			m_fUpdateWaitAfterMovingPlayerTimer = 0.0f;
			m_eAnimState = EAnimState.MOVING_FOCUS;
		}
	}

	/// <summary>
	/// Happens in a single frame: highlights the row that just reached its new place, then waits
	/// before refreshing its score.
	/// </summary>
	private void UpdateMovingFocus()
	{
		m_eAnimState = EAnimState.WAIT_TO_REFRESH_SCORE;
		
		SelectPlayer(m_nEndAnimIndex);
	}
	
	/// <summary>
	/// After the wait, the climbing row is given its current score, then the state moves on to the
	/// wait after the refresh.
	/// </summary>
	private void UpdateWaitToRefreshScore()
	{
		if(!m_bSkipSlotAnimation)
		{
			m_fUpdateWaitToRefreshTimer += Time.deltaTime;
		}
		else
		{
			m_fUpdateWaitToRefreshTimer = _TimeWaitBeforeRefreshScore;
		}
		if(m_fUpdateWaitToRefreshTimer >= _TimeWaitBeforeRefreshScore)
		{
			m_fUpdateWaitAfterRefreshTimer = 0.0f;
			m_fUpdateWaitToRefreshTimer = 0.0f;
			
			m_fUpdateMovingTimer = 0.0f;
			m_fUpdateWaitAfterMovingPlayerTimer = 0.0f;
			
			m_eAnimState = EAnimState.WAIT_AFTER_REFRESH_SCORE;
			
			// Indexing by m_nEndAnimIndex is valid because StartAnim already moved the entry to
			// that index in the cached list and in the slot list.
			m_vCashedFriendsList[m_nEndAnimIndex]._Value = m_vCurrentFriendsList[m_nEndAnimIndex]._Value;
			m_vFriendsSlot[m_nEndAnimIndex].SetFriendScore((int)m_vCashedFriendsList[m_nEndAnimIndex]._Value);
		}
	}
	
	/// <summary>
	/// After the wait, computes the totals for MOVING_PLAYER and starts it.
	/// </summary>
	private void UpdateWaitAfterRefreshScore()
	{
		if(!m_bSkipSlotAnimation)
		{
			m_fUpdateWaitAfterRefreshTimer += Time.deltaTime;
		}
		else
		{
			m_fUpdateWaitAfterRefreshTimer = _TimeWaitAfterRefreshScore;
		}
		if(m_fUpdateWaitAfterRefreshTimer >= _TimeWaitAfterRefreshScore)
		{
			m_fUpdateWaitAfterRefreshTimer = 0.0f;
			m_fUpdateWaitToRefreshTimer = 0.0f;

			m_fUpdateMovingTimer = 0.0f;
			m_fUpdateWaitAfterMovingPlayerTimer = 0.0f;
			
			m_fPrevDeltaFocusAlign = 0.0f;
			m_fPrevDeltaFocusAll = 0.0f;
			m_fPrevDeltaFocusSelected = 0.0f;
			
			m_eAnimState = EAnimState.MOVING_PLAYER;
			
			// Example: row height 10, start 3 and end 1 give align -10 for the passed rows and
			// selected +20 for the climbing row.
			m_fDeltaFocusAlign = -_Scroll._ItemExt.y;
			m_fDeltaFocusSelected = _Scroll._ItemExt.y * (m_nStartAnimIndex - m_nEndAnimIndex);
			
			// Uses the row's position plus start row heights, measured against half the scroll
			// height minus half a row. If that is smaller than the selected delta, the whole list
			// scrolls only by its negation; otherwise it scrolls by exactly -selected, which keeps
			// the climbing row where it is on screen.
			if(_Scroll._Items[m_nEndAnimIndex].localPosition.y + (m_nStartAnimIndex * _Scroll._ItemExt.y) - (_Scroll._ScrollHeight / 2.0f - _Scroll._ItemExt.y / 2.0f) < m_fDeltaFocusSelected)
			{
				m_fDeltaFocusAll = -(_Scroll._Items[m_nEndAnimIndex].localPosition.y + (m_nStartAnimIndex * _Scroll._ItemExt.y) - (_Scroll._ScrollHeight / 2.0f - _Scroll._ItemExt.y / 2.0f));
			}
			else
			{
				m_fDeltaFocusAll = -m_fDeltaFocusSelected;
			}
			
			// For a player at index 7 or more, if the row would end above -(half height - 3.5
			// rows), the All delta is recomputed so the row ends exactly at that line.
			if(m_nEndAnimIndex == m_nPlayerIndex && m_nPlayerIndex >= 7)
			{
				if(_Scroll._Items[m_nEndAnimIndex].localPosition.y + m_fDeltaFocusSelected > -(_Scroll._ScrollHeight * 0.5f - _Scroll._ItemExt.y * 3.5f))
				{
					m_fDeltaFocusAll = -(_Scroll._ScrollHeight * 0.5f - _Scroll._ItemExt.y * 3.5f) - (_Scroll._Items[m_nEndAnimIndex].localPosition.y + m_fDeltaFocusSelected);
				}
			}
			
			// Temporary z offset of -4 for the duration of the move; EvEndMovingPlayer adds the 4
			// back.
			_Scroll._Items[m_nEndAnimIndex].localPosition += new Vector3(0.0f, 0.0f, -4.0f);

			// The row that reaches the top hides its background line and the row below shows one.
			if(m_nEndAnimIndex == 0)
			{
				m_vFriendsSlot[0].BgrLineVisile = false;
				
				if(m_vFriendsSlot.Count > 1)
					m_vFriendsSlot[1].BgrLineVisile = true;
			}
		}
	}
	
	/// <summary>
	/// Restores the row's background and depth, writes its current rank as two digits (rank 3 shows
	/// as "03") and raises the ranks of the passed rows. It then asks StartAnim for the next move,
	/// or finishes the animation when there is none.
	/// </summary>
	private void EvEndMovingPlayer()
	{
		m_vFriendsSlot[m_nEndAnimIndex].SetBgrColor(0);

		if(m_nEndAnimIndex < m_vFriendsSlot.Count)
		{
			m_vFriendsSlot[m_nEndAnimIndex].FriendIndex = m_vCurrentFriendsList[m_nEndAnimIndex]._Rank.ToString("D2");
		}
		else
		{
			Debug.LogError("DialogStageFriendsToBeat -> EvEndMovingPlayer -> Nie powinien tu wejsc !");
		}
		
		// Passed rows are end+1..start, each of which dropped one place.
		SetPositionNr(m_nEndAnimIndex, m_nStartAnimIndex);
		_Scroll._Items[m_nEndAnimIndex].localPosition += new Vector3(0.0f, 0.0f, 4.0f);

	    // StartAnim(false) already reorders the lists for the next move, so MOVING_FOCUS can
	    // highlight it on the next frame.
	    enabled = StartAnim(false);
		_Scroll.ScrollEnabled = false;
		
		if(enabled)
		{
			m_eAnimState = EAnimState.MOVING_FOCUS;
		}
		else
		{
			m_eAnimState = EAnimState.NOT_ACTIVE;
			EvAnimationCompleted(false);
		}
	}
	
	/// <summary>
	/// Routes a component press by its GameObject name; only the login button is handled.
	/// </summary>
	protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
		switch(coDialogComponent.name)
		{
			case "BtnLogInG+":
				EvBtnLoginToGCPressed();
			break;
		}
	}
	
	/// <summary>
	/// Runs only when not logged in. It stops any pending delayed init, sets the switcher to on,
	/// hides slots, clears any pending move and starts a login whose handlers remove themselves
	/// after either outcome.
	/// </summary>
	protected virtual void EvBtnLoginToGCPressed()
	{	
    	if(!TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
    	{
			StopCoroutine("DelayedInit");
			_AndroidSwitcherGPlus.Value = 1.0f;
			_AndroidSwitcherGPlus.PrevValue = 1.0f;
	        HideAllSlots();
	        TextUpdatingVisible = true;
	        DialogSocialsVisible = false;

			m_eAnimState	= EAnimState.NOT_ACTIVE;
			m_nStartAnimIndex	= -1;
			m_nEndAnimIndex		= -1;
			m_fUpdateMovingTimer = 0.0f;
			enabled = false;
			IDGameCenterWrapper.EventLogInSuccess -= EvLoggedToIDServiceSuccess;
			IDGameCenterWrapper.EventLogInFailed -= EvLoggedToGCFailed;
			IDGameCenterWrapper.EventLogInSuccess += EvLoggedToIDServiceSuccess;
			IDGameCenterWrapper.EventLogInFailed += EvLoggedToGCFailed;
        	TSingleton<IDGameCenterWrapper>.singleton.LogIn();
	   	}
	}
	
	/// <summary>
	/// Login success: starts the chain report score, then EvReportScoreFinished, then
	/// RetrieveAppFriends, then EvAllAppFriendsLoaded. The UPDATING_SCORES state lets
	/// EvBeatenFriend start the animation itself.
	/// </summary>
	private void EvLoggedToIDServiceSuccess()
	{
		m_eAnimState = EAnimState.UPDATING_SCORES;
		RegisterEventsForGameCenter();
		TSingleton<IDGameCenterWrapper>.singleton.ReportScore(GlobalGameData.GlobalHiScore, "SFR_GlobalHS");
		
		IDGameCenterWrapper.EventLogInSuccess -= EvLoggedToIDServiceSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLoggedToGCFailed;
	}
	
	/// <summary>
	/// Login failure re-runs InitDialog one frame later through DelayedInit.
	/// </summary>
	private void EvLoggedToGCFailed(string strError)
	{
		IDGameCenterWrapper.EventLogInSuccess -= EvLoggedToIDServiceSuccess;
		IDGameCenterWrapper.EventLogInFailed -= EvLoggedToGCFailed;
		
		StopCoroutine("DelayedInit");
		StartCoroutine(DelayedInit());
	}
	
	/// <summary>
	/// Waits one frame before InitDialog, so it sees the state as it is after the login callback.
	/// </summary>
	private System.Collections.IEnumerator DelayedInit()
	{
		yield return null;
		InitDialog();
	}
	
	/// <summary>
	/// Unsubscribing first prevents a second handler when this is called more than once.
	/// </summary>
	protected virtual void RegisterEventsForScore()
	{
		UnregisterEventsForScore();
        IDGameCenterWrapper.EventReportScoreSuccess += EvReportScoreFinished;
        IDGameCenterWrapper.EventReportScoreFailed += EvReportScoreFailed;
	}
	
	protected virtual void UnregisterEventsForScore()
	{
        IDGameCenterWrapper.EventReportScoreSuccess -= EvReportScoreFinished;
        IDGameCenterWrapper.EventReportScoreFailed -= EvReportScoreFailed;
	}
	
	private void UnregisterEventsForGameCenter()
	{
        IDGameCenterWrapper.EventRetrieveAppFriendsCompleted -= EvAllAppFriendsLoaded;
	}
	
	/// <summary>
	/// Re-subscribes the friends-loaded handler without duplicating it; EvAllAppFriendsLoaded
	/// removes it again on arrival.
	/// </summary>
	private void RegisterEventsForGameCenter()
	{
		UnregisterEventsForGameCenter();
		
        IDGameCenterWrapper.EventRetrieveAppFriendsCompleted += EvAllAppFriendsLoaded;
	}
		
	/// <summary>
	/// Escape behaves exactly like the Next button.
	/// </summary>
	public override void EvKeyESCPressed()
	{
		EvBtnNextPressed();
	}
	
	/// <summary>
	/// The first press with stars pending starts harvesting them one by one. A press while that
	/// runs stops it and harvests the rest at once. A press with nothing to harvest saves the
	/// total, drops the input handler, stops coroutines, raises EventBtnNextPressed and loads the
	/// StageSelector stage.
	/// </summary>
	public void EvBtnNextPressed()
	{
		if(HasStarsToCollect && m_AnimCollectingStars == null)
		{
			m_AnimCollectingStars = StartAnimCollectingStars();
			StartCoroutine(m_AnimCollectingStars);
		}
		else
		{
			if (m_AnimCollectingStars != null)
			{
				StopCoroutine (m_AnimCollectingStars);
				
				m_AnimCollectingStars = null;
				
				if(HasStarsToCollect)
				{
					m_nNumCollectedStars += CollectAllStars();
					_SfxCollectStars.PlayOneShot(_SfxCollectStars.clip);
				}
			}
			
			PlayerPrefsWrapper.SetIntSecure("NumCollecteStarsFromFriends", m_nNumCollectedStars);
			
			GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
			StopAllCoroutines();
			m_eAnimState = EAnimState.NOT_ACTIVE;
			
			if(EventBtnNextPressed != null)
				EventBtnNextPressed(this);
			
			TSingleton<LevelLoadingScreen>.singleton.LoadStage("StageSelector",true,true,true,false);
		}
	}
	
	public static event System.Action<DialogConsoleStageFriendsToBeat> EventBtnNextPressed;
	
	private IEnumerator m_AnimCollectingStars;
	
	/// <summary>
	/// Harvests one slot right away and then one more every _TimeBtwCollectingStars until the
	/// cursor passes the last slot; it clears its own handle at the end so a later press can leave.
	/// </summary>
	private IEnumerator StartAnimCollectingStars()
	{
		CollectSelectedStar();
		
		while(m_nCollectedStarIndex < m_vFriendsSlot.Count)
		{
			yield return new WaitForSeconds (_TimeBtwCollectingStars);
			CollectSelectedStar();
		}
		m_AnimCollectingStars = null;
	}
	
	
	/// <summary>
	/// One-shot FadeScreen handler: unsubscribes itself, then hides the dialog and raises
	/// EventEndFadingToSelectStage.
	/// </summary>
	public void EvEndFadingToDialogSelectStage()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToDialogSelectStage;
		
		ShowDialogSelectStage();			
	}

	private void ShowDialogSelectStage()
	{
		HideDialog();
		
		if(EventEndFadingToSelectStage != null)
			EventEndFadingToSelectStage();
	}
	
	private IDGCActionRetrieveAvatars m_pActionRetieveAvatars;
	
	/// <summary>
	/// With a non-empty list, destroys the old slots, creates one slot per entry in list order,
	/// requests big avatars for all ids, hands the slot transforms to the scroller and counts the
	/// friends who overtook the player. With an empty list, the old slots are only hidden.
	/// </summary>
	private void InitSlots(List<IDSocialUserData> vAllAppFriends, Dictionary<string, IDSocialUserData> vFriendsWithStars)
	{
		m_nPlayerIndex = -1;
		m_nNumPlayersBeatedMe = 0;
		
		if(vAllAppFriends.Count > 0)
		{	
			m_vFriendsSlotDictionary.Clear();
			
			for(int i=0; i<m_vFriendsSlot.Count; i++)
			{
				Destroy(m_vFriendsSlot[i].gameObject);
			}
			
			
			m_vFriendsSlot.Clear();
			
				string[] arrayIds = new string[vAllAppFriends.Count];
				for(int i=0; i<vAllAppFriends.Count; i++)
				{
					CreateSlot();
					InitSlot(i, m_vFriendsSlot[i], vAllAppFriends[i]);
					arrayIds[i] = vAllAppFriends[i].Id;
				}
			
				// Detaches the previous avatar request so its late result cannot land on the new
				// slots.
				if(m_pActionRetieveAvatars != null)
				{
					m_pActionRetieveAvatars.EventFailed -= EvRetrieveAvatarsFailed;
					m_pActionRetieveAvatars.EventSuccess -= EvRetrieveAvatarsSuccess;
				}
				
				TSingleton<IDGameCenterWrapper>.singleton.RetrieveUsersAvatar(arrayIds, out m_pActionRetieveAvatars, 
					IDGameCenterWrapper.EAvatarSize.BIG, 
					new System.Action<IDGCActionRetrieveAvatars>(EvRetrieveAvatarsSuccess), 
					new System.Action<IDGCActionRetrieveAvatars>(EvRetrieveAvatarsFailed)
				);
			
			// Restores the scene's component list captured in Awake.
			_Components = m_tBaseComponents;

			Transform[] arrayTransform = new Transform[m_vFriendsSlot.Count];
			for(int i=0; i<arrayTransform.Length; i++)
			{
				arrayTransform[i] = m_vFriendsSlot[i].COTransform;
			}
			
			_Scroll.SetItems(arrayTransform, 0.0f);
			
			
			_Scroll.ScrollEnabled = false;
			
			UpdateScrollPosition();
			CalcNumPlayersBeatedMe(m_nPlayerIndex);
		}
		else
		{
			HideAllSlots();
		}
	}
	
	private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
	}
	
	/// <summary>
	/// Avatars are matched to slots by id, because the slots may have been reordered since the
	/// request; ids without a slot are ignored.
	/// </summary>
	private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
	{
		m_pActionRetieveAvatars = null;
		
		for(int i=0; i<pAction.Users.Count; i++)
		{
			if(m_vFriendsSlotDictionary.ContainsKey(pAction.Users[i]._Id))
				m_vFriendsSlotDictionary[pAction.Users[i]._Id].SetAvatar(pAction.Users[i].Avatar, pAction.Users[i].Id);
		}
	}

	private void	UpdateScrollPosition()
	{
	}
	
	/// <summary>
	/// The first slot goes at the prefab's own local position, and each following one a row height
	/// lower, so slots stack downward in list order.
	/// </summary>
	private void CreateSlot()
	{
		Vector3 vPos = Vector3.zero;
		if(m_vFriendsSlot.Count > 0)
		{
			vPos = m_vFriendsSlot[m_vFriendsSlot.Count - 1].LocalPosition - Vector3.up * _Scroll._ItemExt.y;
		}
		else
		{
			vPos = _FriendPrefab.transform.localPosition;
		}
		
		HiScoreEntryStageFriendToBeat coFriends;
		coFriends = (Instantiate(_FriendPrefab) as GameObject).GetComponent<HiScoreEntryStageFriendToBeat>();
		
		m_vFriendsSlot.Add(coFriends);
		coFriends.Parent = _AllItems;
		coFriends.LocalPosition = vPos;
		
	}
	
	/// <summary>
	/// Stars to harvest come from PlayerPrefs under "harvest_" + id, but are zero before the
	/// tutorial is done, for the local player and for entries that are not real friends. The local
	/// player's row gets the player colours and sets m_nPlayerIndex.
	/// </summary>
	private void InitSlot(int nIndex, HiScoreEntryStageFriendToBeat coSlot, IDSocialUserData gcFriend)
	{
		coSlot.gameObject.SetActive(true);
		int nHarvestStars = PlayerPrefsWrapper.GetInt("harvest_"+gcFriend._Id, 0);
		
		if(!m_bShowCollectCoins || TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(gcFriend._Id) || !gcFriend._IsFriend)
		{
			nHarvestStars = 0;
		}
		
		// Dictionary.Add throws on a repeated id, so each entry passed to InitSlots needs a
		// distinct id.
		m_vFriendsSlotDictionary.Add(gcFriend._Id, m_vFriendsSlot[m_vFriendsSlot.Count-1]);
		
		coSlot.InitForGC(gcFriend._Rank,
			gcFriend._Alias,
			(int)gcFriend._Value,
			0,
			nHarvestStars, 
			gcFriend._Id);
		
		coSlot.SetAvatar(gcFriend.Avatar, gcFriend.Id);
		
		coSlot.IsRealFriend = gcFriend._IsFriend;
		
		if(nHarvestStars > 0)
		{
			coSlot.SetFriendID(gcFriend._Id, nIndex);
			coSlot._HarvestRoot.name = nIndex.ToString();
		}
		
		if(TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(gcFriend._Id))
		{
			coSlot.AvatarBgrVisible = true;
			coSlot.FriendNameColor	= _SOPlayerNameColor._Color;
			coSlot.FriendScoreColor	= _SOPlayerNameColor._Color;
			coSlot.IndexColor = _SOPlayerNameColor._Color;
			m_nPlayerIndex	= nIndex;
		}
		else
		{
			m_vFriendsSlot[m_vFriendsSlot.Count-1].AvatarBgrVisible = false;
		}
	}
	
	private void HideAllSlots()
	{
		for(int i=0; i<m_vFriendsSlot.Count; i++)
		{
			m_vFriendsSlot[i].gameObject.SetActive(false);
		}		
	}

	/// <summary>
	/// Counts entries whose position changed that now sit above the player but were found in the
	/// cached list below the player's cached position (cached indices are searched from the end).
	/// The count is clamped to 0..6 and used to aim the initial scroll focus.
	/// </summary>
	private void CalcNumPlayersBeatedMe(int nCurrentPlayerPos)
	{
		if(nCurrentPlayerPos > -1)
		{
			int nCurrentIndex = -1;
			
			for(int i=0; i<m_vCurrentFriendsList.Count; i++)
			{
				if(TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(m_vCurrentFriendsList[i]._Id))
				{
					nCurrentIndex = i;
					break;
				}
			}
			
			for(int i=0; i<m_vCurrentFriendsList.Count; i++)
			{
				if(m_vCurrentFriendsList[i]._Id != m_vCashedFriendsList[i]._Id || (m_vCurrentFriendsList[i]._Id == m_vCashedFriendsList[i]._Id 
				&& m_vCurrentFriendsList[i]._Value != m_vCashedFriendsList[i]._Value))
				{
					for(int j=m_vCashedFriendsList.Count-1; j>=0; j--)
					{
						if(m_vCurrentFriendsList[i]._Id == m_vCashedFriendsList[j]._Id && i < nCurrentIndex && j > nCurrentPlayerPos)
						{
							m_nNumPlayersBeatedMe++;
							break;
						}
					}
				}
			}
			
			m_nNumPlayersBeatedMe = Mathf.Clamp(m_nNumPlayersBeatedMe, 0, 6);
		}
	}
	
	/// <summary>
	/// One-shot handler for the end of the fade. It focuses the first component and, when a move is
	/// pending, starts the state machine at WAIT_TO_REFRESH_SCORE and re-enables the slots one
	/// frame later. With no slots, it waits in UPDATING_SCORES.
	/// </summary>
	private void EvFadeScreenEndHiding()
	{
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;
		
		if(EventDialogActivated != null)
			EventDialogActivated();
		
		SetFocusOnComponent(_Components[0]);
		
		if(m_nStartAnimIndex != -1 && m_nEndAnimIndex != -1)
		{
			_Scroll.ScrollEnabled = false;
			enabled = true;
			m_eAnimState = EAnimState.WAIT_TO_REFRESH_SCORE;
			TextUpdatingVisible = false;

			StartCoroutine(DelayedShowSlots());
		}
		else if(m_vFriendsSlot.Count == 0)
		{
			_Scroll.ScrollEnabled = false;
			m_eAnimState = EAnimState.UPDATING_SCORES;
			enabled = false;
		}
	}

	/// <summary>
	/// Stores both lists by reference, so the edits below change the caller's lists. It drops
	/// cached entries missing from a non-empty current list, adds new current entries to the cached
	/// list, builds slots from the cached order, and starts the first move. If there is no move, it
	/// finishes at once with stars shown.
	/// </summary>
	public void EvBeatenFriend(List<IDSocialUserData> vCachedSortedFriends, List<IDSocialUserData> vCurrentSortedFriends)
	{
		m_bShowCollectCoins = TutorialManager.IsCompleted;
		
		m_vCashedFriendsList = vCachedSortedFriends;
		m_vCurrentFriendsList = vCurrentSortedFriends;
		
		m_vCachedFriendsDictionary.Clear();
		m_vCurrentFriendsDictionary.Clear();
		for(int i=0; i<vCachedSortedFriends.Count; i++)
		{
			if(!string.IsNullOrEmpty(vCachedSortedFriends[i]._Id))
				m_vCachedFriendsDictionary.Add(vCachedSortedFriends[i]._Id, vCachedSortedFriends[i]);
		}
		for(int i=0; i<vCurrentSortedFriends.Count; i++)
		{
			if(!string.IsNullOrEmpty(vCurrentSortedFriends[i]._Id))
				m_vCurrentFriendsDictionary.Add(vCurrentSortedFriends[i]._Id, vCurrentSortedFriends[i]);
		}
		
		if(m_vCurrentFriendsDictionary.Count > 0)
		{
			List<IDSocialUserData> vFriendsToRemove = new List<IDSocialUserData>();
			
			foreach(KeyValuePair<string, IDSocialUserData> pKvp in m_vCachedFriendsDictionary)
			{
				if(!m_vCurrentFriendsDictionary.ContainsKey(pKvp.Key))
				{
					vFriendsToRemove.Add(pKvp.Value);
				}
			}
			
			for(int i=0; i<vFriendsToRemove.Count; i++)
			{
				m_vCashedFriendsList.Remove(vFriendsToRemove[i]);
				m_vCachedFriendsDictionary.Remove(vFriendsToRemove[i]._Id);
			}
		}
		else if(m_vCachedFriendsDictionary.Count > 0)
		{
			// With an empty current list, the cached entries are copied into it, so the two lists
			// agree and no move is found.
			m_vCurrentFriendsDictionary = new Dictionary<string, IDSocialUserData>(m_vCachedFriendsDictionary);
			m_vCurrentFriendsList.AddRange(m_vCashedFriendsList);
		}
		
		if(m_vCashedFriendsList.Count > 0)
		{
			// Reference rank of the first cached entry; new entries ranked better (a smaller
			// number) go on top, the rest at the bottom.
			int nLowerRank = m_vCashedFriendsList[0]._Rank;
			
			List<IDSocialUserData> vNewCurrentAppFriendsWithHigherRank = new List<IDSocialUserData>();
			List<IDSocialUserData> vNewCurrentAppFriendsWithLowerRank = new List<IDSocialUserData>();
			
			for(int i=0; i<m_vCurrentFriendsList.Count; i++)
			{
				if(!m_vCachedFriendsDictionary.ContainsKey(m_vCurrentFriendsList[i]._Id))
				{
					if(m_vCurrentFriendsList[i]._Rank < nLowerRank)
					{
						vNewCurrentAppFriendsWithHigherRank.Add(m_vCurrentFriendsList[i]);
					}
					else
					{
						vNewCurrentAppFriendsWithLowerRank.Add(m_vCurrentFriendsList[i]);
					}
				}
			}
			
			// Inserting at index 0 in reverse order keeps the new top entries in their original
			// order. Each one is a new IDSocialUserData object, not the same object held in the
			// current list.
			for(int i=vNewCurrentAppFriendsWithHigherRank.Count-1; i>=0; i--)
			{
				m_vCashedFriendsList.Insert(0, new IDSocialUserData(vNewCurrentAppFriendsWithHigherRank[i]));
				m_vCachedFriendsDictionary.Add(vNewCurrentAppFriendsWithHigherRank[i]._Id, m_vCashedFriendsList[0]);
			}
			
			for(int i=0; i<vNewCurrentAppFriendsWithLowerRank.Count; i++)
			{
				m_vCashedFriendsList.Add(new IDSocialUserData(vNewCurrentAppFriendsWithLowerRank[i]));
				m_vCachedFriendsDictionary.Add(vNewCurrentAppFriendsWithLowerRank[i]._Id, m_vCashedFriendsList[m_vCashedFriendsList.Count-1]);
				
				if(m_vCashedFriendsList.Count-2 >= 0)
				{
					// Appended entries get consecutive ranks after the previous last one, e.g.
					// last rank 8 gives 9, then 10.
					m_vCashedFriendsList[m_vCashedFriendsList.Count-1]._Rank = m_vCashedFriendsList[m_vCashedFriendsList.Count-2]._Rank + 1;
				}
			}
		}
		else
		{
			for(int i=0; i<m_vCurrentFriendsList.Count; i++)
			{
				m_vCashedFriendsList.Add(new IDSocialUserData(m_vCurrentFriendsList[i]));
				m_vCachedFriendsDictionary.Add(m_vCurrentFriendsList[i]._Id, m_vCashedFriendsList[m_vCashedFriendsList.Count-1]);
			}
		}
			
		Dictionary<string, IDSocialUserData> vFriendsWithStars = new Dictionary<string, IDSocialUserData>();
		int nCurrentPlayerPos = -1;

		for(int i=0; i<m_vCurrentFriendsList.Count; i++)
		{
			if(TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(m_vCurrentFriendsList[i]._Id))
			{
				nCurrentPlayerPos = i;
				break;
			}
		}

		if(nCurrentPlayerPos > -1)
		{
			int nStartIndex, nEndIndex;
			// Window of up to 10 entries around the player's current index, built into
			// vFriendsWithStars.
			GetStartEndIndex(nCurrentPlayerPos, m_vCashedFriendsList.Count, out nStartIndex, out nEndIndex);
			
			for(int i=nStartIndex; i<=nEndIndex; i++)
			{	
				vFriendsWithStars.Add(m_vCurrentFriendsList[i]._Id, m_vCurrentFriendsList[i]);
			}
		}

		InitSlots(m_vCashedFriendsList, vFriendsWithStars);

		// Scroll focus goes one row above the player, plus one row per friend who overtook; e.g.
		// player at 5 with 2 overtakers gives 6.
		_Scroll.SetFocusOnItem(m_nPlayerIndex - 1 + m_nNumPlayersBeatedMe);
		
		if(m_vFriendsSlot.Count > 0)
			m_vFriendsSlot[0].BgrLineVisile = false;

		if(StartAnim(true))
		{
			SelectPlayer(m_nEndAnimIndex);
			// Reached after a login in this session; otherwise EvFadeScreenEndHiding starts the
			// state machine.
			if(m_eAnimState == EAnimState.UPDATING_SCORES)
			{
				m_eAnimState = EAnimState.WAIT_TO_REFRESH_SCORE;
				enabled = true;
			}
		}
		else
		{
			EvAnimationCompleted(true);
		}
	}

	/// <summary>
	/// Swaps the displayed name, score, avatar, avatar background and colours of two slots, then
	/// plays the swap sound if an AudioSource exists.
	/// </summary>
	private void SwitchSlots(int nSlot1, int nSlot2)
	{
		string strFriendName1 = m_vFriendsSlot[nSlot1].FriendName;
		string strFriendName2 = m_vFriendsSlot[nSlot2].FriendName;

		m_vFriendsSlot[nSlot1].FriendName = strFriendName2;
		m_vFriendsSlot[nSlot2].FriendName = strFriendName1;

		
		string strFriendScore1 = m_vFriendsSlot[nSlot1].FriendScore;
		string strFriendScore2 = m_vFriendsSlot[nSlot2].FriendScore;
		
		m_vFriendsSlot[nSlot1].FriendScore = strFriendScore2;
		m_vFriendsSlot[nSlot2].FriendScore = strFriendScore1;



        GameObject coAvatar1 = m_vFriendsSlot[nSlot1].GetAvatar();
        GameObject coAvatar2 = m_vFriendsSlot[nSlot2].GetAvatar();
        
        m_vFriendsSlot[nSlot1].SetAvatar(coAvatar2, false);
        m_vFriendsSlot[nSlot2].SetAvatar(coAvatar1, false);



        bool bViewBgr1 = m_vFriendsSlot[nSlot1].AvatarBgrVisible;
        bool bViewBgr2 = m_vFriendsSlot[nSlot2].AvatarBgrVisible;
        
        m_vFriendsSlot[nSlot1].AvatarBgrVisible = bViewBgr2;
        m_vFriendsSlot[nSlot2].AvatarBgrVisible = bViewBgr1;


		Color colFriendNameColor1 = m_vFriendsSlot[nSlot1].FriendNameColor;
		Color colFriendNameColor2 = m_vFriendsSlot[nSlot2].FriendNameColor;
		
		m_vFriendsSlot[nSlot1].FriendNameColor = colFriendNameColor2;
		m_vFriendsSlot[nSlot2].FriendNameColor = colFriendNameColor1;
		
		
		Color colFriendScoreColor1 = m_vFriendsSlot[nSlot1].FriendScoreColor;
		Color colFriendScoreColor2 = m_vFriendsSlot[nSlot2].FriendScoreColor;
		
		m_vFriendsSlot[nSlot1].FriendScoreColor = colFriendScoreColor2;
		m_vFriendsSlot[nSlot2].FriendScoreColor = colFriendScoreColor1;
		
		
		Color colFriendIndexColor1 = m_vFriendsSlot[nSlot1].IndexColor;
		Color colFriendIndexColor2 = m_vFriendsSlot[nSlot2].IndexColor;
		
		m_vFriendsSlot[nSlot1].IndexColor = colFriendIndexColor2;
		m_vFriendsSlot[nSlot2].IndexColor = colFriendIndexColor1;
		
		
		if(m_COAudio)
		{
			m_COAudio.Play();
		}
	}

	/// <summary>
	/// Raises by one the rank of each cached entry after the start position up to the end position,
	/// within list bounds, and shows it. Example: (1, 3) updates ranks at indices 2 and 3.
	/// </summary>
	private void SetPositionNr(int nStartPositionIndex, int nEndPositionIndex)
	{
		for(int i=nStartPositionIndex + 1; i<=nEndPositionIndex; i++)
		{
			if(i < m_vCashedFriendsList.Count)
			{
				m_vCashedFriendsList[i]._Rank++;
				m_vFriendsSlot[i].SetFriendIndex(m_vCashedFriendsList[i]._Rank);
			}
		}
	}
	
	/// <summary>
	/// Descending order by value: 10 against 20 returns 1, so 20 comes first.
	/// </summary>
	private int SortFriendsByValue(IDSocialUserData cFr1, IDSocialUserData cFr2)
	{
		if(cFr1._Value < cFr2._Value)
			return 1;
		else if(cFr1._Value > cFr2._Value)
			return -1;
		else
			return 0;
	}

	/// <summary>
	/// Finds the next entry to move (see the index fields). It adjusts the player index when the
	/// player moves or is passed, decides whether to skip the animation, and moves the entry from
	/// start to end in the cached list, the scroller and the slot list. Returns false, after
	/// showing the current ranks, when no move is left.
	/// </summary>
	public bool StartAnim(bool bSetFocus)
	{
		m_nStartAnimIndex	= -1;
		m_nEndAnimIndex		= -1;
		
		m_fUpdateMovingTimer = 0.0f;
		
		for(int i=0; i<m_vCurrentFriendsList.Count; i++)
		{
			if(m_vCurrentFriendsList[i]._Id != m_vCashedFriendsList[i]._Id || (m_vCurrentFriendsList[i]._Id == m_vCashedFriendsList[i]._Id 
			    && m_vCurrentFriendsList[i]._Value != m_vCashedFriendsList[i]._Value))
			{
				m_nEndAnimIndex = i;
				break;
			}
		}

		if(m_nEndAnimIndex != -1)
		{
			for(int i=m_vCashedFriendsList.Count-1; i>=0; i--)
			{
				if(m_vCurrentFriendsList[m_nEndAnimIndex]._Id == m_vCashedFriendsList[i]._Id)
				{
					m_nStartAnimIndex = i;
					break;
				}
			}
		}
		
		if(m_nStartAnimIndex != -1 && m_nEndAnimIndex != -1)
		{
			if(m_nEndAnimIndex == 0){
				m_vFriendsSlot[m_nEndAnimIndex].BgrLineVisile = false;
			}
			
			// The player is the moving entry, so the player index follows it to its new place.
			if(m_nStartAnimIndex == m_nPlayerIndex)
			{
				m_nPlayerIndex = m_nEndAnimIndex;
			}
			else if(m_nEndAnimIndex <= m_nPlayerIndex && m_nStartAnimIndex > m_nPlayerIndex)
			{
				m_nPlayerIndex++;
			  	m_bSkipSlotAnimation = !_Scroll.ItemsVisible(m_nStartAnimIndex, m_nEndAnimIndex, m_nPlayerIndex, m_nNumPlayersBeatedMe);
				
			  	m_nNumPlayersBeatedMe--;
			}
			else
			  m_bSkipSlotAnimation = !_Scroll.ItemsVisible(m_nStartAnimIndex, m_nEndAnimIndex, m_nPlayerIndex, m_nNumPlayersBeatedMe);
			
			IDSocialUserData vStartSlot = m_vCashedFriendsList[m_nStartAnimIndex];
			m_vCashedFriendsList.RemoveAt(m_nStartAnimIndex);
			m_vCashedFriendsList.Insert(m_nEndAnimIndex, vStartSlot);
			_Scroll.MoveItem(m_nStartAnimIndex, m_nEndAnimIndex);
			SwitchFriendSlots(m_nStartAnimIndex, m_nEndAnimIndex);
		}
		else
		{
			for(int i=0; i<m_vCurrentFriendsList.Count; i++)
			{
				m_vFriendsSlot[i].SetFriendIndex(m_vCurrentFriendsList[i]._Rank);
			}
		}
		
		

		return m_nStartAnimIndex != -1 && m_nEndAnimIndex != -1;
	}
	
	/// <summary>
	/// Moves one slot from nFrom to nTo in the slot list, shifting the slots in between by one.
	/// </summary>
	private void SwitchFriendSlots(int nFrom, int nTo)
	{
		HiScoreEntryStageFriendToBeat coStart = m_vFriendsSlot[nFrom];		
		m_vFriendsSlot.RemoveAt(nFrom);
		m_vFriendsSlot.Insert(nTo, coStart);
	}
	
	/// <summary>
	/// Highlights the given row with the player colours if it is the local player, and with the
	/// changed colour otherwise; either way it switches to background colour 1 until
	/// EvEndMovingPlayer resets it.
	/// </summary>
	private void SelectPlayer(int nPlayerIndex)
	{
		if(m_vCurrentFriendsList[nPlayerIndex]._Id == TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier)
		{
			m_vFriendsSlot[nPlayerIndex].AvatarBgrVisible = true;
			m_vFriendsSlot[nPlayerIndex].FriendNameColor 	= _SOPlayerNameColor._Color;
			m_vFriendsSlot[nPlayerIndex].FriendScoreColor 	= _SOPlayerNameColor._Color;
			m_vFriendsSlot[nPlayerIndex].IndexColor 	= _SOPlayerNameColor._Color;
		}
		else
		{
			m_vFriendsSlot[nPlayerIndex].AvatarBgrVisible = false;
			m_vFriendsSlot[nPlayerIndex].FriendNameColor 	= _PlayerChangedColor;
			m_vFriendsSlot[nPlayerIndex].FriendScoreColor 	= _PlayerChangedColor;
			m_vFriendsSlot[nPlayerIndex].IndexColor 	= _PlayerChangedColor;
		}
		m_vFriendsSlot[nPlayerIndex].SetBgrColor(1);
	}
	
	/// <summary>
	/// Marks the dialog as failed. Without a connection it always shows the no-internet text
	/// instead of strError. Not logged in but online, it only clears the status texts; logged in
	/// and online, it shows strError.
	/// </summary>
	protected virtual void ShowError(string strError)
	{
		m_bError = true;
		if(!TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			if(!SystemManager.IsInternetConnection)
			{
				_TextErrorDescription.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDErrorNoInternet);
				TextErrorVisible = true;
			}
			else
				DialogSocialsVisible = true;
		}
		else
		{
			if(!SystemManager.IsInternetConnection)
			{
				_TextErrorDescription.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDErrorNoInternet);
				TextErrorVisible = true;
			}
			else
			{
				_TextErrorDescription.text = strError;
				TextErrorVisible = true;
			}
		}
	}
	
	/// <summary>
	/// Writes the current global hi-score into the live friend data if there is any, otherwise into
	/// the cache. Returns false only when both are empty.
	/// </summary>
	private bool CheckCorrectData()
	{
		if(TSingleton<IDGameCenterWrapper>.singleton.NumAppFriends > 0)
		{
        	TSingleton<IDGameCenterWrapper>.singleton.SetLocalPlayerHiScore(GlobalGameData.GlobalHiScore);
			return true;
		}
		else if(TSingleton<IDGameCenterWrapper>.singleton.NumCachedAppFriends > 0)
		{
        	TSingleton<IDGameCenterWrapper>.singleton.SetLocalPlayerHiScoreInCache(GlobalGameData.GlobalHiScore);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Waits a frame and then toggles each active slot off and on, so Unity runs its components'
	/// OnDisable and OnEnable again.
	/// </summary>
	protected IEnumerator DelayedShowSlots()
	{
		yield return null;
		
		for(int i=0; i<m_vFriendsSlot.Count; i++)
		{
			GameObject go = m_vFriendsSlot[i].gameObject;
			if(go.activeSelf)
			{
				go.SetActive(false);
				go.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Window of 10 indices, 6 above and 3 below nIndex, shifted to fit. Example: nIndex 2 with 20
	/// slots gives 0..9; nIndex 18 with 20 gives 10..19. With fewer than 10 slots, it covers them
	/// all.
	/// </summary>
	private void GetStartEndIndex(int nIndex, int nNumSlots, out int nStartIndex, out int nEndIndex)
	{
		nStartIndex = nIndex - 6;
		nEndIndex = nIndex + 3;
		
		if(nStartIndex < 0)
		{
			nEndIndex = nEndIndex + Mathf.Abs(nStartIndex);
			nStartIndex = 0;
		}
		
		if(nEndIndex >= nNumSlots)
		{
			nStartIndex = nStartIndex - (nEndIndex - nNumSlots + 1);
			
			if(nStartIndex < 0)
			{
				nStartIndex = 0;
			}
			
			nEndIndex = nNumSlots - 1;
		}
	}
	
	/// <summary>
	/// With the player inside the slot range, it clears the move indices and gives the scroller the
	/// final slot order. If asked, it shows the stars to harvest. It then raises
	/// EventAnimationCompleted in every case.
	/// </summary>
	private void EvAnimationCompleted(bool bShowNowHarvestStars)
	{
		if(m_nPlayerIndex >= 0 && m_nPlayerIndex < m_vFriendsSlot.Count)
		{
			m_nStartAnimIndex = -1;
			m_nEndAnimIndex = -1;
			Transform[] arrayTransform = new Transform[m_vFriendsSlot.Count];
			for(int i=0; i<arrayTransform.Length; i++)
			{
				arrayTransform[i] = m_vFriendsSlot[i].COTransform;
			}
			
			_Scroll.SetItems(arrayTransform, 0.0f);
			UpdateScrollPosition();
			
			if(bShowNowHarvestStars)
			{
				for(int i=0; i<m_vFriendsSlot.Count; i++)
				{
					m_vFriendsSlot[i].ShowStarsToharvest();
				}
			}
			if(m_vFriendsSlot.Count > 0)
				m_vFriendsSlot[0].BgrLineVisile = false;
		}
		
		if(EventAnimationCompleted != null)
			EventAnimationCompleted(this);
	}
	
	
	public static event System.Action EventEndFadingToSelectStage;
    public static event System.Action<List<IDSocialUserData>> EventBeatedFriends;
	
	/// <summary>
	/// Reacts only to the "SFR_GlobalHS" category, and continues the chain by requesting the app
	/// friends.
	/// </summary>
	protected void EvReportScoreFinished(string strCategory)
	{
		if(strCategory == "SFR_GlobalHS")
		{
			m_bReportScoreCompleted = true;
			RegisterEventsForGameCenter();
			m_bRetrievingAppFriends = true;
			TSingleton<IDGameCenterWrapper>.singleton.RetrieveAppFriends("SFR_GlobalHS");
		}
	}
	
	private void EvStartGame()
	{
		m_bReportScoreCompleted = false;
	}
	
	/// <summary>
	/// With more than one live friend or any cached friends, it still shows the list built from the
	/// sorted friends; otherwise it shows the score-report error.
	/// </summary>
	private void EvReportScoreFailed(string strLeaderboard, string strError)
	{
		if(TSingleton<IDGameCenterWrapper>.singleton.NumAppFriends > 1 || TSingleton<IDGameCenterWrapper>.singleton.NumCachedAppFriends > 0)
			EvAllAppFriendsLoaded(TSingleton<IDGameCenterWrapper>.singleton.GetSortedAppFriends());
		else
			ShowError(TSingleton<LocalizationManager>.singleton.GetText("ID_M_076"));
	}
	
	#region Return from Google Plus
	
	/// <summary>
	/// Adds any fake scores as extra entries with ids "_FHS_" + index to both lists, re-sorts both
	/// and renumbers ranks from 1. If friend data exists, it then passes the cached and current
	/// lists to EvBeatenFriend and clears or sets the status texts.
	/// </summary>
	protected void EvAllAppFriendsLoaded(List<IDSocialUserData> vAllAppFriends)
	{
		m_bRetrievingAppFriends = false;
		UnregisterEventsForGameCenter();
		
		List<IDSocialUserData> vSortedGPFriends = TSingleton<IDGameCenterWrapper>.singleton.GetSortedCashedAppFriends();
		
		if(_FakeScoresManager != null && _FakeScoresManager.NumFakeScores > 0)
		{
			for(int i=0; i<_FakeScoresManager.NumFakeScores; i++)
			{
				IDSocialUserData pFakeUser = new IDSocialUserData(
					"_FHS_"+i,
					TSingleton<LocalizationManager>.singleton.GetText(_FakeScoresManager._FakeHiScores[i]._NameID),
					false);
				pFakeUser._Rank = i + 1;
				pFakeUser.Avatar = _FakeScoresManager._FakeHiScores[i]._Avatar;
				pFakeUser._Value = _FakeScoresManager._FakeHiScores[i]._Score;
				
				vAllAppFriends.Add(pFakeUser);
				vSortedGPFriends.Add(pFakeUser);
			}
			vAllAppFriends.Sort(IDGameCenterWrapper.SortAppFriends);
			vSortedGPFriends.Sort(IDGameCenterWrapper.SortAppFriends);
			for(int i=0; i<vAllAppFriends.Count; i++ )
				vAllAppFriends[i]._Rank = i+1;
			for(int i=0; i<vSortedGPFriends.Count; i++ )
				vSortedGPFriends[i]._Rank = i+1;
		}
		
		if(CheckCorrectData())
		{	
			EvBeatenFriend(vSortedGPFriends, vAllAppFriends);
			
			if(m_vCashedFriendsList.Count + m_vCurrentFriendsList.Count == 0)
				ShowError(TSingleton<LocalizationManager>.singleton.GetText(_LIDErrorUnknown));
			else
			{
				TextUpdatingVisible = false;
				TextErrorVisible = false;
			}

			if(Visible)
				StartCoroutine(DelayedShowSlots());
		}
		else
		{
			ShowError(TSingleton<LocalizationManager>.singleton.GetText(_LIDErrorUnknown));
		}
	}
	
	#endregion
	
    public static event System.Action<string, string> EventPlayerSelectedToCompare;
    public static event System.Action EventEndFadingToDialogCompareFriends;
	public static event System.Action<DialogConsoleStageFriendsToBeat> EventAnimationCompleted;
    //ANDROID
    
    private void EvSwitcherGPlusUp()
    {
        // Snaps a dragged switcher to a side, 1 if it moved right or stayed and 0 otherwise (prev
        // 0 and value 0.3 gives 1). Off logs out and on starts a login.
        if(_AndroidSwitcherGPlus.Value != _AndroidSwitcherGPlus.PrevValue)
        {
            _AndroidSwitcherGPlus.Value = _AndroidSwitcherGPlus.Value - _AndroidSwitcherGPlus.PrevValue >= 0.0f ? 1.0f : 0.0f;
        }
        
        if(_AndroidSwitcherGPlus.Value <= 0.5f)
        {
            EvBtnLogOutFromGPlusPressed();
        }
        else   
        {
        	EvBtnLoginToGCPressed();
	        
        }
    }
    
    private void EvSwitcherGPlusClick()
    {
        // A click without a drag flips the switcher between 0 and 1 and makes both values agree.
        if(_AndroidSwitcherGPlus.Value == _AndroidSwitcherGPlus.PrevValue)
        {   
            if(_AndroidSwitcherGPlus.Value <= 0.5f)
            {
                _AndroidSwitcherGPlus.Value = 1.0f; 
                _AndroidSwitcherGPlus.PrevValue = 1.0f;
            }
            else    
            {
                _AndroidSwitcherGPlus.Value = 0.0f; 
                _AndroidSwitcherGPlus.PrevValue = 0.0f; 
            }
        }   
    }

	/// <summary>
	/// Logs out only when logged in, and turns the switcher off first.
	/// </summary>
	private void EvBtnLogOutFromGPlusPressed()
	{	
		if(TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			_AndroidSwitcherGPlus.Value = 0.0f;
			_AndroidSwitcherGPlus.PrevValue = 0.0f;

			TSingleton<IDGameCenterWrapper>.singleton.LogOut();
		}
	}
	
	/// <summary>
	/// Runs only if someone listens for comparisons. It casts the click ray against each active
	/// slot collider, except the local player's, and the first hit raises the compare event and
	/// shows the fade screen.
	/// </summary>
	protected virtual void EvScrollerClicked(DialogCOScrollerOpt coScroll, int nID, Vector3 vPos, Camera coCamera)
	{
		if(EventPlayerSelectedToCompare != null)
		{
			Ray coRay = coCamera.ScreenPointToRay(vPos);
			for(int i=0; i<m_vFriendsSlot.Count; i++)
			{
				RaycastHit tHit;
				if(m_vFriendsSlot[i].gameObject.activeSelf 
					&& m_vFriendsSlot[i]._Collider != null 
					&& !TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(m_vFriendsSlot[i].FriendID) 
					&& m_vFriendsSlot[i]._Collider.Raycast(coRay, out tHit, Mathf.Infinity))
				{
					EventPlayerSelectedToCompare(m_vFriendsSlot[i].FriendID, m_vFriendsSlot[i].FriendName);
					TSingleton<FadeScreen>.singleton.Visible = true;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Calls are compiled in only when the DEBUG_DIALOG_FTB symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_DIALOG_FTB")]
	protected void Log(string strLog)
	{
		Debug.Log(strLog);
	}
}
