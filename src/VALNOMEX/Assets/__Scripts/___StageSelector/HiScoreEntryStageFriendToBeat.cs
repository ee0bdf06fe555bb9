using UnityEngine;

// A row of a friends' hi-score list: rank, name, score and avatar of a player, the background of the row, the
// stars the player's friend left to harvest, and the mark of a friend just added.
public class HiScoreEntryStageFriendToBeat : MonoBehaviour
{
	[Header("Texts")]
	public TextMesh _TextIndex;
	public TextMesh _TextName;
	public TextMesh _TextScore;

	[Header("Avatar")]
	public Transform _AvatarRoot;			// the avatar object sits under it
	public GameObject _Avatar;				// its renderer shows the avatar
	public GameObject _AvatarBgr;			// frame of the local player's avatar
	public Texture2D _DefaultAvatar;		// shown while a player has no avatar

	[Header("Background")]
	public Renderer _Bgr;
	public Color[] _BgrColors;				// by SetBgrColor's index
	public GameObject _BgrLine;

	[Header("Stars To Harvest")]
	public GameObject _HarvestRoot;
	public TextMesh _TextHarvestStars;

	[Header("Others")]
	public GameObject _JustUnlocked;		// mark of a friend just added to the list
	public GameObject _SwipeOptions;		// what a swipe to the left shows on a friend's row
	public Collider _Collider;

	private Transform m_COTransform;
	private string m_strFriendID = string.Empty;
	private int m_nStarsToHarvest;
	private bool m_bIsRealFriend;

	public Transform COTransform
	{
		get
		{
			if (m_COTransform == null)
				m_COTransform = transform;
			return m_COTransform;
		}
	}

	public Transform Parent
	{
		get { return COTransform.parent; }
		set { COTransform.parent = value; }
	}

	public Vector3 LocalPosition
	{
		get { return COTransform.localPosition; }
		set { COTransform.localPosition = value; }
	}

	// Platform id of the row's player
	public string FriendID
	{
		get { return m_strFriendID; }
	}

	public string FriendIndex
	{
		get { return _TextIndex.text; }
		set { _TextIndex.text = value; }
	}

	public string FriendName
	{
		get { return _TextName.text; }
		set { _TextName.text = value; }
	}

	public string FriendScore
	{
		get { return _TextScore.text; }
		set { _TextScore.text = value; }
	}

	public Color IndexColor
	{
		get { return _TextIndex.color; }
		set { _TextIndex.SetColorKeepAlpha(value); }
	}

	public Color FriendNameColor
	{
		get { return _TextName.color; }
		set { _TextName.SetColorKeepAlpha(value); }
	}

	public Color FriendScoreColor
	{
		get { return _TextScore.color; }
		set { _TextScore.SetColorKeepAlpha(value); }
	}

	public bool AvatarBgrVisible
	{
		get { return _AvatarBgr != null && _AvatarBgr.activeSelf; }
		set
		{
			if (_AvatarBgr != null)
				_AvatarBgr.SetActive(value);
		}
	}

	// The line over the row (the first row has none)
	public bool BgrLineVisile
	{
		get { return _BgrLine != null && _BgrLine.activeSelf; }
		set
		{
			if (_BgrLine != null)
				_BgrLine.SetActive(value);
		}
	}

	// A friend of the player's (not a fake score nor a stranger)
	public bool IsRealFriend
	{
		get { return m_bIsRealFriend; }
		set { m_bIsRealFriend = value; }
	}

	public int StarsToHarvest
	{
		get { return m_nStarsToHarvest; }
	}

	public bool HasStarsToHarvest
	{
		get { return m_nStarsToHarvest > 0; }
	}

	// Fills the row for a player of a leaderboard (bIsPlaying: a friend who plays the game)
	public virtual void InitForGC(int nIndex, string strName, int nScore, int nBgrColorIndex, bool bIsPlaying, string strPlayerID)
	{
		InitForGC(nIndex, strName, nScore, nBgrColorIndex, 0, strPlayerID);

		IsRealFriend = bIsPlaying;
	}

	// Fills the row for a friend to beat, with the stars he left to harvest
	public void InitForGC(int nIndex, string strName, int nScore, int nBgrColorIndex, int nHarvestStars, string strPlayerID)
	{
		m_strFriendID = strPlayerID ?? string.Empty;
		m_nStarsToHarvest = Mathf.Max(0, nHarvestStars);

		SetFriendIndex(nIndex);
		FriendName = strName ?? string.Empty;
		SetFriendScore(nScore);
		SetBgrColor(nBgrColorIndex);
		BgrLineVisile = true;

		ShowStarsToharvest();
		SetVisible(_JustUnlocked, false);
		SetVisible(_SwipeOptions, false);
	}

