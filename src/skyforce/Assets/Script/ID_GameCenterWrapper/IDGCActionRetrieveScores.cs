/*
 * For each distinct non-empty id, keeps only the users with a score on this leaderboard and flags
 * the friends. It then ranks them from 1 and succeeds even with an empty list.
 */
using System.Collections.Generic;

// Retrieves the scores of some users on a leaderboard: those who have one, the best first, ranked among them.
public class IDGCActionRetrieveScores : IDGCAction<IDGCActionRetrieveScores>
{
	private string m_strLeaderboardID;
	private string[] m_tUsersIds;
	private List<IDSocialUserData> m_vUsersScores = new List<IDSocialUserData>();

	public IDGCActionRetrieveScores(string strLeaderboardID, string[] tUsersIds)
	{
		m_strLeaderboardID = strLeaderboardID ?? string.Empty;
		m_tUsersIds = tUsersIds;
	}

	public List<IDSocialUserData> UsersScores
	{
		get { return m_vUsersScores; }
	}

	protected override void Ask()
	{
		m_vUsersScores.Clear();

		if (!CheckSignedIn())
			return;

		HashSet<string> vFriends = GetFriendIds();
		List<string> vIds = GetDistinctIds(m_tUsersIds);
		for (int i = 0; i < vIds.Count; ++i)
		{
			long lScore;
			if (SteamSocial.GetScore(m_strLeaderboardID, vIds[i], out lScore))
			{
				m_vUsersScores.Add(new IDSocialUserData(vIds[i], SteamSocial.GetUserName(vIds[i]), 0, lScore, 0, vFriends.Contains(vIds[i])));
			}
		}
		// Ranks count only among the requested users who have a score. A user asked for alone gets
		// rank 1, whatever his place on the whole leaderboard.
		RankByScore(m_vUsersScores);

		EvActionSuccess();
	}
}
