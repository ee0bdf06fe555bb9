/*
 * Chooses which player owns the mouse, with the rows acting like a radio group. A press toggles
 * the row. Turning a row on sets GameInput.MousePlayerId to its player; turning it off sets the id
 * to -1 only if this row's player still holds it. The row then redraws and raises a static event.
 * Every row listens to that event and switches itself off when another row raises it while it is
 * on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ControlsActionBindingEntryMouse : ControlsActionBindingEntry {
    #region EVENTS
    public static event System.Action<ControlsActionBindingEntryMouse> EventValueChanged;
    #endregion

    #region VARIABLES
    public int _PlayerId = 0;

    public TextMesh _Name;
    public TextMesh _Value;

    public SOColor _ColorNameSelected;
    public SOColor _ColorNameNotSelected;
    public SOColor _ColorValueSelected;
    public SOColor _ColorValueNotSelected;

    private bool m_bIsBindingKey = false;
    private bool m_bEnabled = false;

    public string _LID_ON = "ID_GM_099";    // On
    public string _LID_OFF = "ID_GM_100";   // Off
    #endregion


    #region PROPERTIES
    #endregion


    #region FUNCTIONS
    #region INHERITED
    protected override sealed void Awake() {
        base.Awake();
        EventValueChanged += EvMouseVauleChanged;

        DialogConsoleControls.EventResetControlsConfirmed += UpdateValue;
        DialogConsoleControls.EventRefreshMapping += UpdateValue;
        ButtonConsoleControlType.EventButtonSelected += ButtonConsoleControlType_EventButtonSelected;
    }

    protected override sealed void OnDestroy() {
        DialogConsoleControls.EventResetControlsConfirmed -= UpdateValue;
        DialogConsoleControls.EventRefreshMapping -= UpdateValue;
        ButtonConsoleControlType.EventButtonSelected -= ButtonConsoleControlType_EventButtonSelected;
        EventValueChanged -= EvMouseVauleChanged;
        base.OnDestroy();
    }

    public override sealed void Init(ButtonConsoleControlType.EControlType eControlType) {
        base.Init(eControlType);

        // Init takes the on state from GameInput.MousePlayerId. Later redraws from reset or
        // refresh events only repaint the current flag and do not read MousePlayerId again.
        m_bEnabled = (GameInput.MousePlayerId == _PlayerId);
        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameNotSelected);

        UpdateValue();
    }

    //EventButtonSelected listener
    private void ButtonConsoleControlType_EventButtonSelected(ButtonConsoleControlType obj) {
        // A coroutine cannot start on an inactive GameObject, so hidden rows skip the delayed
        // redraw.
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUpdateValue());
    }

    protected override sealed void EvSelected() {
        base.EvSelected();
        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameSelected);
    }

    protected override sealed void EvUnselected() {
        base.EvUnselected();
        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameNotSelected);
    }

    public override sealed void EvButtonControlsPressed(ButtonConsoleControlType.EControlType eControlType) {
        base.EvButtonControlsPressed(eControlType);

        m_bEnabled = !m_bEnabled;

        // Example: turning on the row for player 1 sets MousePlayerId to 1. Turning it off sets -1
        // only while the id is still 1, so this row never clears another player's ownership.
        if (m_bEnabled) {
            GameInput.MousePlayerId = _PlayerId;
        }
        else if (GameInput.MousePlayerId == _PlayerId) {
            GameInput.MousePlayerId = -1;
        }

        UpdateValue();

        // The sender also receives this event because it subscribed in Awake, and
        // EvMouseVauleChanged skips it through the pAction != this check.
        if (EventValueChanged != null)
            EventValueChanged.Invoke(this);
    }


    /// <summary>
    /// Only the local flag and text change here; MousePlayerId is left to the row that raised the
    /// event.
    /// </summary>
    private void EvMouseVauleChanged(ControlsActionBindingEntryMouse pAction) {
        if (m_bEnabled && pAction != this) {
            m_bEnabled = false;
            UpdateValue();
        }
    }
    #endregion

    /// <summary>
    /// Redraws two frames after the coroutine starts.
    /// </summary>
    private System.Collections.IEnumerator DelayedUpdateValue() {
        yield return null;
        yield return null;
        UpdateValue();
    }

    private void UpdateValue() {
        _Value.text = m_bEnabled ? TSingleton<LocalizationManager>.singleton.GetText(_LID_ON) : TSingleton<LocalizationManager>.singleton.GetText(_LID_OFF);
        TextMeshExtension.SetColorKeepAlpha(_Value, m_bEnabled ? _ColorValueSelected : _ColorValueNotSelected);
    }



    #endregion
}
