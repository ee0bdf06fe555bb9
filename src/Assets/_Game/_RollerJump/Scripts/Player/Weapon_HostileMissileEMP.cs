/*
 * Hostile missile weapon with optional limited ammunition. It fires from the live transform and
 * disables itself when the ammunition runs out.
 */
using UnityEngine;

public class Weapon_HostileMissileEMP : WeaponHostile
{
    public AudioSource incomingAudio;

    public ParticleSystem OnFireParticleFX;
    public int OnFireParticleCount = 0;

    /// <summary>
    /// Zero or below means unlimited.
    /// </summary>
    public int _Ammo = -1;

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

			Quaternion rotation = m_COTransform.rotation;
			if (!InheritRotation)
			{
				rotation = Quaternion.Euler(0, 180, 0);
			}

			CreateBullet(m_COTransform.position, rotation * Vector3.forward, _BulletSpeed);

			// The count drops only while positive: _Ammo 2 allows two shots, then the component
			// turns itself off.
			if (_Ammo > 0 && --_Ammo <= 0)
			{
                enabled = false;
			}
		}
	}
}
