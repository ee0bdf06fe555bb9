using System.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prime31;
using Debug = UnityEngine.Debug;

/// <summary>
/// Applies a one-off JSON of saved values fetched at start-up. Only keys registered in m_vKeys are
/// applied, and most handlers only ever raise local values.
/// </summary>
public class IDRefundator : MonoBehaviour
{
	#region PUBLIC ENUMS
	protected enum EKeyType
	{
		INT = 0,
		SECURE_INT,
		FLOAT,
		SECURE_FLOAT,
		UPGRADE,
		STAGE,
		MISSION,
		CARD,
		SKIN,
		STARS,
		PRESTIGE,
		SPECIAL_ACTION
	};
    #endregion

    #region STATIC EVENTS
	public static event Action<string> EventCardFromCloud;
	public static event Action<string> EventSkinFromCloud;
	
	public static event Action EventRetrieveDataSuccess;
	public static event Action EventRetrieveDataFailed;
	
	public static event Action<string> EventPrestigeFromRefundator;
	#endregion
	
	#region PRIVATE VARS
	private bool m_bDownloadingData = false;
	private string m_strDataFromHeroku = string.Empty;
	/// <summary>
	/// Filled in the constructor and extended in Awake. Add throws on a duplicate, so every
	/// generated key name must be unique.
	/// </summary>
	protected Dictionary<string, EKeyType> m_vKeys;
	#endregion
	
	#region STATIC VARS
	protected static  Dictionary<string, UpgradeManager.EShipEquipmentType> MaxUpgradesVal = new Dictionary<string, UpgradeManager.EShipEquipmentType>()
	{
		{"UShield", 		UpgradeManager.EShipEquipmentType.Shield},
		{"USingle", 		UpgradeManager.EShipEquipmentType.SingleShot},
		{"UDouble", 		UpgradeManager.EShipEquipmentType.DoubleShot},
		{"UMagnet", 		UpgradeManager.EShipEquipmentType.Magnet},
		{"UMissile", 		UpgradeManager.EShipEquipmentType.Missile},
		{"ULaser", 			UpgradeManager.EShipEquipmentType.Laser},
		{"UEShield", 		UpgradeManager.EShipEquipmentType.EnergyShield},
		{"UMBomb", 			UpgradeManager.EShipEquipmentType.MegaBomb},
    };
    #endregion

    #region CUSTOM
	/// <summary>
	/// Runs before Awake, which appends the generated keys to this dictionary.
	/// </summary>
	public IDRefundator()
	{
        Dictionary<string, EKeyType> vKeys = new Dictionary<string,EKeyType>();
        vKeys.Add("PrestigeMissions", EKeyType.PRESTIGE);

        vKeys.Add("ClearCloud", EKeyType.SPECIAL_ACTION);

		m_vKeys = vKeys;
    }

