/*
 * Colours and shows one slot of an upgrade button's level bar. UpdateState receives the owning
 * BtnBuyUpgrade, this slot's index and the current upgrade level. From these it sets visibility
 * and either a solid colour from the _StatesColors asset or a two-colour blink through _Blinking.
 * Slots below the level read as upgraded. During a speed-up, the slot at the level blinks, and
 * later slots read as not upgraded. Visibility goes through _InOut when one is assigned, and
 * otherwise toggles _Root directly.
 */
using UnityEngine;

public class ButtonConsoleBuyUpgradeSlot : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////////////////////////
	// Accessors
	////////////////////////////////////////////////////////////////////////////////////////////////

	public bool EnableFxBought
	{
		// Write-only switch for the purchase effect. The first true, when _PrFxUpgradeBought is
		// set, instantiates the prefab under _Root and keeps its ParticleSystem, so later toggles
		// replay that same instance. Without a prefab, both branches do nothing.
		set
		{
			if(value)
			{
		 		if(m_COFxUpgradeBought==null && _PrFxUpgradeBought!=null)
				{
					GameObject obFxUpgradeBought = Instantiate<GameObject>(_PrFxUpgradeBought);
					// Passing false keeps the prefab's local position, rotation and scale relative
					// to _Root instead of preserving its world placement.
					obFxUpgradeBought.transform.SetParent(_Root.transform, false);
					m_COFxUpgradeBought = obFxUpgradeBought.GetComponentInChildren<ParticleSystem>();
				}
				
				// Play(true) and Stop(true) also drive any child particle systems of the effect.
				if(m_COFxUpgradeBought!=null)
					m_COFxUpgradeBought.Play(true);
			}
			else
			{
				if(m_COFxUpgradeBought!=null)
					m_COFxUpgradeBought.Stop(true);
			}
		}
	}


	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties in the Editor
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	public Renderer _Renderer;
	public DialogInOut _InOut;
	public GameObject _Root;
	public GameObject _PrFxUpgradeBought;

	public SOUpgradeShopSlotStatesColor _StatesColors;
	public RendererCrossFadeColor _Blinking;
	

	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	private ParticleSystem m_COFxUpgradeBought;
	
	public void UpdateState(BtnBuyUpgrade pButton, int nIndex, int nUpgradeLevel)
	{
		// Clears any blink left by a previous call, so only the speed-up cases below, which
		// restart it, leave a slot blinking.
		_Blinking.StopAnimNow();
		
		switch(pButton.State)
		{
			// Tutorial and equip states hide the bar entirely.
			case BtnBuyUpgrade.EState.TUTORIAL_FIRST_UPGRADE:				Visible = false;
				break;
			case BtnBuyUpgrade.EState.EQUIP_CAN_NOT:						Visible = false;
				break;
			case BtnBuyUpgrade.EState.EQUIP_CAN:							Visible = false;
				break;
			case BtnBuyUpgrade.EState.UPGRADE_CAN:							Visible = true;
																			// Example: level 3 with IsJustUpgraded gives slots 0
																			// and 1 the upgraded colour, slot 2 the
																			// just-upgraded colour, and slots 3 and above the
																			// not-upgraded colour. At level 0 every slot reads
																			// as not upgraded.
																			if(nIndex < nUpgradeLevel)
																			{
																				if(nIndex == nUpgradeLevel-1 && pButton.IsJustUpgraded)
																					SetColor(pButton.IsSelected ? _StatesColors._JustUpgradedSelected : _StatesColors._JustUpgradedNotSelected);
																				else
																					SetColor(pButton.IsSelected ? _StatesColors._UpgradedSelected : _StatesColors._UpgradedNotSelected);
																			}
																			else
																				SetColor(pButton.IsSelected ? _StatesColors._NotUpgradedSelected : _StatesColors._NotUpgradedNotSelected);
				break;
			case BtnBuyUpgrade.EState.UPGRADE_CAN_NOT:						Visible = true;
																			if(nIndex < nUpgradeLevel)
																			{
																				if(nIndex == nUpgradeLevel-1 && pButton.IsJustUpgraded)
																					SetColor(pButton.IsSelected ? _StatesColors._JustUpgradedSelected : _StatesColors._JustUpgradedNotSelected);
																				else
																					SetColor(pButton.IsSelected ? _StatesColors._UpgradedSelected : _StatesColors._UpgradedNotSelected);
																			}
																			else
																				SetColor(pButton.IsSelected ? _StatesColors._NotUpgradedSelected : _StatesColors._NotUpgradedNotSelected);
				break;
			case BtnBuyUpgrade.EState.SPEEDUP_CAN:							Visible=true;
																			// Index nUpgradeLevel is the slot being upgraded.
																			// With level 2, slot 2 blinks between the two
																			// colours, slots 0 and 1 show upgraded, and slots 3
																			// and up show not upgraded. The just-upgraded
																			// colours are not used in these states.
																			if(nIndex == nUpgradeLevel)
																			{
																				_Blinking.StartAnim(pButton.IsSelected ? _StatesColors._UpgradingOffSelected : _StatesColors._UpgradingOnSelected, 
																									pButton.IsSelected ? _StatesColors._UpgradingOffNotSelected : _StatesColors._UpgradingOnNotSelected);
																			}
																			else if(nIndex < nUpgradeLevel)
																				SetColor(pButton.IsSelected ? _StatesColors._UpgradedSelected : _StatesColors._UpgradedNotSelected);
																			else
																				SetColor(pButton.IsSelected ? _StatesColors._NotUpgradedSelected : _StatesColors._NotUpgradedNotSelected);
				break;
			case BtnBuyUpgrade.EState.SPEEDUP_CAN_NOT:						Visible=true;
																			if(nIndex == nUpgradeLevel)
																			{
																				_Blinking.StartAnim(pButton.IsSelected ? _StatesColors._UpgradingOffSelected : _StatesColors._UpgradingOnSelected, 
																				                    pButton.IsSelected ? _StatesColors._UpgradingOffNotSelected : _StatesColors._UpgradingOnNotSelected);
																			}
																			else if(nIndex < nUpgradeLevel)
																				SetColor(pButton.IsSelected ? _StatesColors._UpgradedSelected : _StatesColors._UpgradedNotSelected);
																			else
																				SetColor(pButton.IsSelected ? _StatesColors._NotUpgradedSelected : _StatesColors._NotUpgradedNotSelected);
				break;
			// At max, every slot gets the same colour whatever its index.
			case BtnBuyUpgrade.EState.MAX:				Visible=true;		SetColor(pButton.IsSelected ? _StatesColors._MaxSelected : _StatesColors._MaxNotSelected);
				break;
		}
	}
	
	public void SetVisible(bool bVisible)
	{
		if(_InOut!=null)
			_InOut.SetVisible(bVisible);
		else
			_Root.SetActive(bVisible);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties
	////////////////////////////////////////////////////////////////////////////////////////////////

	public bool Visible
	{
		get
		{
			if(_InOut!=null)
				return _InOut.Visible;
			else
				return _Root.activeSelf;
		}
		set
		{
			if(_InOut!=null)
				_InOut.Visible = value;
			else
				_Root.SetActive(value);
		}
	}

	/// <summary>
	/// Renderer.material gives this renderer its own material instance, so recolouring one slot
	/// leaves other renderers sharing the source material unchanged.
	/// </summary>
	private void SetColor(SOColor vColor)
	{
		_Renderer.material.SetColorKeepAlpha(vColor);
	}
}
