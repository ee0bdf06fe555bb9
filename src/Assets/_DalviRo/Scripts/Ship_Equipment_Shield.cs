/*
 * Sets the shield's energy from an upgrade level by linearly blending two neighbouring entries of
 * _ShieldLevels, with every _MaxUpgradeVal levels counting as one step between entries.
 */
using UnityEngine;
using System;

public class ShipEquipment_Shield : MonoBehaviour {
	[Serializable]
	public class ShieldLevel {
		public float _Energy = 1;
	}
	public ShieldLevel[] _ShieldLevels;

	private float m_fEnergy = 1;
	public float Energy{ 
		get{ return m_fEnergy; } 
	}

	public void SetUpgradeLvl(int nUpgradeLvl){
		int nMaxGapVal = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
		int nLastIdx = _ShieldLevels.Length - 1;
		nUpgradeLvl = Mathf.Clamp (nUpgradeLvl, 0, TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel (UpgradeManager.EShipEquipmentType.Shield));
		int nCurIdx = nUpgradeLvl/ nMaxGapVal;
		int nNextIdx = Mathf.Clamp (nCurIdx + 1, 0, nLastIdx);
		// Example: with _MaxUpgradeVal 5 and level 7, entries 1 and 2 are blended at 2/5 = 0.4.
		float fNormUpgradeVal = (nUpgradeLvl% TSingleton<GlobalGameData>.singleton._MaxUpgradeVal)/(float)nMaxGapVal;

		m_fEnergy = Mathf.Lerp( _ShieldLevels[nCurIdx]._Energy, _ShieldLevels[nNextIdx]._Energy, fNormUpgradeVal);
	}
}
