/*
 * Slides a strip of four difficulty icons so that the focused one sits where the strip started. It
 * also sets each icon's completion dots and its all-completed badge. Init takes one MissionsData
 * per difficulty, in the order Normal, Hard, Insane, Nightmare, and must run before SetFocus.
 * SetFocus only sets a target and enables the component, and Update then eases the transform
 * toward that target and turns itself off on arrival. SetFocusNow places the strip at once,
 * without using Update.
 */
using UnityEngine;

public class DialogConsoleDifficultyIconMover : MonoBehaviour
{
	#region Internal class
	[System.Serializable]
	public class DifficultyData
	{
		[Header("Difficulty Info")]
		public Transform _Root;
		public GameObject[] _DifficultyDotSelected;
		public GameObject[] _DifficultyDotNotSelected;

		[Header("Icon")]
		public GameObject _IconRoot;
		public GameObject _IconAllCompleted;
		public GameObject _IconAllNotCompleted;
		[Header("Dots")]
		[ArrayPrettyIndexer("Dot Completed")]
		public GameObject[] _DotsCompleted;
		[ArrayPrettyIndexer("Dot Not Completed")]
		public GameObject[] _DotsNotCompleted;

		private bool m_bAllMissionsCompleted;

		/// <summary>
		/// bVisible shows or hides the icon itself. The two multiplier arguments are accepted but
		/// not read here.
		/// </summary>
		public void Init(bool bVisible, bool bDotVisible, DialogConsoleSelectDifficulty.MissionsData pMissionsData, int nPtsMultipier, int nStarsMultipier)
		{
			bool bAllXCompleted = pMissionsData.AllCompleted;

			_Root.gameObject.SetActive(true);
			_IconRoot.SetActive(bVisible);

			// Selected : Set Root position
			m_bAllMissionsCompleted = bAllXCompleted;

			// Dots visibility
			int nNumCompleted = pMissionsData.NumCompleted;
			// Covers at most four dots, with a bounds check on each array. For example,
			// NumCompleted 2 activates completed dots 0 and 1 and not-completed dots 2 and 3.
			for (int x = 0; x < 4; ++x)
			{
				if (x < _DotsCompleted.Length)
				{
					_DotsCompleted[x].SetActive((x + 1) <= nNumCompleted);
				}
				if (x < _DotsNotCompleted.Length)
				{
					_DotsNotCompleted[x].SetActive((x + 1) > nNumCompleted);
				}
			}

			// Icon depending if completed or not
			if (_IconAllCompleted != null)
			{
				_IconAllCompleted.SetActive( m_bAllMissionsCompleted);
			}
			if (_IconAllNotCompleted != null)
			{
				_IconAllNotCompleted.SetActive(!m_bAllMissionsCompleted);
			}

			// Every icon starts out unfocused, and the mover's SetFocus or SetFocusNow then
			// focuses one.
			SetFocusNow(false);
		}

		public void SetFocus(bool bFocus)
		{
			for (int i = 0; i < _DifficultyDotSelected.Length; ++i)
			{
				_DifficultyDotSelected[i].SetActive(bFocus);
			}
			for (int i = 0; i < _DifficultyDotNotSelected.Length; ++i)
			{
				_DifficultyDotNotSelected[i].SetActive(bFocus);
			}
		}

		public void SetFocusNow(bool bFocus)
		{
			for (int i = 0; i < _DifficultyDotSelected.Length; ++i)
			{
				_DifficultyDotSelected[i].SetActive(bFocus);
			}
			for (int i = 0; i < _DifficultyDotNotSelected.Length; ++i)
			{
				_DifficultyDotNotSelected[i].SetActive(bFocus);
			}
		}
	}
	#endregion

	#region Attributes
	//Inspector Attribute
	[Header("3D Icons and Path")]
	[ArrayPrettyIndexer("Icon", "Normal", "Hard", "Insane", "Nightmare")]
	public DifficultyData[] _Icons;

	/// <summary>
	/// Fraction factor for the Lerp. At 10 and about 60 fps, each frame covers roughly 16% of the
	/// remaining distance.
	/// </summary>
	public float _Speed = 10f;

	//Private Attribute
	private int m_nSelectedIcon;
	private Vector3 m_vInitPos;
	private Vector3 m_vDestPos;

	private Transform m_COTransform;

	private GoTween m_Tween;
	#endregion

