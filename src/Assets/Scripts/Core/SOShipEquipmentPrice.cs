/*
 * Asset pricing ship equipment: a negative index gives the activation price, and other indexes
 * interpolate between array entries spaced _MaxUpgradeVal levels apart.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Settings/ShipEquipmentPrice", fileName="ShipEquipmentPrice")]
public class SOShipEquipmentPrice : ScriptableObject
{
	public int _ActivationPrice;

	public int[] _LvlUpgradePrice;

	public SOShipEquipmentPrice()
	{
	}

	public int ActivationPrice
	{
		get
		{
			return _ActivationPrice;
		}
	}

	public int this[int nIndex]
	{
		get
		{
			if (nIndex >= 0)
			{
				int num = 0;
				int maxUpgradeVal = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
				int length = _LvlUpgradePrice.Length - 1;
				// Example with prices [100, 200, 400] and _MaxUpgradeVal 4: index 0 becomes 1 and
				// gives lerp(100, 200, 0.25) = 125; index 3 gives 200; index 7 and above clamp to
				// 8 and give 400.
				nIndex = Mathf.Clamp(nIndex + 1, 0, length * maxUpgradeVal);
				int num1 = nIndex / maxUpgradeVal;
				int num2 = Mathf.Clamp(num1 + 1, 0, length);
				float single = Mathf.Clamp01((float)(nIndex % maxUpgradeVal) / (float)maxUpgradeVal);
				num = Mathf.RoundToInt(Mathf.Lerp((float)_LvlUpgradePrice[num1], (float)_LvlUpgradePrice[num2], single));
				return num;
			}
			return ActivationPrice;
		}
	}
}
