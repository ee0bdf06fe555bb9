/*
 * When signed in, asks for the avatar of each distinct non-empty id, big unless SMALL is asked.
 * Users with no avatar are dropped, friends are flagged, and the action still succeeds when none
 * is found.
 */
using System.Collections.Generic;

// Retrieves the avatars of some users, big or small: the users who have one, each with his name and avatar.
public class IDGCActionRetrieveAvatars : IDGCAction<IDGCActionRetrieveAvatars>
{
	private string[] m_tUsersIds;
	private IDGameCenterWrapper.EAvatarSize m_eAvatarSize;
	private List<IDSocialUserData> m_vUsers = new List<IDSocialUserData>();

	public IDGCActionRetrieveAvatars(string[] tUsersIds, IDGameCenterWrapper.EAvatarSize eAvatarSize)
	{
		m_tUsersIds = tUsersIds;
		m_eAvatarSize = eAvatarSize;
	}

	public List<IDSocialUserData> Users
	{
		get { return m_vUsers; }
	}

	protected override void Ask()
	{
		// Cleared before the sign-in check, so a failed run leaves an empty list rather than the
		// previous users.
		m_vUsers.Clear();

		if (!CheckSignedIn())
			return;

		HashSet<string> vFriends = GetFriendIds();
		List<string> vIds = GetDistinctIds(m_tUsersIds);
		for (int i = 0; i < vIds.Count; ++i)
		{
			UnityEngine.Texture2D pAvatar = SteamSocial.GetAvatar(vIds[i], m_eAvatarSize != IDGameCenterWrapper.EAvatarSize.SMALL);
			if (pAvatar != null)
			{
				IDSocialUserData pUser = new IDSocialUserData(vIds[i], SteamSocial.GetUserName(vIds[i]), vFriends.Contains(vIds[i]));
				pUser.Avatar = pAvatar;
				m_vUsers.Add(pUser);
			}
		}

		EvActionSuccess();
	}
}
