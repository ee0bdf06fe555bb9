/*
 * Shows the player's and a friend's high scores side by side, one row per stage, with totals and
 * avatars. ShowDialog reads the friend's id and alias from PlayerPrefsWrapper and resets the view.
 * If online and logged in, it starts one avatar request and a chain of score requests. For each
 * stage number, the player's score is fetched and then the friend's. Each callback issues the next
 * request, and m_nCurrentNumDownloads is the shared cursor. After the last stage, the totals
 * appear and the rows fade in one after another, each fade's end starting the next. Back or ESC
 * fades the screen, hides the dialog and raises a static event.
 */
using System;
using System.Collections;

using IDUtils;

using UnityEngine;

public class DialogConsoleCompare : TDialog
{
  /// <summary>
  /// One comparison row. A score of -1 means that side has no score for the stage, and Init derives
  /// the crowns, locks and texts from the two scores.
  /// </summary>
  [Serializable]
  public class StageData
  {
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

    /// <summary>
    /// Raised when this row's fade-in finishes; the dialog uses it to reveal the rows one at a
    /// time.
    /// </summary>
    public event Action EventEndShowing;

    public bool Visible
    {
      set { _FadeInOut.Visible = value; }
    }

    public void SetVisible(bool bVisible)
    {
      _FadeInOut.SetVisible(bVisible);
    }

    private int m_nLeftScore = 0;
    public int LeftScore
    {
      get { return m_nLeftScore; }
      set { m_nLeftScore = value; }
    }

    private int m_nRightScore = 0;
    public int RightScore
    {
      get { return m_nRightScore; }
      set { m_nRightScore = value; }
    }

    /// <summary>
    /// Stores both scores and then rebuilds the visuals from them.
    /// </summary>
    public void Init(int nLeftScore, int nRightScore)
    {
      LeftScore = nLeftScore;
      RightScore = nRightScore;

      Init();
    }

    public void Init()
    {
      // Removing before adding keeps exactly one subscription, even when Init runs again for a new
      // comparison.
      _FadeInOut._EvEndShowing -= EvEndShowing;
      _FadeInOut._EvEndShowing += EvEndShowing;

      // A tie shows neither crown; for example, 700 against 500 crowns only the left side.
      _LeftCrown.SetActive(LeftScore > RightScore);
      _RightCrown.SetActive(LeftScore < RightScore);
      // A stage counts as unlocked when either side has a score (>= 0), so only -1 on both sides
      // shows the locked art.
      _StageUnlocked.SetActive(LeftScore >= 0 | RightScore >= 0);
      _StageLocked.SetActive(!_StageUnlocked.activeSelf);

      if (LeftScore >= 0)
      {
        // Mathf.Max is redundant inside this branch but keeps the formatter's input non-negative;
        // the format arguments match those used for the totals.
        _LeftScore.text = IDUtils.UtilText.FormatScore(Mathf.Max(0, LeftScore), "D9", " ", 3, 7);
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
        _RightScore.text = IDUtils.UtilText.FormatScore(Mathf.Max(0, RightScore), "D9", " ", 3, 7);
        _RightScore.gameObject.SetActive(true);

        _RightLocked.SetActive(false);
      }
      else
      {
        _RightScore.gameObject.SetActive(false);
        
        _RightLocked.SetActive(true);
      }
    }

    /// <summary>
    /// Forwards the fade component's end event to EventEndShowing subscribers.
    /// </summary>
    private void EvEndShowing()
    {
      if (EventEndShowing != null)
      {
        EventEndShowing();
      }
    }
  }

  [Header("Avatars")]
  public Transform _LeftAvatarRoot;
  public Transform _RightAvatarRoot;

  public Renderer _LeftAvatarRenderer;
  public Renderer _RightAvatarRenderer;

  public Texture2D _DefaultAvatar;

  public TextMesh _LeftName;
  public TextMesh _RightName;

  /// <summary>
  /// Suffix that SetName appends after shortening a name that does not fit on screen.
  /// </summary>
  public string _ExtraLenghtText = "...";

  [Header("Scores")]
  public TextMesh _LeftScore;
  public TextMesh _RightScore;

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
  /// <summary>
  /// Compared with m_nSelectedStage after it is incremented, so 9 starts scrolling when the row at
  /// index 9 (the tenth) begins to fade in.
  /// </summary>
  public int _StartAutoScrollAtStage = 9;
  /// <summary>
  /// Multiplied by Time.deltaTime in ScrollDown, so the scroll rate does not depend on frame rate.
  /// </summary>
  public int _AutoScrollSpeed = 15;

