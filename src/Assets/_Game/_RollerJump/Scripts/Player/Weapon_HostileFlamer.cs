/*
 * Hostile laser that always stops its fire sound on detonation.
 */
using UnityEngine;

public class Weapon_HostileFlamer : Weapon_HostileLaser
{
	public override void Detonate()
	{

		base.Detonate();

		if (_SfxFire)
		{
			TSingleton<SfxManager>.singleton.Stop(_SfxFire);
		}
	}
}
