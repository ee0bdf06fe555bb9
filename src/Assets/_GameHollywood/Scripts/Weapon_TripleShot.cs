/*
 * Drives a player weapon that fires from several pivot transforms at once. Awake puts a
 * Weapon_TripleShot_Node on each configured pivot and keys it by slot. SetLevel then gives each
 * listed node its prefab, damage, scale, speed and fire interval, and hooks its fire event to a
 * sound handler. The fire-rate and fury methods later rescale only the interval that each node
 * counts down on its own. Each bullet a node fires passes through a sound throttle and is
 * re-raised on the static EventOnFireBullet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
	
public class Weapon_TripleShot : WeaponPlayerMain
{
	[Serializable]
	public class WeaponPivot_TripleShot
	{
		/// <summary>
		/// Slot key for this pivot; Awake throws on a second pivot with the same slot, because
		/// Dictionary.Add rejects duplicates.
		/// </summary>
		public eWeaponSlot _Type;
		public Transform _Pivot;
		/// <summary>
		/// Fraction of one fire interval used to offset this node's first shot (see Init on the
		/// node).
		/// </summary>
		public float _Delay;
	}
	
	[Serializable]
	public class WeaponSlotLevel_TripleShot
	{
		public Bullet[] _Prefabs;
		public Bullet[] _Prefabs_Coop;
		/// <summary>
		/// Each MinMax pair is read as x at the lowest upgrade step and y at the top one; base
		/// pivots always take y.
		/// </summary>
		public Vector2 _MinMaxDamage;
		public Vector2 _MinMaxFireRate;
		public Vector2 _MinMaxScale;
		public Vector2 _MinMaxSpeed;
		public Vector2 _MinMaxSfxVolume = new Vector2(1,1);
		public Vector2 _MinMaxSfxPitch = new Vector2(1,1);
	}
	
	[Serializable]
	public class WeaponLevel_TripleShot
	{
		/// <summary>
		/// Slots whose stats scale with the level inside the current tier, through
		/// fSfxInterpolator.
		/// </summary>
		public eWeaponSlot[] _PivotsUpgradeTo1;
		/// <summary>
		/// Slots that always fire at the maximum (y) stats.
		/// </summary>
		public eWeaponSlot[] _PivotsLevel1;
	}

    public enum eWeaponSlot
    {
        FrontLeft,
        FrontCenter,
        FrontRight,

		LeftLeft,
        LeftCenter,
        LeftRight,
		
		RightLeft,
        RightCenter,
        RightRight,
		FrontCenter_2
    }									

	public WeaponSlotLevel_TripleShot	_WeaponSlotParams;
	public WeaponLevel_TripleShot[] 	_WeaponLevels;
	public WeaponPivot_TripleShot[] 	_WeaponPivots;
	public AnimationCurve _UpgradeProbabilityCurve;
	public SfxStage _SfxFireBase;
	public SfxStage _SfxFireUpgrade;
	/// <summary>
	/// Minimum seconds between two fire sounds of the same group, however many nodes fire.
	/// </summary>
	public float _MinSfxDelta = 0.1f;

	public Bullet _FuryBulletPrefab;
	public bool _FireballFury = false;
	public AnimationCurve _FuryBulletSpeed;
	public AnimationCurve _FuryBulletScale;
	public float _FuryBulletDamageMultiplier = 10;

	private Weapon_TripleShot_Node m_NodeBase;
	private Weapon_TripleShot_Node m_NodeToUpgrade;
	private Dictionary<eWeaponSlot, Weapon_TripleShot_Node> m_vSlotsDictionary = new Dictionary<eWeaponSlot, Weapon_TripleShot_Node>();
	/// <summary>
	/// Number of steps the upgrade probability curve is sampled over.
	/// </summary>
	private int				m_nUpgradeProbabilityLevels = 10;
	private float m_fNodeBaseVolume = 1f;
	private float m_fNodeBasePitch = 1f;
	private float m_fNodeUpgradeVolume = 1f;
	private float m_fNodeUpgradePitch = 1f;
	/// <summary>
	/// Time of the last base fire sound; starting at -1 lets the first shot play at once.
	/// </summary>
	private float m_fNodeBaseSfxTimer = -1f;
	private float m_fNodeUpgradeSfxTimer = -1f;
	
	public static event Action<Bullet> EventOnFireBullet;

    override public bool Active
    {
        get
        {
            return m_bActive;
        }
        set
        {
            // Nodes are updated before m_bActive changes; a node going from disabled to enabled
            // gets its timer reset there.
            EnableNodes(value);
            enabled = m_bActive = value;
        }
    }

	override protected void Awake()
	{
		base.Awake();
		// Null entries are skipped. Each node starts disabled until SetLevel gives it a prefab.
		foreach (WeaponPivot_TripleShot pivot in _WeaponPivots)
		{
			if (pivot != null)
			{				
				Weapon_TripleShot_Node node = (Weapon_TripleShot_Node)pivot._Pivot.gameObject.AddComponent<Weapon_TripleShot_Node>();			
				node._BaseWeapon = this;
				node.Delay = pivot._Delay;
				node.enabled = false;
				m_vSlotsDictionary.Add(pivot._Type, node);
			}
		}
	}

	override protected void OnDestroy()
	{
		UnregisterSFXEvents();
		base.OnDestroy();
	}

	private void EnableNodes(bool bEnable)
	{
		Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
		while (en.MoveNext())
		{
			Weapon_TripleShot_Node node = en.Current.Value;
			if (node)
			{
				// Re-arms the delay offset only for nodes that were not already running.
				if (bEnable && !node.enabled)
				{
					node.Init();
				}
				
				// Nodes without a prefab (slots unused at this level) stay off. Deactivating keeps
				// the component running with bEnable false, so its timer keeps counting while its
				// shots are suppressed.
				if (node.Prefab)
				{
					node.enabled = true;
					node.bEnable = bEnable;
				}
			}
		}
	}

	override protected void LateUpdate()
	{
		if (m_fFuryTimer > Mathf.Epsilon)
		{
			m_fFuryTimer -= Time.deltaTime;
			
			if (m_fFuryTimer > Mathf.Epsilon)
			{
				if (_FuryBulletPrefab && _FireballFury)
				{
					// 10000 multiplies the fire interval, which in effect stops normal fire while
					// a fireball fury is active.
					FireRateModifier(10000f);
				}
				else
				{
					// fT is the elapsed fraction of fury. Example: _FuryMaxTime 5 and 3.75 s left
					// gives 0.25, which is shaped by _FuryIntensity and then blends the modifier
					// from 1 toward _FuryFireRateModifier.
					float fT = 1f - Mathf.Clamp01(m_fFuryTimer / _FuryMaxTime);
					fT = _FuryIntensity.Evaluate(fT);
					FireRateModifier(Mathf.Lerp(1f, _FuryFireRateModifier, fT));
				}
			}
			else
			{
				if (_FuryBulletPrefab)
				{
					if (_FireballFury)
					{					
						FireRateModifier(1f);
					}
					else 
					{
						// The non-fireball fury swapped prefabs and raised damage, so the level is
						// rebuilt to restore them.
						SetLevel(m_currentLevel);
					}
				}
				
				UpdateFireRateLevel();
			}
		}
	}

    override public void SetLevel(int level)
    {
        if (_WeaponLevels.Length > 0)
		{
			DamageMultiplier = _Player.SelectedSkin.DamageMultiplier;
			m_nMaxWeaponLevel = TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.SingleShot);
			base.SetLevel(level);
			WeaponLevel_TripleShot nodeParams = _WeaponLevels[m_nBaseWeaponLevelIdx];
			
			Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
			while (en.MoveNext())
			{
				Weapon_TripleShot_Node node = en.Current.Value;
				if (node)
				{
					// Every node is first cleared, so any slot missing from both lists of this
					// level stays off with no prefab.
					node.enabled = false;
					node.Prefab = null;
				}
			}
				
			WeaponSlotLevel_TripleShot slotParams = _WeaponSlotParams;
			int nIdx = 0;
			float fSfxInterpolator = 0f;
			int nIdxCoop = slotParams._Prefabs.Length - 1;
			nIdxCoop = (int)Mathf.Min(9, nIdxCoop * m_fDamageMultipier);

			if (level > 0)
			{
				// Level within its tier of ten, scaled by m_fDamageMultipier and capped at 9.
				// Example: level 13 at multiplier 1 gives nIdx 2 and an interpolator of
				// Repeat(13,10)/10 = 0.3. Level 10 gives nIdx 9 and therefore 1.
				nIdx = (level - 1) % 10;
				nIdx = (int)Mathf.Min(9, nIdx * m_fDamageMultipier);
				fSfxInterpolator = nIdx == 9 ? 1f : Mathf.Repeat(level, 10) / 10;				
			}

			// Handlers are removed before the loops below add them again, so repeated SetLevel
			// calls do not stack duplicate subscriptions.
			UnregisterSFXEvents();

			m_fNodeBaseVolume = slotParams._MinMaxSfxVolume.y;
			m_fNodeBasePitch = slotParams._MinMaxSfxPitch.y;
			m_fNodeUpgradeVolume = Mathf.Lerp(slotParams._MinMaxSfxVolume.x, slotParams._MinMaxSfxVolume.y, fSfxInterpolator);
			m_fNodeUpgradePitch = Mathf.Lerp(slotParams._MinMaxSfxPitch.x, slotParams._MinMaxSfxPitch.y, fSfxInterpolator);

			// Ship pivots
			foreach (eWeaponSlot l in nodeParams._PivotsLevel1)
			{
				if (m_vSlotsDictionary.ContainsKey(l))
				{
					Weapon_TripleShot_Node node = m_vSlotsDictionary[l];
					node.BaseFireRate = slotParams._MinMaxFireRate.y;
					// FireRate holds the seconds between shots, the base value scaled by the
					// upgrade multiplier.
					node.FireRate = node.BaseFireRate * m_fFireRateMultiplier;
					node.Damage = slotParams._MinMaxDamage.y * m_fDamageMultipier;
					node.Scale = slotParams._MinMaxScale.y;
					node.Speed = slotParams._MinMaxSpeed.y;
					if (_Player == Player.secondPlayer)
					{
						node.Prefab = slotParams._Prefabs_Coop[nIdxCoop];
					}
					else
					{
						node.Prefab = slotParams._Prefabs[nIdxCoop];
					}
					node.Init();
					node.enabled = m_bActive;
					node.EventOnFire += EvOnFireBaseNode;
				}
			}
			
			// Upgradable pivots
			foreach (eWeaponSlot l in nodeParams._PivotsUpgradeTo1)
			{
				if (m_vSlotsDictionary.ContainsKey(l))
				{
					Weapon_TripleShot_Node node = m_vSlotsDictionary[l];
					// Same setup as the base pivots, but every stat is lerped by the in-tier
					// fraction instead of taking its maximum.
					node.BaseFireRate = Mathf.Lerp(slotParams._MinMaxFireRate.x, slotParams._MinMaxFireRate.y, fSfxInterpolator);
					node.FireRate = node.BaseFireRate * m_fFireRateMultiplier;
					node.Damage = Mathf.Lerp(slotParams._MinMaxDamage.x, slotParams._MinMaxDamage.y, fSfxInterpolator) * m_fDamageMultipier;
					node.Scale = Mathf.Lerp(slotParams._MinMaxScale.x, slotParams._MinMaxScale.y, fSfxInterpolator);
					node.Speed = Mathf.Lerp(slotParams._MinMaxSpeed.x, slotParams._MinMaxSpeed.y, fSfxInterpolator);
					if (_Player == Player.secondPlayer)
					{
						node.Prefab = slotParams._Prefabs_Coop[nIdxCoop];
					}
					else
					{
						node.Prefab = slotParams._Prefabs[nIdx];
					}
					node.Init();
					node.enabled = m_bActive;
					node.EventOnFire += EvOnFireNodeToUpgrade;
				}
			}

			UpdateFireRateLevel();
        }
    }
	
	virtual public void FireRateModifier(float fModifier)
	{
		Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
		while (en.MoveNext())
		{
			Weapon_TripleShot_Node node = en.Current.Value;
			if (node && node.enabled)
			{
				// The modifier is applied on top of the upgrade multiplier rather than replacing
				// it, so calling again with 1 restores normal fire.
				node.FireRate = node.BaseFireRate * m_fFireRateMultiplier * fModifier;
			}
		}
	}
	
	override protected void UpdateFireRateLevel()
	{
		// The multiplier shrinks the interval linearly from 1 toward 1/_UpgradedFireRateMultipier.
		// Example: a multiplier of 2 and FireRateUpgradeLevel 4 give ratio 0.5 and 1 - 0.5 * 0.5 =
		// 0.75, so shots come at 75% of the base interval.
		float currFireRateMultiplier = 1.0f / TSingleton<GlobalGameData>.singleton._UpgradedFireRateMultipier;
		int idx = Mathf.Clamp(FireRateUpgradeLevel + 1, 0, 10);
		float ratio = idx / 10.0f;

		m_fFireRateMultiplier = 1.0f - (1.0f - currFireRateMultiplier) * ratio;
			
		Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
		while (en.MoveNext())
		{
			Weapon_TripleShot_Node node = en.Current.Value;
			if (node)
			{
				node.FireRate = node.BaseFireRate * m_fFireRateMultiplier;
				// Init re-applies each node's delay offset against the new interval.
				node.Init();
			}
		}

		UpgradeFireRateProb();
	}

	override protected void UpgradeFireRateProb()
	{
		// Powerups already spawned count as levels, which lowers the chance of another. Example:
		// level 2 with 3 spawned gives idx 6 and curve(0.6). Once idx reaches 10 the chance is 0.
		int idx = Mathf.Clamp(FireRateUpgradeLevel + 1 + m_nSpawnedPowerups, 0, m_nUpgradeProbabilityLevels);
		if (m_nUpgradeProbabilityLevels > 0 && idx <= m_nUpgradeProbabilityLevels - 1)
		{
			float ratio = (float)idx / (float)m_nUpgradeProbabilityLevels;
			m_fUpgradeProb = _UpgradeProbabilityCurve.Evaluate(ratio);
		}
		else
		{
			m_fUpgradeProb = 0;
		}
	}
	
	public override bool isMaxUpgrade()
	{
		// An active timed max-firerate card makes the weapon report itself as maxed.
		if(TSingleton<CardsManager>.singleton.IsTimedMaxFirerate)
		{
			return true;
		}

		return base.isMaxUpgrade();
	}

	private void UnregisterSFXEvents()
	{
		Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
		while (en.MoveNext())
		{
			Weapon_TripleShot_Node node = en.Current.Value;
			if (node)
			{
				node.EventOnFire -= EvOnFireBaseNode;
				node.EventOnFire -= EvOnFireNodeToUpgrade;
			}
		}
	}

	private void EvOnFireBaseNode(Bullet b)
	{
		float time = Time.time;
		// The sound is throttled, but EventOnFireBullet below is raised for every bullet.
		if (m_fNodeBaseSfxTimer + _MinSfxDelta <= time)
		{
			_SfxFireBase.Play(null, m_fNodeBaseVolume, m_fNodeBasePitch);
			m_fNodeBaseSfxTimer = time;
		}
		if (EventOnFireBullet != null)
		{
			EventOnFireBullet(b);
		}
	}

	private void EvOnFireNodeToUpgrade(Bullet b)
	{
		float time = Time.time;
		if (m_fNodeUpgradeSfxTimer + _MinSfxDelta <= time)
		{
			_SfxFireUpgrade.Play(null, m_fNodeUpgradeVolume, m_fNodeUpgradePitch);
			m_fNodeUpgradeSfxTimer = time;
		}
		if (EventOnFireBullet != null)
		{
			EventOnFireBullet(b);
		}
	}

	public override void SetFuryMode(float fTimer)
	{
		// Fireball fury: one charged bullet is fired, then normal fire is suppressed until
		// LateUpdate lets the timer run out.
		if (fTimer > float.Epsilon && _FuryBulletPrefab && _FireballFury)
		{
			m_fFuryTimer = _FuryMaxTime;
			
			Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
			while (en.MoveNext())
			{
				Weapon_TripleShot_Node node = en.Current.Value;
				if (node && node.enabled && node.Prefab)
				{
					float f = fTimer / _FuryLoadingMaxTime;
					float s = _FuryBulletScale.Evaluate(f);
					
					Bullet fBullet = null;
					// The loop breaks after this call, so only the first qualifying node in
					// dictionary order fires. Damage scales with the charge time measured in
					// normal shots. Example: damage 2, multiplier 10, fTimer 1 and interval 0.25
					// give 2 * 10 * 4 = 80.
					node.FireNow(_FuryBulletPrefab, 
						_FuryBulletSpeed.Evaluate(f), 
						node.Damage * _FuryBulletDamageMultiplier * (fTimer / (node.BaseFireRate * m_fFireRateMultiplier)),
						s, out fBullet);
					
					if (fBullet != null && fBullet.GetComponentInChildren<TrailRenderer>() != null)
					{
						// The trail is widened by the same factor the bullet is scaled by.
						fBullet.GetComponentInChildren<TrailRenderer>().widthMultiplier *= s;
					}
					
					break;
				}
			}
			
			FireRateModifier(10000f);
		}
		else
		{
			if (_FuryBulletPrefab)
			{
				Dictionary<eWeaponSlot, Weapon_TripleShot_Node>.Enumerator en = m_vSlotsDictionary.GetEnumerator();
				while (en.MoveNext())
				{
					Weapon_TripleShot_Node node = en.Current.Value;
					if (node && node.enabled && node.Prefab)
					{
						if (fTimer > float.Epsilon)
						{
							// Non-fireball fury: active nodes switch to the fury prefab with
							// multiplied damage. Ending it sets _Prefabs[0] back, and the full
							// restore comes from SetLevel in LateUpdate.
							node.Prefab = _FuryBulletPrefab;
							node.Damage = node.Damage * _FuryBulletDamageMultiplier;
						}
						else
						{
							node.Prefab = _WeaponSlotParams._Prefabs[0];
						}
					}
				}
			}
			base.SetFuryMode(fTimer);
		}
	}
}
