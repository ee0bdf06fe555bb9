/*
 * Fills and switches the mission panels of the difficulty screen, one panel per difficulty. Init
 * sets the stage title, the high score, each mission's icon and description, and the points and
 * stars multipliers, and it hides all four panels. ShowDifficulty fades the old panel out, and the
 * end-of-hide handler then shows whichever difficulty is selected by that time. ShowDifficultyNow
 * switches panels immediately without that chain.
 */
using UnityEngine;

public class DialogDifficultyPanel : MonoBehaviour
{
	#region Internal class
	[System.Serializable]
	public class MissionsData
	{
		public DialogFadeInOut _Fade;
		public TextMesh _PointsMultiplier;
		public TextMesh _StarsMultiplier;
		public MissionSettings[] _Missions = new MissionSettings[4];

		public bool Visible
		{
			get { return _Fade.Visible; }
			set { _Fade.Visible = value; }
		}

		public void SetVisible(bool bVisible)
		{
			_Fade.SetVisible(bVisible);
		}

		/// <summary>
		/// Completed and just-completed missions both get the mission's own completed icon and the
		/// completed colour. Other missions get the panel's default icon and the not-completed
		/// colour. Exactly four missions are read.
		/// </summary>
		public void Init(DialogConsoleSelectDifficulty.MissionsData coMissionsData, MissionsManager.LevelMissionsContainer coMissionsInfo, DialogDifficultyPanel coPanel, int nPointsMultiplier, int nStarsMultiplier)
		{
			for (int i = 0; i < 4; ++i)
			{
				_Missions[i]._Icon.SetMaterialKeepAlpha(coMissionsData.IsCompleted(i) || coMissionsData.IsJustCompleted(i) ? coMissionsInfo._Missions[i]._MaterialIconMissionCompleted : coPanel._DefaultIconNotCompleted);
				_Missions[i]._MissionDescription.text = coMissionsInfo._Missions[i].Description;
				_Missions[i]._MissionDescription.SetColorKeepAlpha(coMissionsData.IsCompleted(i) || coMissionsData.IsJustCompleted(i) ? coPanel._ColorMissionDescriptionCompleted : coPanel._ColorMissionDescriptionNotCompleted);
			}

			// Shows the multiplier with an x prefix. For example, Hard with 2 missions done shows
			// "x8".
			_PointsMultiplier.text = "x" + nPointsMultiplier;
			_StarsMultiplier.text = "x" + nStarsMultiplier;
		}
	}

	[System.Serializable]
	public class MissionSettings
	{
		public Renderer _Icon;
		public TextMesh _MissionDescription;
	}
	#endregion

	#region Attributes
	//Inspector
	public TextMesh _TextSelectedStage;
	public TextMesh _TextStageHiScore;

	public Material _DefaultIconNotCompleted;

	public string _LocalizationStageID = "ID_M_026";

	public Color _ColorMissionDescriptionCompleted = Color.white;
	public Color _ColorMissionDescriptionNotCompleted = Color.white;

	[ArrayPrettyIndexer("Difficulty", "NORMAL", "HARD", "INSANE", "NIGHTMARE")]
	public MissionsData[] _Missions = new MissionsData[4];

	//Private
	private EGameDifficulty m_eSelectedDifficulty;
	private DialogConsoleSelectDifficulty.MissionsData[] m_tMissionsData;

	private MissionsManager.LevelMissionsContainer m_MissionsInfo;
	#endregion

