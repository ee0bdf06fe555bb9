/*
 * Buttons are registered with the scroll mover once, by Start or by the first ShowDialog,
 * whichever runs first. Each showing then enables only the unlocked technicians and moves the
 * focus to the chosen one. A press and a scroll selection both map back to a technician through
 * the button's index in _Buttons. Escape waits for the static FadeScreen event before it hides the
 * dialog and raises EventEndFadingToMainMenu.
 */
using UnityEngine;
using System;

// The technicians' room, opened from the main menu: a button for each technician (in the order of
// TechniciansManager._AllCopilots, locked ones drawn as such); the focused one shows its name and perk, pressing an
// unlocked one makes it the ship's technician. Back fades out to the main menu.
public class DialogConsoleSelectTechnician : TDialog
{
	[Header("Scroll")]
	public TButtonsMover _ScrollButtons;

	[Header("Buttons")]
	[ArrayPrettyIndexerAttribute(1, "Technician")]
	public ButtonConsoleSelectOption[] _Buttons;

	[Header("Technician Info")]
	public TextMesh _Name;
	public TextMesh _Description;
	public GameObject _SelectedMark;		// on when the focused technician is the chosen one

	static public event Action<DialogConsoleSelectTechnician> EventEndFadingToMainMenu;

	bool m_bInitStartPerformed;

	public override void Awake()
	{
		base.Awake();

		_ScrollButtons.EventComponentSelected += EvButtonSelected;
	}

	public override void OnDestroy()
	{
		_ScrollButtons.EventComponentSelected -= EvButtonSelected;
		FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;

		base.OnDestroy();
	}

	protected override void Start()
	{
		base.Start();

		InitStart();
	}

	/// <summary>
	/// ShowDialog can run before Start, so both call this. The flag stops a second call from
	/// running Init again and adding every button to the scroller twice.
	/// </summary>
	void InitStart()
	{
		if (m_bInitStartPerformed)
		{
			return;
		}
		_ScrollButtons.Init();
		for (int iBtn = 0; iBtn < _Buttons.Length; iBtn++)
		{
			_Buttons[iBtn].Init();
			_ScrollButtons.AddButton(_Buttons[iBtn].transform, -1);
		}

		// This runs after base.Start, so it replaces the focus base.Start gave to _Components[0].
		// Gamepad input then reaches the scroller.
		SetFocusOnComponent(_ScrollButtons);
		m_bInitStartPerformed = true;
	}

	public override void ShowDialog()
	{
		InitStart();

		// prestige may have unlocked some since last time
		int nSelectedIndex = 0;
		for (int iBtn = 0; iBtn < _Buttons.Length; iBtn++)
		{
			Copilot technician = GetTechnician(iBtn);
			_Buttons[iBtn].Enabled = technician != null && technician.IsUnlocked;
			if (technician != null && technician == TSingleton<TechniciansManager>.singleton.SelectedTechnician)
			{
				nSelectedIndex = iBtn;
			}
		}

		// The focus is set by button name after showing. When no button holds the selected
		// technician, nSelectedIndex stays 0 and the first button gets the focus, so at least one
		// button is needed.
		base.ShowDialog();

		_ScrollButtons.SetFocus(_Buttons[nSelectedIndex].name);
		ShowTechnician(nSelectedIndex);
	}

	protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
		// A component that is not in _Buttons gives -1. GetTechnician then returns null and the
		// press does nothing.
		int nIndex = Array.IndexOf(_Buttons, coDialogComponent as ButtonConsoleSelectOption);
		Copilot technician = GetTechnician(nIndex);
		if (technician != null && technician.IsUnlocked)
		{
			TSingleton<TechniciansManager>.singleton.SelectTechnician(technician._CopilotNumber);
			ShowTechnician(nIndex);
		}
	}

	public override void EvKeyESCPressed()
	{
		base.EvKeyESCPressed();

		// Removing before adding keeps a single subscription, so repeated Escape presses still
		// hide the dialog only once per fade.
		FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
		FadeScreen.EventEndShowing += EvEndFadingToDialogMainMenu;
		TSingleton<FadeScreen>.singleton.Visible = true;

		PlayerPrefsWrapper.SetInt("NewCopilotUnlocked", 0);
	}

	void EvEndFadingToDialogMainMenu()
	{
		// Unsubscribing first matters because setting FadeScreen.Visible while already visible
		// raises EventEndShowing again.
		FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
		HideDialog();

		if (EventEndFadingToMainMenu != null)
		{
			EventEndFadingToMainMenu(this);
		}
	}

	void EvButtonSelected(Transform coButton)
	{
		for (int iBtn = 0; iBtn < _Buttons.Length; iBtn++)
		{
			if (_Buttons[iBtn].transform == coButton)
			{
				ShowTechnician(iBtn);
				return;
			}
		}
	}

	void ShowTechnician(int nIndex)
	{
		Copilot technician = GetTechnician(nIndex);
		// For an out-of-range index the labels and mark keep what they last showed.
		if (technician == null)
		{
			return;
		}

		_Name.text = technician.Name;
		_Description.text = technician.Description;
		_SelectedMark.SetActive(technician == TSingleton<TechniciansManager>.singleton.SelectedTechnician);
	}

	Copilot GetTechnician(int nIndex)
	{
		Copilot[] vTechnicians = TSingleton<TechniciansManager>.singleton._AllCopilots;
		return (nIndex >= 0 && nIndex < vTechnicians.Length) ? vTechnicians[nIndex] : null;
	}
}
