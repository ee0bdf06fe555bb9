/*
 * Popup that inserts the given stage number into the localized stage-unlocked text, and starts
 * hidden.
 */
using UnityEngine;

public class DlgSelectStageMsgStageUnlocked : DlgMessagePopupCenterFadeInOut 
{
	public string _LIDStageUnlocked = "ID_STAGE_UNLOCKED";

	private void Start()
	{
		HideNow();
	}

	public override void Show(string strMessage)
	{
		base.Show(string.Format(LocalizationManager.singleton.GetText(_LIDStageUnlocked), strMessage));
	}
}
