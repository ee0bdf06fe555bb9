using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

// Options -> Controls. A control type button for each keyboard and gamepad player and a reset button; the panel of
// the selected type lists its bindings (ControlsActionBinding* entries, which rebind through Rewired's InputMapper).
// Pressing a type button gives its panel the gamepad, Back gives it back to the buttons, Back again fades to the options.
public class DialogConsoleControls : TDialog {
	[Header("Buttons")]
	public TButtonsMover						_ButtonsMover;
	[ArrayPrettyIndexer(1, "Button")]
	public ButtonConsoleControlType[]			_BtnsControlType;
	public ButtonConsoleResetControls			_BtnResetControls;

	[Header("Panels")]
	[ArrayPrettyIndexer(1, "Panel")]
	public PanelControlsBinding[]				_Panels;

	public static event Action							EventRefreshMapping;			// the entries show the mappings again
	public static event Action							EventResetControlsConfirmed;	// the controls went back to their defaults
	public static event Action<DialogConsoleControls>	EventEndFadingToOptions;

	private bool					m_bInitPerformed;
	private bool					m_bBindingKey;					// an entry waits for a key: Back does nothing
	private PanelControlsBinding	m_pFocusedPanel;				// the panel that has the gamepad, null: the buttons

	public override void Awake() {
		base.Awake();

		ButtonConsoleControlType.EventButtonSelected	+= EvBtnControlTypeSelected;
		ButtonConsoleControlType.EventButtonPressed		+= EvBtnControlTypePressed;
		ButtonConsoleResetControls.EventButtonSelected	+= EvBtnResetControlsSelected;
		ButtonConsoleResetControls.EventButtonPressed	+= EvBtnResetControlsPressed;
		ControlsActionBindingEntry.EventStartBindingKey	+= EvStartBindingKey;
		ControlsActionBindingEntry.EventEndBindingKey	+= EvEndBindingKey;
		GameInput.EventControllersChanged				+= EvControllersChanged;
	}

	public override void OnDestroy() {
		ButtonConsoleControlType.EventButtonSelected	-= EvBtnControlTypeSelected;
		ButtonConsoleControlType.EventButtonPressed		-= EvBtnControlTypePressed;
		ButtonConsoleResetControls.EventButtonSelected	-= EvBtnResetControlsSelected;
		ButtonConsoleResetControls.EventButtonPressed	-= EvBtnResetControlsPressed;
		ControlsActionBindingEntry.EventStartBindingKey	-= EvStartBindingKey;
		ControlsActionBindingEntry.EventEndBindingKey	-= EvEndBindingKey;
		GameInput.EventControllersChanged				-= EvControllersChanged;
		FadeScreen.EventEndShowing						-= EvEndFadingToOptions;

		base.OnDestroy();
	}

	protected override void Start() {
		base.Start();

		InitStart();
	}

	private void InitStart() {
		if (m_bInitPerformed) {
			return;
		}

		_ButtonsMover.Init();
		for (int i = 0; i < _BtnsControlType.Length; i++) {
			_BtnsControlType[i].Init();
			_ButtonsMover.AddButton(_BtnsControlType[i].transform);
		}
		_BtnResetControls.Init();
		_ButtonsMover.AddButton(_BtnResetControls.transform);

		m_bInitPerformed = true;
	}

	public override void ShowDialog() {
		InitStart();
		RefreshJoysticks();

		m_pFocusedPanel	= null;
		m_bBindingKey	= false;
		for (int i = 0; i < _Panels.Length; i++) {
			_Panels[i].SetVisible(false);
		}

		base.ShowDialog();

		SetFocusOnComponent(_ButtonsMover);
		_ButtonsMover.SetFocus(_BtnsControlType[0].name);

		FireEventRefreshMapping();
	}

	public override void EvKeyESCPressed() {
		base.EvKeyESCPressed();

		if (m_bBindingKey) {
			return;
		}

		if (m_pFocusedPanel != null) {
			// back to the control type buttons
			FocusButtons();
			return;
		}

		FadeScreen.EventEndShowing -= EvEndFadingToOptions;
		FadeScreen.EventEndShowing += EvEndFadingToOptions;
		TSingleton<FadeScreen>.singleton.Visible = true;
	}

	private void EvEndFadingToOptions() {
		FadeScreen.EventEndShowing -= EvEndFadingToOptions;
		HideDialog();

		if (EventEndFadingToOptions != null) {
			EventEndFadingToOptions(this);
		}
	}

	//--------------------------------
	// Buttons
	//--------------------------------

	// the selected control type shows its panel
	private void EvBtnControlTypeSelected(ButtonConsoleControlType pButton) {
		if (Array.IndexOf(_BtnsControlType, pButton) < 0) {
			return;
		}

		for (int i = 0; i < _Panels.Length; i++) {
			bool bVisible = _Panels[i]._ControlType == pButton._ControlType;
			if (bVisible && !_Panels[i].Visible) {
				_Panels[i].Visible = true;
				if (GetJoystickIndex(pButton._ControlType) >= 0) {
					// entries woken just now learn their joystick
					pButton.JoystickId = pButton.JoystickId;
				}
				_Panels[i].Init();
			}
			else if (!bVisible && _Panels[i].Visible) {
				_Panels[i].Visible = false;
			}
		}
	}

