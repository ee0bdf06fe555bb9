/*
 * Shows the price of the selected upgrade button under either the equip layout or the upgrade
 * layout, coloured by the button's state. Selection, purchase, completion and speed-up-available
 * events pass the button to UpdateState, which stores it and calls Init. Init switches on the
 * button's State to pick a root, the price text and the colours. A failed buy plays a bounce on
 * whichever price is relevant, and the tutorial's first enter fades the panel out until back is
 * pressed.
 */
using UnityEngine;

public class DlgUpgradeShopUpgradePrice : MonoBehaviour 
{
#region VARIABLES

	// Header fade in out
	[Header("Fade InOut")]
	public DialogFadeInOut _FadeInOut = null;

	// Header state equip
	[Header("State Equip")]
	public GameObject _EquipRoot = null;
	public TextMesh   _EquipPrice = null;
	public Renderer   _EquipStar = null;
	public AlignTextWithIcon _EquipAlignPrice = null;
	public Animation _EquipPriceBounce = null;

	// Header state upgrade
	[Header("State Upgrade")]
	public GameObject _UpgradeRoot = null;
	public TextMesh   _UpgradePrice = null;
	public Renderer   _UpgradeStar = null;
	public AlignTextWithIcon _UpgradeAlignPrice = null;
	public Animation _UpgradePriceBounce = null;


	// Header colors
	[Header("State Colors")]
	public UpgradeStatesColor _PriceStatesColor = null;

	// Additional Stuff
	private BtnBuyUpgrade m_pSelectedBtnUpgrade = null;

#endregion // VARIABLES

#region BASE_FUNCTIONS

	private void Awake()
	{
		BtnBuyUpgrade.EventButtonSelected += EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade += EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventUpgradeCompleted += EvUpgradeCompleted;

		DialogConsoleUpgradeShop.EventFirstEnter += DialogUpgradeShopTutorialFirsEnter;

		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed += DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
		// These static events are raised by every button, and all of them are removed again in
		// OnDestroy.
		BtnBuyUpgrade.EventTriedToBuyUpgradeButNoStars += EvTriedToBuyUpgradeButCant;
		BtnBuyUpgrade.EventTriedToSpeedUpUpgradeButNoStars += EvTriedToSpeedUpButCant;
		BtnBuyUpgrade.EventTriedToBuyUpgradeButMaxValue += EvTriedToBuyUpgradeButMaxValue;
		BtnBuyUpgrade.EventSpeedUpAvailable += EvSpeedUpAvailable;

		// Starts disabled; only the speed-up states in Init enable it.
		enabled = false;
	}

	private void OnDestroy()
	{
		BtnBuyUpgrade.EventButtonSelected -= EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade -= EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventUpgradeCompleted -= EvUpgradeCompleted;

		DialogConsoleUpgradeShop.EventFirstEnter -= DialogUpgradeShopTutorialFirsEnter;

		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed -= DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
		BtnBuyUpgrade.EventTriedToBuyUpgradeButNoStars -= EvTriedToBuyUpgradeButCant;
		BtnBuyUpgrade.EventTriedToSpeedUpUpgradeButNoStars -= EvTriedToSpeedUpButCant;
		BtnBuyUpgrade.EventTriedToBuyUpgradeButMaxValue -= EvTriedToBuyUpgradeButMaxValue;
		BtnBuyUpgrade.EventSpeedUpAvailable -= EvSpeedUpAvailable;
	}

	private void DialogUpgradeShopTutorialFirsEnter()
	{
		_FadeInOut.Visible = false;
	}

	private void DialogTutorialFirsEnterBtnBackToUpgradeShopPressed()
	{
		_FadeInOut.Visible = true;
	}

	private void UpdateState(BtnBuyUpgrade pButton)
	{
		m_pSelectedBtnUpgrade = pButton;
		Init();
	}

	private void EvBtnBuyUpgradeSelected(BtnBuyUpgrade pButton)
	{
		UpdateState(pButton);
	}

	private void EvBtnBuyUpgradePressed(BtnBuyUpgrade pButton)
	{
		// Purchases from buttons other than the selected one must not replace the shown price.
		if(pButton.IsSelected)
		{
			UpdateState(pButton);
		}
	}

	private void EvUpgradeCompleted(BtnBuyUpgrade pButton)
	{
		if(pButton.IsSelected)
		{
			UpdateState(pButton);
		}
	}

