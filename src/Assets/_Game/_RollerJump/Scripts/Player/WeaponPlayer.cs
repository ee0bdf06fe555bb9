/*
 * Base for player weapons. LateUpdate fires on a timer gated by Active and ChargingFury. SetLevel
 * turns one integer level into a band index, a next-band index and fractions within the band,
 * which subclasses use to interpolate their stats; the band size is GlobalGameData._MaxUpgradeVal.
 * Static Bonus and Enemy events, subscribed in Start and removed in OnDestroy, count pending
 * powerups mapped to this weapon's type, and that count together with FireRateUpgradeLevel decides
 * isMaxUpgrade. Subclasses supply GetMaxLevel, UpdateFireRateLevel and UpgradeFireRateProb.
 */
using System;
using UnityEngine;

public class WeaponPlayer : Weapon
{
	/// <summary>
	/// Per-level tuning data; subclasses extend it with their own fields and keep an instance in
	/// m_CurrentWeaponLevel.
	/// </summary>
	[Serializable]
	public class WeaponLevel
	{
		public Bullet _Prefab;
		public float _Damage = 10f;
	}

	public eWeaponType type;

	[HideInInspector] public Player _Player;

	protected WeaponPlayer.WeaponLevel m_CurrentWeaponLevel;
	protected int m_nCurrentWeaponLevelIdx;
	protected int m_nNextWeaponLevelIdx;
	protected int m_nBaseWeaponLevelIdx;
	protected int m_nCurrentWeaponUpgradeIdx;
	protected float m_nCurrentWeaponUpgradeT;
	protected float m_nCurrentWeaponUpgradeMinMaxT;
	/// <summary>
	/// Number of registered bonuses whose type maps to this weapon's type; the handlers below keep
	/// it at zero or above.
	/// </summary>
	protected int m_nSpawnedPowerups = 0;
	private float m_fUpgradeProbIncrement;
	protected bool m_bChargingFury = false;
    protected int m_currentLevel = 0;
    protected float m_fUpgradeProb = 0.5f;

    /// <summary>
    /// Starts at -1, meaning no upgrade yet; every assignment through the property runs
    /// UpdateFireRateLevel so a subclass can apply the new rate.
    /// </summary>
    private int m_nFireRateUpgradeLevel = -1;
    public int FireRateUpgradeLevel {
        get { return m_nFireRateUpgradeLevel; }
        set {
            m_nFireRateUpgradeLevel = value;
            UpdateFireRateLevel();
        }
    }

    protected bool m_bActive = true;
    public virtual bool Active
    {
        set 
        {
             m_bActive = value;             
        }
        get
        {
            return m_bActive;
        }
    }

    public virtual bool ChargingFury
    {
        get { return m_bChargingFury; }
        set { m_bChargingFury = value; }
    }

    protected int m_nMaxWeaponLevel = 30;

    public override bool IsPlayerWeapon
	{
		get { return true; }
	}

	public override float BulletDamage
	{
		// Reads m_CurrentWeaponLevel, so a subclass must assign it before damage is queried;
		// Weapon_DoubleShot does this in Awake.
		get { return m_CurrentWeaponLevel._Damage; }
	}

	protected override void Start()
	{
		base.Start();

		Bonus.EventCreated += EvBonusCreated;
		Bonus.EventDestroyed += EvBonusDestroyed;
		Enemy.EventBonusRegistered += EvBonusRegistered;
		Enemy.EventBonusUnregistered += EventBonusUnregistered;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		Bonus.EventCreated -= EvBonusCreated;
		Bonus.EventDestroyed -= EvBonusDestroyed;
		Enemy.EventBonusRegistered -= EvBonusRegistered;
		Enemy.EventBonusUnregistered -= EventBonusUnregistered;
	}

	protected override void LateUpdate()
	{
		m_fFireTime += Time.deltaTime;
		// The timer restarts while ChargingFury is set even if the weapon is inactive, so shots
		// keep their cadence without firing. With neither flag set, the timer keeps growing, so
		// the weapon fires on the first frame after it becomes active again.
		if (m_fFireTime >= m_fFireRate && TargetFound())
		{
            if (m_bActive || ChargingFury)
            {
                m_fFireTime = 0f;
                if (m_bActive)
                {
                    Fire();
                    OnFire();
                }
            }
		}
	}

	public override void Fire()
	{
		base.Fire();

		//for player bullets count fire other than regular hit when not "detonated" by the teleport bonua
		if (!Detonated)
		{
			Stage.singleton._Stats_ShotsFired += 1;
		}
	}

	protected virtual bool TargetFound()
	{
		return true;
	}

