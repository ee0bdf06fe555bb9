/*
 * Counts powerup uses toward a prestige mission: energy shield activation or reuse, laser start or
 * reuse, and mega bomb waves each add one to m_nCurrentVal. Handlers are attached in Awake only
 * while stars remain, and OnDestroy removes all of them.
 */
using UnityEngine;

public class PrestigeMissionFirePowerups : PrestigeMission
{
	public PrestigeMissionFirePowerups()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (!IsAllStarsCollected)
		{
			ShipEquipment_EnergyShield.EventActivated += ShipEquipment_EnergyShield_EventActivated;
			ShipEquipment_EnergyShield.EventShieldReused += ShipEquipment_EnergyShield_EventShieldReused;
			Weapon_Laser.EventLaserStarted += BulletLaser_EventLaserActivated;
			Weapon_Laser.EventLaserReused += BulletLaser_EventLaserActivated;
			MegaBombWave.EventWaveActivated += MegaBombWave_EventWaveActivated;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ShipEquipment_EnergyShield.EventActivated -= ShipEquipment_EnergyShield_EventActivated;
		ShipEquipment_EnergyShield.EventShieldReused -= ShipEquipment_EnergyShield_EventShieldReused;
		Weapon_Laser.EventLaserStarted -= BulletLaser_EventLaserActivated;
		Weapon_Laser.EventLaserReused -= BulletLaser_EventLaserActivated;
		MegaBombWave.EventWaveActivated -= MegaBombWave_EventWaveActivated;
	}

	private void MegaBombWave_EventWaveActivated()
	{
		EvPowerupFired();
	}

	private void BulletLaser_EventLaserActivated(Weapon_Laser pLaser)
	{
		EvPowerupFired();
	}

	private void ShipEquipment_EnergyShield_EventShieldReused()
	{
		EvPowerupFired();
	}

	/// <summary>
	/// Every source funnels into EvPowerupFired, and the event arguments are not used.
	/// </summary>
	private void ShipEquipment_EnergyShield_EventActivated(Player pPlayer, bool arg2)
	{
		EvPowerupFired();
	}

	public override void CollectStars()
	{
		if (IsStarReadyToCollect)
		{
			base.CollectStars();
			if (IsAllStarsCollected)
			{
				// Once every star is collected, the energy shield handlers are detached, so shield
				// activations stop counting.
				ShipEquipment_EnergyShield.EventActivated -= ShipEquipment_EnergyShield_EventActivated;
				ShipEquipment_EnergyShield.EventShieldReused -= ShipEquipment_EnergyShield_EventShieldReused;
			}
		}
	}

	private void EvPowerupFired()
	{
		// Completion is raised after every increment that leaves a star ready, not only on the
		// first such increment.
		m_nCurrentVal++;
		if (IsStarReadyToCollect)
		{
			FireEventMissionCompleted();
		}
	}
}
