/*
 * Holds the game's tuning values, set in the Inspector on one persistent singleton, and resolves
 * them by difficulty. GetDifficultyLevel is where a DifficultyLevel gets picked. A selected
 * tournament stage overrides the requested mode, and the star, damage and score getters all go
 * through it. The tournament entry is built lazily as a copy of the Normal values, and
 * ResetTournament copies them back, so runtime changes to the tournament multipliers are undone
 * there. GlobalHiScore adds up the per-stage high scores saved through PlayerPrefsWrapper.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Holds the four multipliers for one difficulty. It is Serializable, so each field of this type
/// below is edited inline in the Inspector, and a new instance starts with every multiplier at 1.
/// </summary>
[System.Serializable]
public class DifficultyLevel
{
    public float damageMultiplier = 1f;
    public float scoreMultiplier = 1f;
    public float starsMultiplier = 1f;
    public float scrollMultiplier = 1f;

};


public class GlobalGameData : TSingleton<GlobalGameData>
{

    public Vector2 _MinMaxSpeedMultipier = new Vector2(.5f, 1f);

    //Main Menu
    public Color _FlashTargetColor;
    public Color _FlashFadeColor;

    //GUI
    public Color _GuiAmbientColor;

    public const int TOTAL_NUM_STAGES = 16;
    public const int TOTAL_NUM_BONUS_STAGES = 0;
    public const int TOTAL_NUM_TOURNAMENT_STAGES = 1;

    public DifficultyLevel difficultyNormal;
    public DifficultyLevel difficultyHard;
    public DifficultyLevel difficultyInsane;
    public DifficultyLevel difficultyNightmare;

    /// <summary>
    /// TournamentDifficulty builds this lazily as a separate object rather than a reference to
    /// difficultyNormal, so changing its fields leaves the Normal preset untouched.
    /// </summary>
    DifficultyLevel m_TournamentDifficulty = null;
    public DifficultyLevel TournamentDifficulty
    {
        get
        {
            // Created on first read by copying the four Normal values one field at a time.
            if (m_TournamentDifficulty == null)
            {
                m_TournamentDifficulty = new DifficultyLevel();

                m_TournamentDifficulty.damageMultiplier = difficultyNormal.damageMultiplier;
                m_TournamentDifficulty.scoreMultiplier = difficultyNormal.scoreMultiplier;
                m_TournamentDifficulty.scrollMultiplier = difficultyNormal.scrollMultiplier;
                m_TournamentDifficulty.starsMultiplier = difficultyNormal.starsMultiplier;
            }

            return m_TournamentDifficulty;
        }
    }

    public float _UpgradeShieldMultiplier = 2f;
    public float _UpgradeSpeedMultiplier = 2f;
    public float _UpgradedFireRateMultipier = 2f;
    public float _ShieldPowerupProbability = .5f;
    public int _MaxUpgradeVal = 10;

    public float _FireRateUpgradeProbabilityIncrement = .05f;
    public float _fireRateMax = 100f;

    public int _PointsForStar = 50;
    public int _BonusPointsForAllStars = 2000;
    public int _PointsForSavedPeople = 500;
    public int _BonusPointsForSavedPeople = 4000;
    public int _PointsForDestroyedObjects = 100;
    public int _BonusPointsForDestroyedObjects = 6000;
    public int _BonusPointsForUntouched = 5000;

    protected override void Awake()
    {
        base.Awake();

        // After base.Awake, only the instance registered as TSingleton<GlobalGameData>.singleton
        // is kept across scene loads; any other copy stays tied to its scene.
        if (this == TSingleton<GlobalGameData>.singleton)
            DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Maps a stage type to its stage count. An enum value with no case here logs an error and
    /// falls back to the normal count of 16.
    /// </summary>
    public static int GetMaxNumStages(GameSettings.EStageType eStageType)
    {
        switch (eStageType)
        {
            case GameSettings.EStageType.NORMAL: return TOTAL_NUM_STAGES;
            case GameSettings.EStageType.BONUS: return TOTAL_NUM_BONUS_STAGES;
            case GameSettings.EStageType.TOURNAMENT: return TOTAL_NUM_TOURNAMENT_STAGES;
            default:
                {
                    Debug.LogError("Game Settings GetMaxNumStages -> Nieznany Typ -> Uzupełnic !");
                    return TOTAL_NUM_STAGES;
                }
        }
    }

    /// <summary>
    /// Starts from difficultyNormal, so any mode without a case below resolves to the Normal
    /// preset. While GameSettings.IsSelectedTournamentStage is true the mode is ignored and the
    /// shared tournament object is returned.
    /// </summary>
    public DifficultyLevel GetDifficultyLevel(EGameDifficulty mode)
    {
        DifficultyLevel dl = difficultyNormal;
        if (GameSettings.IsSelectedTournamentStage)
        {
            dl = TournamentDifficulty;
        }
        else
        {
            switch (mode)
            {
                case EGameDifficulty.Hard:
                    {
                        dl = difficultyHard;
                        break;
                    }
                case EGameDifficulty.Insane:
                    {
                        dl = difficultyInsane;
                        break;
                    }
                case EGameDifficulty.Nightmare:
                    {
                        dl = difficultyNightmare;
                        break;
                    }
            }
        }

        return dl;
    }

    /// <summary>
    /// Copies the Normal multipliers into the tournament object, creating it through the property
    /// first if needed. The same object is kept, so callers already holding it see the reset
    /// values.
    /// </summary>
    public void ResetTournament()
    {
        TournamentDifficulty.damageMultiplier = difficultyNormal.damageMultiplier;
        TournamentDifficulty.scoreMultiplier = difficultyNormal.scoreMultiplier;
        TournamentDifficulty.scrollMultiplier = difficultyNormal.scrollMultiplier;
        TournamentDifficulty.starsMultiplier = difficultyNormal.starsMultiplier;
    }

    /// <summary>
    /// Like the damage and score getters, this resolves through GetDifficultyLevel, so during a
    /// tournament stage the argument has no effect.
    /// </summary>
    public float GetStarsMultiplier(EGameDifficulty eDifficulty)
    {
        return GetDifficultyLevel(eDifficulty).starsMultiplier;
    }

    public float GetDamageMultiplier(EGameDifficulty eDifficulty)
    {
        return GetDifficultyLevel(eDifficulty).damageMultiplier;
    }

    public float GetScoreMultiplier(EGameDifficulty eDifficulty)
    {
        return GetDifficultyLevel(eDifficulty).scoreMultiplier;
    }

    // Calculate global hiscore
    public static int GlobalHiScore
    {
        get
        {
            int hiscore = 0;
            // Each key is the NORMAL stage prefix, then the stage number, then "_HiS", for stages
            // 1 through 16. A missing key counts as 0.
            for (int i = 1; i <= TOTAL_NUM_STAGES; ++i)
            {
                hiscore += PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + i + "_HiS", 0);
            }
            // With TOTAL_NUM_BONUS_STAGES at 0 this loop never runs, and tournament stages are not
            // summed at all.
            for (int i = 1; i <= TOTAL_NUM_BONUS_STAGES; ++i)
            {
                hiscore += PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.BONUS) + i + "_HiS", 0);
            }
            return hiscore;
        }
    }

    public Vector3 _LandscapeModeTrajectoryScale = new Vector3(1.1f, 1.0f, 0.9f);
    public float _LandscapeModeTrajectoryStartPositionScale = 1.0f;
    public float _LandscapeModeTrajectoryStartOffset = 0.5f;

    public float _SiriRelativeSpeed = 2.6f;
    public float _SiriRelativeLerpSpeed = 7.5f;

    public float _MouseSpeedModifier = 0.8f;
    public float _PlanesDistanceMultiplier = 1.0f;
    public float _PlanesSpeedMultiplier = 1.0f;

    public int _MaxNumCollectedMegaBomb = 3;
    public int _MaxNumCollectedLaser = 5;
    public int _MaxNumCollectedEnergyShield = 5;

    public float _FuryPressureThreshold = 0.8f;

    public int _GameSessionsBeforeAnniversaryAward = 5;

    public int _StarsForOwnedShipPart = 500;

    //-------------------------------------------------------------------------
    public int _PointsForPowerStation = 1000;

    public float _NightmareExtraEnemiesPerWave = 0.3f;
}