  /// <summary>
  /// Only one of these two events fires after the back fade, chosen by m_bBackDialogToLeaderboards.
  /// </summary>
  public static event Action EventDialogEndFadingToLeaderboards;
  public static event Action EventDialogEndFadingToFriendsToBeat;

  private string m_strFriendID = string.Empty;
  private string m_strFriendName = string.Empty;

  /// <summary>
  /// Index of the row currently fading in during the reveal; it equals _Stages.Length once every
  /// row has been shown.
  /// </summary>
  private int m_nSelectedStage = 0;
  private int m_nTotalPlayerScore = 0;
  private int m_nTotalFriendScore = 0;

  /// <summary>
  /// ShowDialog sets this to true before each comparison.
  /// </summary>
  private bool m_bBackDialogToLeaderboards = true;

  /// <summary>
  /// Number of stages to fetch. Stage n uses the leaderboard "SFR_HS_" plus n as two digits, e.g. 3
  /// gives "SFR_HS_03". _Stages must have at least this many entries, because the callbacks index
  /// it with cursor - 1.
  /// </summary>
  private int m_nTotalNumDownloads = 16;
  /// <summary>
  /// 1-based stage cursor shared by all four score callbacks. Only the friend callbacks advance it.
  /// </summary>
  private int m_nCurrentNumDownloads = 1;
  /// <summary>
  /// Handle to the auto-scroll coroutine, kept so that back navigation or the end of the reveal can
  /// stop it.
  /// </summary>
  private IEnumerator m_EnumeratorScrollDown;

  /// <summary>
  /// Each request overwrites this through its out parameter, so only the latest in-flight request
  /// can be detached.
  /// </summary>
  private IDGCActionRetrieveScores m_pActionRetrieveScores;
  private IDGCActionRetrieveAvatars m_pActionRetieveAvatars;

  #region startup

  public override void Awake()
  {
    base.Awake();
  }

  // Use this for initialization
  protected override void Start()
  {
    base.Start();
  }

  /// <summary>
  /// Both player and friend handlers are removed because the field may hold either kind of request
  /// when the dialog is destroyed.
  /// </summary>
  public override void OnDestroy()
  {
    UnregisterEvents();

    if (m_pActionRetrieveScores != null)
    {
      m_pActionRetrieveScores.EventFailed -= EvRetrievePlayerScoreFailed;
      m_pActionRetrieveScores.EventFailed -= EvRetrieveFriendScoreFailed;

      m_pActionRetrieveScores.EventSuccess -= EvRetrievePlayerScoreSuccess;
      m_pActionRetrieveScores.EventSuccess -= EvRetrieveFriendScoreSuccess;

      m_pActionRetrieveScores = null;
    }

    base.OnDestroy();
  }

  private void UnregisterEvents()
  {
    
  }

  #endregion

  #region Events
  
