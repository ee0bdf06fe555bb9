using UnityEngine;

public class BulletThinLaser : Bullet
{
	public ThinLaserBulletType	_BulletType;
	public float				_LaserWidth;

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected sealed override void Update ()
	{
		base.Update ();
	}

	protected sealed override void FixedUpdate()
	{
        Position += (m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier) * Time.fixedDeltaTime;
	}

	public float LaserWidth
	{
		get { return _LaserWidth; }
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
		float shieldOnDamage = 0;
		if (projectedByPlayer)
		{
			// Struct of Rigidbody
			Rigidbody bodyRB = other.attachedRigidbody;
			// Zero-damage lasers pass enemies and cargo without effect.
			if (Damage > 0 && bodyRB != null)
			{
				// Look for Enemy
				Enemy tmpEnemy = bodyRB.GetComponent<Enemy>();
				if (tmpEnemy != null)
				{
					tmpEnemy.TakeDamage(Damage, m_COTransform.position);
					shieldOnDamage = tmpEnemy.health;
				}
				else
				{
					Cargo tmpCargo = bodyRB.GetComponent<Cargo>();
					if (tmpCargo != null)
					{
						tmpCargo.OnHit(m_COTransform.position);
					}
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
			// Any contact by an enemy laser moves it to the "Bullet_player" layer, whether or not
			// it touched a Player.
			gameObject.layer = LayerMask.NameToLayer("Bullet_player");
		}

		// Play effect on hit ON
		if (onHitFxIdx > 0 && shieldOnDamage > 0f)
		{
			FXManager.singleton.HitFX(onHitFxIdx - 1, this, true);
		}

		// The laser must dissappear
		_LaserWidth = 0;
		shieldOnDamage = 0;
	}
	
	protected sealed override void EvGameOver ()
	{
	}

	/// <summary>
	/// The thin laser bullet type.
	/// </summary>
	public enum ThinLaserBulletType
	{
		Standard,
		Fury,
		Blank
	}
}
