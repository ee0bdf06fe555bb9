/*
 * Creates, starts and queries the missions of the current stage, and reads saved mission results.
 * StartAllMissions picks the LevelMissionsContainer for the selected normal or bonus stage. It
 * instantiates each mission prefab under this object, starts it with a key from GetNameForMission
 * and stores it in _Missions, then raises EventAllMissionsStarted. Tournament stages get an empty
 * list. The multiplier, completion and force-complete members work on _Missions, while the medal
 * and status queries read saved integers under the same keys, so the key format ties the two
 * together.
 */
using UnityEngine;
using System;

public class MissionsManager : TSingleton<MissionsManager>
{
    /// <summary>
    /// Missions running in the current stage, filled by StartAllMissions or FindAllMissions. After
    /// StartAllMissions, each entry's index matches its index in the container.
    /// </summary>
    public TMission[] _Missions;

    [Serializable]
    public class LevelMissionsContainer
    {
        public TMission[] _Missions;
    }
    /// <summary>
    /// Indexed by stage number minus one. StartAllMissions reaches at most 17 normal entries and
    /// only the first bonus entry.
    /// </summary>
    public LevelMissionsContainer[] _GameMissions;
    public LevelMissionsContainer[] _BonusMissions;

    /// <summary>
    /// Raised at the end of every StartAllMissions call, including on tournament stages where no
    /// missions are started.
    /// </summary>
    public static event Action EventAllMissionsStarted = null;

    public enum EMissionStatus
    {
        NOT_COMPLETED = 0,
        COMPLETED = 1,
        JUST_COMPLETED = 2
    };

    //------------------------------------------------------
    public static string GetNameForMission(int nStageNr, int mission, EGameDifficulty eDifficulty, GameSettings.EStageType eStageType)
    {
        switch (eStageType)
        {
            case GameSettings.EStageType.BONUS:
                return "MIS_B" + nStageNr + "_" + mission + "_" + ((int)eDifficulty);

            case GameSettings.EStageType.NORMAL:
                return "MIS_" + nStageNr + "_" + mission + "_" + ((int)eDifficulty);

            case GameSettings.EStageType.TOURNAMENT:
                return "MIS_T" + nStageNr + "_" + mission + "_" + ((int)eDifficulty);

            default:
                // An unknown stage type falls back to the normal key format after logging an
                // error.
                Debug.LogError("MissionsManager -> GetNameForMission -> Nieznany Typ! Uzupelnic!");
                return "MIS_" + nStageNr + "_" + mission + "_" + ((int)eDifficulty);
        }
    }

    public void StartAllMissions()
    {
        // Stage numbers start at 1, so stage 1 maps to index 0. The clamp moves out-of-range
        // values to the first or last container; for example, stage 20 gives 19, clamped to 16.
        int l_nStageSelectedIndex = GameSettings.SelectedStage - 1;
        switch (GameSettings.SelectedStageType)
        {
            case GameSettings.EStageType.NORMAL:
                l_nStageSelectedIndex = Mathf.Clamp(l_nStageSelectedIndex, 0, 16);
                StartAllMissions(_GameMissions[l_nStageSelectedIndex]);
                break;

            case GameSettings.EStageType.BONUS:
                l_nStageSelectedIndex = Mathf.Clamp(l_nStageSelectedIndex, 0, 0);
                StartAllMissions(_BonusMissions[l_nStageSelectedIndex]);
                break;

            case GameSettings.EStageType.TOURNAMENT: // misje nie sa startowane
                // An empty array keeps the loops over _Missions valid when no missions run.
                _Missions = new TMission[0];
                break;
        }

        if (EventAllMissionsStarted != null)
        {
            EventAllMissionsStarted();
        }
    }
    private void StartAllMissions(LevelMissionsContainer missions_container)
    {
        _Missions = new TMission[missions_container._Missions.Length];

        for (int nMissionIndex = 0; nMissionIndex < missions_container._Missions.Length; nMissionIndex++)
        {
            // Each mission is a fresh copy of its prefab, parented under this manager so it is
            // destroyed along with it.
            GameObject missionsGO = (GameObject)Instantiate(missions_container._Missions[nMissionIndex].gameObject);
            missionsGO.transform.parent = this.transform;

            TMission tMission = missionsGO.GetComponent<TMission>();
            if (tMission != null)
            {
                // The loop index is passed as the mission number, so a prefab's position in the
                // container decides its saved key.
                tMission.StartMission(GetNameForMission(GameSettings.SelectedStage, nMissionIndex, GameSettings.SelectedDifficulty, GameSettings.SelectedStageType));
                _Missions[nMissionIndex] = tMission;
                continue;
            }

            // A prefab without a TMission component leaves its slot in _Missions null.
            Debug.LogError("To nie jest misja!!!");
        }
    }

    /// <summary>
    /// Counts missions completed in this run or in earlier runs. For example, with three missions,
    /// one done now and one done before, this returns 2 while GetCurrentMultiplier returns 1.
    /// </summary>
    public int GetTotalMultiplier()
    {
        int nMultiplier = 0;

        for (int nMissionIndex = 0; nMissionIndex < _Missions.Length; nMissionIndex++)
        {
            if (_Missions[nMissionIndex].Completed || _Missions[nMissionIndex].CompletedPreviously)
            {
                nMultiplier++;
            }
        }

        return nMultiplier;
    }