	/// <summary>
	/// Example with _MaxUpgradeVal 10: level 25 gives band 2, next band 3 (capped at GetMaxLevel()
	/// - 1), upgrade index 5, T 0.5 and min-max T 4/9. Level 20 gives band 2, T 0, min-max T 1 and
	/// base band 1. A negative level resets the upgrade and next indices.
	/// </summary>
	public virtual void SetLevel(int level)
	{
		int upgradeVal = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
		int maxVal = GetMaxLevel() - 1;
		level = Mathf.Clamp(level, -1, m_nMaxWeaponLevel);
		m_currentLevel = level;
		if (level >= 0)
		{
			m_nCurrentWeaponLevelIdx = level / upgradeVal;
			m_nNextWeaponLevelIdx = Mathf.Clamp(m_nCurrentWeaponLevelIdx + 1, 0, maxVal);
			m_nCurrentWeaponUpgradeIdx = level % upgradeVal;
			m_nCurrentWeaponUpgradeT = (float)m_nCurrentWeaponUpgradeIdx / (float)upgradeVal;

			// Inside the first band the min-max fraction runs linearly as level / _MaxUpgradeVal,
			// e.g. 7 gives 0.7.
			if (level < TSingleton<GlobalGameData>.singleton._MaxUpgradeVal)
			{
				m_nCurrentWeaponUpgradeMinMaxT = (float)level / (float)TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
			}
			else
			{
				int minMaxLevel = (level % TSingleton<GlobalGameData>.singleton._MaxUpgradeVal) - 1;
				if(minMaxLevel < 0)
				{
					minMaxLevel = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal - 1;
				}
				m_nCurrentWeaponUpgradeMinMaxT = (float)minMaxLevel / (float)(TSingleton<GlobalGameData>.singleton._MaxUpgradeVal - 1);
			}

			// At an exact band boundary above the first band, the base band steps back, so prefab
			// and scale stay at the top of the previous band: level 20 keeps band 1 at min-max T
			// 1.
			m_nBaseWeaponLevelIdx = m_nCurrentWeaponLevelIdx;
			if (level % TSingleton<GlobalGameData>.singleton._MaxUpgradeVal == 0 && level >= TSingleton<GlobalGameData>.singleton._MaxUpgradeVal)
			{
				m_nBaseWeaponLevelIdx--;
			}
		}
		else
		{
			m_nCurrentWeaponUpgradeIdx = -1;
			m_nCurrentWeaponUpgradeIdx = 0;
			m_nNextWeaponLevelIdx = 0;
		}
	}

	private void UpgradeWeapon()
	{
		int newLevel = m_nCurrentWeaponLevelIdx * TSingleton<GlobalGameData>.singleton._MaxUpgradeVal + m_nCurrentWeaponUpgradeIdx;
		newLevel += 1; //increment level
		SetLevel(newLevel);
	}

	protected virtual int GetMaxLevel()
	{
		return 0;
	}

	protected virtual void UpdateFireRateLevel()
	{

	}

	protected virtual void UpgradeFireRateProb()
	{

	}

	/// <summary>
	/// Increments the fire rate level in game.
	/// </summary>
	public void UpgradeFireRate()
	{
        // Caps at _MaxUpgradeVal - 1; from the initial -1 the first call gives 0.
        FireRateUpgradeLevel = Mathf.Min(FireRateUpgradeLevel + 1, TSingleton<GlobalGameData>.singleton._MaxUpgradeVal - 1);
	}

	public void incrementUpgradeProbability()
	{
		m_fUpgradeProbIncrement += TSingleton<GlobalGameData>.singleton._FireRateUpgradeProbabilityIncrement;
	}

	public void resetUpgradeProbability()
	{
		m_fUpgradeProbIncrement = 0.0f;
	}

	public virtual float getUpgradeProbability()
	{
        // Example: with a luck modifier of 0.1 the factor is 1.3, so the base 0.5 with no
        // increment gives 0.65. The result is not capped at 1.
        return (m_fUpgradeProb + m_fUpgradeProbIncrement) * (1+TSingleton<TechniciansManager>.singleton.SelectedTechnician.LuckModifier*3.0f);
	}

    public virtual bool isMaxUpgrade() {
        // Example with _MaxUpgradeVal 10: the cap is 9, or 4 after integer halving. Pending
        // powerups count toward the cap along with upgrades already applied.
        int max = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal - 1;
        if (TSingleton<SkinsManager>.singleton.MaxFirerateHalved){
            max /= 2;
        }
        return FireRateUpgradeLevel + m_nSpawnedPowerups >= max;
    }

	public void setPower(float new_power)
	{
		if (new_power >= 0)
		{
			// Maps a 0..1 power onto levels: 0.42 with _MaxUpgradeVal 10 gives 4.2, which rounds
			// to level 4. Negative power leaves the level unchanged.
			int level = Mathf.RoundToInt(new_power * TSingleton<GlobalGameData>.singleton._MaxUpgradeVal);
			SetLevel(level);
		}
	}

	/// <summary>
	/// preset bullet prefab
	/// </summary>
	protected void SetBulletPrefab(Bullet coBullet)
	{
		m_coBulletPrefab = coBullet;
		// Registers a pool for the prefab so that bullets for the new level can be spawned from
		// it.
		PoolManager.CreatePool(coBullet);
        
	}

	private void EvBonusCreated(Bonus bonus)
	{
	}

	private void EvBonusDestroyed(Bonus bonus)
	{
		// A destroyed bonus is handled the same way as an unregistered one, so the pending count
		// drops.
		EventBonusUnregistered(bonus.Type);
	}

	private void EvBonusRegistered(eBonusType bonusType)
	{
		// Only bonus types that bonus2weapon maps to this weapon's type are counted; other types
		// are ignored.
		if(BonusManager.singleton.bonus2weapon.ContainsKey(bonusType) && type == BonusManager.singleton.bonus2weapon[bonusType])
		{
			m_nSpawnedPowerups++;
			UpgradeFireRateProb();
		}
	}

	private void EventBonusUnregistered(eBonusType bonusType)
	{
		if(BonusManager.singleton.bonus2weapon.ContainsKey(bonusType) && type == BonusManager.singleton.bonus2weapon[bonusType])
		{
			m_nSpawnedPowerups = Mathf.Max(m_nSpawnedPowerups - 1, 0);
			UpgradeFireRateProb();
		}
	}
}
