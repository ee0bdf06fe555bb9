/*
 * Declares a popup type that adds nothing to DlgMessagePopupCenterFadeIn.
 */
using UnityEngine;

public class DialogSelectStageMsg : DlgMessagePopupCenterFadeIn
{
	
}
