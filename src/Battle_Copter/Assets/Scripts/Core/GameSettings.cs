/*
 * Holds the game's global settings and stage progress as static state. The static constructor
 * loads saved values through PlayerPrefsWrapper, with defaults where given. Most setters write
 * their value back under the same key, so it survives a restart. The volume and control-type
 * setters also raise static events carrying the new value. The selected stage type, number and
 * tournament type are combined into stage names and file names. Per-stage progress is kept as an
 * integer status under keys built from a type prefix, the stage number and "Status". Unity layer
 * indices are looked up lazily and cached.
 */
using System;
using UnityEngine;
using Rewired;

public class GameSettings 
{
	/// <summary>
	/// Raised by the matching setters after the field is updated, so a handler that reads the
	/// property sees the new value.
	/// </summary>
	public static event System.Action<float> EventSfxMaxVolumeChanged;
	public static event System.Action<float> EventMusicMaxVolumeChanged;
	public static event System.Action<EControlType> EventControlTypeChanged;

    static GameSettings()
    {
        // Static field initializers run before this body, so these loads replace the initial
        // values of m_fSfxVolume and m_fMusicVolume; with nothing saved, sfx starts at 0.5 and
        // music at 0.4.
        m_fSfxVolume = PlayerPrefsWrapper.GetFloat("SfxVolume", 0.5f);
        m_fMusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume", 0.4f);
        // The stored integer is cast straight to the enum, so the saved numbers depend on the
        // order of the enum members.
        m_eSelectedDifficulty = (EGameDifficulty)PlayerPrefsWrapper.GetInt("Difficulty");
        
        // The ControlType setter never saves JOYSTICK, so after a restart this reads the last
        // touch-based type that was saved.
        m_eControlType = (EControlType)PlayerPrefsWrapper.GetInt("ControlType");

        m_nSelectedStageNumber = PlayerPrefsWrapper.GetInt("SelectedStage", 1);
        m_eStageType = (EStageType)PlayerPrefsWrapper.GetInt("SelectedStageType");
		m_eTournamentType = (Tournament.ETourtnamentType)PlayerPrefsWrapper.GetInt("SelectedTournamentType");
		
        m_nSelectedShip = PlayerPrefsWrapper.GetInt("SelectedShip");

        m_nAskForReviewActivated = PlayerPrefsWrapper.GetInt("AskForReviewActivated");

        m_bLandscapeMode = false;
				
		// LandscapeMode returns true unconditionally, so this branch always runs and SpawnOffset
		// becomes 0.5. The offset's initializer has already run before this point.
		if( GameSettings.LandscapeMode )
		{
			m_fSpawnOffset = m_fLandscapeModeSpawnOffset;	
		}
    }

    /// <summary>
    /// The body is empty, but calling any static member triggers the static constructor. Calling
    /// Init therefore loads the saved settings at a moment the caller chooses.
    /// </summary>
    public static void Init()
    {
    }

    #region Support
    /// <summary>
    /// -1 means "not looked up yet"; the layer properties below replace it on first access.
    /// </summary>
    static private int m_nWaterLayer = -1;
    static private int m_nEnemyLayer = -1;
    static private int m_nDynamicShadowsLayer = -1;
    static private int m_nDefaultLayer = -1;
    static private EControlType m_eControlType;
    public enum EControlType
    {
        TOUCH,
        RELATIVE_TOUCH,
        JOYSTICK
    }

    static public EControlType ControlType
    {
        get
        {
            return m_eControlType;
        }
        set
        {
            // Work happens only when the value actually changes. A JOYSTICK selection updates
            // memory and fires the event but is never written to prefs.
            if (m_eControlType != value) 
            {
                m_eControlType = value;
                if( value != EControlType.JOYSTICK )
                {
                    PlayerPrefsWrapper.SetInt("ControlType", (int)value);
                }
				if(EventControlTypeChanged != null) EventControlTypeChanged(m_eControlType);
            }
        }
    }

    /// <summary>
    /// Passes Unity's Input.touchPressureSupported straight through; nothing is cached.
    /// </summary>
    static public bool TouchPressureSupported
    {
        get
        {
            return Input.touchPressureSupported;
        }
    }
    #endregion

