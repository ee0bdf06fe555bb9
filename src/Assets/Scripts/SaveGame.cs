using System;
using UnityEngine;

// The player's progress: stars, upgrade levels, collected powerups and a few flags, kept in the save ("SaveGame")
// through PlayerPrefsWrapper. Upgrades, stars and powerups use the secure keys the cloud and refund code read
// ("UShield", "USingle" ...); an upgrade level of -1 means "not bought", the base shield and cannon start at 0.
public static class SaveGame
{
	private const string KEY_STARS				= "Stars";
	private const string KEY_STARS_SPENT		= "StarsSpentInShop";
	private const string KEY_INTRO_PLAYED		= "IntroPlayed";

	private const string KEY_SHIELD				= "UShield";
	private const string KEY_SINGLE_SHOT		= "USingle";
	private const string KEY_DOUBLE_SHOT		= "UDouble";
	private const string KEY_MISSILE			= "UMissile";
	private const string KEY_MAGNET				= "UMagnet";
	private const string KEY_LASER				= "ULaser";
	private const string KEY_ENERGY_SHIELD		= "UEShield";
	private const string KEY_MEGA_BOMB			= "UMBomb";

	private const string KEY_NUM_LASER			= "EquipLaser";
	private const string KEY_NUM_ENERGY_SHIELD	= "EquipShield";
	private const string KEY_NUM_MEGA_BOMB		= "EquipBomb";

	private const int BASE_LEVEL		= 0;	// shield and single shot come with the ship
	private const int NOT_BOUGHT		= -1;

	private static bool m_bInitialized;
	private static int m_nStarsNotSafe;

	public static event Action<int> EventNumLaserChanged;
	public static event Action<int> EventNumEnergyShieldChanged;
	public static event Action<int> EventNumMegabombsChanged;

	#region STARS

