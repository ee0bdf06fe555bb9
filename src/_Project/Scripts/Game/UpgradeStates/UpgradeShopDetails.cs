/*
 * Shows one detail panel per upgrade type in the upgrade shop. Every instance listens to the same
 * static buy-button event, showing itself if the type matches its _UpgradeType and hiding
 * otherwise. m_bSelected remembers the shown panel, so the tutorial's first-enter dialog can hide
 * it and the tutorial's back button can show it again. Opening the shop dialog clears the
 * selection and hides through SetVisible(false).
 */
using UnityEngine;

public class UpgradeShopDetails : MonoBehaviour 
{
	
	public DialogInOut _FadeInOut;
	public UpgradeManager.EShipEquipmentType _UpgradeType; // Asociado a cada caso
	
	private bool m_bSelected;
	
	private void Awake()
	{
		BtnBuyUpgrade.EventButtonSelected += EvBtnSelected;
		DialogConsoleUpgradeShop.EventShowDialog += EvDialogUpgradeShopBecameVisible;
		DialogConsoleUpgradeShop.EventFirstEnter += DialogUpgradeShopTutorialFirsEnter;
		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed += DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
	}
	
	private void OnDestroy()
	{
		BtnBuyUpgrade.EventButtonSelected -= EvBtnSelected;
		DialogConsoleUpgradeShop.EventShowDialog -= EvDialogUpgradeShopBecameVisible;
		DialogConsoleUpgradeShop.EventFirstEnter -= DialogUpgradeShopTutorialFirsEnter;
		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed -= DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
	}
	
	private void DialogUpgradeShopTutorialFirsEnter() 
	{
		// Only the selected panel reacts, so the other panels stay hidden while the tutorial is
		// open.
		if(m_bSelected)
		{
			_FadeInOut.Visible = false;
		}
	}
	
	private void DialogTutorialFirsEnterBtnBackToUpgradeShopPressed() 
	{
		if(m_bSelected)
		{
			_FadeInOut.Visible = true;
		}
	}
	
	private void EvDialogUpgradeShopBecameVisible() 
	{
		m_bSelected = false;
		_FadeInOut.SetVisible(false);
	}

	private void EvBtnSelected(BtnBuyUpgrade pButton)
	{
		if(pButton._UpgradeType == _UpgradeType)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}
	
	public void Show()
	{
		m_bSelected = true;
		_FadeInOut.Visible = true;
	}
	
	public void Hide()
	{
		m_bSelected = false;
		_FadeInOut.Visible = false;
	}
}
