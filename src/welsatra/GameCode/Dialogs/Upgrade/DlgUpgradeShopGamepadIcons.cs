/*
 * Keeps the upgrade shop's gamepad prompts (confirm caption, confirm button, back button) in step
 * with the selected upgrade button. Awake subscribes to static events from BtnBuyUpgrade and the
 * shop dialogs, and OnDestroy removes the same handlers. Selection always refreshes the prompts.
 * Buy, speed-up and completion events refresh them only when they come from the selected button.
 * The tutorial's first enter fades the whole prompt group out, and pressing back from that
 * tutorial fades it in again.
 */
using UnityEngine;

public class DlgUpgradeShopGamepadIcons : MonoBehaviour
{
#region VARIABLES

	// Header fade in out
	[Header("Fade InOut")]
	public DialogFadeInOut _FadeInOut = null;

	// Header confirm button
	[Header("Button Confirm")]
	public TextMesh _BtnConfirmCaption = null;
	public GameObject _BtnConfirmRoot = null;
	public GameObject _BtnBack = null;
	/// <summary>
	/// Localization ids read through LocalizationManager in UpdateState: _LIDSelect while the
	/// button is upgrading, _LIDUpgrade when its UpgradeLevel is zero or more, _LIDEquip when it is
	/// negative.
	/// </summary>
	public string _LIDUpgrade = "";
	public string _LIDEquip = "";
	public string _LIDSelect = "";

	// Data
	[Header("Settings")]
	public AlignConsoleButtons _AlignButtons = null;

#endregion // VARIABLES

#region BASE_FUNCTIONS

	private void Awake()
	{
		// These are static events, so this instance hears every BtnBuyUpgrade; without the
		// matching removals in OnDestroy a destroyed component would still be invoked.
		BtnBuyUpgrade.EventButtonSelected += EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade += EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventSpeedUpUpgrade += EvBtnSpeedUpUpgradePressed;
		BtnBuyUpgrade.EventUpgradeCompleted += EvUpgradeCompleted;

		DialogConsoleUpgradeShop.EventFirstEnter += DialogUpgradeShopTutorialFirsEnter;

		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed += DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
	}

	private void OnDestroy()
	{
		BtnBuyUpgrade.EventButtonSelected -= EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade -= EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventSpeedUpUpgrade -= EvBtnSpeedUpUpgradePressed;
		BtnBuyUpgrade.EventUpgradeCompleted -= EvUpgradeCompleted;

		DialogConsoleUpgradeShop.EventFirstEnter -= DialogUpgradeShopTutorialFirsEnter;

		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed -= DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
	}

	private void DialogUpgradeShopTutorialFirsEnter()
	{
		_FadeInOut.Visible = false;
	}

	private void DialogTutorialFirsEnterBtnBackToUpgradeShopPressed()
	{
		_FadeInOut.Visible = true;
	}

	private void EvBtnBuyUpgradeSelected(BtnBuyUpgrade pButton)
	{
		UpdateState(pButton);
	}

	private void EvBtnBuyUpgradePressed(BtnBuyUpgrade pButton)
	{
		// Any button can raise this event, so only the selected one may change the prompts.
		if(pButton.IsSelected)
		{
			UpdateState(pButton);
		}
	}

	private void EvBtnSpeedUpUpgradePressed(BtnBuyUpgrade pButton)
	{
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

	private void UpdateState(BtnBuyUpgrade pButton)
	{
		// Back is shown in every tutorial status except the two hangar upgrade steps.
		_BtnBack.SetActive(TutorialManager.Status != TutorialManager.EStatus.HANGAR_FIRST_UPGRADE && TutorialManager.Status != TutorialManager.EStatus.HANGAR_SECOND_UPGRADE);

		// An upgrading button offers speed-up, so the confirm prompt only shows when CanSpeedUp is
		// true.
		if(pButton.IsUpgrading)
		{
			// Show Speedup stuff
			_BtnConfirmCaption.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDSelect);
			// Enable it only when upgrade is really available
			_BtnConfirmRoot.SetActive(pButton.CanSpeedUp);
		}
		else
		{
			// Show Buy stuff
			_BtnConfirmCaption.text = pButton.UpgradeLevel >= 0 ? TSingleton<LocalizationManager>.singleton.GetText(_LIDUpgrade) : TSingleton<LocalizationManager>.singleton.GetText(_LIDEquip);
			// Enable it only when upgrade is really available
			_BtnConfirmRoot.SetActive(pButton.CanBuyUpgrade);
		}

		// Realign Buttons
		_AlignButtons.Align();
	}

#endregion // BASE_FUNCTIONS
}
