/*
 * Hostile weapon that fires one missile from each pivot per shot. Each missile gets speed,
 * lifetime and start rotation scaled independently by a random factor between 0.9 and 1.1.
 */
using System;
using UnityEngine;

public class Weapon_HostileMissileMulti : WeaponHostile
{
    public AudioSource incomingAudio;

    public ParticleSystem OnFireParticleFX;
    public int OnFireParticleCount = 0;

    public override void Fire()
	{
		base.Fire();

		if (!Detonated)
		{
            if (OnFireParticleFX != null && OnFireParticleCount > 0)
            {
                OnFireParticleFX.Emit(OnFireParticleCount);
                
            }

            if (incomingAudio)
            {
                incomingAudio.Play();
            }

            foreach (Transform pivot in _FirePivots)
            {
                float randomizedSpeed = _BulletSpeed * UnityEngine.Random.Range(0.9f, 1.1f);
                // The spawned bullet must be a BulletMissile, because the direct cast throws
                // otherwise.
                BulletMissile coBullet = (BulletMissile)CreateBullet(pivot.position, pivot.rotation * Vector3.forward, randomizedSpeed);
                if (coBullet != null)
                {
                    coBullet.ttl *= UnityEngine.Random.Range(0.9f, 1.1f);
                    coBullet.startDRot *= UnityEngine.Random.Range(0.9f, 1.1f);
                    // Init runs after the random scaling, so the adjusted ttl and startDRot are
                    // the values it starts with.
                    coBullet.Init();
                }
            }
		}
	}
}
