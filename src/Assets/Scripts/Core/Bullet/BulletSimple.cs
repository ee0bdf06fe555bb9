/*
 * Moves a bullet in a straight line and destroys it on its first trigger contact. FixedUpdate adds
 * its own velocity to the camera scroll scaled by scrollSpeedModifier. OnHit damages an Enemy or
 * touches a Cargo for player shots, or damages the Player for enemy shots.
 */
using UnityEngine;

public class BulletSimple : Bullet
{
	public float		_OffscreenTtl = 1f;

	protected override void Update ()
	{
		base.Update ();
	}

	protected override void FixedUpdate()
	{
		float fTime = Time.fixedDeltaTime;
		Position += (m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier) * fTime;
    }

	public override void Init ()
	{
		base.Init ();

		if (projectedByPlayer)
		{
			m_fOffscreenTtl = 0.05f;
		}
		else
		{
			m_fOffscreenTtl = _OffscreenTtl;
		}
	}

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter(Collider other)
	{
		OnHit (other, null);
	}

	protected sealed override void OnHit (Collider other, Player player = null)
    {
		float shieldOnDamage = 0f;
		if (projectedByPlayer)
		{
			// Struct of Rigidbody
			Rigidbody bodyRB = other.attachedRigidbody;

			if (bodyRB != null)
			{
				// Look for Enemy
				Enemy tmpEnemy = bodyRB.GetComponent<Enemy>();
				if (tmpEnemy != null)
				{
					tmpEnemy.TakeDamage(Damage, m_COTransform.position);
					// Health left after the hit; a kill that leaves 0 skips the hit effect below.
					shieldOnDamage = tmpEnemy.health;
				}
				else
				{
					Cargo tmpCargo = bodyRB.GetComponent<Cargo>();
					if (tmpCargo != null)
					{
						tmpCargo.OnHit(m_COTransform.position);
					}
					// Any non-enemy rigidbody, cargo or not, counts as 1, so the hit effect still
					// plays.
					shieldOnDamage = 1f;
				}
			}
		}
		else
		{
			// The projectile is from enemy to player
			if (player == null)
			{
				player = other.gameObject.GetComponent<Player>();
			}

			if (player != null)
			{
				player.TakeBulletDamage(this);
				shieldOnDamage = player.Shield;
			}
		}

		// Play effect on hit ON
		if (onHitFxIdx > 0 && shieldOnDamage > 0f)
		{
			// An index of 0 means no effect; otherwise it is shifted down by one, so 3 plays
			// effect 2.
			FXManager.singleton.HitFX(onHitFxIdx - 1, this, true);
		}

		DestroyBullet (true);
	}

	protected sealed override void EvGameOver ()
	{
	}
}
