/*
 * Fires one bullet from the weapon's transform on each Fire() call unless detonated, with no
 * timers of its own.
 */
using UnityEngine;

public class Weapon_HostileSingleShot : WeaponHostile
{
	public override void Fire()
	{
		base.Fire();

		if (!Detonated)
		{
			//fireball fx
			EnableParticleFX(true);

			Quaternion dir = m_COTransform.rotation;
			if (!InheritRotation)
			{
				dir = Quaternion.Euler(0f, 180f, 0f);
			}

			CreateBullet(m_COTransform.position, dir * Vector3.forward, _BulletSpeed);
		}
	}
}
