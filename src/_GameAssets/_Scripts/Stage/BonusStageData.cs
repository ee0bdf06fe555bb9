/*
 * Stage state for bonus stages, which unlock with _MedalsToUnlock medals. Init reads these from
 * PlayerPrefsWrapper: the unlocked flag, the hard, insane and nightmare button flags, and a 4x4
 * grid of mission results by difficulty. Any stored mission value of 2 is rewritten to 1. Then
 * UnlockAll is applied, and the locked overlay and stage name are toggled.
 */
using System;
using UnityEngine;

/// <summary>
/// Hereda de precious stage la clase normal que controla los estados de los stages
/// </summary>
[Serializable]
public class BonusStageData : StageData
{
    /// <summary>
    /// Medallas necesarias de dificultad minimas para desbloquear
    /// </summary>
    public int _MedalsToUnlock;

    public TextMesh _StageName;

    [Header("Medals Settings")]
    public StageIconMedals _StageIconMedals;

	public override int NumMedalsToUnlock {
		get {
			return _MedalsToUnlock;
		}
	}

    public override void Init(int nSelectedStage, DialogConsoleSelectStage coDialog, GameSettings.EStageType eStageType)
    {
        base.Init(nSelectedStage, coDialog, eStageType);

        // Bonus stages always start not completed; only the UnlockAll branch below sets it.
        m_bCompleted = false;
        // Any nonzero stored value counts as unlocked, and a missing key counts as locked.
        m_bUnlocked = PlayerPrefsWrapper.GetInt(m_sSelectedStageName, 0) == 0 ? false : true;

        m_bBtnHardPressed = PlayerPrefsWrapper.GetInt("Btn_Hard_St" + m_sSelectedStageName, 0) == 1;
        m_bBtnInsinePressed = PlayerPrefsWrapper.GetInt("Btn_Insine_St" + m_sSelectedStageName, 0) == 1;
        m_bBtnNightmarePressed = PlayerPrefsWrapper.GetInt("Btn_Nightmare_St" + m_sSelectedStageName, 0) == 1;

		// Rows are missions 0-3; columns are Normal, Hard, Insane and Nightmare in that order. The
		// inner loop casts the column index back to EGameDifficulty, so column order and enum
		// values must agree for the write to hit the key that was read.
		for (int iCurrentMission = 0; iCurrentMission < 4; iCurrentMission++)
        {
            _MissionsComplete[iCurrentMission, 0] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, iCurrentMission, EGameDifficulty.Normal, eStageType), 0);
            _MissionsComplete[iCurrentMission, 1] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, iCurrentMission, EGameDifficulty.Hard, eStageType), 0);
            _MissionsComplete[iCurrentMission, 2] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, iCurrentMission, EGameDifficulty.Insane, eStageType), 0);
            _MissionsComplete[iCurrentMission, 3] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, iCurrentMission, EGameDifficulty.Nightmare, eStageType), 0);

            for (int iCurrentDifficulty = 0; iCurrentDifficulty < 4; iCurrentDifficulty++)
            {
                // A stored 2 is saved back as 1, but the in-memory grid still holds 2 until the
                // next Init. Example: mission 1 on Hard reads 2 and is written as 1.
                if (_MissionsComplete[iCurrentMission, iCurrentDifficulty] == 2)
                {
                    PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(m_nStageNumber, iCurrentMission, (EGameDifficulty)iCurrentDifficulty, eStageType), 1);
                }
            }
        }

        // Stages flagged CommingSoon stay as loaded even when UnlockAll is on.
        if (GameSettings.UnlockAll && !CommingSoon)
        {
            Unlocked = true;
            m_bCompleted = true;
        }

        // Runs after UnlockAll, and reads the m_bUnlocked field rather than the Unlocked property.
        _LockedNotSelected.SetActive(!m_bUnlocked);
        _StageName.gameObject.SetActive(m_bUnlocked);
    }

    public override void ShowDifficultyMedals (DialogConsoleSelectStage coDialog)
    {
        _StageIconMedals.ShowNewDifficultyMedals(coDialog);
    }

    public override void SetJustUnlocked()
    {
        JustUnlocked = true;
    }
}
