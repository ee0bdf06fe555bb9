/*
 * Fires bullets from one pivot on a fixed interval, with the weapon setting its prefab, damage,
 * speed, scale and interval. Its own LateUpdate counts elapsed time and raises EventOnFire with
 * every bullet it creates.
 */
using UnityEngine;
using System;

public class Weapon_TripleShot_Node : MonoBehaviour 
{	
	[HideInInspector]
	public Weapon							_BaseWeapon;

	/// <summary>
	/// Time gathered toward the next shot, in seconds.
	/// </summary>
	private float							m_fFireTime;
	private Vector3							m_vSpeed;
	private Bullet							m_Prefab;
	private float							m_fDamage;
	private float							m_fFireRate;
	private float							m_fBaseFireRate;
	private float							m_fScale;
	private float							m_fSpeed;
	private float							m_fDelay;
	private Transform						m_coTransform;

	private float							damageMultiplier;
	public bool 							bEnable = true;

	public event Action<Bullet> EventOnFire;

	public Bullet Prefab
	{
		get	{ return m_Prefab; }
		// Each assignment also makes sure a pool exists for the prefab.
		set	{ m_Prefab = value; PoolManager.CreatePool(m_Prefab); }
	}
	public float Speed
	{
		// The velocity is fixed to the pivot's forward direction at the time of assignment.
		set { m_fSpeed = value; m_vSpeed = CoTransform.forward * m_fSpeed; }
	}
	public float Damage
	{
		get { return m_fDamage; }
		set { m_fDamage = value; }
	}
	public float FireRate
	{
		set { m_fFireRate = value; }
	}
	public float BaseFireRate
	{
		get { return m_fBaseFireRate; }
		set { m_fBaseFireRate = value; }
	}
	public float Scale
	{
		set { m_fScale = value; }
	}
	public float Delay
	{
		get { return m_fDelay; }
		set { m_fDelay = value; }
	}
	private Transform CoTransform
	{
		get
		{
			if (!m_coTransform) { m_coTransform = transform; }
			return m_coTransform;
		}
	}

	public void Init()
	{
		// Starts the counter partway into an interval. Example: interval 0.2 and delay 0.5 start
		// it at 0.1, so the first shot comes after 0.1 s, which staggers pivots that have
		// different delays.
		m_fFireTime = m_fFireRate * m_fDelay;
	}

    /// <summary>
    /// Fires the shot.
    /// </summary>
    private void Fire(){
		Stage.singleton._Stats_ShotsFired++;
		// Damage is scaled by the number of intervals that ran out this frame.
		Bullet oBullet = _BaseWeapon.CreateBullet(CoTransform.position, m_vSpeed, m_Prefab, m_fDamage * damageMultiplier);
		if (oBullet != null)
		{
			BulletScaleAnimation bulletScaleAnimation = oBullet.GetComponent(typeof(BulletScaleAnimation)) as BulletScaleAnimation;
			if (bulletScaleAnimation != null) { bulletScaleAnimation.Scale = m_fScale; }
		}
		if (EventOnFire != null) { EventOnFire(oBullet); }
	}

	public void FireNow(Bullet prefab, float speed, float damage, float scale)
	{
		Stage.singleton._Stats_ShotsFired++;
		Bullet oBullet = _BaseWeapon.CreateBullet(CoTransform.position, CoTransform.forward * speed, prefab, damage);
		if (oBullet != null)
		{
			BulletScaleAnimation bulletScaleAnimation = oBullet.GetComponent(typeof(BulletScaleAnimation)) as BulletScaleAnimation;
			if (bulletScaleAnimation != null) { bulletScaleAnimation.Scale = scale; }
		}
		if (EventOnFire != null) { EventOnFire(oBullet); }
	}

	public void FireNow(Bullet prefab, float speed, float damage, float scale, out Bullet bulletRef)
	{
		Stage.singleton._Stats_ShotsFired++;
		Bullet oBullet = _BaseWeapon.CreateBullet(CoTransform.position, CoTransform.forward * speed, prefab, damage);
		// Gives the caller the bullet, so it can change it afterwards (the weapon widens its
		// trail).
		bulletRef = oBullet;
		if (oBullet != null)
		{
			BulletScaleAnimation bulletScaleAnimation = oBullet.GetComponent(typeof(BulletScaleAnimation)) as BulletScaleAnimation;
			if (bulletScaleAnimation != null) { bulletScaleAnimation.Scale = scale; }
		}
		if (EventOnFire != null) { EventOnFire(oBullet); }
	}
	
	void LateUpdate()
	{
		m_fFireTime += Time.deltaTime;
		
		damageMultiplier = 0;
		bool bFire = false;
		
		// Intervals that elapse in one frame are merged into a single shot. Example: interval 0.1
		// and counter 0.3 give three intervals, one shot at triple damage and a remainder of 0.
		while (m_fFireTime >= m_fFireRate)
		{
			damageMultiplier++;
			m_fFireTime -= m_fFireRate;
			bFire = true;
		}
		
		// With bEnable false the counter still drains, so no shots build up while the node is
		// suppressed.
		if (bEnable && bFire)
		{
			Fire();
		}
	}
}
