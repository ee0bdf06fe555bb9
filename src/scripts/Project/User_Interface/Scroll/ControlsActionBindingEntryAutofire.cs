/*
 * A menu row that toggles one on/off input option, autofire or vibration, for one player.
 * _TargetValue, _PlayerId and _ControllerType pick which GameInput flag it reads and writes.
 * UpdateValue always reloads the row from that flag before drawing the localized on/off text and
 * colors. A press flips and stores the flag, then broadcasts EventValueChanged so connected rows
 * refresh. The reset and refresh-mapping events from DialogConsoleControls, and the selection of
 * any control type button, also make the row reload.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class ControlsActionBindingEntryAutofire : ControlsActionBindingEntry
{
    public static event Action<ControlsActionBindingEntryAutofire> EventValueChanged;

    public enum ControlUsage
    {
        Autofire,
        Vibration
    }

    public TextMesh _Name;
    public TextMesh _Value;
    /// <summary>
    /// 0 selects player one's flags; any other value selects player two's.
    /// </summary>
    public int _PlayerId = 0;
    /// <summary>
    /// Keyboard uses the plain autofire flag and any other controller type uses the pad flag;
    /// vibration ignores this field.
    /// </summary>
    public ControllerType _ControllerType = ControllerType.Keyboard;

    public ControlUsage _TargetValue = ControlUsage.Autofire;

    public SOColor _ColorNameSelected;
    public SOColor _ColorNameNotSelected;
    public SOColor _ColorValueSelected;
    public SOColor _ColorValueNotSelected;

    /// <summary>
    /// Localization keys for the on and off labels, looked up in UpdateValue.
    /// </summary>
    public string _LID_ON = "ID_GM_099";
    public string _LID_OFF = "ID_GM_100";

    /// <summary>
    /// Rows whose EventValueChanged makes this row redraw; a null or empty list means none.
    /// </summary>
    public List<ControlsActionBindingEntryAutofire> _ConnectedControls;

    private bool m_bIsBindingKey = false;
    private bool m_bEnabled = false;

    /// <summary>
    /// Each subscription here has a matching removal in OnDestroy, and the base class adds its own
    /// selection listener.
    /// </summary>
    protected sealed override void Awake()
    {
        base.Awake();
        EventValueChanged += ControlsActionBindingEntryAutofire_EventValueChanged;
        DialogConsoleControls.EventResetControlsConfirmed += DialogConsoleControls_EventResetControlsConfirmed;
        DialogConsoleControls.EventRefreshMapping += UpdateValue;
        ButtonConsoleControlType.EventButtonSelected += ButtonConsoleControlType_EventButtonSelected;
    }

    /// <summary>
    /// Applies default values: keyboard autofire on and pad autofire off for either player, and
    /// vibration on for both. UpdateValue then redraws from the flags just written.
    /// </summary>
    private void DialogConsoleControls_EventResetControlsConfirmed()
    {
        switch (_TargetValue)
        {
            case ControlUsage.Autofire:
                {
                    if (_PlayerId == 0)
                    {
                        if (_ControllerType == ControllerType.Keyboard)
                        {
                            GameInput.P1Autofire = true;
                            m_bEnabled = true;
                        }
                        else
                        {
                            GameInput.P1AutofirePad = false;
                            m_bEnabled = false;
                        }
                    }
                    else
                    {
                        if (_ControllerType == ControllerType.Keyboard)
                        {
                            GameInput.P2Autofire = true;
                            m_bEnabled = true;
                        }
                        else
                        {
                            GameInput.P2AutofirePad = false;
                            m_bEnabled = false;
                        }
                    }
                }
                break;

            case ControlUsage.Vibration:
                {
                    if (_PlayerId == 0)
                    {
                        GameInput.P1Vibration = true;
                        m_bEnabled = true;
                    }
                    else
                    {
                        GameInput.P2Vibration = true;
                        m_bEnabled = true;
                    }
                }
                break;
        }

        UpdateValue();
    }

    /// <summary>
    /// Unity can't start a coroutine on an inactive GameObject, so an inactive row skips this
    /// refresh.
    /// </summary>
    private void ButtonConsoleControlType_EventButtonSelected(ButtonConsoleControlType obj)
    {
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUpdateValue());
    }

    protected sealed override void OnDestroy()
    {
        EventValueChanged -= ControlsActionBindingEntryAutofire_EventValueChanged;
        DialogConsoleControls.EventResetControlsConfirmed -= DialogConsoleControls_EventResetControlsConfirmed;
        DialogConsoleControls.EventRefreshMapping -= UpdateValue;
        ButtonConsoleControlType.EventButtonSelected -= ButtonConsoleControlType_EventButtonSelected;

        base.OnDestroy();
    }

    public sealed override void Init(ButtonConsoleControlType.EControlType eControlType)
    {
        base.Init(eControlType);

        _Name.SetColorKeepAlpha(_ColorNameNotSelected);
        UpdateValue();
    }

    protected sealed override void EvSelected()
    {
        base.EvSelected();
        _Name.SetColorKeepAlpha(_ColorNameSelected);
    }

    protected sealed override void EvUnselected()
    {
        base.EvUnselected();
        _Name.SetColorKeepAlpha(_ColorNameNotSelected);
    }

    /// <summary>
    /// The base call plays the touch sound. m_bEnabled is flipped and written to the chosen flag,
    /// and UpdateValue reads it straight back, so the row shows the new state before listeners hear
    /// of it.
    /// </summary>
    public sealed override void EvButtonControlsPressed(ButtonConsoleControlType.EControlType eControlType)
    {
        base.EvButtonControlsPressed(eControlType);

        m_bEnabled = !m_bEnabled;

        switch (_TargetValue)
        {
            case ControlUsage.Autofire:
                {
                    if (_PlayerId == 0)
                    {
                        if (_ControllerType == ControllerType.Keyboard)
                        {
                            GameInput.P1Autofire = m_bEnabled;
                        }
                        else
                        {
                            GameInput.P1AutofirePad = m_bEnabled;
                        }
                    }
                    else
                    {
                        if (_ControllerType == ControllerType.Keyboard)
                        {
                            GameInput.P2Autofire = m_bEnabled;
                        }
                        else
                        {
                            GameInput.P2AutofirePad = m_bEnabled;
                        }
                    }
                }
                break;

            case ControlUsage.Vibration:
                {
                    if (_PlayerId == 0)
                    {
                        GameInput.P1Vibration = m_bEnabled;
                    }
                    else
                    {
                        GameInput.P2Vibration = m_bEnabled;
                    }
                }
                break;
        }

        UpdateValue();

        // Every row of this type hears this, the sender included, but only rows that list the
        // sender in _ConnectedControls react.
        if (EventValueChanged != null)
        {
            EventValueChanged(this);
        }
    }

    /// <summary>
    /// Each yield return null waits one frame, so the reload happens two frames after the
    /// selection.
    /// </summary>
    private System.Collections.IEnumerator DelayedUpdateValue()
    {
        yield return null;
        yield return null;
        UpdateValue();
    }

    /// <summary>
    /// GameInput is the source of truth: m_bEnabled is overwritten from the flag, and the label
    /// text and value color follow it.
    /// </summary>
    private void UpdateValue()
    {
        switch (_TargetValue)
        {
            case ControlUsage.Autofire:
                {
                    if (_PlayerId == 0)
                    {
                        if (_ControllerType == ControllerType.Keyboard)
                        {
                            m_bEnabled = GameInput.P1Autofire;
                        }
                        else
                        {
                            m_bEnabled = GameInput.P1AutofirePad;
                        }
                    }
                    else
                    {
                        if (_ControllerType == ControllerType.Keyboard)
                        {
                            m_bEnabled = GameInput.P2Autofire;
                        }
                        else
                        {
                            m_bEnabled = GameInput.P2AutofirePad;
                        }
                    }
                }
                break;

            case ControlUsage.Vibration:
                {
                    if (_PlayerId == 0)
                    {
                        m_bEnabled = GameInput.P1Vibration;
                    }
                    else
                    {
                        m_bEnabled = GameInput.P2Vibration;
                    }
                }
                break;
        }

        _Value.text = m_bEnabled ? TSingleton<LocalizationManager>.singleton.GetText(_LID_ON) : TSingleton<LocalizationManager>.singleton.GetText(_LID_OFF);
        _Value.SetColorKeepAlpha(m_bEnabled ? _ColorValueSelected : _ColorValueNotSelected);
    }

    /// <summary>
    /// The value copied from the other row is at once overwritten by UpdateValue with this row's
    /// own GameInput flag, so the row ends up showing that flag's current state.
    /// </summary>
    private void ControlsActionBindingEntryAutofire_EventValueChanged(ControlsActionBindingEntryAutofire other)
    {
        if (_ConnectedControls != null && _ConnectedControls.Contains(other))
        {
            m_bEnabled = other.m_bEnabled;
            UpdateValue();
        }
    }
}