    static private EGameDifficulty m_eSelectedDifficulty;      
    static public EGameDifficulty SelectedDifficulty
    {
        get
        {
            return m_eSelectedDifficulty;
        }
        set
        {
            m_eSelectedDifficulty = value;
            PlayerPrefsWrapper.SetInt("Difficulty", (int)value);
        }
    }

    static public LocalizationManager.ELanguageID SelectedLanguage
    {
        get
        {
            // Read from prefs on every access, defaulting to 1. This class keeps no copy of the
            // value and has no setter.
            return (LocalizationManager.ELanguageID)PlayerPrefsWrapper.GetInt("SelectedLanguage", 1);
        }
    }

    static public bool LandscapeMode
    {
        get
        {
            return true;
        }
    }

    public enum ESystemUnits
    {
        Unknown,
        Metric,
        Imperial
    }

    static private ESystemUnits m_eSystemUnits = ESystemUnits.Unknown;
    static public ESystemUnits SystemUnits
    {
        get
        {
			// Unknown marks "not resolved yet". IDEtceteraWrapper is asked once, and the Metric or
			// Imperial result is reused afterwards.
			if(m_eSystemUnits == ESystemUnits.Unknown)
			{
            	m_eSystemUnits = IDEtceteraWrapper.IsMetricSystem() ? ESystemUnits.Metric : ESystemUnits.Imperial;
			}
            return m_eSystemUnits;
        }
    }

    static private Resolution m_ScreenResolution;
    static public Resolution ScreenResolution
    {
        get
        {
            return m_ScreenResolution;
        }
        set
        {
            // Only width and height are compared, so a resolution that differs only in refresh
            // rate is neither stored nor saved. The saved string looks like "1920x1080".
            if (m_ScreenResolution.width != value.width || m_ScreenResolution.height != value.height)
            {
                m_ScreenResolution = value;
                PlayerPrefsWrapper.SetString("cfg_ScreenResolution", string.Format("{0}x{1}", m_ScreenResolution.width, m_ScreenResolution.height));
            }
        }
    }

    static public string SystemUnitsName
    {
        get
        {
            return SystemUnits == ESystemUnits.Imperial ? "mi" : "km";
        }
    }
    static public float SystemUnitsMultiplier
    {
        get
        {
            // Combines a unit factor with a fixed 0.05 scale. Metric gives 1.0 × 0.05 = 0.05;
            // Imperial gives 0.6215 × 0.05 ≈ 0.0311.
            return (SystemUnits == ESystemUnits.Imperial ? 0.6215f : 1.0f) * 0.05f;
        }
    }

    static private bool m_bCooperativeMode = false;
    static public bool CooperativeMode
    {
        get
        {
            return m_bCooperativeMode;
        }
        set
        {
            m_bCooperativeMode = value;

        }
    }

    static public bool MouseEnabled
    {
        get
        {
            // True when GameInput reports a non-negative mouse player id.
            return GameInput.MousePlayerId >= 0;
        }
    }

    static private bool m_bLandscapeMode;
    /// <summary>
    /// The static constructor copies this into m_fSpawnOffset.
    /// </summary>
    static private float m_fLandscapeModeSpawnOffset = 0.5f;
    static private float m_fSpawnOffset;
    static public float SpawnOffset
    {
        get
        {
            return m_fSpawnOffset;
        }
    }

    static private int m_nSelectedStageNumber;
    static public int SelectedStage
    {
        get
        {
            return m_nSelectedStageNumber;
        }
        set
        {
            m_nSelectedStageNumber = value;
            PlayerPrefsWrapper.SetInt("SelectedStage", value);
        }
    }

    static private EStageType m_eStageType;
    static public EStageType SelectedStageType
    {
        get
        {
            return m_eStageType;
        }
        set
        {
            m_eStageType = value;
            PlayerPrefsWrapper.SetInt("SelectedStageType", (int)m_eStageType);
        }
    }
    