	public static int CurrentNumCollectedStars
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_STARS, 0); }
		set
		{
			// The in-memory copy is updated together with the secure value, so
			// CurrentNumCollectedStarsNotSafe matches what was last stored.
			m_nStarsNotSafe = value;
			PlayerPrefsWrapper.SetIntSecure(KEY_STARS, value);
		}
	}

	// The stars as kept in memory (not read back from the secure save); assigning it to CurrentNumCollectedStars stores it
	public static int CurrentNumCollectedStarsNotSafe
	{
		get
		{
			// The first read loads the stars through Init. This also writes the base levels if
			// they are missing.
			if (!m_bInitialized)
				Init();

			return m_nStarsNotSafe;
		}
	}

	public static int StarsSpentInShop
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_STARS_SPENT, 0); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_STARS_SPENT, value); }
	}

	#endregion

	#region UPGRADES

	public static int UpgradeLevelShield
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_SHIELD, BASE_LEVEL); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_SHIELD, value); }
	}

	public static int UpgradeLevelSingleShot
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_SINGLE_SHOT, BASE_LEVEL); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_SINGLE_SHOT, value); }
	}

	public static int UpgradeLevelDoubleShot
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_DOUBLE_SHOT, NOT_BOUGHT); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_DOUBLE_SHOT, value); }
	}

	public static int UpgradeLevelMissile
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_MISSILE, NOT_BOUGHT); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_MISSILE, value); }
	}

	public static int UpgradeLevelMagnet
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_MAGNET, NOT_BOUGHT); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_MAGNET, value); }
	}

	public static int UpgradeLevelLaser
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_LASER, NOT_BOUGHT); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_LASER, value); }
	}

	public static int UpgradeLevelEnergyShield
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_ENERGY_SHIELD, NOT_BOUGHT); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_ENERGY_SHIELD, value); }
	}

	public static int UpgradeLevelMegaBomb
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_MEGA_BOMB, NOT_BOUGHT); }
		set { PlayerPrefsWrapper.SetIntSecure(KEY_MEGA_BOMB, value); }
	}

	// Any of the three powerups (laser, energy shield, megabomb) bought in the shop
	public static bool HasUpgradedAnyPowerup
	{
		get { return UpgradeLevelLaser > NOT_BOUGHT || UpgradeLevelEnergyShield > NOT_BOUGHT || UpgradeLevelMegaBomb > NOT_BOUGHT; }
	}

	// Bought levels of the ship's weapons: a weapon at level n counts n + 1, one not bought counts 0
	public static int Firepower
	{
		get
		{
			// Shield, magnet and energy shield are not counted. For example, single shot at 0
			// gives 1, double shot at 2 gives 3, and a missile not bought (-1) gives 0, for a
			// total of 4.
			return	Mathf.Max(0, UpgradeLevelSingleShot + 1) +
					Mathf.Max(0, UpgradeLevelDoubleShot + 1) +
					Mathf.Max(0, UpgradeLevelMissile + 1) +
					Mathf.Max(0, UpgradeLevelLaser + 1) +
					Mathf.Max(0, UpgradeLevelMegaBomb + 1);
		}
	}

	#endregion

	#region POWERUPS

	public static int CollectedNumLaser
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_NUM_LASER, 0); }
		set { SetNumPowerups(KEY_NUM_LASER, value, EventNumLaserChanged); }
	}

	public static int CollectedNumEnergyShield
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_NUM_ENERGY_SHIELD, 0); }
		set { SetNumPowerups(KEY_NUM_ENERGY_SHIELD, value, EventNumEnergyShieldChanged); }
	}

	public static int CollectedNumMegaBomb
	{
		get { return PlayerPrefsWrapper.GetIntSecure(KEY_NUM_MEGA_BOMB, 0); }
		set { SetNumPowerups(KEY_NUM_MEGA_BOMB, value, EventNumMegabombsChanged); }
	}

	// Powerups on board, ready to fire
	public static bool HasAnyPowerup
	{
		get { return CollectedNumLaser > 0 || CollectedNumEnergyShield > 0 || CollectedNumMegaBomb > 0; }
	}

	private static void SetNumPowerups(string strKey, int nValue, Action<int> evChanged)
	{
		// The old value is read before the write. Storing the same count again still writes it but
		// raises no event.
		int nOldValue = PlayerPrefsWrapper.GetIntSecure(strKey, 0);
		PlayerPrefsWrapper.SetIntSecure(strKey, nValue);

		// The event is null when nobody listens.
		if (nOldValue != nValue && evChanged != null)
			evChanged(nValue);
	}

	#endregion

	#region FLAGS

	public static bool IsIntroPlayed
	{
		// Only a stored 1 counts as played. This flag uses the plain save, not the secure one.
		get { return PlayerPrefsWrapper.GetInt(KEY_INTRO_PLAYED, 0) == 1; }
		set { PlayerPrefsWrapper.SetInt(KEY_INTRO_PLAYED, value ? 1 : 0); }
	}

	// Nightmare opens once stage 13 is completed, as DialogConsoleSelectStage.ShowNightmareUnlocked tells
	public static bool NightmareUnlocked
	{
		// This is the plain status pref for stage 13, where 2 means completed.
		get { return PlayerPrefsWrapper.GetInt("Stage13Status", 0) == (int)EStageStatus.COMPLETED; }
	}

	#endregion

	// Writes the base levels on the first run and takes the stars into memory
	public static void Init()
	{
		// The key is checked so that a level already bought is never reset. Upgrades other than
		// these two fall back to -1 through their getters.
		if (!PlayerPrefsWrapper.HasKeySecure(KEY_SHIELD))
			UpgradeLevelShield = BASE_LEVEL;

		if (!PlayerPrefsWrapper.HasKeySecure(KEY_SINGLE_SHOT))
			UpgradeLevelSingleShot = BASE_LEVEL;

		// This refreshes the in-memory stars from the save, which is 0 after a wipe.
		m_nStarsNotSafe = CurrentNumCollectedStars;
		m_bInitialized = true;
	}

	// Wipes the whole save (the caller puts back the settings it keeps); the intro stays played
	public static void ResetSave()
	{
		// Everything is read before DeleteAll, because afterwards the getters only return
		// defaults.
		bool bIntroPlayed = IsIntroPlayed;
		int nNumLaser = CollectedNumLaser;
		int nNumEnergyShield = CollectedNumEnergyShield;
		int nNumMegaBomb = CollectedNumMegaBomb;

		PlayerPrefsWrapper.DeleteAll();

		// Init runs again so the wiped save gets its base shield and single shot, as on a first
		// run.
		IsIntroPlayed = bIntroPlayed;
		Init();

		// DeleteAll bypasses SetNumPowerups, so listeners are told here. Only a count that was not
		// already 0 raises its event, with 0.
		if (nNumLaser != 0 && EventNumLaserChanged != null)
			EventNumLaserChanged(0);

		if (nNumEnergyShield != 0 && EventNumEnergyShieldChanged != null)
			EventNumEnergyShieldChanged(0);

		if (nNumMegaBomb != 0 && EventNumMegabombsChanged != null)
			EventNumMegabombsChanged(0);
	}
}
