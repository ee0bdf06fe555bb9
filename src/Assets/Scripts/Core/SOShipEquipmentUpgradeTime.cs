/*
 * Asset giving upgrade times per level: entries in _LvlUpgradeTime sit every _MaxUpgradeVal
 * levels, and levels in between are linearly interpolated and rounded to int.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Settings/ShipEquipmentUpgradeTime", fileName="ShipEquipmentUpgradeTime")]
public class SOShipEquipmentUpgradeTime : ScriptableObject
{
	public int _ActivationTime;

	public int[] _LvlUpgradeTime;

	public SOShipEquipmentUpgradeTime()
	{
	}

	public int LvlUpgradeTime(int nIndex)
	{
		int num = 0;
		int maxUpgradeVal = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
		int length = _LvlUpgradeTime.Length - 1;
		// The +1 shift makes index -1 land exactly on the first entry; any lower index also gives
		// the first entry, and high indexes clamp to the last.
		nIndex = Mathf.Clamp(nIndex + 1, 0, length * maxUpgradeVal);
		int num1 = nIndex / maxUpgradeVal;
		int num2 = Mathf.Clamp(num1 + 1, 0, length);
		float single = Mathf.Clamp01((float)(nIndex % maxUpgradeVal) / (float)maxUpgradeVal);
		num = Mathf.RoundToInt(Mathf.Lerp((float)_LvlUpgradeTime[num1], (float)_LvlUpgradeTime[num2], single));
		return num;
	}
}