  /// <summary>
  /// Resets every part of the view before loading, so no score, avatar or total from an earlier
  /// comparison can show through.
  /// </summary>
  private void EvFriendSelected(string strID, string strFriendName)
  {
    // Jumps back to the first item and locks scrolling until the reveal finishes.
    _Scroll.SetFocusOnItem(0);

    _Scroll.ScrollingEnabled = false;
    _Scroll.SetScrollbarVisible(false);

    HideError();

    _StateUpdating.SetActive(true);

    m_strFriendID = strID;
    m_strFriendName = strFriendName;

    m_nCurrentNumDownloads = 1;

    // An x scale of 0 empties the progress bar; the friend callbacks grow it as stages complete.
    _ProgressBar.localScale = new Vector3(0.0f, 1.0f, 1.0f);

    SetAvatar(_LeftAvatarRenderer, _DefaultAvatar);
    SetAvatar(_RightAvatarRenderer, _DefaultAvatar);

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

    // All rows start hidden; EvInitStagesCompleted and EvSlotEndShowing reveal them in order.
    for (int i = 0; i < _Stages.Length; ++i)
    {
      _Stages[i].SetVisible(false);
    }

    // Avatars and scores are requested in parallel. The score chain starts with the player's score
    // for stage 1.
    if (SystemManager.IsInternetConnection &&
        TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
    {
      // Download both user images
      
      TSingleton<IDGameCenterWrapper>.singleton.RetrieveUsersAvatar(
        new string[2] { TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier, m_strFriendID }, 
        out m_pActionRetieveAvatars, 
        IDGameCenterWrapper.EAvatarSize.BIG,
        EvRetrieveAvatarsSuccess,
        EvRetrieveAvatarsFailed);

      // Download the current stage scores

      TSingleton<IDGameCenterWrapper>.singleton.RetrieveUserScore(
          TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier,
          "SFR_HS_" + m_nCurrentNumDownloads.ToString("D2"),
          out m_pActionRetrieveScores, 
          EvRetrievePlayerScoreSuccess,
          EvRetrievePlayerScoreFailed);
    }
    else 
    {
      // ShowError decides which reason to show.
      ShowError();
    }
  }

  /// <summary>
  /// A null avatar, for example a user with no picture, falls back to _DefaultAvatar.
  /// </summary>
  private void SetAvatar(Renderer coRenderer, Texture2D pAvatar)
  {
    if (pAvatar != null)
    {
      coRenderer.material.mainTexture = pAvatar;
    }
    else 
    {
      coRenderer.material.mainTexture = _DefaultAvatar;
    }
  }

  /// <summary>
  /// Removes one character at a time until IsOnScreen accepts the text. If anything was removed, it
  /// drops as many further characters as the suffix has and appends the suffix. For example, if
  /// "abcdefghij" first fits at "abcdefg", the result is "abcd...".
  /// </summary>
  private void SetName(TextMesh coTextMesh, string strName)
  {
    coTextMesh.text = strName;

    bool bDidWeModifyString = false;

    // The loop ends at the empty string, so an empty name is never shortened further.
    while (!string.IsNullOrEmpty(strName) && strName.Length > 0 && !IsOnScreen(coTextMesh))
    {
      strName = strName.Substring(0, strName.Length - 1);
      coTextMesh.text = strName;

      bDidWeModifyString = true;
    }

    if (bDidWeModifyString)
    {
      strName = strName.Substring(0, strName.Length - _ExtraLenghtText.Length);
      coTextMesh.text = strName + _ExtraLenghtText;
    }
  }

  /// <summary>
  /// Projects points one full bounds width to each side of the transform's position through the GUI
  /// camera. The name counts as fitting only if both points lie within 0..Screen.width.
  /// </summary>
  private bool IsOnScreen(TextMesh coTextMesh)
  {
    Vector3 vSize = coTextMesh.GetComponent<Renderer>().bounds.size;

    Vector3 vCheckLeft = TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint(new Vector3(coTextMesh.transform.position.x - vSize.x, coTextMesh.transform.position.y, coTextMesh.transform.position.z));
    Vector3 vChecknRight = TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint(new Vector3(coTextMesh.transform.position.x + vSize.x, coTextMesh.transform.position.y, coTextMesh.transform.position.z));
  
    return vCheckLeft.x >= 0 && vChecknRight.x <= Screen.width;
  }

  /// <summary>
  /// A missing stored key yields an empty string for the friend's id or alias.
  /// </summary>
  public override void ShowDialog()
  {
    base.ShowDialog();
    
    m_bBackDialogToLeaderboards = true;

    EvFriendSelected(PlayerPrefsWrapper.GetString("PlayerIDToCompere", string.Empty), PlayerPrefsWrapper.GetString("PlayerAliasToCompere", string.Empty));
  }

  /// <summary>
  /// Only the "BtnBack" component triggers an action here.
  /// </summary>
  protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
  {
    switch (coDialogComponent.name)
    {
      case "BtnBack":
        EvBtnBackPressed();
        break;
    }
  }
  
  /// <summary>
  /// Starts a screen fade; hiding the dialog waits for the fade's end event.
  /// </summary>
  private void EvBtnBackPressed()
  {
    // remove the input events.
    _Scroll.UnregisterInputs();

    FadeScreen.EventEndShowing -= EvDialogEndFadingToGameCenterMobile;
    FadeScreen.EventEndShowing += EvDialogEndFadingToGameCenterMobile;
    
    TSingleton<FadeScreen>.singleton.Visible = true;

    // After the reveal completes, m_nSelectedStage equals _Stages.Length, so this guard avoids
    // indexing past the array.
    if (m_nSelectedStage < _Stages.Length)
    {
      _Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;
    }

    TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_EnumeratorScrollDown);
    m_EnumeratorScrollDown = null;

    // Detaching stops a late reply from continuing the download chain after leaving.
    if (m_pActionRetrieveScores != null)
    {
      m_pActionRetrieveScores.EventFailed -= EvRetrievePlayerScoreFailed;
      m_pActionRetrieveScores.EventFailed -= EvRetrieveFriendScoreFailed;

      m_pActionRetrieveScores.EventSuccess -= EvRetrievePlayerScoreSuccess;
      m_pActionRetrieveScores.EventSuccess -= EvRetrieveFriendScoreSuccess;

      m_pActionRetrieveScores = null;
    }
  }
  