	#region Functions
	//Initiate the attributes
	private void Awake()
	{
		m_COTransform = transform;
		// The resting position that every focus offset is measured from.
		m_vInitPos = m_COTransform.localPosition;
		// Disabled until a focus change, so Update does not run while nothing is moving.
		enabled = false;
	}

	//Manage the slide of the Panel depending on the focus
	private void Update()
	{
		// Eases toward the target, so steps shrink as it gets close. The squared-distance
		// threshold of 0.015 is about 0.12 units, and below it the transform snaps to the target.
		m_COTransform.localPosition = Vector3.Lerp(m_COTransform.localPosition, m_vDestPos, _Speed * Time.deltaTime);
		if ((m_COTransform.localPosition - m_vDestPos).sqrMagnitude < 0.015f)
		{
			m_COTransform.localPosition = m_vDestPos;
			// Turning the component off stops Update until SetFocus turns it back on.
			enabled = false;
		}
	}

	/// <summary>
	/// The Normal icon is always shown. Each later icon is shown only when the previous difficulty
	/// has all missions completed, and Nightmare also needs SaveGame.NightmareUnlocked. The index
	/// of tMissions must match the index of _Icons.
	/// </summary>
	public void Init(DialogConsoleSelectDifficulty.MissionsData[] tMissions)
	{
		// Normal
		_Icons[0].Init(true, tMissions[0].AllCompleted, tMissions[0], GetDifficultyPointsMultiplier(EGameDifficulty.Normal) + tMissions[0].NumCompleted, Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyNormal.starsMultiplier));

		// Hard
		_Icons[1].Init(tMissions[0].AllCompleted, true, tMissions[1], GetDifficultyPointsMultiplier(EGameDifficulty.Hard) + tMissions[1].NumCompleted, Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyHard.starsMultiplier));

		// Insane
		_Icons[2].Init(tMissions[1].AllCompleted, true, tMissions[2], GetDifficultyPointsMultiplier(EGameDifficulty.Insane) + tMissions[2].NumCompleted, Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyInsane.starsMultiplier));

		// Nightmare
		_Icons[3].Init(SaveGame.NightmareUnlocked && tMissions[2].AllCompleted, true, tMissions[3], GetDifficultyPointsMultiplier(EGameDifficulty.Nightmare) + tMissions[3].NumCompleted, Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyNightmare.starsMultiplier));
	}


	/// <summary>
	/// Bases step by 5, and NumCompleted adds 0 to 4, so the ranges are Normal 1-5, Hard 6-10,
	/// Insane 11-15 and Nightmare 16-20. Any other value falls back to 1.
	/// </summary>
	private int GetDifficultyPointsMultiplier(EGameDifficulty eDifficulty)
	{
		switch (eDifficulty)
		{
			case EGameDifficulty.Normal: return 1;
			case EGameDifficulty.Hard: return 6;
			case EGameDifficulty.Insane: return 11;
			case EGameDifficulty.Nightmare: return 16;
		}
		return 1;
	}

	//Change the focus and move the Panel
	public void SetFocus(EGameDifficulty eDifficulty)
	{
		// Unfocuses the old icon only when it changes, so re-focusing the same difficulty doesn't
		// flicker it off.
		if (m_nSelectedIcon != (int)eDifficulty)
		{
			_Icons[m_nSelectedIcon].SetFocus(false);
		}
		m_nSelectedIcon = (int)eDifficulty;
		// The cast to int uses the enum value as the index into _Icons, and the target moves the
		// strip by minus the icon root's local position.
		m_vDestPos = m_vInitPos - _Icons[m_nSelectedIcon]._Root.localPosition;
		_Icons[m_nSelectedIcon].SetFocus(true);
		enabled = true;
	}

	/// <summary>
	/// The same as SetFocus, except that it places the transform at once and does not enable
	/// Update.
	/// </summary>
	public void SetFocusNow(EGameDifficulty eDifficulty)
	{
		if (m_nSelectedIcon != (int)eDifficulty)
		{
			_Icons[m_nSelectedIcon].SetFocusNow(false);
		}
		m_nSelectedIcon = (int)eDifficulty;
		m_COTransform.localPosition = m_vInitPos - _Icons[m_nSelectedIcon]._Root.localPosition;
		_Icons[m_nSelectedIcon].SetFocusNow(true);
	}
	#endregion
}
