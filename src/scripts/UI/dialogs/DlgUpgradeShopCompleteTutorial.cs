/*
 * Centre popup telling the player to finish the tutorial. It appears whenever a BtnBuyUpgrade
 * reports a press before the tutorial is complete. During the HANGAR_FIRST_UPGRADE step it also
 * follows selection: shown on any item except SingleShot, hidden on SingleShot.
 */
using UnityEngine;

public class DlgUpgradeShopCompleteTutorial : DlgMessagePopupCenterFadeIn
{
	public string	_LocalizationID;


	protected override sealed void Awake()
	{
		base.Awake();
		
		BtnBuyUpgrade.EventBtnPressedButTutorialNotCompleted	+= EvTriedToBuyUpgradeButTutorialNotCompleted;
		
		// Selection tracking is subscribed only if the first-upgrade step is active at Awake. The
		// handler drops itself on the first selection after that step is over.
		if(TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
			BtnBuyUpgrade.EventButtonSelected						+= EvButtonBuyUpgradeSelected;
	}
	
	protected override sealed void OnDestroy()
	{
		BtnBuyUpgrade.EventBtnPressedButTutorialNotCompleted	-= EvTriedToBuyUpgradeButTutorialNotCompleted;
		// Removing a handler that was never added has no effect in C#, so this runs
		// unconditionally.
		BtnBuyUpgrade.EventButtonSelected						-= EvButtonBuyUpgradeSelected;
		
		base.OnDestroy();
	}
	
	private void Start()
	{
		SetText(LocalizationManager.singleton.GetText(_LocalizationID));
		
		// Outside the first-upgrade step, the popup starts hidden at once.
		if(TutorialManager.Status != TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
			HideNow();
	}
	
	
	private void EvTriedToBuyUpgradeButTutorialNotCompleted(BtnBuyUpgrade pButton)
	{
		Show();
	}
	
	private void EvButtonBuyUpgradeSelected(BtnBuyUpgrade pButton)
	{
		if(TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
		{
			if(pButton._UpgradeType != UpgradeManager.EShipEquipmentType.SingleShot)
				Show();
			else
				Hide();
		}
		else
		{
    		BtnBuyUpgrade.EventButtonSelected						-= EvButtonBuyUpgradeSelected;
		}
	}
}
