/*
 * Hostile weapon firing two missiles per shot, set sideways by ±_Offset in the firing frame.
 */
using UnityEngine;

public class Weapon_HostileMissile2 : WeaponHostile
{
    
    public float _Offset = 0.0f;

    protected override void Start()
	{
		base.Start();

        if (_BulletPrefab)
        {
            // Stores the prefab's own speed as the default.
            m_fDefaultSpeed = _BulletPrefab.GetSpeed();
        }
	}


	public override void Fire()
	{
		base.Fire();

		if (!Detonated)
		{
			EnableParticleFX(true);

			Quaternion rotation = m_qRotation;
			if (!InheritRotation)
			{
				rotation = Quaternion.Euler(0, 180, 0);
			}
            Vector3 offset = Vector3.right * _Offset;
			// The offset is rotated so the pair stays left and right of the firing direction.
			CreateBullet(m_vPosition - rotation*offset, rotation * Vector3.forward, _BulletSpeed);
            CreateBullet(m_vPosition + rotation * offset, rotation * Vector3.forward, _BulletSpeed);
		}
	}
}