    static private Tournament.ETourtnamentType m_eTournamentType;
    static public Tournament.ETourtnamentType SelectedTournamentType
    {
       get
       {
           return m_eTournamentType;
       }
       set
       {
           m_eTournamentType = value;
           PlayerPrefsWrapper.SetInt("SelectedTournamentType", (int)m_eTournamentType);
       }
   }

    static public string SelectedStageFileName
    {
        get
        {
            // FileNameExtension is empty, so both branches currently return the same name.
            if (m_eStageType == EStageType.NORMAL || m_eStageType==EStageType.TOURNAMENT)
            {
                return SelectedStageName + FileNameExtension;
            }
            else
            {
                return SelectedStageName;
            }
        }
    }

    static public string FileNameExtension 
    {
        get { return string.Empty; }
    }

    static public string SelectedStageName
    {
        get
        {
            // Normal stage 3 gives "Stage_3" and bonus stage 2 gives "Stage_Bonus2". Tournament
            // names use the Tournament singleton's LevelID for SelectedTournamentType instead of
            // the stage number.
            switch (m_eStageType)
            {
                case EStageType.NORMAL:
                    {
                        return GetStageNamePrefix(m_eStageType) + m_nSelectedStageNumber;
                    }
                case EStageType.BONUS:
                    {
                        return GetStageNamePrefix(m_eStageType) + m_nSelectedStageNumber;
                    }
                case EStageType.TOURNAMENT:
		        {
                        return GetStageNamePrefix(m_eStageType) + TSingleton< Tournament >.singleton.LevelID(SelectedTournamentType).ToString();
                    }
                default:
                    {
                        // Logs an error for an unhandled type but still returns a prefixed name,
                        // so callers always get a string.
                        Debug.LogError( "Nieznany Typ ! Trzeba uzupełnić" );
                        return GetStageNamePrefix(m_eStageType) + m_nSelectedStageNumber;
                    }
            }
        }
    }

    static public string ShortSelectedStageName
    {
        get
        {
            // Same selection as SelectedStageName but with short prefixes, for example "St_3" for
            // normal stage 3 and "St_B2" for bonus stage 2.
            switch (m_eStageType)
            {
                case EStageType.NORMAL:
                    {
                        return GetShortStageNamePrefix(m_eStageType) + m_nSelectedStageNumber;
                    }
                case EStageType.BONUS:
                    {
                        return GetShortStageNamePrefix(m_eStageType) + m_nSelectedStageNumber;
                    }
                case EStageType.TOURNAMENT:
		        {
                        return GetStageNamePrefix(m_eStageType) + TSingleton< Tournament >.singleton.LevelID(SelectedTournamentType).ToString();
                }
                default:
                    {
                        Debug.LogError( "Nieznany Typ ! Trzeba uzupełnić" );
                        return GetShortStageNamePrefix(m_eStageType) + m_nSelectedStageNumber;
                    }
            }
        }
    }

    static public string StageNamePrefix
    {
        get
        {
            return GetStageNamePrefix(m_eStageType);
        }
    }

    static public string ShortStageNamePrefix
    {
        get
        {
            return GetShortStageNamePrefix(m_eStageType);
        }
    }

    static public string GetStageNamePrefix(EStageType eStageType)
    {
        switch (eStageType)
        {
            case EStageType.NORMAL: return "Stage_";
            case EStageType.BONUS: return "Stage_Bonus";
            case EStageType.TOURNAMENT: return "Stage_Tournament";
        }

        Debug.LogError("DialogQuitStage -> GetStageName -> Nieznany Typ! Uzupelnic!");
        return "Stage";
    }

    /// <summary>
    /// These prefixes build the progress keys; bonus stage 4, for example, is stored under
    /// "StageB4Status".
    /// </summary>
    static public string GetStageStatusPrefix(EStageType eStageType)
    {
        switch (eStageType)
        {
            case EStageType.NORMAL: return "Stage";
            case EStageType.BONUS: return "StageB";
            case EStageType.TOURNAMENT: return "StageT";
        }

        Debug.LogError("DialogQuitStage -> GetStageName -> Nieznany Typ! Uzupelnic!");
        return "Stage";
    }

