/*
 * Compares the local player's per-stage high scores with one friend's. ShowDialog reads the
 * friend's id and alias from stored preferences and calls EvFriendSelected, which resets the view
 * and asks the server for the player's scores. That callback then asks for the friend's scores,
 * and EvInitStagesCompleted fills in the totals and reveals the stage rows one at a time, each
 * row's end-of-fade event starting the next. Back or Escape fades the screen out and, once the
 * fade ends, hides the dialog and raises a static event.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DialogConsoleCompare_Deprecated : TDialog
{
	#region INSPECTOR
	/// <summary>
	/// One stage row of the comparison, where a score of -1 means that side has no score for the
	/// stage. Init turns the two scores into crown, lock and score-text visibility, so it must run
	/// after both scores are set.
	/// </summary>
	[System.Serializable]
	public class StageData
	{
		public event Action EventEndShowing;
		
		public GameObject _Root;
		public DialogFadeInOut _FadeInOut;
		public GameObject _LeftCrown;
		public GameObject _RightCrown;
		public TextMesh _LeftScore;
		public TextMesh _RightScore;
		public GameObject _StageUnlocked;
		public GameObject _StageLocked;
		public GameObject _LeftLocked;
		public GameObject _RightLocked;

		private int m_nLeftScore;
		private int m_nRightScore;


		public bool Visible
		{
			set
			{
				_FadeInOut.Visible = value;
			}
		}

		public void SetVisible(bool bVisible)
		{
			_FadeInOut.SetVisible(bVisible);
		}

		public int LeftScore
		{
			get
			{
				return m_nLeftScore;
			}
			set
			{
				m_nLeftScore = value;
			}
		}

		public int RightScore
		{
			get
			{
				return m_nRightScore;
			}
			set
			{
				m_nRightScore = value;
			}
		}

		public void Init(int nLeftScore, int nRightScore)
		{
			LeftScore = nLeftScore;
			RightScore = nRightScore;

			Init();
		}

		public void Init()
		{
			// Removing before adding keeps a single subscription however often Init runs, so one
			// fade end raises EventEndShowing once.
			_FadeInOut._EvEndShowing -= EvEndShowing;
			_FadeInOut._EvEndShowing += EvEndShowing;

			// A tie shows neither crown. For example, 500 against 500 hides both, while -1 against
			// 0 shows only the right one.
			_LeftCrown.SetActive(LeftScore > RightScore);
			_RightCrown.SetActive(LeftScore < RightScore);

			// The stage counts as unlocked when either side has a score of zero or more; both at
			// -1 shows the locked state.
			_StageUnlocked.SetActive(LeftScore >= 0 || RightScore >= 0);
			_StageLocked.SetActive(!_StageUnlocked.activeSelf);
			
			if (LeftScore >= 0)
			{
				_LeftScore.text = IDUtils.UtilText.FormatScore(Mathf.Max(0, LeftScore), "D9", " ", new int[] { 3, 7 });
				_LeftScore.gameObject.SetActive(true);
				_LeftLocked.SetActive(false);
			}
			else
			{
				_LeftScore.gameObject.SetActive(false);
				_LeftLocked.SetActive(true);
			}
			
			if (RightScore >= 0)
			{
				_RightScore.text = IDUtils.UtilText.FormatScore(Mathf.Max(0, RightScore), "D9", " ", new int[] { 3, 7 });
				_RightScore.gameObject.SetActive(true);
				_RightLocked.SetActive(false);
			}
			else
			{
				_RightScore.gameObject.SetActive(false);
				_RightLocked.SetActive(true);
			}
		}
		
		private void EvEndShowing()
		{
			if (EventEndShowing != null)
				EventEndShowing();
		}
	}

	[Header("Avatars")]
	public Transform _LeftAvatarRoot;
	public Transform _RightAvatarRoot;
	public TextMesh _LeftName;
	public TextMesh _RightName;
	public TextMesh _LeftSFR_ID;
	public TextMesh _RightSFR_ID;
	
	[Header("Scores")]
	public TextMesh _LeftScore;
	public TextMesh _RightScore;
	
	/// <summary>
	/// Rows are indexed from 0, while server keys and stored prefs number stages from 1.
	/// </summary>
	[Header("Stages")]
	[ArrayPrettyIndexer(1, "Stage")]
	public StageData[] _Stages;
	
	[Header("States")]
	public GameObject _StateUpdating;
	public GameObject _StateStages;
	public GameObject _StateNotLoggedIn;
	public GameObject _StateError;
	public GameObject _StateNoInternetConnection;
	public Transform _ProgressBar;

	[Header("Drag")]
	public IDScrollableList _Scroll;
	#endregion

	#region EVENTS
	public static event Action EventDialogEndFadingToLeaderboards;
	public static event Action EventDialogEndFadingToFriendsToBeat;
	#endregion

	#region EXTENDED
	public string _ExtraLenghtText = "...";
	/// <summary>
	/// Zero-based index of the row whose reveal starts the auto-scroll. With the default of 9 the
	/// tenth row starts it, and with nine or fewer rows it never starts.
	/// </summary>
	public int _StartAutoScrollAtStage = 9;
	/// <summary>
	/// Multiplied by Time.deltaTime, so this is a rate per second, not per frame.
	/// </summary>
	public int _AutoScrollSpeed = 15;
	#endregion

	#region MEMBERS
	private string m_strFriendID = string.Empty;
	private string m_strFriendName = string.Empty;
	private bool m_bBackDialogToLeaderboards = true;

	private int m_nSelectedStage;
	private int m_nTotalPlayerScore;
	private int m_nTotalFriendScore;
	
	private int m_nCurrentNumDownloads;
	/// <summary>
	/// EvFriendSelected sets this to 2, one per server request, so each finished request moves the
	/// progress bar halfway.
	/// </summary>
	private int m_nTotalNumDownloads = 16;
	#endregion

	#region IENUMERATOR MEMBERS
	private IEnumerator m_EnumeratorScrollDown;
	#endregion
	public override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start()
	{
		base.Start();

	}
	
	public override void OnDestroy()
	{
		UnregisterEvents();
		
		base.OnDestroy();
	}

	private void UnregisterEvents()
	{
	}


	/// <summary>
	/// Resets the view for a new comparison: the scroll is pinned to the first item with scrolling
	/// and scrollbar off, progress and totals are cleared, and every stage row is hidden. Scores
	/// are requested only when online and logged in; otherwise the matching error state shows at
	/// once.
	/// </summary>
	private void EvFriendSelected(string strID, string strFriendName)
	{
		_Scroll.SetFocusOnItem(0);
		_Scroll.ScrollingEnabled = false;
		_Scroll.SetScrollbarVisible(false);
		HideError();

		_StateUpdating.SetActive(true);

		m_strFriendID = strID;
		m_strFriendName = strFriendName;

		m_nCurrentNumDownloads = 0;
		m_nTotalNumDownloads = 2;
		_ProgressBar.localScale = new Vector3(0, 1, 1);

		_LeftScore.text = "000 000 000";
		_RightScore.text = "000 000 000";
		_LeftScore.gameObject.SetActive(false);
		_RightScore.gameObject.SetActive(false);

		_StateStages.SetActive(false);
		_StateUpdating.SetActive(true);

		SetName(_LeftName, TSingleton<IDGameCenterWrapper>.singleton.PlayerAlias);
		SetName(_RightName, m_strFriendName);

		m_nSelectedStage = 0;
		m_nTotalPlayerScore = 0;
		m_nTotalFriendScore = 0;

		for (int nStage = 0; nStage < _Stages.Length; ++nStage)
			_Stages[nStage].SetVisible(false);

		if (SystemManager.IsInternetConnection && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			// The response is expected to hold the player's scores under the player identifier,
			// and its callback chains to the friend request.
			HerokuStatistics.GetServerHashtable("all_leaderboards", new List<string> { TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier }, EvRetrievePlayerFBScoresCompleted);
		}
		else
		{
			ShowError();
		}
	}


	/// <summary>
	/// Empties the root and, when given an avatar, parents it there. Unity's Destroy takes effect
	/// at the end of the frame, so childCount stays fixed while the loop walks the children by
	/// index. Queue 3000 is Unity's transparent render queue.
	/// </summary>
	private void SetAvatar(GameObject goAvatar, Transform goRoot)
	{
		if (goRoot != null)
		{
			for (int nIndex = 0; nIndex < goRoot.childCount; ++nIndex)
				Destroy(goRoot.GetChild(nIndex).gameObject);

			if (goAvatar != null)
			{
				Renderer[] arrRenderers = goAvatar.GetComponentsInChildren<Renderer>(true);

				foreach (Renderer coRenderer in arrRenderers)
				{
					coRenderer.material.renderQueue = 3000;
				}
				
				goAvatar.transform.SetParent(goRoot, false);
			}
		}
	}

	/// <summary>
	/// Drops one trailing character at a time until IsOnScreen passes. If anything was cut, it
	/// removes as many more characters as the suffix has and appends the suffix, so the length
	/// stays at the last fitting one. For example, if "Alexander" first fits as "Alexand" (7), the
	/// result with "..." is "Alex...".
	/// </summary>
	private void SetName(TextMesh coTextMesh, string strName)
	{
		coTextMesh.text = strName;

		bool bExtraConcat = false;

		while (!string.IsNullOrEmpty(strName) && strName.Length > 0 && !IsOnScreen(coTextMesh))
		{
			strName = strName.Substring(0, strName.Length - 1);
			coTextMesh.text = strName;

			bExtraConcat = true;
		}
		
		if (bExtraConcat)
		{
			strName = strName.Substring(0, strName.Length - _ExtraLenghtText.Length);
			coTextMesh.text = strName + _ExtraLenghtText;
		}
	}

	/// <summary>
	/// Projects two points, one bounds width left and one right of the text's position, through the
	/// GUI camera. It passes only if both land within 0 to Screen.width.
	/// </summary>
	private bool IsOnScreen(TextMesh coTextMesh)
	{
		Vector3 coTextSize = coTextMesh.GetComponent<Renderer>().bounds.size;

		Vector3 v3ScreenLeft = TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint(new Vector3(coTextMesh.transform.position.x - coTextSize.x, coTextMesh.transform.position.y, coTextMesh.transform.position.z));
		Vector3 v3ScreenRight = TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint(new Vector3(coTextMesh.transform.position.x + coTextSize.x, coTextMesh.transform.position.y, coTextMesh.transform.position.z));

		return v3ScreenLeft.x >= 0 && v3ScreenRight.x <= Screen.width;
	}

	public override void ShowDialog()
	{
		base.ShowDialog();

		m_bBackDialogToLeaderboards = true;

		EvFriendSelected(PlayerPrefsWrapper.GetString("PlayerIDToCompere", string.Empty), PlayerPrefsWrapper.GetString("PlayerAliasToCompere", string.Empty));
	}

	override protected void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
		switch (coDialogComponent.name)
		{
			case "BtnBack": EvBtnBackPressed(); break;
		}
	}

	/// <summary>
	/// Shuts the dialog down before leaving: inputs go off, a one-shot fade-end handler is attached
	/// and the fade starts, the current row's reveal handler is removed so no more rows chain in,
	/// and the auto-scroll stops. The bounds check matters because m_nSelectedStage equals
	/// _Stages.Length once every row has been revealed.
	/// </summary>
	private void EvBtnBackPressed()
	{
		_Scroll.UnregisterInputs();

		FadeScreen.EventEndShowing -= EvDialogEndFadingToGameCenterMobile;
		FadeScreen.EventEndShowing += EvDialogEndFadingToGameCenterMobile;
		TSingleton<FadeScreen>.singleton.Visible = true;

		if (m_nSelectedStage < _Stages.Length)
		{
			_Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;
		}

		TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_EnumeratorScrollDown);
		m_EnumeratorScrollDown = null;
	}

	/// <summary>
	/// Runs once the fade finishes, and detaches itself first so a later fade doesn't close the
	/// dialog again.
	/// </summary>
	private void EvDialogEndFadingToGameCenterMobile()
	{
		FadeScreen.EventEndShowing -= EvDialogEndFadingToGameCenterMobile;

		SetAvatar(null, _LeftAvatarRoot);
		SetAvatar(null, _RightAvatarRoot);
		
		HideDialog();

		if (m_bBackDialogToLeaderboards)
		{
			if (EventDialogEndFadingToLeaderboards != null)
				EventDialogEndFadingToLeaderboards();
		}
		else
		{
			if (EventDialogEndFadingToFriendsToBeat != null)
				EventDialogEndFadingToFriendsToBeat();
		}
	}

	/// <summary>
	/// Picks one state by priority: no connection, then not logged in, then a generic error. It
	/// never hides the other states itself and relies on HideError having run in EvFriendSelected.
	/// </summary>
	private void ShowError()
	{
		_StateUpdating.SetActive(false);
		
		if (!SystemManager.IsInternetConnection)
		{
			_StateNoInternetConnection.SetActive(true);
		}
		else if (!TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			_StateNotLoggedIn.SetActive(true);
		}
		else
		{
			_StateError.SetActive(true);
		}
	}

	private void HideError()
	{
		_StateError.SetActive(false);
		_StateNoInternetConnection.SetActive(false);
		_StateNotLoggedIn.SetActive(false);
	}

	public override void EvKeyESCPressed()
	{
		base.EvKeyESCPressed();

		EvBtnBackPressed();
	}

	/// <summary>
	/// Each response, good or bad, counts as a finished download. With two expected, the player
	/// response scales the bar to 0.5 and the friend response to 1.
	/// </summary>
	private void EvRetrievePlayerFBScoresCompleted(bool bSuccess, Hashtable data)
	{
		m_nCurrentNumDownloads++;
		_ProgressBar.localScale = new Vector3(Mathf.Clamp01(m_nCurrentNumDownloads / (float)m_nTotalNumDownloads), 1, 1);

		if (bSuccess && data != null && data.ContainsKey(TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier))
		{
			EvRetrievePlayerFBScoresSuccess(data);
		}
		else
		{
			EvRetrievePlayerFBScoresFailed();
		}
	}

	private void EvRetrievePlayerFBScoresSuccess(Hashtable data)
	{
		// The entry under the player identifier is a JSON string that maps keys SFR_HS_1, SFR_HS_2
		// and so on to scores. Missing stages get -1, and only scores of zero or more add to the
		// total.
		Dictionary<string, int> dicScores = Prime31.Json.decode<Dictionary<string, int>>(data[TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier] as string);

		if(dicScores != null)
		{
			for (int nStage = 0; nStage < _Stages.Length; ++nStage)
			{
				if (dicScores.ContainsKey("SFR_HS_" + (nStage + 1)))
				{
					_Stages[nStage].LeftScore = dicScores["SFR_HS_" + (nStage + 1)];
					m_nTotalPlayerScore += Mathf.Max(0, _Stages[nStage].LeftScore);
				}
				else
				{
					_Stages[nStage].LeftScore = -1;
				}
			}

			EvRetrieveAllPlayerScoresCompleted();
		}
		else
		{
			ShowError();
		}
	}

	/// <summary>
	/// When online and logged in, a failed request falls back to local data. The total comes from
	/// GlobalGameData.GlobalHiScore, and each stage comes from the secure prefs key built from the
	/// normal-stage prefix, the stage number and _HiS, defaulting to -1. The friend request still
	/// follows.
	/// </summary>
	private void EvRetrievePlayerFBScoresFailed()
	{
		if (!SystemManager.IsInternetConnection || !TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			ShowError();
		}
		else
		{
			m_nTotalPlayerScore = GlobalGameData.GlobalHiScore;
	
			for (int nStage = 0; nStage < _Stages.Length; ++nStage)
			{
				_Stages[nStage].LeftScore = PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + (nStage + 1) + "_HiS", -1);
			}

			EvRetrieveAllPlayerScoresCompleted();
		}
	}

	private void EvRetrieveAllPlayerScoresCompleted()
	{
		m_nSelectedStage = 0;

		HerokuStatistics.GetServerHashtable("all_leaderboards", new List<string> { m_strFriendID }, EvRetrieveFriendFBScoresCompleted);
	}

	private void EvRetrieveFriendFBScoresCompleted(bool bSuccess, Hashtable data)
	{
		m_nCurrentNumDownloads++;
		_ProgressBar.localScale = new Vector3(Mathf.Clamp01(m_nCurrentNumDownloads / (float)m_nTotalNumDownloads), 1, 1);
		
		if (bSuccess && data != null && data.ContainsKey(m_strFriendID))
		{
			EvRetrieveFriendFBScoresSuccess(data);
		}
		else
		{
			EvRetrieveFriendFBScoresFailed();
		}
	}
	
	private void EvRetrieveFriendFBScoresSuccess(Hashtable data)
	{
		Dictionary<string, int> dicScores = Prime31.Json.decode<Dictionary<string, int>>(data[m_strFriendID] as string);
		
		if(dicScores != null)
		{
			for (int nStage = 0; nStage < _Stages.Length; ++nStage)
			{
				if (dicScores.ContainsKey("SFR_HS_" + (nStage + 1)))
				{
					_Stages[nStage].RightScore = dicScores["SFR_HS_" + (nStage + 1)];
					m_nTotalFriendScore += Mathf.Max(0, _Stages[nStage].RightScore);
				}
				else
				{
					_Stages[nStage].RightScore = -1;
				}
			}
			
			EvInitStagesCompleted();
		}
		else
		{
			ShowError();
		}
	}
	
	/// <summary>
	/// Unlike the player side, the friend side has no local fallback.
	/// </summary>
	private void EvRetrieveFriendFBScoresFailed()
	{
		ShowError();
	}


	/// <summary>
	/// Only the first row is made visible here; the rest follow through EvSlotEndShowing. Scroll
	/// inputs are registered now, though scrolling stays off until the last row has shown.
	/// </summary>
	private void EvInitStagesCompleted()
	{
		_StateUpdating.SetActive(false);
		_StateStages.SetActive(true);
		_LeftScore.gameObject.SetActive(true);
		_RightScore.gameObject.SetActive(true);

		_LeftScore.text = IDUtils.UtilText.FormatScore(m_nTotalPlayerScore, "D9", " ", new int[] { 3, 7 });
		_RightScore.text = IDUtils.UtilText.FormatScore(m_nTotalFriendScore, "D9", " ", new int[] { 3, 7 });

		for (int nStage = 0; nStage < _Stages.Length; ++nStage)
			_Stages[nStage].Init();

		m_nSelectedStage = 0;
		_Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;
		_Stages[m_nSelectedStage].EventEndShowing += EvSlotEndShowing;
		_Stages[m_nSelectedStage].Visible = true;

		_Scroll.RegisterInputs();
	}

	/// <summary>
	/// Advances the reveal chain by one row. Example with 16 rows and the default start of 9: rows
	/// 0 to 8 appear without scrolling and row 9 starts the auto-scroll. After row 15 the index
	/// reaches 16, so scrolling is handed back to the user and the coroutine stops.
	/// </summary>
	private void EvSlotEndShowing()
	{
		_Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;

		m_nSelectedStage++;

		if (m_nSelectedStage < _Stages.Length)
		{
			_Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;
			_Stages[m_nSelectedStage].EventEndShowing += EvSlotEndShowing;
			_Stages[m_nSelectedStage].Visible = true;

			if (m_nSelectedStage == _StartAutoScrollAtStage)
			{
				m_EnumeratorScrollDown = ScrollDown();
				TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_EnumeratorScrollDown);
			}
		}
		else
		{
			_Scroll.ScrollingEnabled = true;
			_Scroll.ScrollbarVisible = true;

			TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_EnumeratorScrollDown);
			m_EnumeratorScrollDown = null;
		}
	}

	/// <summary>
	/// Never ends on its own; it runs until stopped from EvSlotEndShowing or EvBtnBackPressed.
	/// </summary>
	private IEnumerator ScrollDown()
	{
		while (true)
		{
			_Scroll.ScrollItemsAnimated(_AutoScrollSpeed * Time.deltaTime);
			yield return null;
		}
	}

	#region DEBUG
	/// <summary>
	/// Compiled out, calls included, unless DEBUG_DIALOG_COMPARE is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_DIALOG_COMPARE")]
	private void Log(string strLog)
	{
		Debug.Log(GetType().Name + " -> " + strLog);
	}
	#endregion
}