	// An empty row: no player
	public virtual void InitEmpty()
	{
		m_strFriendID = string.Empty;
		m_nStarsToHarvest = 0;
		m_bIsRealFriend = false;

		FriendIndex = "--";
		FriendName = string.Empty;
		FriendScore = string.Empty;
		AvatarBgrVisible = false;
		SetAvatarTexture(null);

		SetVisible(_HarvestRoot, false);
		SetVisible(_JustUnlocked, false);
		SetVisible(_SwipeOptions, false);
	}

	public void SetFriendIndex(int nIndex)
	{
		FriendIndex = nIndex.ToString("D2");
	}

	public void SetFriendScore(int nScore)
	{
		FriendScore = IDUtils.UtilText.FormatScore(Mathf.Max(0, nScore), "D9", " ", 3, 7);
	}

	// The friend whose stars the row harvests; the row is named after its slot
	public void SetFriendID(string strID, int nSlotIndex)
	{
		m_strFriendID = strID ?? string.Empty;
		gameObject.name = "Friend_" + nSlotIndex.ToString("D2");
	}

	public void SetBgrColor(int nColorIndex)
	{
		if (_Bgr != null && _BgrColors != null && _BgrColors.Length > 0)
		{
			Color vColor = _BgrColors[Mathf.Abs(nColorIndex) % _BgrColors.Length];
			vColor.a = _Bgr.material.color.a;
			_Bgr.material.color = vColor;
		}
	}

	// Shows the player's avatar (the default one when there is none) if it is this row's player
	public void SetAvatar(Texture2D pAvatar, string strPlayerID)
	{
		if (string.IsNullOrEmpty(m_strFriendID) || m_strFriendID == strPlayerID)
			SetAvatarTexture(pAvatar);
	}

	// Puts an avatar object (another row's) under this row's avatar root; the old one is destroyed when asked
	public void SetAvatar(GameObject coAvatar, bool bDestroyOld)
	{
		if (bDestroyOld && _Avatar != null && _Avatar != coAvatar)
			Destroy(_Avatar);

		_Avatar = coAvatar;

		if (_Avatar != null)
		{
			_Avatar.transform.SetParent(_AvatarRoot != null ? _AvatarRoot : COTransform, false);
			_Avatar.transform.localPosition = Vector3.zero;
		}
	}

	public GameObject GetAvatar()
	{
		return _Avatar;
	}

	public void ShowStarsToharvest()
	{
		if (_TextHarvestStars != null)
			_TextHarvestStars.text = m_nStarsToHarvest.ToString();

		SetVisible(_HarvestRoot, m_nStarsToHarvest > 0);
	}

	// The stars are taken (the caller counts them): none are left for the friend
	public void HarvestStars()
	{
		if (m_nStarsToHarvest > 0)
		{
			SaveGame.CurrentNumCollectedStars += m_nStarsToHarvest;
			m_nStarsToHarvest = 0;

			if (!string.IsNullOrEmpty(m_strFriendID))
				PlayerPrefsWrapper.SetInt("harvest_" + m_strFriendID, 0);
		}

		SetVisible(_HarvestRoot, false);
	}

	// Readies the mark of a friend just added, ShowJustUnlocked shows it
	public void InitJustUnlocked()
	{
		SetVisible(_JustUnlocked, false);
	}

	public void ShowJustUnlocked()
	{
		SetVisible(_JustUnlocked, true);
	}

	// Swiping a real friend's row to the left shows its options, to the right hides them
	public virtual void EvSwipeLeft()
	{
		bool bIsLocalPlayer = TSingleton<IDGameCenterWrapper>.IsSingletonCreated
			&& TSingleton<IDGameCenterWrapper>.singleton.IsLocalPlayerID(m_strFriendID);

		SetVisible(_SwipeOptions, m_bIsRealFriend && !bIsLocalPlayer);
	}

	public virtual void EvSwipeRight()
	{
		SetVisible(_SwipeOptions, false);
	}

	private void SetAvatarTexture(Texture2D pAvatar)
	{
		if (_Avatar != null)
		{
			Renderer coRenderer = _Avatar.GetComponent<Renderer>();
			if (coRenderer != null)
				coRenderer.material.mainTexture = pAvatar != null ? pAvatar : _DefaultAvatar;
		}
	}

	private static void SetVisible(GameObject go, bool bVisible)
	{
		if (go != null)
			go.SetActive(bVisible);
	}
}