	#region Functions
	/// <summary>
	/// The same handler is removed first and re-added at the end, so calling Init again doesn't
	/// stack subscriptions. The hides in between run while it is detached.
	/// </summary>
	public void Init(DialogConsoleSelectDifficulty.MissionsData[] tMissions, int nStageNr, int nStageHiScore)
	{
		for (int i = 0; i < 4; ++i)
		{
			_Missions[i]._Fade._EvEndHiding -= new System.Action(EvEndHiding);
		}

		//Settings the stage name and number
		if (nStageNr < 14)
		{
			_TextSelectedStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LocalizationStageID) + " " + nStageNr.ToString("D2");
		}
		else
		{
			_TextSelectedStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LocalizationStageID) + " B" + (nStageNr - 13).ToString();
		}

		_TextStageHiScore.text = IDUtils.UtilText.FormatScore(nStageHiScore, "D9", " ", 3, 7);

		m_tMissionsData = tMissions;
		// The container is looked up with a zero-based index, so stage 1 uses index 0.
		m_MissionsInfo = TSingleton<MissionsManager>.singleton.GetMissionsContainer(nStageNr - 1, GameSettings.EStageType.NORMAL);

		int nPointsMultiplier = 1;
		int nStarsMultiplier = 1;

		// Normal
		nPointsMultiplier = GetDifficultyPointsMultiplier(EGameDifficulty.Normal) + tMissions[0].NumCompleted;
		nStarsMultiplier = Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyNormal.starsMultiplier);
		_Missions[0].Init(m_tMissionsData[0], m_MissionsInfo, this, nPointsMultiplier, nStarsMultiplier);
		_Missions[0].SetVisible(false);

		// Hard
		nPointsMultiplier = GetDifficultyPointsMultiplier(EGameDifficulty.Hard) + tMissions[1].NumCompleted;
		nStarsMultiplier = Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyHard.starsMultiplier);
		_Missions[1].Init(m_tMissionsData[1], m_MissionsInfo, this, nPointsMultiplier, nStarsMultiplier);
		_Missions[1].SetVisible(false);

		// Insane
		nPointsMultiplier = GetDifficultyPointsMultiplier(EGameDifficulty.Insane) + tMissions[2].NumCompleted;
		nStarsMultiplier = Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyInsane.starsMultiplier);
		_Missions[2].Init(m_tMissionsData[2], m_MissionsInfo, this, nPointsMultiplier, nStarsMultiplier);
		_Missions[2].SetVisible(false);

		// Nightmare
		nPointsMultiplier = GetDifficultyPointsMultiplier(EGameDifficulty.Nightmare) + tMissions[3].NumCompleted;
		nStarsMultiplier = Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyNightmare.starsMultiplier);
		_Missions[3].Init(m_tMissionsData[3], m_MissionsInfo, this, nPointsMultiplier, nStarsMultiplier);
		_Missions[3].SetVisible(false);

		for (int i = 0; i < 4; ++i)
		{
			_Missions[i]._Fade._EvEndHiding += new System.Action(EvEndHiding);
		}
	}

	/// <summary>
	/// Fades out only the previously selected panel. The new one appears when that fade ends,
	/// through EvEndHiding.
	/// </summary>
	public void ShowDifficulty(EGameDifficulty eDifficulty)
	{
		if (eDifficulty != m_eSelectedDifficulty)
		{
			if (_Missions[(int)m_eSelectedDifficulty].Visible)
			{
				_Missions[(int)m_eSelectedDifficulty].Visible = false;
			}
		}
		m_eSelectedDifficulty = eDifficulty;
	}

	public void HideDifficulty(EGameDifficulty eDifficulty)
	{
		if (_Missions[(int)m_eSelectedDifficulty].Visible)
		{
			_Missions[(int)m_eSelectedDifficulty].Visible = false;
		}
	}

	/// <summary>
	/// Uses SetVisible instead of the Visible property, so the change is immediate and doesn't wait
	/// on a fade-out.
	/// </summary>
	public void ShowDifficultyNow(EGameDifficulty eDifficulty)
	{
		if (eDifficulty != m_eSelectedDifficulty)
		{
			if (_Missions[(int)m_eSelectedDifficulty].Visible)
			{
				_Missions[(int)m_eSelectedDifficulty].SetVisible(false);
			}
		}
		m_eSelectedDifficulty = eDifficulty;
		_Missions[(int)m_eSelectedDifficulty].SetVisible(true);
	}

	/// <summary>
	/// Runs when any panel finishes hiding and shows the panel for the difficulty selected at that
	/// moment.
	/// </summary>
	private void EvEndHiding()
	{
		_Missions[(int)m_eSelectedDifficulty].Visible = true;
	}

	public void HideNow()
	{
		for (int i = 0; i < 4; ++i)
		{
			_Missions[i].SetVisible(false);
		}
	}

	/// <summary>
	/// Bases step by 5 so that adding up to 4 completed missions never overlaps the next
	/// difficulty. Unknown values give 1.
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
	#endregion
}
