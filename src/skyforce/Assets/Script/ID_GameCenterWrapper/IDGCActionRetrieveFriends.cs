using System.Collections.Generic;

// Retrieves the signed-in player's friends on the platform: id and name of each, by id.
public class IDGCActionRetrieveFriends : IDGCAction<IDGCActionRetrieveFriends>
{
	private Dictionary<string, IDSocialUserData> m_vFriendsData = new Dictionary<string, IDSocialUserData>();

	public Dictionary<string, IDSocialUserData> FriendsData
	{
		get { return m_vFriendsData; }
	}

	protected override void Ask()
	{
		m_vFriendsData.Clear();

		if (!CheckSignedIn())
			return;

		foreach (string strId in GetFriendIds())
		{
			if (!string.IsNullOrEmpty(strId))
			{
				m_vFriendsData[strId] = new IDSocialUserData(strId, SteamSocial.GetUserName(strId), true);
			}
		}

		EvActionSuccess();
	}
}
