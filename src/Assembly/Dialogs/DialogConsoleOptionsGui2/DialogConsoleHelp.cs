/*
 * Fades and scales the help panel in while a ButtonConsoleHelp is selected and out when it is
 * unselected. When the options dialog shows, both are hidden through SetVisible. The static
 * subscriptions are made in Awake and removed in OnDestroy, so a destroyed panel is no longer
 * called.
 */
using UnityEngine;

public class DialogConsoleHelp : MonoBehaviour
{
	public DialogFadeInOut _Fader;

	public DialogScaleInOut _Scaler;

	public void Awake()
	{
		ButtonConsoleHelp.EventButtonSelected += EvButtonSelected;
		ButtonConsoleHelp.EventButtonUnselected += EvButtonUnselected;
		DialogConsoleOptions.EventDialogShowed += EvBtnOptionsPressed;
	}

	public void OnDestroy()
	{
		ButtonConsoleHelp.EventButtonSelected -= EvButtonSelected;
		ButtonConsoleHelp.EventButtonUnselected -= EvButtonUnselected;
		DialogConsoleOptions.EventDialogShowed -= EvBtnOptionsPressed;
	}

	private void EvBtnOptionsPressed()
	{
		_Fader.SetVisible(false);
		_Scaler.SetVisible(false);
	}

	private void EvButtonSelected(ButtonConsoleHelp pButton)
	{
		_Fader.Visible = true;
		_Scaler.Visible = true;
	}

	private void EvButtonUnselected(ButtonConsoleHelp pButton)
	{
		_Fader.Visible = false;
		_Scaler.Visible = false;
	}
}
