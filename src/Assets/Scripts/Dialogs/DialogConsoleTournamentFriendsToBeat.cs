/*
 * Shows the tournament "friends to beat" ranking after a stage. ShowDialog reports the player's
 * points. When a report to a global (":GLOB") board succeeds, the handler requests the scores of
 * the app friends. A successful retrieval copies, sorts and ranks those scores, compares them with
 * the cached ranking from the previous visit through EvBeatenFriend, and then replaces that cache.
 * A failure at either step shows a localized error. Every handler ignores events unless the stage
 * type is TOURNAMENT and the board ID contains ":GLOB". m_bRetrievingFriends records whether a
 * request is still pending, and InitDialog reads it to choose between the updating text, the login
 * panel and an error.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogConsoleTournamentFriendsToBeat : DialogConsoleStageFriendsToBeat
{
    /// <summary>
    /// Cached leaderboard.
    /// </summary>
    public List<IDSocialUserData> m_vCachedLeaderboard = null;
	/// <summary>
	/// New leaderboard.
	/// </summary>
	public List<IDSocialUserData> m_vCurrentLeaderboard = new List<IDSocialUserData> ();

    /// <summary>
    /// Retrieving the friend scores.
    /// </summary>
    private bool m_bRetrievingFriends = true;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
	}

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
        // Removes the static leaderboard handlers so the destroyed dialog is no longer invoked.
        UnregisterEventsForScore();
        base.OnDestroy();
    }

    #region EVENTS
    protected override void RegisterEventsForScore()
    {
        // Removing first keeps repeated registration from adding each handler twice; removing a
        // handler that is not subscribed does nothing.
        UnregisterEventsForScore();
        IDTournamentLeaderboards.EventReportTournamentScoreSuccess += EvReportTournamentScoreSuccess;
        IDTournamentLeaderboards.EventReportTournamentScoreFailed += EvReportTournamentScoreFailed;
        IDTournamentLeaderboards.EventRetrievePlayersScoreSuccess += EvRetrieveTournamentScoresSuccess;
        IDTournamentLeaderboards.EventRetrievePlayersScoreFailed += EvRetrieveTournamentScoresFailed;
    }

    protected override void UnregisterEventsForScore()
    {
        IDTournamentLeaderboards.EventReportTournamentScoreSuccess -= EvReportTournamentScoreSuccess;
        IDTournamentLeaderboards.EventReportTournamentScoreFailed -= EvReportTournamentScoreFailed;
        IDTournamentLeaderboards.EventRetrievePlayersScoreSuccess -= EvRetrieveTournamentScoresSuccess;
        IDTournamentLeaderboards.EventRetrievePlayersScoreFailed -= EvRetrieveTournamentScoresFailed;
    }

    void EvReportTournamentScoreSuccess(string strLeaderboardID)
    {
        // Only reports made to a global board during a tournament continue the chain.
        if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && strLeaderboardID.Contains(":GLOB") == true)
        {
			Dictionary<string, IDSocialUserData> dicFriends = IDGameCenterWrapper.singleton.GetAppFriends();
			
            if (dicFriends != null && dicFriends.Count > 0)
            {
                DialogSocialsVisible = false;
                TextErrorVisible = false;
                TextUpdatingVisible = false;

                // The request goes to the selected tournament's board with ":GLOB" appended, for
                // the IDs that are the keys of the app friends dictionary.
                string[] strFriendsID = new List<string>(dicFriends.Keys).ToArray();
                IDTournamentLeaderboards.singleton.RetrievePlayersScore(Tournament.singleton.LeaderboardID(GameSettings.SelectedTournamentType) + ":GLOB", strFriendsID);
            }
            else
            {
                // A null or empty friends dictionary ends the chain here with the unknown error.
                ShowError(LocalizationManager.singleton.GetText(_LIDErrorUnknown));
            }
        }
    }

    void EvReportTournamentScoreFailed(string strLeaderboardID, string strError)
    {
        if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && strLeaderboardID.Contains(":GLOB") == true)
        {
            // Clearing the flag lets InitDialog leave the updating state after a failed report.
            m_bRetrievingFriends = false;
            ShowError(LocalizationManager.singleton.GetText(_LIDErrorReportingScore));
        }
    }

    protected void EvRetrieveTournamentScoresSuccess(string strLeaderboardID, List<IDSocialUserData> vScores)
    {
        if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && strLeaderboardID.Contains(":GLOB") == true)
        {
            // Only the retrieval handlers are removed, so later score responses do not rebuild the
            // list, while report handlers stay subscribed. RegisterEventsForScore adds them again.
            IDTournamentLeaderboards.EventRetrievePlayersScoreSuccess -= EvRetrieveTournamentScoresSuccess;
            IDTournamentLeaderboards.EventRetrievePlayersScoreFailed -= EvRetrieveTournamentScoresFailed;

			// Each entry is a new IDSocialUserData built from the received one, so the ranks set
			// below are written to these objects and not to the received list.
			m_vCurrentLeaderboard.Clear ();
			for (int i = 0; i < vScores.Count; i++) 
			{
				m_vCurrentLeaderboard.Add (new IDSocialUserData (vScores[i]));
			}

            // Scores 500, 800 and 300 end up ranked 800 first, 500 second and 300 third. List.Sort
            // is not stable, so equal scores may come out in either order.
            m_vCurrentLeaderboard.Sort(SortFriends);
            for (int i = 0; i < m_vCurrentLeaderboard.Count; i++)
                m_vCurrentLeaderboard[i]._Rank = i + 1;

            // On the first visit to a stage the cache is empty and is seeded from the current
            // ranking, so EvBeatenFriend then receives two identical rankings.
            m_vCachedLeaderboard = IDTournamentLeaderboards.singleton.GetCachedSortedTurnamentFriends(GameSettings.SelectedStage);
            if (m_vCachedLeaderboard.Count == 0)
            {
				for (int i = 0; i < m_vCurrentLeaderboard.Count; i++) 
				{
					m_vCachedLeaderboard.Add (new IDSocialUserData (m_vCurrentLeaderboard[i]));
				}
            }

            m_bRetrievingFriends = false;
            // The previous ranking is passed first and the new one second.
            EvBeatenFriend(m_vCachedLeaderboard, m_vCurrentLeaderboard);
        
            // The error appears only when both rankings are empty.
            if (m_vCachedLeaderboard.Count + m_vCurrentLeaderboard.Count == 0)
            {
                ShowError(LocalizationManager.singleton.GetText(_LIDErrorRetrievingFriends));
            }
            else
            {
                DialogSocialsVisible = false;
                TextErrorVisible = false;
                TextUpdatingVisible = false;
            }

            // Slots are filled after a delay, and only if the dialog is visible at this moment.
            if (Visible)
            {
				StartCoroutine (DelayedShowSlots ());
            }

            // The cache is overwritten only with a non-empty ranking, so an empty response keeps
            // the previous ranking for the next comparison.
            if (m_vCurrentLeaderboard.Count > 0)
            {
                IDTournamentLeaderboards.singleton.SetCachedSortedTurnamentFriends(GameSettings.SelectedStage, m_vCurrentLeaderboard);
            }
        }
    }

    void EvRetrieveTournamentScoresFailed(string strLeaderboardID, string strError)
    {
        // A failed retrieval for the global board also detaches both retrieval handlers before
        // showing the error.
        if (GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && strLeaderboardID.Contains(":GLOB") == true)
        {
            IDTournamentLeaderboards.EventRetrievePlayersScoreSuccess -= EvRetrieveTournamentScoresSuccess;
            IDTournamentLeaderboards.EventRetrievePlayersScoreFailed -= EvRetrieveTournamentScoresFailed;

            m_bRetrievingFriends = false;
            ShowError(LocalizationManager.singleton.GetText(_LIDErrorUnknown));
        }
    }
    #endregion

    #region METHODS
	protected override void Start ()
	{
        InitStart();
	}

	/// <summary>
	/// The flag makes this run once, whichever of Start or ShowDialog comes first. It shows the
	/// updating text and disables this component.
	/// </summary>
	protected override void InitStart()
	{
		if (m_bInitStartPerformed)
		{
			return;
		}

		TextUpdatingVisible = true;
		enabled = false;
		m_bInitStartPerformed = true;
	}

	public override void ShowDialog ()
	{
        InitStart();
		base.ShowDialog ();
        // The report starts the whole chain: the friends request is sent from its success handler,
        // so nothing loads without this call.
        IDTournamentLeaderboards.singleton.ReportTournamentScore(Stage.singleton.Points, GameSettings.SelectedStage - 1);
	}
    
    /// <summary>
    /// Returning 1 when the first value is smaller places larger values first.
    /// </summary>
    private int SortFriends(IDSocialUserData cFr1, IDSocialUserData cFr2)
    {
        if (cFr1._Value < cFr2._Value) return 1;
        else if (cFr1._Value > cFr2._Value) return -1;
        return 0;
    }

    /// <summary>
    /// While a request is pending, only the updating text is shown. Otherwise, when not logged in,
    /// an offline device gets an error and an online one gets the login panel. When logged in with
    /// no slots the unknown error appears, and in any other case all three panels are hidden.
    /// </summary>
    protected override void InitDialog()
    {
        if (m_bRetrievingFriends == false)
        {
            if (!IDGameCenterWrapper.singleton.IsLoggedIn)
            {
                if (SystemManager.IsInternetConnection == false)
                {
                    ShowError("Error");
                }
                else
                {
                    DialogSocialsVisible = true;
                }
            }
            else if (m_vFriendsSlot.Count == 0)
            {
                _TextErrorDescription.text = LocalizationManager.singleton.GetText(_LIDErrorUnknown);
                TextErrorVisible = true;
            }
            else
            {
                TextUpdatingVisible = false;
                TextErrorVisible = false;
                DialogSocialsVisible = false;
            }
        }
        else
        {
            TextUpdatingVisible = true;
        }
    }

    protected override void EvBtnLoginToGCPressed()
    {
        // Setting the flag before the base login call makes InitDialog show the updating text
        // while logging in.
        m_bRetrievingFriends = true;
        base.EvBtnLoginToGCPressed();
    }

    /// <summary>
    /// Overridden with an empty body, so clicks on scroller entries do nothing in this dialog.
    /// </summary>
    protected override void EvScrollerClicked(DialogCOScrollerOpt coScroll, int nID, Vector3 vPos, Camera coCamera)
    {
    }
    #endregion
}