    void Awake()
	{
		// Stages 1 to 16 each get one status key plus 4 missions × 4 difficulties, so 16 × 17 =
		// 272 keys.
		for ( int i = 1; i <= 16; i++ )
		{
			m_vKeys.Add("Stage" + i + "Status", EKeyType.STAGE);
            
			for ( int j = 0; j < 4; j++ )
			{
                m_vKeys.Add(MissionsManager.GetNameForMission(i,j,EGameDifficulty.Normal,GameSettings.EStageType.NORMAL), EKeyType.MISSION);
                m_vKeys.Add(MissionsManager.GetNameForMission(i,j,EGameDifficulty.Hard,GameSettings.EStageType.NORMAL), EKeyType.MISSION);
                m_vKeys.Add(MissionsManager.GetNameForMission(i, j, EGameDifficulty.Insane, GameSettings.EStageType.NORMAL), EKeyType.MISSION);
                m_vKeys.Add(MissionsManager.GetNameForMission(i, j, EGameDifficulty.Nightmare, GameSettings.EStageType.NORMAL), EKeyType.MISSION);
			}
		}
		
		for ( int i = 1; i <= 0; i++ )
		{
			m_vKeys.Add("StageB" + i + "Status", EKeyType.STAGE);
			
			for ( int j = 0; j < 4; j++ )
			{
				m_vKeys.Add(MissionsManager.GetNameForMission(i,j,EGameDifficulty.Normal,GameSettings.EStageType.BONUS), EKeyType.MISSION);
				m_vKeys.Add(MissionsManager.GetNameForMission(i,j,EGameDifficulty.Hard,GameSettings.EStageType.BONUS), EKeyType.MISSION);
				m_vKeys.Add(MissionsManager.GetNameForMission(i, j, EGameDifficulty.Insane, GameSettings.EStageType.BONUS), EKeyType.MISSION);
                m_vKeys.Add(MissionsManager.GetNameForMission(i, j, EGameDifficulty.Nightmare, GameSettings.EStageType.BONUS), EKeyType.MISSION);
            }
		}
		
		// UPGRADES
		m_vKeys.Add(SecurePrefs.Encrypt("UShield"), EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("USingle"), EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UDouble"), EKeyType.UPGRADE);
		
		m_vKeys.Add(SecurePrefs.Encrypt("UMissile"), EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("ULaser"), EKeyType.UPGRADE);
		
		m_vKeys.Add(SecurePrefs.Encrypt("UEShield"), EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UMagnet"), EKeyType.UPGRADE);
		
		m_vKeys.Add(SecurePrefs.Encrypt("UMBomb"), EKeyType.UPGRADE);
		// ~UPGRADES
		
		// CARDS
		for ( int i = 0; i < 40; i++ )
		{
			// Stored encrypted like the upgrade keys, so an incoming key matches only if Encrypt
			// returns the same text for the same input. Names run CCard1 to CCard40.
			m_vKeys.Add(SecurePrefs.Encrypt("CCard" + (i + 1)), EKeyType.CARD);
		}
		// ~CARDS
		
		// SKINS
		for ( int i = 0; i < 9; i++ )
		{
			// Names run Skin1Parts to Skin9Parts, encrypted.
			m_vKeys.Add(SecurePrefs.Encrypt("Skin" + (i + 1) + "Parts"), EKeyType.SKIN);
		}
		// ~SKINS
		
		// STARS
		m_vKeys.Add(SecurePrefs.Encrypt("ExtraStars"), EKeyType.STARS);
		// ~STARS
	}

	void Start()
	{
		// The fetch starts as soon as the component starts, and EvRetrieveHerokuDataSuccess
		// applies the result.
		StartDownloadingData();
	}
	
	#region PUBLIC PROPERTIES
	/// <summary>
	/// True from a successful download until ConsumeHerokuData runs.
	/// </summary>
	public bool HasDataFromCloud
	{
		get { return !string.IsNullOrEmpty(m_strDataFromHeroku); }
    }
    #endregion

    #region PUBLIC METHODS
    public void ConsumeHerokuData()
	{
		if ( HasDataFromCloud )
		{
			Dictionary<string, object> vDataDictCloud;
			ConsumeHerokuData(out vDataDictCloud);
			if ( vDataDictCloud != null )
			{
				foreach ( KeyValuePair<string, object> pair in vDataDictCloud )
				{
					// Each value must be a JSON string; any other type makes this cast throw.
					HandleDecryptedKey(pair.Key, (string)pair.Value);
				}
			}
		}
	}
	
	protected void HandleDecryptedKey( string strKey, string strValue )
	{
		// SECURE_INT and SECURE_FLOAT have no case and are skipped without a warning. Only
		// unregistered keys are logged.
		if ( m_vKeys.ContainsKey(strKey) )
		{
			switch ( m_vKeys[strKey] )
			{
				case EKeyType.INT:
				{
					HandleInt(strKey, strValue);
					break;
				}
				case EKeyType.FLOAT:
				{
					HandleFloat(strKey, strValue);
					break;
				}
				case EKeyType.STAGE:
				{
					HandleStage(strKey, strValue);
					break;
				}
				case EKeyType.MISSION:
				{
					HandleMission(strKey, strValue);
					break;
				}
				case EKeyType.UPGRADE:
				{
					HandleUpgrade(strKey, strValue);
					break;
				}
				case EKeyType.CARD:
				{
					HandleCard(strKey, strValue);
					break;
				}
				case EKeyType.SKIN:
				{
					HandleSkin(strKey, strValue);
					break;
				}
				case EKeyType.STARS:
				{
					HandleStars(strKey, strValue);
					break;
				}
				case EKeyType.PRESTIGE:
				{
					HandlePrestige(strKey, strValue);
					break;
				}
                case EKeyType.SPECIAL_ACTION:
                {
                    HandleSpecialAction(strKey, strValue);
                    break;
                }
			}
		}
		else
		{
			Debug.LogWarning("iCloud -> NIEZNANY KLUCZ: " + strKey + " -> TRZEBA SPRAWDZIC !! ");
		}
	}
	
	protected bool HandleInt( string strKey, string strValue )
	{
		int nVal = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nPlayerPrefsInt = PlayerPrefsWrapper.GetInt(strKey);
		// Only raises the stored value. An unparseable value reads as 0, so it never lowers
		// anything.
		if ( nVal > nPlayerPrefsInt )
		{
			PlayerPrefsWrapper.SetInt(strKey, nVal);
			return true;
		}
		
		return false;
	}
	
	protected bool HandleFloat( string strKey, string strValue )
	{
		float fVal = PlayerPrefsWrapper.ParseFloat(strValue, 0f);
		float fPlayerPrefsFloat = PlayerPrefsWrapper.GetFloat(strKey);
		if ( fVal > fPlayerPrefsFloat )
		{
			PlayerPrefsWrapper.SetFloat(strKey, fVal);
			return true;
		}
		
		return false;
	}
	
	protected bool HandleStage( string strKey, string strValue )
	{
		int nVal = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nPlayerPrefsInt = PlayerPrefsWrapper.GetInt(strKey);
		if ( nVal > nPlayerPrefsInt )
		{
			PlayerPrefsWrapper.SetInt(strKey, nVal);
			return true;
		}
		
		return false;
	}

    protected bool HandleMission( string strKey, string strValue )
    {
        int nVal = PlayerPrefsWrapper.ParseInt(strValue, 0);
        int nPlayerPrefsInt = PlayerPrefsWrapper.GetInt(strKey);
        // Writes when local is 0 and the cloud value is positive, or when the cloud value is
        // exactly 1. Local 0, cloud 2 gives 2; local 2, cloud 1 gives 1; local 2, cloud 3 stays 2.
        if ( ( nVal > 0 && nPlayerPrefsInt == 0 ) || nVal == 1 )
        {
            PlayerPrefsWrapper.SetInt(strKey, nVal);
            return true;
        }

        return false;
    }
	
	protected bool HandleUpgrade( string strKey, string strValue )
	{
		string strUpgrade = SecurePrefs.Decrypt(strKey);
		// Both sides default to -1, so a cloud level 0 still beats a missing local value, while an
		// unreadable cloud value never wins.
		int nVal = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), -1);
		int nPlayerPrefsUpgradeEnabled = PlayerPrefsWrapper.GetIntSecure(strUpgrade, -1);
		if ( nVal > nPlayerPrefsUpgradeEnabled )
		{
			// Production of that equipment is stopped before its level is overwritten. A name with
			// no case still returns true without changing anything.
			switch ( strUpgrade )
			{
				case "UShield":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.Shield);
					SaveGame.UpgradeLevelShield = nVal;
					break;
				}
				case "USingle":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.SingleShot);
					SaveGame.UpgradeLevelSingleShot = nVal;
					break;
				}
				case "UDouble":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.DoubleShot);
					SaveGame.UpgradeLevelDoubleShot = nVal;
					break;
				}
				case "UMissile":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.Missile);
					SaveGame.UpgradeLevelMissile = nVal;
					break;
				}
				case "ULaser":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.Laser);
					SaveGame.UpgradeLevelLaser = nVal;
					break;
				}
				case "UEShield":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.EnergyShield);
					SaveGame.UpgradeLevelEnergyShield = nVal;
					break;
				}
				case "UMagnet":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.Magnet);
					SaveGame.UpgradeLevelMagnet = nVal;
					break;
				}
				case "UMBomb":
				{
					StopProduction(UpgradeManager.EShipEquipmentType.MegaBomb);
					SaveGame.UpgradeLevelMegaBomb = nVal;
					break;
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	protected void HandleCard( string strKey, string strValue )
	{
		string strCard = SecurePrefs.Decrypt(strKey);
		int nVal = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), 0);
		int nPlayerPrefsCard = PlayerPrefsWrapper.GetIntSecure(strCard, 0);
		if ( nVal > nPlayerPrefsCard )
		{
			PlayerPrefsWrapper.SetIntSecure(strCard, nVal);

			if ( EventCardFromCloud != null )
			{
				// Passes the decrypted name, the same text as strCard.
				EventCardFromCloud(SecurePrefs.Decrypt(strKey));
			}
		}
	}
	
	protected void HandleSkin( string strKey, string strValue )
	{
		string strSkin = SecurePrefs.Decrypt(strKey);
		int nVal = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), 0);
		int nPlayerPrefsSkin = PlayerPrefsWrapper.GetIntSecure(strSkin, 0);
		if ( nVal > nPlayerPrefsSkin )
		{
			PlayerPrefsWrapper.SetIntSecure(strSkin, nVal);

			if ( EventSkinFromCloud != null )
			{
				EventSkinFromCloud(SecurePrefs.Decrypt(strKey));
			}
		}
	}
	
	protected void HandleStars( string strKey, string strValue )
	{
		int nVal = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), 0);
		
		// Adds instead of comparing, so every consumption of this key adds its amount again.
		SaveGame.CurrentNumCollectedStars += nVal;
	}
	
	protected void HandlePrestige( string strKey, string strValue )
	{
		// The value is passed on as raw text, without decryption.
		if ( EventPrestigeFromRefundator != null )
		{
			EventPrestigeFromRefundator(strValue);
		}
	}
	
	private void StopProduction( UpgradeManager.EShipEquipmentType eUpgradeType )
	{
		// Without a live UpgradeManager the counters are reset in prefs directly, under the enum
		// name plus a suffix, as in "ShieldCounterEnabled".
		if ( TSingleton<UpgradeManager>.IsSingletonCreated )
		{
			TSingleton<UpgradeManager>.singleton.StopUpgrade(eUpgradeType);
		}
		else
		{
			PlayerPrefsWrapper.SetIntSecure(eUpgradeType.ToString() + "CounterEnabled", 0);
			PlayerPrefsWrapper.SetIntSecure(eUpgradeType.ToString() + "CounterCompleted", 0);
		}
	}
	
	public void ConsumeHerokuData( out Dictionary<string, object> vData )
	{
		vData = null;
		if ( !string.IsNullOrEmpty(m_strDataFromHeroku) )
		{
			try
			{
				vData = Json.decode<Dictionary<string, object>>(m_strDataFromHeroku);
			}
			catch ( System.Exception e )
			{
				Debug.LogError("IDRefundator -> ConsumeHerokuData FAILED -> " + e.Message);
			}
			
			// Cleared even on a decode failure, so a bad payload is dropped and vData stays null.
			m_strDataFromHeroku = string.Empty;
		}
	}
	
	public void StartDownloadingData()
	{
		// Blocks overlapping requests. Both result handlers clear the flag.
		if ( !m_bDownloadingData )
		{
			m_bDownloadingData = true;
			
			Hashtable vDataHashtable = new Hashtable();
			
			// Keeps up to five characters of the hash, uppercased, and fewer only when the device
			// identifier itself is shorter than five.
			vDataHashtable.Add("uid", SHA1.Hash("SFR_" + SystemInfo.deviceUniqueIdentifier).Substring(0, Mathf.Min(SystemInfo.deviceUniqueIdentifier.Length, 5)).ToUpper());
			
			NetTransporter.SendData("get_refund", Json.encode(vDataHashtable), EvRetrieveHerokuDataCompleted);
		}
	}
	
	private void EvRetrieveHerokuDataCompleted( bool bSuccess, string jSon )
	{
		// A success with an empty body counts as a failure.
		if ( bSuccess && !string.IsNullOrEmpty(jSon) )
		{
			EvRetrieveHerokuDataSuccess(jSon);
		}
		else
		{
			EvRetrieveHerokuDataFailed(jSon);
		}
	}
	
	private void EvRetrieveHerokuDataSuccess( string jSon )
	{
		m_strDataFromHeroku = jSon;
		
		// Data is applied before the flag resets and before EventRetrieveDataSuccess, so listeners
		// see the updated values.
		ConsumeHerokuData();
		
		m_bDownloadingData = false;
		
		if ( EventRetrieveDataSuccess != null )
		{
			EventRetrieveDataSuccess();
		}
	}
	
	private void EvRetrieveHerokuDataFailed( string strError )
	{
		m_bDownloadingData = false;
		
		if ( EventRetrieveDataFailed != null )
		{
			EventRetrieveDataFailed();
		}
	}

    //---------------------------------------------------------------------------  
    private void HandleSpecialAction( string strKey, string strValue )
    {
        switch ( strKey )
        {
            case "ClearCloud":
                {
                    SAClearCloud();
                    break;
                }
        }
    }

    private void SAClearCloud()
    {
        // Calls the manager singleton directly, so one must exist when this key arrives.
        TSingleton<IDCloudManager>.singleton.ClearCloud();
    }
    
    /// <summary>
    /// Compiled out, argument included, unless DEBUG_REFUNDATOR is defined.
    /// </summary>
    [Conditional("DEBUG_REFUNDATOR")]
	public void Log( string strLog )
	{
		Debug.Log(GetType().Name + " -> " + strLog);
    }
    #endregion
    #endregion
}
