using UnityEngine;
using System;

// The mission medals on a stage icon of the map: a row of 4 medals for each difficulty (Normal, Hard, Insane,
// Nightmare). A row shows once the difficulty can be played: Normal when the stage is unlocked, the next one when all
// the missions of the previous are completed (Nightmare also needs SaveGame.NightmareUnlocked). Medals just completed
// in the last game are awarded one by one by the map intro, and a row they unlock comes up after them.
public class StageIconMedals : MonoBehaviour
{
	[Serializable]
	public class DifficultyMedals
	{
		public GameObject _Root;
		public Renderer[] _Medals;		// one for each mission
	}

	private const int NUM_DIFFICULTIES = 4;
	private const int NUM_MISSIONS = 4;

	[ArrayPrettyIndexer("Difficulty", "Normal", "Hard", "Insane", "Nightmare")]
	public DifficultyMedals[] _Difficulties;

	[Header("Materials")]
	public Material _MaterialCompleted;
	public Material _MaterialCompletedNotSelected;
	public Material _MaterialNotCompleted;
	public Material _MaterialNotCompletedNotSelected;

	private bool[,] m_bCompleted = new bool[NUM_DIFFICULTIES, NUM_MISSIONS];	// [difficulty, mission] medal shown as won
	private bool[] m_bNewDifficulty = new bool[NUM_DIFFICULTIES];				// row unlocked by medals not awarded yet
	private bool m_bSelected = false;

	public bool Selected
	{
		set
		{
			m_bSelected = value;
			// Every medal switches between the selected and not-selected materials.
			RefreshMedals();
		}
	}

	public bool IsNewDifficultyMedals
	{
		get
		{
			// True while some row waits for ShowNewDifficultyMedals.
			for (int i = 0; i < NUM_DIFFICULTIES; i++)
			{
				if (m_bNewDifficulty[i])
					return true;
			}
			return false;
		}
	}

	//------------------------------------------------
	public void Init(StageData pStage, DialogConsoleSelectStage coDialog)
	{
		for (int d = 0; d < NUM_DIFFICULTIES; d++)
		{
			for (int m = 0; m < NUM_MISSIONS; m++)
			{
				// StageData keeps [mission, difficulty], the opposite order. JUST_COMPLETED does
				// not count here, so those medals stay unwon until ShowMissionsJustCompleted
				// awards them.
				m_bCompleted[d, m] = pStage._MissionsComplete[m, d] == (int)MissionsManager.EMissionStatus.COMPLETED;
			}
		}

		for (int d = 0; d < NUM_DIFFICULTIES; d++)
		{
			bool bVisible = pStage.Unlocked && IsDifficultyUnlocked(pStage, d, false);
			// A row is new when it is hidden now but would show once the just completed missions
			// count. ShowNewDifficultyMedals shows it later.
			m_bNewDifficulty[d] = pStage.Unlocked && !bVisible && IsDifficultyUnlocked(pStage, d, true);
			SetRowVisible(d, bVisible);
		}

		RefreshMedals();
	}

	public void SetDifficultyVisible(bool bVisible, EGameDifficulty eDifficulty)
	{
		SetRowVisible((int)eDifficulty, bVisible);
	}

	// awards one medal just completed
	public void ShowMissionsJustCompleted(int nMission, EGameDifficulty eDifficulty, GameObject goPrefabJustCompleted)
	{
		int d = (int)eDifficulty;
		// The indexes are not checked: nMission must be below NUM_MISSIONS and the difficulty
		// below NUM_DIFFICULTIES, else this throws.
		m_bCompleted[d, nMission] = true;
		RefreshMedals();

		Renderer pMedal = GetMedal(d, nMission);
		if (goPrefabJustCompleted != null && pMedal != null)
		{
			// The effect is parented to the medal, so it follows the medal and is destroyed with
			// it.
			GameObject goFx = (GameObject)Instantiate(goPrefabJustCompleted);
			goFx.transform.parent = pMedal.transform;
			goFx.transform.localPosition = Vector3.zero;
		}
	}

	// the rows unlocked by the medals just awarded come up
	public void ShowNewDifficultyMedals(DialogConsoleSelectStage coDialog)
	{
		for (int d = 0; d < NUM_DIFFICULTIES; d++)
		{
			if (!m_bNewDifficulty[d])
				continue;

			// Cleared first, so a second call does not show the row or its effect again.
			m_bNewDifficulty[d] = false;
			SetRowVisible(d, true);

			if (coDialog != null && coDialog._FxStageJustUnlocked != null && d < _Difficulties.Length && _Difficulties[d]._Root != null)
			{
				GameObject goFx = (GameObject)Instantiate(coDialog._FxStageJustUnlocked);
				goFx.transform.parent = _Difficulties[d]._Root.transform;
				goFx.transform.localPosition = Vector3.zero;
			}
		}
	}

	//------------------------------------------------
	// Normal always; then all missions of the previous difficulty (just completed ones too if bCountJustCompleted)
	private bool IsDifficultyUnlocked(StageData pStage, int nDifficulty, bool bCountJustCompleted)
	{
		if (nDifficulty == (int)EGameDifficulty.Normal)
			return true;

		// Nightmare stays locked without the save flag, even when every Insane mission is
		// completed.
		if (nDifficulty == (int)EGameDifficulty.Nightmare && !SaveGame.NightmareUnlocked)
			return false;

		for (int m = 0; m < NUM_MISSIONS; m++)
		{
			// The row before is the previous difficulty. Normal returned above, so this only runs
			// from Hard on.
			int nStatus = pStage._MissionsComplete[m, nDifficulty - 1];
			if (nStatus != (int)MissionsManager.EMissionStatus.COMPLETED &&
				!(bCountJustCompleted && nStatus == (int)MissionsManager.EMissionStatus.JUST_COMPLETED))
				return false;
		}
		return true;
	}

	private void SetRowVisible(int nDifficulty, bool bVisible)
	{
		// Rows or roots not set in the inspector are skipped, not thrown on.
		if (_Difficulties != null && nDifficulty < _Difficulties.Length && _Difficulties[nDifficulty]._Root != null)
		{
			_Difficulties[nDifficulty]._Root.SetActive(bVisible);
		}
	}

	private Renderer GetMedal(int nDifficulty, int nMission)
	{
		if (_Difficulties == null || nDifficulty >= _Difficulties.Length)
			return null;

		Renderer[] tMedals = _Difficulties[nDifficulty]._Medals;
		return (tMedals != null && nMission < tMedals.Length) ? tMedals[nMission] : null;
	}

	private void RefreshMedals()
	{
		for (int d = 0; d < NUM_DIFFICULTIES; d++)
		{
			for (int m = 0; m < NUM_MISSIONS; m++)
			{
				Renderer pMedal = GetMedal(d, m);
				if (pMedal == null)
					continue;

				Material pMaterial;
				if (m_bCompleted[d, m])
					pMaterial = m_bSelected ? _MaterialCompleted : _MaterialCompletedNotSelected;
				else
					pMaterial = m_bSelected ? _MaterialNotCompleted : _MaterialNotCompletedNotSelected;

				// A material left unset keeps the medal's current material.
				if (pMaterial != null)
					pMedal.sharedMaterial = pMaterial;
			}
		}
	}
}
