using UnityEngine;

// A player as the social lists see him: platform id, name, avatar, score on a leaderboard and rank in the list.
// Its data are public fields and get/set properties, so that Json encodes and decodes it (the cached app friends).
public class IDSocialUserData
{
	public string _Id = string.Empty;
	public string _Alias = string.Empty;
	public int _AvatarId;
	public long _Value;
	public int _Rank;
	public bool _IsFriend;

	private Texture2D m_Avatar;

	public IDSocialUserData()
	{
	}

	// A copy of another user
	public IDSocialUserData(IDSocialUserData pUser)
	{
		_Id = pUser._Id;
		_Alias = pUser._Alias;
		_AvatarId = pUser._AvatarId;
		_Value = pUser._Value;
		_Rank = pUser._Rank;
		_IsFriend = pUser._IsFriend;
		m_Avatar = pUser.m_Avatar;
	}

	public IDSocialUserData(string strId, string strAlias, bool bIsFriend)
		: this(strId, strAlias, 0, 0L, 0, bIsFriend)
	{
	}

	public IDSocialUserData(string strId, string strAlias, int nAvatarId, bool bIsFriend)
		: this(strId, strAlias, nAvatarId, 0L, 0, bIsFriend)
	{
	}

	public IDSocialUserData(string strId, string strAlias, int nAvatarId, long lValue, bool bIsFriend)
		: this(strId, strAlias, nAvatarId, lValue, 0, bIsFriend)
	{
	}

	// The avatar id as text, as the server sends it; 0 when it is not a number
	public IDSocialUserData(string strId, string strAlias, string strAvatarId, long lValue, bool bIsFriend)
		: this(strId, strAlias, 0, lValue, 0, bIsFriend)
	{
		int.TryParse(strAvatarId, out _AvatarId);
	}

	public IDSocialUserData(string strId, string strAlias, int nAvatarId, long lValue, int nRank, bool bIsFriend)
	{
		_Id = strId ?? string.Empty;
		_Alias = strAlias ?? string.Empty;
		_AvatarId = nAvatarId;
		_Value = lValue;
		_Rank = nRank;
		_IsFriend = bIsFriend;
	}

	public string Id
	{
		get { return _Id; }
	}

	public string Alias
	{
		get { return _Alias; }
		set { _Alias = value ?? string.Empty; }
	}

	// Picture of the player, once retrieved; null until then
	public Texture2D Avatar
	{
		get { return m_Avatar; }
		set { m_Avatar = value; }
	}
}
