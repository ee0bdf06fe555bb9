/*
 * Player weapon that fires two mirrored bullets per shot. SetLevel chooses the prefab and scale
 * from the base band and interpolates every other stat between the current band and the next one.
 */
using System;
using UnityEngine;

public class Weapon_DoubleShot : WeaponPlayer
{
	[Serializable]
	public class WeaponLevel_DobleShot : WeaponLevel
	{
		public float _FireRate;
		public Vector2 _MinMaxScale;

		public float _Speed;
		public float _Offset = 0.1f;
		public float _Angle = 7.5f;
	}

	public Weapon_DoubleShot.WeaponLevel_DobleShot[] _WeaponLevels;

	private Quaternion m_qLeftBulletRotation;
	private Quaternion m_qRightBulletRotation;

	private float m_fScale = 1.0f;

	private Vector3 m_vSpeed = Vector3.forward;

	private WeaponLevel_DobleShot CurrentWeaponLevel
	{
		get
		{
			return (WeaponLevel_DobleShot)m_CurrentWeaponLevel;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		m_CurrentWeaponLevel = new WeaponLevel_DobleShot();
	}

	public override void Fire()
	{
		base.Fire();

		if (!Detonated)
		{
			Quaternion rotation = m_COTransform.rotation;
			if (!InheritRotation)
			{
				rotation = Quaternion.Euler(0, 180, 0);
			}

			// The offset and the ±angle spread are applied in the firing frame, so the pair stays
			// symmetric about the firing direction.
			Vector3 offset = rotation * (Vector3.right * CurrentWeaponLevel._Offset);

			Vector3 speed = rotation * m_vSpeed;

			Bullet coBullet = CreateBullet(m_COTransform.position + offset, rotation * m_qRightBulletRotation * speed, m_coBulletPrefab, CurrentWeaponLevel._Damage);
			if(coBullet != null)
			{
				BulletScaleAnimation coBulletSA = coBullet.GetComponent<BulletScaleAnimation>();
				if(coBulletSA != null)
				{
					coBulletSA.Scale = m_fScale;
				}
				
				// The second bullet is created only when the first one spawned.
				coBullet = CreateBullet(m_COTransform.position - offset, rotation * m_qLeftBulletRotation * speed, m_coBulletPrefab, CurrentWeaponLevel._Damage);
				coBulletSA = coBullet.GetComponent<BulletScaleAnimation>();
				if (coBulletSA != null)
				{
					coBulletSA.Scale = m_fScale;
				}
			}
		}
	}

	public override void SetLevel(int level)
	{
		// An empty _WeaponLevels array leaves every stat unchanged.
		if (_WeaponLevels.Length > 0)
        {
            m_nMaxWeaponLevel = TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.DoubleShot);
            // base.SetLevel clamps the level to the equipment cap set just before it and fills in
            // the indices and fractions used below.
            base.SetLevel(level);
			
			float t = m_nCurrentWeaponUpgradeT;
		
			WeaponLevel_DobleShot bw = _WeaponLevels[m_nBaseWeaponLevelIdx];
		
			SetBulletPrefab(bw._Prefab);
		
			// Scale runs from _MinMaxScale.x to .y across a band; at a band boundary the base band
			// is the previous one, so the top of that band's range is used.
			m_fScale = Mathf.Lerp(bw._MinMaxScale.x, bw._MinMaxScale.y, m_nCurrentWeaponUpgradeMinMaxT);
		
			bw = _WeaponLevels[m_nCurrentWeaponLevelIdx];
			WeaponLevel_DobleShot nw = _WeaponLevels[m_nNextWeaponLevelIdx];
			// Example with _MaxUpgradeVal 10 and level 25: t is 0.5, so damage, rate, speed,
			// offset and angle sit halfway between bands 2 and 3.
			CurrentWeaponLevel._Damage = Mathf.Lerp(bw._Damage, nw._Damage, t);
			CurrentWeaponLevel._FireRate = Mathf.Lerp(bw._FireRate, nw._FireRate, t);
			CurrentWeaponLevel._Speed = Mathf.Lerp(bw._Speed, nw._Speed, t);
			CurrentWeaponLevel._Offset = Mathf.Lerp(bw._Offset, nw._Offset, t);

			float fAngle = Mathf.Lerp(bw._Angle, nw._Angle, t);
			m_qLeftBulletRotation = Quaternion.Euler(0, -fAngle, 0);
			m_qRightBulletRotation = Quaternion.Euler(0, fAngle, 0);

			m_vSpeed = Vector3.forward * CurrentWeaponLevel._Speed;

			m_fFireRate = CurrentWeaponLevel._FireRate;
		}
	}

	protected override int GetMaxLevel()
	{
		// Band count; the base class uses it to cap the next-band index.
		return _WeaponLevels.Length;
	}
}
