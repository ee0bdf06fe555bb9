/*
 * Ask rebuilds UsersData on every run: it empties the list, stops if CheckSignedIn fails, then
 * makes a record for each id from GetDistinctIds that SteamSocial can name, marked as a friend
 * when GetFriendIds holds it, and ends with EvActionSuccess even when no record was made.
 */
using System.Collections.Generic;

// Retrieves some users' data: the users the platform knows, each with his name and, unless the size is NONE,
// his avatar.
public class IDGCActionRetrieveUsers : IDGCAction<IDGCActionRetrieveUsers>
{
	private string[] m_tUsersIds;
	private IDGameCenterWrapper.EAvatarSize m_eAvatarSize;
	private List<IDSocialUserData> m_vUsersData = new List<IDSocialUserData>();

	public IDGCActionRetrieveUsers(string[] tUsersIds, IDGameCenterWrapper.EAvatarSize eAvatarSize)
	{
		m_tUsersIds = tUsersIds;
		m_eAvatarSize = eAvatarSize;
	}

	public List<IDSocialUserData> UsersData
	{
		get { return m_vUsersData; }
	}

	protected override void Ask()
	{
		m_vUsersData.Clear();

		if (!CheckSignedIn())
			return;

		HashSet<string> vFriends = GetFriendIds();
		List<string> vIds = GetDistinctIds(m_tUsersIds);
		for (int i = 0; i < vIds.Count; ++i)
		{
			string strName = SteamSocial.GetUserName(vIds[i]);
			// Ids with no name are skipped silently and are not reported as failures.
			if (!string.IsNullOrEmpty(strName))
			{
				IDSocialUserData pUser = new IDSocialUserData(vIds[i], strName, vFriends.Contains(vIds[i]));
				if (m_eAvatarSize != IDGameCenterWrapper.EAvatarSize.NONE)
				{
					// Only BIG asks for the large avatar; any other size except NONE gets the
					// small one.
					pUser.Avatar = SteamSocial.GetAvatar(vIds[i], m_eAvatarSize == IDGameCenterWrapper.EAvatarSize.BIG);
				}
				m_vUsersData.Add(pUser);
			}
		}

		EvActionSuccess();
	}
}
