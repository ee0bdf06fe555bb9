/*
 * When destroyed, detaches its hostile weapon, fires it once from this object's position with the
 * difficulty's damage multiplier, and removes the weapon a second later.
 */
using UnityEngine;

public class FireWeaponOnDestroy : MonoBehaviour
{
	public WeaponHostile _Weapon;
	public bool _InheritRotation;
	public bool _InheritScrollSpeed;

	void OnDestroy()
	{
		// Skips when no weapon is set or the global data singleton has not been created.
		if (_Weapon == null || !TSingleton<GlobalGameData>.IsSingletonCreated)
			return;

		_Weapon.gameObject.SetActive(true);
		_Weapon.transform.parent = null;
		_Weapon.SetFireRate(1000f);
		_Weapon.InheritScrollSpeed = _InheritScrollSpeed;
		_Weapon.InheritRotation = _InheritRotation;
		_Weapon._FirePivots = new Transform[] { this.transform };
		_Weapon.DamageMultiplier = TSingleton<GlobalGameData>.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty).damageMultiplier;
		_Weapon.Fire();
		_Weapon.enabled = true;

		Destroy(_Weapon.gameObject, 1f);
	}
}