	// the panel of the pressed control type gets the gamepad
	private void EvBtnControlTypePressed(ButtonConsoleControlType pButton) {
		if (Array.IndexOf(_BtnsControlType, pButton) < 0 || m_pFocusedPanel != null) {
			return;
		}

		PanelControlsBinding pPanel = GetPanel(pButton._ControlType);
		if (!pButton.Enabled || pPanel == null) {
			TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
			return;
		}

		TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();

		m_pFocusedPanel = pPanel;
		SetFocusOnComponent(pPanel);
		pPanel.SelectFirstEntry();
	}

	private void EvBtnResetControlsSelected(ButtonConsoleResetControls pButton) {
		if (pButton != _BtnResetControls) {
			return;
		}

		for (int i = 0; i < _Panels.Length; i++) {
			if (_Panels[i].Visible) {
				_Panels[i].Visible = false;
			}
		}
	}

	// pressing the reset button (its confirm icon shows while it is selected) restores the default controls
	private void EvBtnResetControlsPressed(ButtonConsoleResetControls pButton) {
		if (pButton != _BtnResetControls || m_pFocusedPanel != null) {
			return;
		}

		foreach (Rewired.Player player in ReInput.players.Players) {
			player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
			player.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
		}
		GameInput.ControlsRemapped = false;

		// the entries put their own settings (autofire, vibration) back and show the mappings again
		if (EventResetControlsConfirmed != null) {
			EventResetControlsConfirmed();
		}
	}

	//--------------------------------
	// Binding and controllers
	//--------------------------------

	private void EvStartBindingKey(ControlsActionBindingEntry pEntry) {
		m_bBindingKey = true;
	}

	private void EvEndBindingKey(ControlsActionBindingEntry pEntry) {
		m_bBindingKey = false;
	}

	private void EvControllersChanged() {
		if (!m_bInitPerformed) {
			return;
		}

		RefreshJoysticks();

		// the gamepad of the open panel went away
		if (m_pFocusedPanel != null && !IsControlTypeAvailable(m_pFocusedPanel._ControlType)) {
			FocusButtons();
		}

		FireEventRefreshMapping();
	}

	// each gamepad button stands for a plugged joystick (first, second); without it the button is disabled
	private void RefreshJoysticks() {
		List<Joystick> vJoysticks = GetJoysticks();
		for (int i = 0; i < _BtnsControlType.Length; i++) {
			ButtonConsoleControlType pButton = _BtnsControlType[i];
			int nIndex = GetJoystickIndex(pButton._ControlType);
			if (nIndex < 0) {
				pButton.Enabled = true;
			}
			else if (nIndex < vJoysticks.Count) {
				pButton.JoystickId = vJoysticks[nIndex].id;
				pButton.Enabled = true;
			}
			else {
				pButton.Enabled = false;
			}
		}
	}

	private bool IsControlTypeAvailable(ButtonConsoleControlType.EControlType eControlType) {
		int nIndex = GetJoystickIndex(eControlType);
		return nIndex < 0 || nIndex < GetJoysticks().Count;
	}

	// index of the joystick a gamepad control type stands for, -1 for the keyboards
	private static int GetJoystickIndex(ButtonConsoleControlType.EControlType eControlType) {
		switch (eControlType) {
		case ButtonConsoleControlType.EControlType.Gamepad_P1:
			return 0;
		case ButtonConsoleControlType.EControlType.Gamepad_P2:
			return 1;
		}
		return -1;
	}

	// the joysticks of all players, by id
	private static List<Joystick> GetJoysticks() {
		List<Joystick> vJoysticks = new List<Joystick>();
		foreach (Rewired.Player player in ReInput.players.Players) {
			foreach (Joystick joystick in player.controllers.Joysticks) {
				if (!vJoysticks.Contains(joystick)) {
					vJoysticks.Add(joystick);
				}
			}
		}
		vJoysticks.Sort((a, b) => a.id.CompareTo(b.id));
		return vJoysticks;
	}

	//--------------------------------
	// Utils
	//--------------------------------

	private void FocusButtons() {
		m_pFocusedPanel.Init();
		m_pFocusedPanel = null;
		SetFocusOnComponent(_ButtonsMover);
	}

	private PanelControlsBinding GetPanel(ButtonConsoleControlType.EControlType eControlType) {
		for (int i = 0; i < _Panels.Length; i++) {
			if (_Panels[i]._ControlType == eControlType) {
				return _Panels[i];
			}
		}
		return null;
	}

	private void FireEventRefreshMapping() {
		if (EventRefreshMapping != null) {
			EventRefreshMapping();
		}
	}
}