	private void Init()
	{
		if(m_pSelectedBtnUpgrade != null)
		{
			// Each listed state activates at most one of the two roots; a state not listed here
			// leaves the display as it was.
			switch(m_pSelectedBtnUpgrade.State)
			{
				// During the first tutorial upgrade no price is shown at all.
				case BtnBuyUpgrade.EState.TUTORIAL_FIRST_UPGRADE:
				{
					_EquipRoot.SetActive(false);
					_UpgradeRoot.SetActive(false);
					enabled = false;
					break;
				}

				case BtnBuyUpgrade.EState.EQUIP_CAN_NOT:
				{
					_EquipRoot.SetActive(true);
					_EquipPrice.text = m_pSelectedBtnUpgrade.UpgradePrice.ToString();
					// Text takes the SOColor's raw _Color, while the star material gets the
					// SOColor itself; both keep their current alpha.
					_EquipPrice.SetColorKeepAlpha(_PriceStatesColor._ColorCantEquipSelected._Color);
					_EquipAlignPrice.Align();
					_EquipStar.material.SetColorKeepAlpha(_PriceStatesColor._ColorCantEquipSelected);

					_UpgradeRoot.SetActive(false);
					enabled = false;
					break;
				}

				case BtnBuyUpgrade.EState.EQUIP_CAN:
				{
					_EquipRoot.SetActive(true);
					_EquipPrice.text = m_pSelectedBtnUpgrade.UpgradePrice.ToString();
					_EquipPrice.SetColorKeepAlpha(_PriceStatesColor._ColorCanEquipSelected._Color);
					_EquipAlignPrice.Align();
					_EquipStar.material.SetColorKeepAlpha(_PriceStatesColor._ColorCanEquipSelected);

					_UpgradeRoot.SetActive(false);
					enabled = false;
					break;
				}

				case BtnBuyUpgrade.EState.UPGRADE_CAN:
				{
					// Upgrade states mirror the equip states but use the upgrade root and the
					// available or unavailable colours.
					_UpgradeRoot.SetActive(true);
					_UpgradePrice.text = m_pSelectedBtnUpgrade.UpgradePrice.ToString();
					_UpgradePrice.SetColorKeepAlpha(_PriceStatesColor._ColorAvailableSelected._Color);
					_UpgradeAlignPrice.Align();
					_UpgradeStar.material.SetColorKeepAlpha(_PriceStatesColor._ColorAvailableSelected);

					_EquipRoot.SetActive(false);
					enabled = false;
					break;
				}

				case BtnBuyUpgrade.EState.UPGRADE_CAN_NOT:
				{
					_UpgradeRoot.SetActive(true);
					_UpgradePrice.text = m_pSelectedBtnUpgrade.UpgradePrice.ToString();
					_UpgradePrice.SetColorKeepAlpha(_PriceStatesColor._ColorUnavailableSelected._Color);
					_UpgradeAlignPrice.Align();
					_UpgradeStar.material.SetColorKeepAlpha(_PriceStatesColor._ColorUnavailableSelected);

					_EquipRoot.SetActive(false);
					enabled = false;
					break;
				}

				// Speed-up hides both prices; Update then switches the component off again on its
				// next frame.
				case BtnBuyUpgrade.EState.SPEEDUP_CAN:
				{
					_UpgradeRoot.SetActive(false);
					_EquipRoot.SetActive(false);
					enabled = true;

					break;
				}

				case BtnBuyUpgrade.EState.SPEEDUP_CAN_NOT:
				{
					_UpgradeRoot.SetActive(false);
					_EquipRoot.SetActive(false);
					enabled = true;
					break;
				}

				// At max level there is nothing to buy, so both prices are hidden.
				case BtnBuyUpgrade.EState.MAX:
				{
					_UpgradeRoot.SetActive(false);
					_EquipRoot.SetActive(false);
					enabled = false;
					break;
				}
			}
		}
	}

	private void EvTriedToBuyUpgradeButCant(BtnBuyUpgrade pButton)
	{

		// The layout is chosen from UpgradeManager's level for the button's type, not from the
		// button itself: level 0 or more bounces the upgrade price, and a negative level bounces
		// the equip price.
		if(TSingleton<UpgradeManager>.singleton.GetUpgradeLevel(pButton._UpgradeType) >= 0)
		{
			// Bounce animations are optional, so a missing one is skipped.
			if(_UpgradePriceBounce != null)
				_UpgradePriceBounce.Play();
		}
		else
		{
			if(_EquipPriceBounce != null)
				_EquipPriceBounce.Play();
		}
	}

	private void EvTriedToBuyUpgradeButMaxValue(BtnBuyUpgrade pButton)
	{

	}

	private void EvTriedToSpeedUpButCant(BtnBuyUpgrade pButton)
	{

	}

	private void EvSpeedUpAvailable(BtnBuyUpgrade pButton)
	{
		// Speed-up can become available on any button, but only the displayed one needs
		// refreshing.
		if(pButton == m_pSelectedBtnUpgrade)
		{
			UpdateState(m_pSelectedBtnUpgrade);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Update does no per-frame work and disables the component as soon as it runs.
		enabled = false;

	}
#endregion // BASE_FUNCTIONS
}