    static public string GetShortStageNamePrefix(EStageType eStageType)
    {
        switch (eStageType)
        {
            case EStageType.NORMAL: return "St_";
            case EStageType.BONUS: return "St_B";
            case EStageType.TOURNAMENT: return "St_T";
        }

        Debug.LogError("DialogQuitStage -> GetStageName -> Nieznany Typ! Uzupelnic!");
        return "Stage";
    }

    static public bool GetIsStageCompleted(EStageType eStageType, int nStageNr)
    {
        // True only for the exact COMPLETED value; any other status, including an unsaved key,
        // gives false.
        return PlayerPrefsWrapper.GetInt(GetStageStatusPrefix(eStageType) + (nStageNr.ToString()) + "Status") == (int)EStageStatus.COMPLETED;
    }

    static public int GetMaxStageCompleted()
    {
        int nCount = -1;
        // Walks normal stages 1 to 14 and counts the consecutive completed run from stage 1. The
        // counter is raised before each check, so if stages 1–3 are completed and stage 4 is not,
        // the result is 3. If stage 1 is not completed, the result is 0. If all 14 are completed,
        // the loop ends without breaking and returns 13.
        for(int i = 1; i < 15; ++i )
        {
            nCount ++;
            if(PlayerPrefsWrapper.GetInt(GetStageStatusPrefix(EStageType.NORMAL) + (i.ToString()) + "Status") != (int)EStageStatus.COMPLETED)
            {
                break;
            }
        }
        return nCount;
    }

      static public int GetMaxStageUnlocked()
      {
          int nCount = -1;
          // Same walk as GetMaxStageCompleted, but it stops at the first stage whose status equals
          // LOCKED.
          for(int i = 1; i < 15; ++i )
          {
              nCount ++;
              if(PlayerPrefsWrapper.GetInt(GetStageStatusPrefix(EStageType.NORMAL) + (i.ToString()) + "Status") == (int)EStageStatus.LOCKED)
              {
                  break;
              }
          }
          return nCount;
      }

    /// <summary>
    /// Writes only this stage's key; the status of other stages is left unchanged.
    /// </summary>
    static public void SetStageCompleted(EStageType eStageType, int nStageNr)
    {
        PlayerPrefsWrapper.SetInt(GetStageStatusPrefix(eStageType) + (nStageNr.ToString()) + "Status", (int)EStageStatus.COMPLETED);
    }

    static public bool IsStageUnlocked(EStageType eStageType, int nStageNr)
    {
        // Relies on the numeric order of EStageStatus: any status stored above LOCKED counts as
        // unlocked.
        return PlayerPrefsWrapper.GetInt(GetStageStatusPrefix(eStageType) + (nStageNr.ToString()) + "Status") > (int)EStageStatus.LOCKED;
    }
    // returns the max mission difficulty that can be played on the specific stage
    static public EGameDifficulty GetMaxStageDifficulty(EStageType eStageType, int nStageNr)
    {
        // Each 4 medals unlock one difficulty step. The step is capped at 3, or at 2 while
        // Nightmare is not unlocked in SaveGame. For example, 9 medals give floor(2.25) = 2, 0
        // medals give 0, and 20 medals give min(3, 5) = 3.
        int nMedals = MissionsManager.GetStageMedals(nStageNr, eStageType);

        int nMaxDifficultyLevel = 3;
        
        if(!SaveGame.NightmareUnlocked)
            nMaxDifficultyLevel = 2; // Nightmare mode blocked
        int nMaxDifficulty = Mathf.Min(nMaxDifficultyLevel, Mathf.FloorToInt(0.25f * nMedals));            

        // The step number is cast directly, so difficulty enum values must line up with 0 to 3.
        return (EGameDifficulty)nMaxDifficulty;
    }

    static public bool IsSelectedNormalStage
    {
        get
        {
            return m_eStageType == EStageType.NORMAL;
        }
    }

    static public bool IsSelectedBonusStage
    {
        get
        {
            return m_eStageType == EStageType.BONUS;
        }
    }

		static public bool IsSelectedTournamentStage
		{
				get
				{
						return m_eStageType == EStageType.TOURNAMENT;
				}
		}

