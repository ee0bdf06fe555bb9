/*
 * Hostile weapon firing one missile per shot from the cached position and rotation, with a
 * particle burst and a warning sound.
 */
using UnityEngine;

public class Weapon_HostileMissile : WeaponHostile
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

			Quaternion rotation = m_qRotation;
			if (!InheritRotation)
			{
				// Without inherited rotation, missiles face a fixed 180° yaw.
				rotation = Quaternion.Euler(0, 180, 0);
			}

			CreateBullet(m_vPosition, rotation * Vector3.forward, _BulletSpeed);
		}
	}
}
