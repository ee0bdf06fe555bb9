/*
 * Colours a ship equipment model and drives its blinkers to match an upgrade button's state.
 * UpdateState maps the button's states onto four setups: equip, active, upgrading and max. Each
 * setup stops or starts the equip and upgrading blinkers and recolours every renderer under the
 * equip blinker. All setups except equip also show or hide _InOut according to selection.
 * EvUpgradeCompleted plays a particle effect.
 */
using UnityEngine;

public class GEShipEquipment : MonoBehaviour 
{
	// Header
	public DialogInOut _InOut = null;

	// Header colors
	public SOColor	_ColorSelected = null;
	public SOColor	_ColorNotSelected = null;
	public SOColor	_ColorMaxSelected = null;
	public SOColor	_ColorMaxNotSelected = null;
	public BlinkGameObjects _BlinkerEquip = null;
	public BlinkGameObjects _BlinkerUpgrading = null;

	public ParticleSystem _FXBought = null;

	private void Awake()
	{
		// Every renderer under the equip blinker begins in the not-selected colour.
		Renderer[] pRends = _BlinkerEquip.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < pRends.Length; ++i)
			pRends[i].material.SetColorKeepAlpha(_ColorNotSelected);
	}

	public void UpdateState(BtnBuyUpgrade pButton)
	{
		// A state not listed here leaves the model unchanged.
		switch(pButton.State)
		{
			case BtnBuyUpgrade.EState.TUTORIAL_FIRST_UPGRADE:
			{
				InitEquip(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.EQUIP_CAN_NOT:
			{
				InitEquip(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.EQUIP_CAN:
			{
				InitEquip(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.UPGRADE_CAN:
			{
				InitActive(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.UPGRADE_CAN_NOT:
			{
				InitActive(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.SPEEDUP_CAN:
			{
				InitUpgrading(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.SPEEDUP_CAN_NOT:
			{
				InitUpgrading(pButton);
				break;
			}

			case BtnBuyUpgrade.EState.MAX:
			{
				InitMax(pButton);
				break;
			}
		}
	}

	private void InitActive(BtnBuyUpgrade pButton)
	{
		_BlinkerEquip.Stop(true);
		_BlinkerUpgrading.Stop(false);

		// Unity's bool conversion is false when _InOut is unassigned or destroyed, so the panel is
		// optional.
		if(_InOut)
			_InOut.Visible = pButton.IsSelected;

		// Gets the renderers and their materials again on each call, so renderers added under the
		// blinker later are included.
		Renderer[] pRends = _BlinkerEquip.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < pRends.Length; ++i)
		{
			pRends[i].material.SetColorKeepAlpha(pButton.IsSelected ? _ColorSelected : _ColorNotSelected);
		}
	}

	private void InitUpgrading(BtnBuyUpgrade pButton)
	{
		// Level 0 or more is an upgrade in progress and blinks the upgrading group; a negative
		// level is a first install and blinks the equip group.
		if(pButton.UpgradeLevel >= 0)
		{
			_BlinkerEquip.Stop(true);
			_BlinkerUpgrading.Start();
		}
		else
		{
			_BlinkerEquip.Start();
			_BlinkerUpgrading.Stop(false);
		}

		if(_InOut)
			_InOut.Visible = pButton.IsSelected;

		Renderer[] pRends = _BlinkerEquip.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < pRends.Length; ++i)
		{
			pRends[i].material.SetColorKeepAlpha(pButton.IsSelected ? _ColorSelected : _ColorNotSelected);
		}
	}

	private void InitMax(BtnBuyUpgrade pButton)
	{
		_BlinkerEquip.Stop(true);
		_BlinkerUpgrading.Stop(false);

		if(_InOut)
			_InOut.Visible = pButton.IsSelected;
		Renderer[] pRends = _BlinkerEquip.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < pRends.Length; ++i)
		{
			// At max level the selection chooses between the two max colours instead of the normal
			// ones.
			pRends[i].material.SetColorKeepAlpha(pButton.IsSelected ? _ColorMaxSelected : _ColorMaxNotSelected);
		}
	}

	/// <summary>
	/// Equip states ignore selection: both blinkers stop, _InOut is left alone and the colour is
	/// always the not-selected one.
	/// </summary>
	private void InitEquip(BtnBuyUpgrade pButton)
	{
		_BlinkerEquip.Stop(false);
		_BlinkerUpgrading.Stop(false);

		Renderer[] pRends = _BlinkerEquip.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < pRends.Length; ++i)
		{
			pRends[i].material.SetColorKeepAlpha(_ColorNotSelected);
		}
	}

	public void EvUpgradeCompleted(BtnBuyUpgrade pButton)
	{
		if(_FXBought != null)
		{
			// Passing true also plays the particle systems on child objects.
			_FXBought.Play(true);
		}
	}
}