  /// <summary>
  /// Unsubscribes first, so a later fade does not run this again.
  /// </summary>
  private void EvDialogEndFadingToGameCenterMobile()
  {
    FadeScreen.EventEndShowing -= EvDialogEndFadingToGameCenterMobile;

    HideDialog();

    if (m_bBackDialogToLeaderboards)
    {
      if (EventDialogEndFadingToLeaderboards != null)
      {
        EventDialogEndFadingToLeaderboards();
      }
    }
    else {
      if (EventDialogEndFadingToFriendsToBeat != null)
      {
        EventDialogEndFadingToFriendsToBeat();
      }
    }
  }

  /// <summary>
  /// Shows one reason, checked in priority order: no internet, then not logged in, then a generic
  /// error.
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

  /// <summary>
  /// ESC behaves exactly like the back button.
  /// </summary>
  public override void EvKeyESCPressed()
  {
    base.EvKeyESCPressed();

    EvBtnBackPressed();
  }

  #endregion
  
  #region Internal events

  /// <summary>
  /// The first score entry, cast to int, becomes the left score and is added to the player's total.
  /// An empty list stores -1. The friend's score for the same stage is then requested, without
  /// advancing the cursor.
  /// </summary>
  private void EvRetrievePlayerScoreSuccess(IDGCActionRetrieveScores pAction)
  {
    if (pAction.UsersScores.Count > 0)
    {
      _Stages[m_nCurrentNumDownloads - 1].LeftScore = (int)pAction.UsersScores[0]._Value;

      m_nTotalPlayerScore += (int) pAction.UsersScores[0]._Value;
    }
    else
    {
      _Stages[m_nCurrentNumDownloads - 1].LeftScore = -1;
    }

    TSingleton<IDGameCenterWrapper>.singleton.RetrieveUserScore(
      m_strFriendID,
      "SFR_HS_" + m_nCurrentNumDownloads.ToString("D2"),
      out m_pActionRetrieveScores,
      EvRetrieveFriendScoreSuccess,
      EvRetrieveFriendScoreFailed);
  }

  /// <summary>
  /// A failure counts as "no score", and the chain still goes on to the friend's request, so one
  /// failed stage does not stop loading.
  /// </summary>
  private void EvRetrievePlayerScoreFailed(IDGCActionRetrieveScores pAction)
  {
    _Stages[m_nCurrentNumDownloads - 1].LeftScore = -1;

    TSingleton<IDGameCenterWrapper>.singleton.RetrieveUserScore(
      m_strFriendID,
      "SFR_HS_" + m_nCurrentNumDownloads.ToString("D2"), 
      out m_pActionRetrieveScores, 
      EvRetrieveFriendScoreSuccess, 
      EvRetrieveFriendScoreFailed);
  }

  /// <summary>
  /// Stores the right score, advances to the next stage, updates the progress bar, and either
  /// requests the player's next score or finishes. For example, after stage 4 the cursor is 5 and
  /// the bar's scale is 5/16 = 0.3125. After stage 16 it is 17, clamped to 1, and loading
  /// completes.
  /// </summary>
  private void EvRetrieveFriendScoreSuccess(IDGCActionRetrieveScores pAction)
  {
    if (pAction.UsersScores.Count > 0)
    {
      _Stages[m_nCurrentNumDownloads - 1].RightScore = (int)pAction.UsersScores[0]._Value;
      
      m_nTotalFriendScore += (int) pAction.UsersScores[0]._Value;
    }
    else
    {
      _Stages[m_nCurrentNumDownloads - 1].RightScore = -1;
    }

    ++m_nCurrentNumDownloads;

    _ProgressBar.localScale = new Vector3(Mathf.Clamp01(m_nCurrentNumDownloads / (float)m_nTotalNumDownloads), 1.0f, 1.0f);

    if (m_nCurrentNumDownloads <= m_nTotalNumDownloads)
    {
      TSingleton<IDGameCenterWrapper>.singleton.RetrieveUserScore(
          TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier,
          "SFR_HS_" + m_nCurrentNumDownloads.ToString("D2"),
          out m_pActionRetrieveScores,
          EvRetrievePlayerScoreSuccess,
          EvRetrievePlayerScoreFailed);
    }
    else
    {
      EvInitStagesCompleted();
    }
  }

