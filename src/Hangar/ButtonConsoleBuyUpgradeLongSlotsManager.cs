/*
 * Forwards a BtnBuyUpgrade's state and visibility to each long slot, passing each slot its array
 * index.
 */
using UnityEngine;

public class ButtonConsoleBuyUpgradeLongSlotsManager : MonoBehaviour
{
	[ArrayPrettyIndexer(1, "Slot")]
	public	ButtonConsoleBuyUpgradeLongSlot[]	_Slots;

	public void	Init()
	{

	}

	public void	UpdateState(BtnBuyUpgrade pButton)
	{
		int	nUpgradePhase = pButton.UpgradePhase;
		// Level modulo the short-slot count, so level 23 with 10 short slots gives 3.
		int	nUpgradeLevel = pButton.UpgradeLevel % pButton._UpgradeSlotsManager._Slots.Length;
		
		for (int i = 0; i < _Slots.Length; ++i)
			_Slots[i].UpdateState(pButton, i, nUpgradePhase, nUpgradeLevel);
	}

	public void SetVisible(bool bVisible)
	{
		for (int i = 0; i < _Slots.Length; ++i)
			_Slots[i].SetVisible(bVisible);
	}
	
	public bool Visible
	{
		set
		{
			for (int i = 0; i < _Slots.Length; ++i)
				_Slots[i].Visible = value;
		}
	}
}
