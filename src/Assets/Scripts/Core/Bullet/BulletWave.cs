using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletWave : Bullet
{
	public float 			GrowthSpeed;
	public SphereCollider	_BulletKillCollider;
	public float			_DamageOnEnter = 30f;

	private float			m_fBulletKillRadius;
	private Transform		m_BulletKillTransform;

	/// <summary>
	/// Range is the distance still to grow over the remaining lifetime. GrowthSpeed 4 and ttl 2.5
	/// give 10, and setting 10 gives ttl 2.5. GrowthSpeed must be nonzero.
	/// </summary>
	public float Range
	{
		get { return ttl * GrowthSpeed; }
		set { ttl = value / GrowthSpeed; }
	}

	// Event raised when a new wave is created
	public static event Action<BulletWave> EventBulletWaveCreated;
	
	// Event raised when any wave is destroyed
	public static event Action<BulletWave> EventBulletWaveDestroyed;

	public float SqrBulletKillRadius
	{
		get { return m_fBulletKillRadius * m_fBulletKillRadius; }
	}
	
	public float BulletKillRadius
	{
		get { return m_fBulletKillRadius; }
	}

	public Vector3 ColliderPosition
	{
		get { return m_BulletKillTransform.position; }
	}

	public static List<BulletWave> MegabomsFired
	{
		get { return Bullet.m_MegabomsFired; }
	}

	protected override void Awake ()
	{
		base.Awake ();
		
		// Obtain the sphere collider transform
		if (!_BulletKillCollider)
		{
			_BulletKillCollider = gameObject.GetComponent<SphereCollider>();
		}
		// Without a sphere collider the own transform is used, and the kill radius stays at 0.
		m_BulletKillTransform = _BulletKillCollider ? _BulletKillCollider.transform : transform;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected sealed override void Update ()
	{
		// Update the bullet scale, so the radius grows proportionally
		m_COTransform.localScale = m_COTransform.localScale + Vector3.one * GrowthSpeed * Time.deltaTime;

		// Update time
		ttl -= Time.deltaTime;

		if (_BulletKillCollider)
		{
			// Update the killing radius
			m_fBulletKillRadius = m_COTransform.localScale.x * _BulletKillCollider.radius;
		}
		// Check if the wave has expire
		if (ttl <= 0)
		{
			EvWaveFinished();
		}
	}

	/// <summary>
	/// The wave has finished
	/// </summary>
	protected virtual void EvWaveFinished()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// OnDestroy this instance.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// This is harmless when the wave was never activated, since List.Remove then finds
		// nothing.
		Bullet.m_MegabomsFired.Remove(this);

		if (EventBulletWaveDestroyed != null)
		{
			EventBulletWaveDestroyed(this);
		}
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		// Struct of Rigidbody
		Rigidbody bodyRB = other.attachedRigidbody;
		if (bodyRB != null)
		{
			// Look for Enemy
			Enemy tmpEnemy = bodyRB.GetComponent<Enemy>();
            if (tmpEnemy != null && tmpEnemy.isVisible)
            {
				// Only visible enemies are hurt, once per trigger entry.
				tmpEnemy.TakeDamage(Damage);
            }
		}
	}

	protected virtual void OnTriggerExit(Collider other)
	{
	}

	/// <summary>
	/// Ownership and damage are set before enabling. The wave joins MegabomsFired before the event,
	/// so handlers already find it in the list.
	/// </summary>
	public virtual void ActivateBullet()
	{
		projectedByPlayer = true;
		Damage = _DamageOnEnter;

		// Activate component
		this.enabled = true;

		// Add to megabomb list
		Bullet.m_MegabomsFired.Add(this);

		if (EventBulletWaveCreated != null)
		{
			EventBulletWaveCreated(this);
		}
	}
}
