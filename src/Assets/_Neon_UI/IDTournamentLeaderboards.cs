/*
 * Sends tournament scores to the leaderboard service and reads back scores for a set of players,
 * turning each outcome into a static event. A report posts the same score to a global board and to
 * a regional one. Both replies share one handler, so a single report can raise two events.
 * Read-back decodes the reply into IDSocialUserData entries named from the app friend list. A
 * per-index cache keeps copies of caller-supplied lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Prime31;    

public class IDTournamentLeaderboards : TSingleton<IDTournamentLeaderboards>
{
    #region MEMBERS
    
    /// <summary>
    /// Appended after the tournament's leaderboard ID, e.g. "T1" gives "T1:GLOB" for the global
    /// board and "T1:" for the regional one.
    /// </summary>
    public const string GLOBAL_LEADERBOARD_PREFIX = ":GLOB";
    public const string LOCAL_LEADERBOARD_PREFIX = ":";

    public static event Action<string, List<IDSocialUserData>> EventRetrievePlayersScoreSuccess;
    public static event Action<string, string> EventRetrievePlayersScoreFailed;

    public static event Action<string> EventReportTournamentScoreSuccess;
    public static event Action<string, string> EventReportTournamentScoreFailed;

    private Dictionary<int, List<IDSocialUserData>> m_vCachedSortedTournamentFriends = new Dictionary<int, List<IDSocialUserData>>();

    
    #endregion

    #region METHODS
    
    public void ReportTournamentScore(int nScore, int nTournamentIndex)
    {
        string strLeaderboardIDGlobal = TSingleton<Tournament>.singleton.ParticipatedLeaderboardID();

        if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
        {
            IDLeaderboards.reportScore(
                nScore, 
                strLeaderboardIDGlobal + GLOBAL_LEADERBOARD_PREFIX, 
                TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier,
                EvReportTournamentScoreCompleted
            );

            // Report regional
            
            IDLeaderboards.reportScoreRegional(
                nScore,
                strLeaderboardIDGlobal + LOCAL_LEADERBOARD_PREFIX,
                TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier,
                EvReportTournamentScoreCompleted
            );
        }
        else if (EventReportTournamentScoreFailed != null)
        {
            // Without a login nothing is sent, and the failure is reported against the global
            // board ID only, and only when a listener exists.
            EventReportTournamentScoreFailed(
                strLeaderboardIDGlobal + GLOBAL_LEADERBOARD_PREFIX,
                "Not Logged In"
            );
        }
    }

    /// <summary>
    /// Shared by both report calls, so it runs once per board.
    /// </summary>
    protected void EvReportTournamentScoreCompleted(bool bSuccess, string strLeaderboardID, int nScore, string strError)
    {
            if (bSuccess)
                EvReportTournamentScoreSuccess(strLeaderboardID, nScore);
            else
                EvReportTournamentScoreFailed(strLeaderboardID, strError);
    }

    protected void EvReportTournamentScoreSuccess(string strLeaderboardID, int nScore)
    {
        if(EventReportTournamentScoreSuccess != null)
            EventReportTournamentScoreSuccess(strLeaderboardID);
    }

    protected void EvReportTournamentScoreFailed(string strLeaderboardID, string strError)
    {
        if(EventReportTournamentScoreFailed != null)
            EventReportTournamentScoreFailed(strLeaderboardID, strError);
    }

    public void RetrievePlayersScore(string strLeaderboardID, string[] tPlayersID)
    {
        // Player IDs go as one JSON array string, and the lambda carries strLeaderboardID into the
        // handler, since the service callback supplies only a result and data.
        IDLeaderboards.getFriendsScore(strLeaderboardID, Json.encode(tPlayersID), (result, data) => { EvRetrievePlayersScoreCompleted(result, strLeaderboardID, data); });
    }

    protected void EvRetrievePlayersScoreCompleted(bool bSuccess, string strLeaderboardID, string strData)
    {
        if (bSuccess)
            RetrievePlayersScoreSuccess(strLeaderboardID, strData);
        else
            RetrievePlayersScoreFailed(strLeaderboardID, strData);
    }

    protected void RetrievePlayersScoreSuccess(string strLeaderboardID, string strData)
    {
        // With no listener the reply is not even decoded.
        if (EventRetrievePlayersScoreSuccess == null)
            return;

        List<IDSocialUserData> tPlayers = new List<IDSocialUserData>();

        string strPlayerID = null;
        List<object> tScores = null;
        if (!IDLeaderboards.DecodeGetScores(strData, ref strPlayerID, ref tScores))
        {
            RetrievePlayersScoreFailed(strLeaderboardID, "Json.decode -> " + strData + " -> Failed!");
            return;
        }

        foreach (System.Object objScore in tScores)
        {
            // Each score entry is decoded again from its text; entries that do not become a
            // dictionary are skipped and take no rank.
            Dictionary<string, object> scoreBoard = Json.decode <Dictionary<string, object>> (objScore.ToString());
            if (null != scoreBoard)
            {
                // Every entry needs "id" and "val" keys; the dictionary indexer throws on a
                // missing key.
                string strPlayerIDDecoded = scoreBoard["id"].ToString();

                IDSocialUserData tFriend = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriend(strPlayerIDDecoded);

                if (tFriend != null)
                    tPlayers.Add(new IDSocialUserData(strPlayerIDDecoded, tFriend.Alias, false));
                else
                    tPlayers.Add(new IDSocialUserData(strPlayerIDDecoded, string.Empty, false));

                int nScorePlayer = 0;
                // A val that is not an integer leaves the player's value as the constructor set
                // it.
                if(int.TryParse(scoreBoard["val"].ToString(), out nScorePlayer))
                    tPlayers[tPlayers.Count - 1]._Value = nScorePlayer;

                // Rank is the 1-based position among decoded entries in reply order: the third
                // decoded entry gets rank 3.
                tPlayers[tPlayers.Count - 1]._Rank = tPlayers.Count;
            }
        }

        EventRetrievePlayersScoreSuccess(strLeaderboardID, tPlayers);
    }

    protected void RetrievePlayersScoreFailed(string strLeaderboardID, string strData)
    {
        if (EventRetrievePlayersScoreFailed != null)
            EventRetrievePlayersScoreFailed(strLeaderboardID, strData);
    }
    
    /// <summary>
    /// Returns a new list each time, empty for an unknown index, so callers can change it without
    /// touching the cache.
    /// </summary>
    public List<IDSocialUserData> GetCachedSortedTurnamentFriends(int nIndex)
    {
        if (m_vCachedSortedTournamentFriends.ContainsKey(nIndex))
            return new List<IDSocialUserData>(m_vCachedSortedTournamentFriends[nIndex]);
        else
            return new List<IDSocialUserData>();
    }

    public void SetCachedSortedTurnamentFriends(int nIndex, List<IDSocialUserData> vValue)
    {
        // Stores a copy, so later changes to the caller's list do not reach the cache.
        if (m_vCachedSortedTournamentFriends.ContainsKey(nIndex))
            m_vCachedSortedTournamentFriends[nIndex] = new List<IDSocialUserData>(vValue);
        else
            m_vCachedSortedTournamentFriends.Add(nIndex, new List<IDSocialUserData>(vValue));
    }
    
    /// <summary>
    /// Calls are compiled out unless DEBUG_GC is defined.
    /// </summary>
    [Conditional("DEBUG_GC")]
    public static void Log(string strLog)
    {
        UnityEngine.Debug.Log(strLog);
    }

    #endregion
}
