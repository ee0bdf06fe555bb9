/*
 * Console menu option that counts as active only once any card has been collected. On a gamepad
 * press it forwards the action with player id -1, then plays its own sound or the dialog default.
 */
using UnityEngine;

public class BtnSelectOptionCards : ButtonConsoleSelectOption
{
	public override bool IsActive
	{
		get
		{
			return CardsManager.singleton.HasCollectedAnyCard;
		}
	}

	public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		base.EvGamePadBtnDown(performAction, -1);

		PlayAudio(_SfxGamePadBtnDown != null ? _SfxGamePadBtnDown : DialogManager.singleton._DefaultSfxOnTouchDownActive);
	}
}
