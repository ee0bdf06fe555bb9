/*
 * Asset listing powerup upgrade prices per level; the indexer reads one entry, treating any
 * negative index as level 0.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Settings/PowerupEquipPrice", fileName="PowerupEquipPrice")]
public class SOPowerupEquipPrice : ScriptableObject
{
	public int[] _LvlUpgradePrice;

	public SOPowerupEquipPrice()
	{
	}

	public int this[int nIndex]
	{
		get
		{
			return _LvlUpgradePrice[Mathf.Max(0, nIndex)];
		}
	}
}