    public int GetCurrentMultiplier()
    {
        int nMultiplier = 0;

        for (int nMissionIndex = 0; nMissionIndex < _Missions.Length; nMissionIndex++)
        {
            if (_Missions[nMissionIndex].Completed)
            {
                nMultiplier++;
            }
        }

        return nMultiplier;
    }

    public LevelMissionsContainer GetMissionsContainer(int nStageIndex, GameSettings.EStageType eStageType)
    {
        switch (eStageType)
        {
            case GameSettings.EStageType.BONUS:
                return _BonusMissions[nStageIndex];

            case GameSettings.EStageType.NORMAL:
                return _GameMissions[nStageIndex];

            case GameSettings.EStageType.TOURNAMENT:
                // Tournament stages have no containers, so callers get null.
                return null;

            default:
                Debug.LogError("LevelMissionsContainer -> GetMissionsContainer -> Nieznany Typ! Uzupelnic!");
                return _GameMissions[nStageIndex];
        }
    }

    /// <summary>
    /// Only missions not yet completed are forced.
    /// </summary>
    public void CompleteAllMissions()
    {
        for (int nMissionIndex = 0; nMissionIndex < _Missions.Length; nMissionIndex++)
        {
            if (_Missions[nMissionIndex].Completed == false)
            {
                _Missions[nMissionIndex].ForceCompleted();
            }
        }
    }

    /// <summary>
    /// Counts saved completions over normal stages 1 to 16, missions 0 to 3 and four difficulties,
    /// which gives at most 256. Each stored value of 1 or more counts once.
    /// </summary>
    public int GetMissionsCompletedNum()
    {
        int number = 0;
        for (int s = 1; s <= 16; s++)
        {
            for (int i = 0; i < 4; i++)
            {
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Normal, GameSettings.EStageType.NORMAL), 0));
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Hard, GameSettings.EStageType.NORMAL), 0));
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Insane, GameSettings.EStageType.NORMAL), 0));
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Nightmare, GameSettings.EStageType.NORMAL), 0));
            }
        }
        for (int s = 1; s <= 0; s++)
        {
            for (int i = 0; i < 4; i++)
            {
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Normal, GameSettings.EStageType.BONUS), 0));
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Hard, GameSettings.EStageType.BONUS), 0));
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Insane, GameSettings.EStageType.BONUS), 0));
                number += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(s, i, EGameDifficulty.Nightmare, GameSettings.EStageType.BONUS), 0));
            }
        }
        return number;
    }

    /// <summary>
    /// Gives at most 16 per stage: one for each pair of mission (0 to 3) and difficulty whose saved
    /// value is 1 or more.
    /// </summary>
    public static int GetStageMedals(int nStageNr, GameSettings.EStageType eStageType)
    {
        int nMedals = 0;
        for (int nMissionIndex = 0; nMissionIndex < 4; nMissionIndex++)
        {
            nMedals += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(nStageNr, nMissionIndex, EGameDifficulty.Normal, eStageType), 0));
            nMedals += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(nStageNr, nMissionIndex, EGameDifficulty.Hard, eStageType), 0));
            nMedals += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(nStageNr, nMissionIndex, EGameDifficulty.Insane, eStageType), 0));
            nMedals += Mathf.Min(1, PlayerPrefsWrapper.GetInt(GetNameForMission(nStageNr, nMissionIndex, EGameDifficulty.Nightmare, eStageType), 0));
        }

        return nMedals;
    }

    /// <summary>
    /// True when every mission reports Completed, and also true when _Missions is empty, as on
    /// tournament stages.
    /// </summary>
    public bool AllMissionCompleted
    {
        get
        {
            for (int nMissionIndex = 0; nMissionIndex < _Missions.Length; nMissionIndex++)
            {
                if (_Missions[nMissionIndex].Completed == false)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Takes a zero-based stage index and adds one to get the stage number used in keys. All four
    /// missions must be saved as completed.
    /// </summary>
    public bool IsStageDifficultyPerfect(int nStageIndex, GameSettings.EStageType eStageType, EGameDifficulty eDifficulty)
    {
        for (int nMissionIndex = 0; nMissionIndex < 4; nMissionIndex++)
        {
            if (GetMissionStatus(nStageIndex + 1, nMissionIndex, eDifficulty, eStageType) == false)
            {
                return false;
            }
        }
        return true;
    }

    public bool GetMissionStatus(int nStage, int nMission, EGameDifficulty eDifficulty, GameSettings.EStageType eStageType)
    {
        string key = GetNameForMission(nStage, nMission, eDifficulty, eStageType);
        // Any non-zero saved value counts as completed, and a missing key reads as 0.
        bool complete = PlayerPrefsWrapper.GetInt(key, 0) != 0;
        return complete;
    }



    /// <summary>
    /// Editor context-menu action that fills _Missions from the TMission components on this object
    /// and its children.
    /// </summary>
    [ContextMenu("Find All Missions")]
    public void FindAllMissions()
    {
        _Missions = gameObject.GetComponentsInChildren<TMission>();
    }
}
