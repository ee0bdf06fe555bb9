using System.Collections.Generic;

// Retrieves the app friends on a leaderboard: the signed-in player and those of his friends who have a score on
// it, each with the score and the rank among them, by id in rank order.
public class IDGCActionRetrieveAppFriends : IDGCAction<IDGCActionRetrieveAppFriends>
{
	private string m_strLeaderboardID;
	private Dictionary<string, IDSocialUserData> m_vAppFriendsData = new Dictionary<string, IDSocialUserData>();

	public IDGCActionRetrieveAppFriends(string strLeaderboardID)
	{
		m_strLeaderboardID = strLeaderboardID ?? string.Empty;
	}

	public string LeaderboardID
	{
		get { return m_strLeaderboardID; }
	}

	public Dictionary<string, IDSocialUserData> AppFriendsData
	{
		get { return m_vAppFriendsData; }
	}

	protected override void Ask()
	{
		m_vAppFriendsData.Clear();

		if (!CheckSignedIn())
			return;

		List<string> vIds = new List<string>();
		vIds.Add(SteamSocial.LocalUserId);
		vIds.AddRange(GetFriendIds());

		List<IDSocialUserData> vUsers = new List<IDSocialUserData>();
		for (int i = 0; i < vIds.Count; ++i)
		{
			long lScore;
			if (!string.IsNullOrEmpty(vIds[i]) && !vUsers.Exists(u => u._Id == vIds[i])
				&& SteamSocial.GetScore(m_strLeaderboardID, vIds[i], out lScore))
			{
				// the local player is listed as a friend of his own
				vUsers.Add(new IDSocialUserData(vIds[i], SteamSocial.GetUserName(vIds[i]), 0, lScore, 0, true));
			}
		}
		// listed in rank order: the readers take the order as the ranking
		RankByScore(vUsers);
		for (int i = 0; i < vUsers.Count; ++i)
		{
			m_vAppFriendsData.Add(vUsers[i]._Id, vUsers[i]);
		}

		EvActionSuccess();
	}
}