  /// <summary>
  /// Records "no score" and goes on exactly like the success path, so the chain always reaches
  /// completion.
  /// </summary>
  private void EvRetrieveFriendScoreFailed(IDGCActionRetrieveScores pAction)
  {
    _Stages[m_nCurrentNumDownloads - 1].RightScore = -1;

    ++m_nCurrentNumDownloads;

    _ProgressBar.localScale = new Vector3(Mathf.Clamp01(m_nCurrentNumDownloads / (float)m_nTotalNumDownloads), 1.0f, 1.0f);

    if (m_nCurrentNumDownloads <= m_nTotalNumDownloads)
    {
      TSingleton<IDGameCenterWrapper>.singleton.RetrieveUserScore(
          TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier,
          "SFR_HS_" + m_nCurrentNumDownloads.ToString("D2"), 
          out m_pActionRetrieveScores,
          EvRetrievePlayerScoreSuccess,
          EvRetrievePlayerScoreFailed);
    }
    else
    {
      EvInitStagesCompleted();
    }
  }

  /// <summary>
  /// Matches users by id. Each side takes the first matching entry, and a side with no match keeps
  /// the default avatar set in EvFriendSelected.
  /// </summary>
  private void EvRetrieveAvatarsSuccess(IDGCActionRetrieveAvatars pAction)
  {
    m_pActionRetieveAvatars = null;

    for (int i = 0; i < pAction.Users.Count; ++i)
    {
      if (pAction.Users[i]._Id == TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier)
      {
        SetAvatar(_LeftAvatarRenderer, pAction.Users[i].Avatar);
        break;
      }
    }

    for (int i = 0; i < pAction.Users.Count; ++i)
    {
      if (pAction.Users[i]._Id == m_strFriendID)
      {
        SetAvatar(_RightAvatarRenderer, pAction.Users[i].Avatar);
        break;
      }
    }
  }

  /// <summary>
  /// The default avatars set earlier stay in place.
  /// </summary>
  private void EvRetrieveAvatarsFailed(IDGCActionRetrieveAvatars pAction)
  {
    m_pActionRetieveAvatars = null;
  }

  /// <summary>
  /// Switches from the updating state to the stages state, shows the totals, and initialises every
  /// row from its stored scores. It then fades in row 0 and enables scroll input.
  /// </summary>
  private void EvInitStagesCompleted()
  {
    m_pActionRetrieveScores = null;

    _StateUpdating.SetActive(false);
    _StateStages.SetActive(true);

    _LeftScore.gameObject.SetActive(true);
    _RightScore.gameObject.SetActive(true);

    _LeftScore.text = IDUtils.UtilText.FormatScore(m_nTotalPlayerScore, "D9", " ", 3, 7);
    _RightScore.text = IDUtils.UtilText.FormatScore(m_nTotalFriendScore, "D9", " ", 3, 7);

    for (int i = 0; i < _Stages.Length; ++i)
    {
      _Stages[i].Init();
    }

    m_nSelectedStage = 0;

    _Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;
    _Stages[m_nSelectedStage].EventEndShowing += EvSlotEndShowing;

    _Stages[m_nSelectedStage].Visible = true;

    _Scroll.RegisterInputs();
  }

  /// <summary>
  /// Advances the reveal chain: the finished row unsubscribes, the next row subscribes and fades
  /// in. After the last row, scrolling is unlocked and auto-scroll stops.
  /// </summary>
  private void EvSlotEndShowing()
  {
    _Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;

    ++m_nSelectedStage;

    if (m_nSelectedStage < _Stages.Length)
    {
      _Stages[m_nSelectedStage].EventEndShowing -= EvSlotEndShowing;
      _Stages[m_nSelectedStage].EventEndShowing += EvSlotEndShowing;

      _Stages[m_nSelectedStage].Visible = true;

      if (m_nSelectedStage == _StartAutoScrollAtStage)
      {
        // Start the automatic scroll down

        m_EnumeratorScrollDown = ScrollDown();
        TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_EnumeratorScrollDown);
      }
    }
    else
    {
      _Scroll.ScrollingEnabled = true;
      _Scroll.ScrollbarVisible = true;

      // Stop the scroll if still enabled

      TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_EnumeratorScrollDown);
      m_EnumeratorScrollDown = null;
    }
  }

  /// <summary>
  /// Runs until stopped, scrolling once per frame. For example, a speed of 15 at 60 frames per
  /// second moves 0.25 per frame.
  /// </summary>
  private IEnumerator ScrollDown()
  {
    while (true)
    {
      _Scroll.ScrollItemsAnimated(_AutoScrollSpeed * Time.deltaTime);

      yield return null;
    }
  }

  /// <summary>
  /// Calls to this method are removed at compile time unless DEBUG_DIALOG_COMPARE is defined.
  /// Output is prefixed with the runtime type name.
  /// </summary>
  [System.Diagnostics.Conditional("DEBUG_DIALOG_COMPARE")]
  new private void Log(string strLog)
  {
    Debug.Log(GetType().Name + " -> " + strLog);
  }

  #endregion
}
