/*
 * Menu option whose login icon fader follows the button: the icon is shown while selected, and
 * made visible or hidden along with the button.
 */
using UnityEngine;

public class BtnSelectOptionLogIn : ButtonConsoleSelectOption
{
	public DialogFadeInOut				_FadeLogInIcon;

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);

		_FadeLogInIcon.Visible = bSelected;
	}

	public override void SetVisible(bool bVisible)
	{
		base.SetVisible(bVisible);

		_FadeLogInIcon.SetVisible(bVisible);
	}
}
