using UnityEngine;
using System;

// Start of the equip-ship dialog: shown from the beginning (the other buttons come later), it tells when it gets
// the focus and, pressed, fades out and starts the stage (DialogConsoleEquipShip does the rest).
public class ButtonConsoleEquipShipStartGame : ButtonConsoleSelectOption
{
	public static event Action<ButtonConsoleEquipShipStartGame> EventButtonPressed;

	public static event Action<ButtonConsoleEquipShipStartGame> EventButtonSelected;

	// The fader of the button, as GUICamera waits for it
	public new DialogFadeInOut _ComponentInOut
	{
		get { return base._ComponentInOut as DialogFadeInOut; }
	}

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);

		if (bSelected)
		{
			if (EventButtonSelected != null)
			{
				EventButtonSelected(this);
			}
		}
	}

	public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		base.EvGamePadBtnDown(performAction, playerId);

		Visible = false;

		if (EventButtonPressed != null)
		{
			EventButtonPressed(this);
		}
	}
}