    static private int m_nSelectedShip;
    static public int SelectedShip
    {

        get
        {
            return m_nSelectedShip;
        }
        set
        {
            m_nSelectedShip = value;
            PlayerPrefsWrapper.SetInt("SelectedShip", value);
        }
    }

    /// <summary>
    /// Always false; assignments are discarded.
    /// </summary>
    static public bool UnlockAll
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Always false; assignments are discarded.
    /// </summary>
    static public bool GodMode
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Replaced by the static constructor's loaded value before first use.
    /// </summary>
    static private float m_fMusicVolume = 0.7f;
    static public float MusicVolume
    {
        get
        {
            return m_fMusicVolume;
        }
        set
        {
            // Unlike ControlType, this saves and raises the event on every assignment, even when
            // the value is unchanged.
            m_fMusicVolume = value;
            PlayerPrefsWrapper.SetFloat("MusicVolume", value);
			if(EventMusicMaxVolumeChanged != null) EventMusicMaxVolumeChanged(m_fMusicVolume);
        }
    }

    static private float m_fSfxVolume = 1.0f;
    static public float SfxVolume
    {
        get
        {
            return m_fSfxVolume;
        }
        set
        {
            // Saves and notifies on every assignment, the same as MusicVolume.
            m_fSfxVolume = value;
            PlayerPrefsWrapper.SetFloat("SfxVolume", value);
			if(EventSfxMaxVolumeChanged != null) EventSfxMaxVolumeChanged(m_fSfxVolume);
        }
    }
    
    /// <summary>
    /// A plain public field; it is neither loaded nor saved.
    /// </summary>
    static public float GlobalAggression = 10.0f;
    
    /// <summary>
    /// Rewrites both volumes to prefs from the in-memory fields.
    /// </summary>
    static public void SaveConfig()
    {
        PlayerPrefsWrapper.SetFloat("SfxVolume", m_fSfxVolume);
        PlayerPrefsWrapper.SetFloat("MusicVolume", m_fMusicVolume);
    }

    static public int WaterLayer
    {
        get
        {
            // LayerMask.NameToLayer returns -1 for an unknown name, so a missing layer is looked
            // up again on every access.
            if (m_nWaterLayer < 0)
            {
                m_nWaterLayer = LayerMask.NameToLayer("Water");
            }
            return m_nWaterLayer;
        }
    }

    static public int DefaultLayer
    {
        get
        {
            if (m_nDefaultLayer < 0)
            {
                m_nDefaultLayer = LayerMask.NameToLayer("Default");
            }
            return m_nDefaultLayer;
        }
    }

    static public int EnemyLayer
    {
        get
        {
            if (m_nEnemyLayer < 0)
            {
                m_nEnemyLayer = LayerMask.NameToLayer("Enemy");
            }
            return m_nEnemyLayer;
        }
    }

    static public int DynamicShadowsLayer
    {
        get
        {
            if (m_nDynamicShadowsLayer < 0)
            {
                m_nDynamicShadowsLayer = LayerMask.NameToLayer("DynamicShadows");
            }
            return m_nDynamicShadowsLayer;
        }
    }

    /// <summary>
    /// Nothing shown sets this, so it stays false.
    /// </summary>
    static bool m_bIsKindleDevice = false;
    static public bool IsKindleDevice
    {
      get { return m_bIsKindleDevice; }
    }

    static private int m_nAskForReviewActivated;
    static public int AskForReviewActivated
    {
       get{ return m_nAskForReviewActivated;}
       set
       {
           // Writes to prefs only when the value changes.
           if (m_nAskForReviewActivated != value)
           {
               m_nAskForReviewActivated = value;
               PlayerPrefsWrapper.SetInt("AskForReviewActivated", m_nAskForReviewActivated);
           }
       }

    }

    /// <summary>
    /// Stored as an integer under "SelectedStageType", so reordering or inserting members changes
    /// what saved values mean.
    /// </summary>
    public enum EStageType
    {
        NORMAL,
        BONUS,
		TOURNAMENT	
    }
}
