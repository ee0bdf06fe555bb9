using System;
using UnityEngine;

// The charger (eWeaponType.ShieldCharger): a player weapon that charges up between shots, full after _ChargeTime
// (also its fire interval until SetFireRate changes it). A shot deals the level's damage times the charge gathered,
// and tells it (damage, charge 0..1) to the energy shield, which shows the hit.
public class Weapon_PlayerCharger : WeaponPlayer
{
	public static event Action<float, float> EventChargedDamage;

	public WeaponLevel[] _WeaponLevels;
	public float _BulletSpeed = 1.0f;
	public float _ChargeTime = 1.0f;

	private float m_fCharge = 1.0f;	// starts charged, as a weapon starts ready to fire

	protected override void Awake()
	{
		base.Awake();

		m_CurrentWeaponLevel = new WeaponLevel();
		m_fFireRate = _ChargeTime;
	}

	protected override void LateUpdate()
	{
		if (m_bActive)
		{
			m_fCharge = (_ChargeTime > 0.0f) ? Mathf.Clamp01(m_fCharge + Time.deltaTime / _ChargeTime) : 1.0f;
		}

		base.LateUpdate();
	}

	public override void Fire()
	{
		base.Fire();

		if (!Detonated && m_coBulletPrefab != null)
		{
			Quaternion rotation = m_COTransform.rotation;
			if (!InheritRotation)
			{
				rotation = Quaternion.Euler(0, 180, 0);
			}

			float fDamage = BulletDamage * m_fCharge;
			CreateBullet(m_COTransform.position, rotation * (Vector3.forward * _BulletSpeed), m_coBulletPrefab, fDamage);

			if (EventChargedDamage != null)
			{
				EventChargedDamage(fDamage, m_fCharge);
			}
			m_fCharge = 0.0f;
		}
	}

	public override void SetLevel(int level)
	{
		if (_WeaponLevels.Length > 0)
		{
			base.SetLevel(level);

			SetBulletPrefab(_WeaponLevels[m_nBaseWeaponLevelIdx]._Prefab);
			m_CurrentWeaponLevel._Damage = Mathf.Lerp(_WeaponLevels[m_nCurrentWeaponLevelIdx]._Damage, _WeaponLevels[m_nNextWeaponLevelIdx]._Damage, m_nCurrentWeaponUpgradeT);
		}
	}

	protected override int GetMaxLevel()
	{
		return _WeaponLevels.Length;
	}
}
