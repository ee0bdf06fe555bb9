/*
 * Start-game menu option that replaces the base selection styling. It colours the name and the
 * border from the selected and locked states, and updates the focus marker when there is one.
 */
using UnityEngine;

public class ButtonConsoleSelectOptionStarGame : ButtonConsoleSelectOption
{
	[Header("BorderGUI")]
	public Renderer	_BorderGUILeft;
	public Renderer	_BorderGUIRight;

	/// <summary>
	/// The base SetSelected is not called. Enabled chooses between normal and locked colours; for
	/// example, disabled and selected gives _ColorNameLockedSelected on the name and
	/// _ColorLockedSelected on the border.
	/// </summary>
	protected override void SetSelected(bool bSelected)
	{
		m_bSelected = bSelected;
		if (m_bSelected)
		{
			_Name.color = Enabled ? _ColorNameSelected._Color : _ColorNameLockedSelected._Color;
			_BorderGUI.GetComponent<Renderer>().material.SetColor(Enabled ? _ColorSelected._Color : _ColorLockedSelected._Color);
		}
		else
		{
			_Name.color = Enabled ? _ColorNameNotSelected._Color : _ColorNameLockedNotSelected._Color;
			_BorderGUI.GetComponent<Renderer>().material.SetColor(Enabled ? _ColorNotSelected._Color : _ColorLockedNotSelected._Color);
		}

		if (_Focus != null)
		{
			_Focus.IsSelected = m_bSelected;
		}
	}
}
