/*
 * Keeps a fixed registry of cloud-save keys, each tagged with a category, and uses that category
 * both to merge incoming cloud values into local prefs and to upload local values. Init fills the
 * registry and must run once before HandleDecryptedKey or SendDataToCloud, since both act only on
 * registered keys. HandleDecryptedKey picks one Handle method per category. Most keep the larger
 * value; boss spawn counts keep the smaller and first-kill dates the earlier. Several key groups
 * are registered in encrypted form, so their handlers decrypt key and value before touching prefs,
 * and the matching Send methods encrypt the value again on upload.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System; 
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.JSON;

public class IDCloudGameSpecific
{
	/// <summary>
	/// The category chosen for a key decides both its merge rule in HandleDecryptedKey and its
	/// upload form in SendDataToCloud.
	/// </summary>
	protected enum EKeyType
	{
		INT,
		SECURE_INT,
		FLOAT,
		SECURE_FLOAT,
		UPGRADE,
		STAGE,
		MISSION,
		HI_SCORE,
		CARD,
		SKIN,
		TROPHY,
		PRESTIGE,
	}
	//- FIELDS ---------------------------------------------------------------------------------------------------------
	protected static Dictionary<string, IDCloudGameSpecific.EKeyType> m_vKeys = new Dictionary<string, IDCloudGameSpecific.EKeyType> ()
	{
		{ "GMNumPlayedGames", IDCloudGameSpecific.EKeyType.INT },
		{ "PrestigeMissions", IDCloudGameSpecific.EKeyType.PRESTIGE },
	};
	
	/// <summary>
	/// Maps plain upgrade key names to equipment types so HandleUpgrade can ask UpgradeManager for
	/// the maximum level of the upgrade a decrypted key refers to.
	/// </summary>
	protected static Dictionary<string, UpgradeManager.EShipEquipmentType> MaxUpgradesVal = new Dictionary<string, UpgradeManager.EShipEquipmentType>
	{
		{ "UShield",	UpgradeManager.EShipEquipmentType.Shield},
		{ "USingle",	UpgradeManager.EShipEquipmentType.SingleShot},	
		{ "UDouble", 	UpgradeManager.EShipEquipmentType.DoubleShot},		
		{ "UMagnet", 	UpgradeManager.EShipEquipmentType.Magnet},		
		{ "UMissile", 	UpgradeManager.EShipEquipmentType.Missile},	
		{ "ULaser",		UpgradeManager.EShipEquipmentType.Laser},
		{ "UEShield",	UpgradeManager.EShipEquipmentType.EnergyShield},
		{ "UMBomb",		UpgradeManager.EShipEquipmentType.MegaBomb}
	};
	
	//- PROPERTIES -----------------------------------------------------------------------------------------------------	
	//- EVENT ----------------------------------------------------------------------------------------------------------
	public static event System.Action<string> EventCardFromCloud;
	/// <summary>
	/// Raised by HandleSkin with the decrypted key after a larger cloud value has been stored.
	/// </summary>
	public static event System.Action<string> EventSkinFromCloud;
	/// <summary>
	/// Raised by HandlePrestige with the cloud value as received, undecrypted and not compared with
	/// local data.
	/// </summary>
	public static event System.Action<string> EventPrestigeFromCloud;
	/// <summary>
	/// Raised by HandleUpgrade when a cloud single-shot level above LEVEL_1 marks the tutorial
	/// completed.
	/// </summary>
	public static event System.Action EventTutorialCompleted;
	//- METHODS --------------------------------------------------------------------------------------------------------
	public static void Init ()
	{
		// Stages
		for(int i=1; i <= 16; ++i)
		{
			// Per stage this loop registers 1 stage key, 16 mission keys (4 missions times 4
			// difficulties) and 1 hi-score key, so 16 stages give 288 keys; Dictionary.Add throws
			// on a duplicate key, so calling Init a second time throws here.
			m_vKeys.Add("Stage"+i+"Status", IDCloudGameSpecific.EKeyType.STAGE);
			
			// Misiones overall
			for(int m=0; m < 4; ++m)
			{
				m_vKeys.Add(MissionsManager.GetNameForMission(i, m, EGameDifficulty.Normal, GameSettings.EStageType.NORMAL), IDCloudGameSpecific.EKeyType.MISSION);
				m_vKeys.Add(MissionsManager.GetNameForMission(i, m, EGameDifficulty.Hard, GameSettings.EStageType.NORMAL), IDCloudGameSpecific.EKeyType.MISSION);
				m_vKeys.Add(MissionsManager.GetNameForMission(i, m, EGameDifficulty.Insane, GameSettings.EStageType.NORMAL), IDCloudGameSpecific.EKeyType.MISSION);
				m_vKeys.Add(MissionsManager.GetNameForMission(i, m, EGameDifficulty.Nightmare, GameSettings.EStageType.NORMAL), IDCloudGameSpecific.EKeyType.MISSION);
			}
			
			// Hi-score keys are stored encrypted, so a cloud key only matches when it equals this
			// exact SecurePrefs.Encrypt result.
			m_vKeys.Add(SecurePrefs.Encrypt(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + i + "_HiS"), IDCloudGameSpecific.EKeyType.HI_SCORE);
		}

		for (int j = 1; j <= 9; ++j) 
		{
			for(int k = 1; k <= 16; ++k)
			{
				// Plain INT keys for 9 skins times 16 entries, 144 keys in all.
				m_vKeys.Add("AchSkins_Skin"+j+"_"+k, IDCloudGameSpecific.EKeyType.INT);	
			}
		}
		
		for (int j = 1; j <= 16; ++j) 
		{ 
			m_vKeys.Add("Stage_BossEP_" + j, IDCloudGameSpecific.EKeyType.INT);
		}
		
		// Upgrade keys are registered encrypted; HandleUpgrade decrypts them and must find each
		// plain name in MaxUpgradesVal.
		m_vKeys.Add(SecurePrefs.Encrypt("UShield"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("USingle"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UDouble"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UMissile"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("ULaser"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UEShield"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UMagnet"), IDCloudGameSpecific.EKeyType.UPGRADE);
		m_vKeys.Add(SecurePrefs.Encrypt("UMBomb"), IDCloudGameSpecific.EKeyType.UPGRADE);
		
		for (int j = 0; j < 40; ++j)
		{
			// Card names run from CCard1 to CCard40 because the loop adds one to the zero-based
			// index.
			m_vKeys.Add(SecurePrefs.Encrypt("CCard" + (j + 1)), IDCloudGameSpecific.EKeyType.CARD);
		}
		
		for (int j = 0; j < 9; ++j)
		{
			m_vKeys.Add(SecurePrefs.Encrypt("Skin" + (j + 1) + "Parts"), IDCloudGameSpecific.EKeyType.SKIN);
		}
		
		for (int j = 0; j < 16; ++j)
		{
			for (int t = 0; t < 4; ++t)
			{
				string strStageMission = "" + (j+1) + "_" + t;
				// Each stage and mission index pair, e.g. stage 3 mission 0 giving "3_0", gets
				// three trophy keys, 192 in total, split by prefix later in HandleTrophy and
				// SendTrophy.
				m_vKeys.Add(SecurePrefs.Encrypt("BossKills_" + strStageMission), IDCloudGameSpecific.EKeyType.TROPHY);
				m_vKeys.Add(SecurePrefs.Encrypt("FirstKillDate_" + strStageMission), IDCloudGameSpecific.EKeyType.TROPHY);
				m_vKeys.Add(SecurePrefs.Encrypt("BossSpawn_" + strStageMission), IDCloudGameSpecific.EKeyType.TROPHY);
			}
		}
		
		// The only SECURE_INT key, so it is read and written through the secure prefs calls in
		// HandleIntSecure and SendIntSecure.
		m_vKeys.Add("GMNumConsumedGifts", IDCloudGameSpecific.EKeyType.SECURE_INT);
	}

	/// <summary>
	/// Entry point for each key-value pair taken from cloud data; the key must match a registry
	/// entry exactly, including encrypted keys, or only a warning is logged.
	/// </summary>
	public static void HandleDecryptedKey (string strKey, string strValue)
	{
		if (m_vKeys.ContainsKey(strKey))
		{
			switch (m_vKeys[strKey])
			{
			case IDCloudGameSpecific.EKeyType.INT:
				IDCloudGameSpecific.HandleInt(strKey, strValue);
				break;
			
			case IDCloudGameSpecific.EKeyType.SECURE_INT:
				IDCloudGameSpecific.HandleIntSecure(strKey, strValue);
				break;
			case IDCloudGameSpecific.EKeyType.FLOAT:
				IDCloudGameSpecific.HandleFloat(strKey, strValue);
				break;
				
			case IDCloudGameSpecific.EKeyType.SECURE_FLOAT:
				IDCloudGameSpecific.HandleFloatSecure(strKey, strValue);
				break;
				
			case IDCloudGameSpecific.EKeyType.STAGE:
				IDCloudGameSpecific.HandleStage(strKey, strValue);
				break;
				
			case IDCloudGameSpecific.EKeyType.MISSION:
				IDCloudGameSpecific.HandleMission(strKey, strValue);
				break;
				
			case IDCloudGameSpecific.EKeyType.UPGRADE:
				IDCloudGameSpecific.HandleUpgrade(strKey, strValue);
				break;
			
			case IDCloudGameSpecific.EKeyType.HI_SCORE:
				IDCloudGameSpecific.HandleHisScore(strKey, strValue);
				break;
			
			case IDCloudGameSpecific.EKeyType.CARD:
				IDCloudGameSpecific.HandleCard(strKey, strValue);
				break;
			
			case IDCloudGameSpecific.EKeyType.SKIN:
				IDCloudGameSpecific.HandleSkin(strKey, strValue);
				break;
				
			case IDCloudGameSpecific.EKeyType.TROPHY:
				IDCloudGameSpecific.HandleTrophy(strKey, strValue);
				break;
				
			case IDCloudGameSpecific.EKeyType.PRESTIGE:
				IDCloudGameSpecific.HandlePrestige(strKey, strValue);
				break;
				
			default:
				break;
			}
		}
		else
		{
			// Unknown keys are logged and dropped, never written to prefs.
			Debug.LogWarning("IDCloudGameSpecific -> NIEZNANY KLUCZ: " + strKey + " -> TRZEBA SPRAWDZIC !! ");
		}
	}
	

	/// <summary>
	/// Keeps the larger of cloud and local; unparsable or missing values count as 0, e.g. cloud "5"
	/// against local 3 writes 5, while cloud "2" leaves 3. Returns whether prefs changed.
	/// </summary>
	protected static bool HandleInt (string strKey, string strValue)
	{
		int nValueCloud = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nValuePrefs = PlayerPrefsWrapper.GetInt(strKey, 0);
		
		if (nValueCloud > nValuePrefs)
		{
			PlayerPrefsWrapper.SetInt(strKey, nValueCloud);
			
			return (true);		
		}
		
		return (false);		
	}
	
	/// <summary>
	/// Same larger-wins rule as HandleInt but through the secure prefs store.
	/// </summary>
	protected static bool HandleIntSecure (string strKey, string strValue)
	{		
		int nValueCloud = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nValuePrefs = PlayerPrefsWrapper.GetIntSecure(strKey, 0);
		
		if (nValueCloud > nValuePrefs)
		{
			PlayerPrefsWrapper.SetIntSecure(strKey, nValueCloud);
			
			return (true);
		}
		
		return (false);
	}
	
	/// <summary>
	/// Float counterpart of HandleInt, with 0 as the fallback for unparsable or missing values.
	/// </summary>
	protected static bool HandleFloat (string strKey, string strValue)
	{
		float fValueCloud = PlayerPrefsWrapper.ParseFloat(strValue, 0);
		float fValuePrefs = PlayerPrefsWrapper.GetFloat(strKey, 0);
		
		if (fValueCloud > fValuePrefs)
		{
			PlayerPrefsWrapper.SetFloat(strKey, fValueCloud);
			
			return (true);
		}
		
		return (false);
	}
	
	protected static bool HandleFloatSecure (string strKey, string strValue)
	{
		float fValueCloud = PlayerPrefsWrapper.ParseFloat(strValue, 0);
		float fValuePrefs = PlayerPrefsWrapper.GetFloatSecure(strKey, 0);
		
		if (fValueCloud > fValuePrefs)
		{
			PlayerPrefsWrapper.SetFloatSecure(strKey, fValueCloud);
			
			return (true);
		}
		
		return (false);
	}
	
	protected static void HandleDeprecated (string strKey)
	{
		IDCloudWrapper.RemoveKeyForCloud(strKey);
	}
	
	//-----------------------------------------
	protected static bool HandleStage (string strKey, string strValue)
	{
		int nValueCloud = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nValuePrefs = PlayerPrefsWrapper.GetInt(strKey, 0);
		
		if (nValueCloud > nValuePrefs)
		{
			PlayerPrefsWrapper.SetInt(strKey, nValueCloud);
			
			return (true);
		}
		
		return (false);
	}
	
	protected static void HandleHisScore (string strKey,string strValue)
	{
		// Key and value both arrive encrypted; the local score lives in secure prefs under the
		// plain key.
		string strAcutalKey = SecurePrefs.Decrypt(strKey);
		
		int nValueCloud = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), 0);
		int nValuePrefs = PlayerPrefsWrapper.GetIntSecure(strAcutalKey, 0);
		
		if (nValueCloud > nValuePrefs)
		{
			PlayerPrefsWrapper.SetIntSecure(strAcutalKey, nValueCloud);
		}
	}
	
	/// <summary>
	/// A mission is written as 1 either when the cloud value is exactly 1 or when the cloud is
	/// positive and local is 0; e.g. cloud 3 with local 0 writes 1, while cloud 3 with local 2
	/// changes nothing.
	/// </summary>
	protected static bool HandleMission (string strKey, string strValue)
	{
		int nValueCloud = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nValuePrefs = PlayerPrefsWrapper.GetInt(strKey, 0);
		
		if ((nValueCloud > 0 && nValuePrefs == 0) || nValueCloud == 1)
		{
			PlayerPrefsWrapper.SetInt(strKey, 1);
			
			return (true);
		}
		
		return (false);
	}

	protected static bool HandleUpgrade (string strKey, string strValue)
	{		
		string strActualKey = SecurePrefs.Decrypt(strKey);
		
		// Both sides are clamped to the range -1 to the upgrade's maximum level, with -1 standing
		// for a missing or unparsable value, so any cloud level of 0 or more beats an absent local
		// one. Example: maximum 5, cloud 7, local 2 gives 5 against 2 and applies 5. A decrypted
		// key missing from MaxUpgradesVal makes the indexer throw.
		int nValueCloud = Mathf.Clamp(PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), -1), -1, TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(MaxUpgradesVal[strActualKey]));
		int nValuePrefs = Mathf.Clamp(PlayerPrefsWrapper.GetIntSecure(strActualKey, -1), -1, TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(MaxUpgradesVal[strActualKey]));
		
		if (nValueCloud > nValuePrefs)
		{
			switch (strActualKey)
			{
			case "UShield":
				// Each branch stops any running upgrade timer for that equipment before the new
				// level is saved.
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.Shield);
				SaveGame.UpgradeLevelShield	= nValueCloud;
				break;
			
			case "USingle":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.SingleShot);
				SaveGame.UpgradeLevelSingleShot	= nValueCloud;
				// A cloud single-shot level above LEVEL_1 marks the tutorial completed and raises
				// EventTutorialCompleted; exactly LEVEL_1 sets SECOND_PLAY.
				if (SaveGame.UpgradeLevelSingleShot > ((int)UpgradeManager.ESingleShotLevel.LEVEL_1))
				{
					TutorialManager.Status = TutorialManager.EStatus.COMPLETED;
					if (EventTutorialCompleted != null)
					{
						EventTutorialCompleted.Invoke();
					}
				}
				else if (SaveGame.UpgradeLevelSingleShot == ((int)UpgradeManager.ESingleShotLevel.LEVEL_1))
				{
					TutorialManager.Status = TutorialManager.EStatus.SECOND_PLAY;
				}
				break;
				
			case "UDouble":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.DoubleShot);
				SaveGame.UpgradeLevelDoubleShot	= nValueCloud;
				break;
			
			case "UMissile":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.Missile);
				SaveGame.UpgradeLevelMissile = nValueCloud;
				break;
				
			case "ULaser":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.Laser);
				SaveGame.UpgradeLevelLaser = nValueCloud;				
				break;
				
			case "UEShield":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.EnergyShield);
				SaveGame.UpgradeLevelEnergyShield = nValueCloud;				
				break;
				
			case "UMagnet":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.Magnet);
				SaveGame.UpgradeLevelMagnet = nValueCloud;				
				break;
				
			case "UMBomb":
				IDCloudGameSpecific.StopProduction(UpgradeManager.EShipEquipmentType.MegaBomb);
				SaveGame.UpgradeLevelMegaBomb = nValueCloud;				
				break;
			}
			
			return (true);
		}
		
		return (false);
	}

	protected static void HandleCard (string strKey, string strValue)
	{
		// Cards use the larger-wins rule on decrypted values stored in secure prefs.
		string strActualKey = SecurePrefs.Decrypt(strKey);
		int nValueCloud = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), 0);
		int nValuePrefs = PlayerPrefsWrapper.GetIntSecure(strActualKey, 0);
		
		if (nValueCloud > nValuePrefs)
		{
			PlayerPrefsWrapper.SetIntSecure(strActualKey, nValueCloud);
			
			if (IDCloudGameSpecific.EventCardFromCloud != null)
			{
				// Listeners receive the plain card name, e.g. "CCard7", not the encrypted key.
				IDCloudGameSpecific.EventCardFromCloud(SecurePrefs.Decrypt(strKey));
			}
		}
	}
	
	protected static void HandleSkin (string strKey, string strValue)
	{
		// Skin part counts follow the same decrypt and larger-wins rule as cards.
		string strActualKey = SecurePrefs.Decrypt(strKey);
		int nValueCloud = PlayerPrefsWrapper.ParseInt(SecurePrefs.Decrypt(strValue), 0);
		int nValuePrefs = PlayerPrefsWrapper.GetIntSecure(strActualKey, 0);
		
		if (nValueCloud > nValuePrefs)
		{
			PlayerPrefsWrapper.SetIntSecure(strActualKey, nValueCloud);
			
			if (IDCloudGameSpecific.EventSkinFromCloud != null)
			{
				IDCloudGameSpecific.EventSkinFromCloud(SecurePrefs.Decrypt(strKey));
			}
		}
	}
	
	protected static void HandleTrophy (string strKey, string strValue)
	{			
		string strActualKey = SecurePrefs.Decrypt(strKey);
		string strCloudValue = SecurePrefs.Decrypt(strValue);
		// Kill counts keep the larger value, with 0 as the fallback for missing or unparsable
		// data.
		if (strActualKey.StartsWith("BossKills_"))       
		{
			int nValueOnDev = PlayerPrefsWrapper.GetIntSecure(strActualKey, 0);
			int nValueOnCloud = PlayerPrefsWrapper.ParseInt(strCloudValue, 0);
			
			if (nValueOnCloud > nValueOnDev)
			{				
				PlayerPrefsWrapper.SetIntSecure(strActualKey, nValueOnCloud);				
			}
		}
		else if (strActualKey.StartsWith("BossSpawn_"))
		{
			// Spawn values keep the smaller one; Int32.MaxValue as the fallback means a missing
			// local value loses to any parsable cloud value and an unparsable cloud value never
			// replaces local.
			int nValueOnDev = PlayerPrefsWrapper.GetIntSecure(strActualKey, Int32.MaxValue);
			int nValueOnCloud = PlayerPrefsWrapper.ParseInt(strCloudValue, Int32.MaxValue);
			if (nValueOnCloud < nValueOnDev)
			{				
				PlayerPrefsWrapper.SetIntSecure(strActualKey, nValueOnCloud);				
			}
		}
		else if(strActualKey.StartsWith("FirstKillDate_"))
		{
			// Dates use day-month-year with no leading zeros needed, e.g. "5-3-2020"; the earlier
			// date wins.
			string Format = @"d-M-yyyy";
			// The fallback "12-12-2222" parses as a far-future date, so a missing local date is
			// replaced by any parsable earlier cloud date.
			string nValueOnDev = PlayerPrefsWrapper.GetStringSecure(strActualKey, "12-12-2222");
			DateTime newDate_1 = DateTime.MaxValue;
			DateTime newDate_2 = DateTime.MaxValue;
			// A date that fails to parse stays DateTime.MaxValue, so an unparsable cloud date
			// never overwrites local data, while an unparsable local date loses to any parsable
			// cloud date.
			try 
			{
				newDate_1 = DateTime.ParseExact (nValueOnDev, Format, null);
			}
			catch (Exception)
			{
			}
			try 
			{
				newDate_2 = DateTime.ParseExact (strCloudValue, Format, null);
			}
			catch (Exception)
			{
			}
			if (newDate_2 < newDate_1)
			{				
				PlayerPrefsWrapper.SetStringSecure(strActualKey, strCloudValue);				
			}
		}
	}
	
	protected static void HandlePrestige (string strKey, string strValue)
	{
		// No merge happens here; PrestigeManager or another subscriber must decide what to do with
		// the raw string.
		if (EventPrestigeFromCloud != null)
		{
			EventPrestigeFromCloud(strValue);
		}
	}
	
	/// <summary>
	/// Uses UpgradeManager when its singleton exists; otherwise it disables the timer's stored
	/// counter flags directly in secure prefs, keyed by the enum name plus a suffix.
	/// </summary>
	protected static void StopProduction (UpgradeManager.EShipEquipmentType eUpgradeType)
	{
		if (TSingleton<UpgradeManager>.IsSingletonCreated == true)
		{
			TSingleton<UpgradeManager>.singleton.StopUpgrade(eUpgradeType);
		}
		else
		{
			PlayerPrefsWrapper.SetIntSecure(eUpgradeType.ToString() + "CounterEnabled", (int)TimerBasedUpgrade.ECounterStatus.DISABLED);
			PlayerPrefsWrapper.SetIntSecure(eUpgradeType.ToString() + "CounterCompleted", (int)TimerBasedUpgrade.ECounterStatus.DISABLED);
		}
	}
	
	//-----------------------------------------
	public static void SendDataToCloud ()
	{
		// Uploads every registered key through the Send method for its category; the Send methods
		// skip most keys that have no local value.
		foreach (KeyValuePair<string, IDCloudGameSpecific.EKeyType> entry in m_vKeys)
		{
			switch (entry.Value)
			{
			case IDCloudGameSpecific.EKeyType.INT:
				IDCloudGameSpecific.SendInt(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.SECURE_INT:
				IDCloudGameSpecific.SendIntSecure(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.FLOAT:
				IDCloudGameSpecific.SendFloat(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.SECURE_FLOAT:
				IDCloudGameSpecific.SendFloatSecure(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.STAGE:
				IDCloudGameSpecific.SendStage(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.MISSION:
				IDCloudGameSpecific.SendMission(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.UPGRADE:
				IDCloudGameSpecific.SendUpgrade(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.HI_SCORE:
				IDCloudGameSpecific.SendHiScore(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.CARD:
				IDCloudGameSpecific.SendCard(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.SKIN:
				IDCloudGameSpecific.SendSkin(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.TROPHY:
				IDCloudGameSpecific.SendTrophy(entry.Key);
				break;
				
			case IDCloudGameSpecific.EKeyType.PRESTIGE:
				IDCloudGameSpecific.SendPrestige(entry.Key);
				break;
			}
		}
	}
	
	/// <summary>
	/// Uploads only keys already present in local prefs, so nothing is created in the cloud for
	/// unset values.
	/// </summary>
	protected static void SendInt (string strKey)
	{
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			int nValue = PlayerPrefsWrapper.GetInt(strKey, 0);
			IDCloudWrapper.SetIntForCloud(strKey, nValue);
		}
	}
	
	protected static void SendIntSecure (string strKey)
	{
		if (PlayerPrefsWrapper.HasKeySecure(strKey) == true)
		{
			int nValue = PlayerPrefsWrapper.GetIntSecure(strKey, 0);
			IDCloudWrapper.SetIntForCloud(strKey, nValue);
		}
	}
	
	protected static void SendFloat (string strKey)
	{
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			float fValue = PlayerPrefsWrapper.GetFloat(strKey, 0);
			IDCloudWrapper.SetFloatForCloud(strKey, fValue);
		}
	}
	
	protected static void SendFloatSecure (string strKey)
	{
		if (PlayerPrefsWrapper.HasKeySecure(strKey) == true)
		{
			float fValue = PlayerPrefsWrapper.GetFloatSecure(strKey, 0);
			IDCloudWrapper.SetFloatForCloud(strKey, fValue);
		}
	}
	
	protected static void SendStage (string strKey)
	{
		// Stage and mission values are stored as plain ints, so they reuse SendInt.
		IDCloudGameSpecific.SendInt(strKey);
	}
	
	protected static void SendMission (string strKey)
	{
		IDCloudGameSpecific.SendInt(strKey);
	}
	
	protected static void SendUpgrade (string strKey)
	{
		// The existence check uses the encrypted key while the value is read from secure prefs
		// under the decrypted key; the value is encrypted as a string so HandleUpgrade can decrypt
		// it on the way back.
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			int nValue = PlayerPrefsWrapper.GetIntSecure(SecurePrefs.Decrypt(strKey), 0);
			IDCloudWrapper.SetStringForCloud(strKey, SecurePrefs.Encrypt(nValue.ToString()));
		}
	}
	
	protected static void SendHiScore (string strKey)
	{
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			// A missing score reads as -1 before being encrypted and uploaded.
			int nValue = PlayerPrefsWrapper.GetIntSecure(SecurePrefs.Decrypt(strKey), -1);
			IDCloudWrapper.SetStringForCloud(strKey, SecurePrefs.Encrypt(nValue.ToString()));
		}
	}
	
	protected static void SendCard (string strKey)
	{
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			int nValue = PlayerPrefsWrapper.GetIntSecure(SecurePrefs.Decrypt(strKey), 0);
			IDCloudWrapper.SetStringForCloud(strKey, SecurePrefs.Encrypt(nValue.ToString()));
		}
	}
	
	protected static void SendSkin (string strKey)
	{
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			int nValue = PlayerPrefsWrapper.GetIntSecure(SecurePrefs.Decrypt(strKey), 0);
			IDCloudWrapper.SetStringForCloud(strKey, SecurePrefs.Encrypt(nValue.ToString()));
		}
	}
	
	protected static void SendTrophy (string strKey)
	{	
		// The key is decrypted first so its prefix can choose between integer and date upload.
		string strActualKey = SecurePrefs.Decrypt(strKey);
		
		if (PlayerPrefsWrapper.HasKey(strKey) == true)
		{
			if (strActualKey.StartsWith("BossKills_") || strActualKey.StartsWith("BossSpawn_"))
			{
				int nValue = PlayerPrefsWrapper.GetIntSecure(SecurePrefs.Decrypt(strKey), 0);
				IDCloudWrapper.SetStringForCloud(strKey, SecurePrefs.Encrypt(nValue.ToString()));
			}
			else if (strActualKey.StartsWith("FirstKillDate_"))
			{
				// A missing date is uploaded as the far-future fallback, which HandleTrophy on
				// another device never prefers over a real earlier date.
				string strDate = PlayerPrefsWrapper.GetStringSecure(SecurePrefs.Decrypt(strKey), "12-12-2222");
				IDCloudWrapper.SetStringForCloud(strKey, SecurePrefs.Encrypt(strDate));
			}
		}
	}
	
	protected static void SendPrestige (string strKey)
	{
		// Prestige data is uploaded on every pass, with no local existence check, as the string
		// PrestigeManager builds.
		string strPrestigeData = TSingleton<PrestigeManager>.singleton.GetDataForCloud();
		IDCloudWrapper.SetStringForCloud(strKey, strPrestigeData);
	}

	/// <summary>
	/// Calls compile away unless the DEBUG_CLOUD symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_CLOUD")]
	public static void Log (string strLog)
	{
		Debug.Log("IDCloudGameSpecific -> " + strLog);
	}
}
