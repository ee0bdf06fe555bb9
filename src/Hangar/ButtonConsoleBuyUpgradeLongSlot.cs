/*
 * Colours and shows one long slot of an upgrade button from the button's state, its upgrade phase
 * and whether it is selected. Visibility goes through the DialogInOut when one is assigned and
 * otherwise toggles the root GameObject.
 */
using UnityEngine;

public class ButtonConsoleBuyUpgradeLongSlot : MonoBehaviour
{
	public Renderer									_Renderer;
	public DialogInOut								_InOut;
	public GameObject								_Root;
	public SOUpgradeShopSlotStatesColor				_StatesColors;

	/// <summary>
	/// Slot nIndex shows only while nIndex &lt;= phase. With phase 2, slots 0 and 1 get the
	/// upgraded colour and slot 2 the not-upgraded one. Slot 1 takes the just-upgraded colour only
	/// if the button reports just upgraded and nUpgradeLevel is 0.
	/// </summary>
	public void	UpdateState(BtnBuyUpgrade pButton, int nIndex, int nUpgradePhase, int nUpgradeLevel)
	{
		if (pButton.State != BtnBuyUpgrade.EState.MAX)
		{
			if (nUpgradePhase > 0)
			{
				Visible = nIndex <= nUpgradePhase;
				if (nIndex < nUpgradePhase)
				{
					if (nIndex == nUpgradePhase - 1 && pButton.IsJustUpgraded && nUpgradeLevel == 0)
						SetColor(pButton.IsSelected ? _StatesColors._JustUpgradedSelected : _StatesColors._JustUpgradedNotSelected);
					else
						SetColor(pButton.IsSelected ? _StatesColors._UpgradedSelected : _StatesColors._UpgradedNotSelected);
				}
				else
					SetColor(pButton.IsSelected ? _StatesColors._NotUpgradedSelected : _StatesColors._NotUpgradedNotSelected);
			}
			else
				Visible = false;
		}
		else
		{
			// At MAX the visibility is left as it was and only the colour changes.
			SetColor(pButton.IsSelected ? _StatesColors._MaxSelected : _StatesColors._MaxNotSelected);
		}
	}

	public void SetVisible(bool bVisible)
	{
		if (_InOut != null)
			_InOut.SetVisible(bVisible);
		else
			_Root.SetActive(bVisible);
	}

	public bool Visible
	{
		get
		{
			if (_InOut != null)
				return _InOut.Visible;
			return _Root.activeSelf;
		}
		set
		{
			if (_InOut != null)
				_InOut.Visible = value;
			else
				_Root.SetActive(value);
		}
	}

	private void	SetColor(SOColor vColor)
	{
		_Renderer.material.SetColorKeepAlpha(vColor);
	}
}
