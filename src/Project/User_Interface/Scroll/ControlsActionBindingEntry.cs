/*
 * Base class for one row of a controls-binding list, grouped by the control type passed to Init.
 * Every instance listens to PanelControlsBinding's selection event. The chosen entry marks itself
 * selected, and other selected entries of the same control type unmark themselves, through virtual
 * hooks that subclasses extend. Subclasses also use the protected helpers to announce the start
 * and end of a key binding.
 */
using System;
using UnityEngine;

public class ControlsActionBindingEntry : MonoBehaviour
{
    public static event Action<ControlsActionBindingEntry> EventStartBindingKey;
    public static event Action<ControlsActionBindingEntry> EventEndBindingKey;

    protected bool m_bSelected = false;
    protected ButtonConsoleControlType.EControlType m_eControlType = ButtonConsoleControlType.EControlType.Gamepad_P1;
    public ButtonConsoleControlType.EControlType ControlType { get { return m_eControlType; } }

    public bool IsSelected { get { return m_bSelected; } }

    protected virtual void Awake()
    {
        // Paired with the removal in OnDestroy so the static event holds no destroyed entry.
        PanelControlsBinding.EventOptionSelected += EvActionSelected;
    }

    protected virtual void OnDestroy()
    {
        PanelControlsBinding.EventOptionSelected -= EvActionSelected;
    }

    public virtual void Init(ButtonConsoleControlType.EControlType eControlType)
    {
        m_bSelected = false;
        m_eControlType = eControlType;
    }

    public virtual void EvActionSelected(ControlsActionBindingEntry pEntry)
    {
        if (pEntry.ControlType == ControlType)
        {
            if (pEntry == this)
            {
                EvSelected();
            }
            else if (m_bSelected)
            {
                EvUnselected();
            }
        }
    }

    protected virtual void EvSelected()
    {
        m_bSelected = true;
    }

    protected virtual void EvUnselected()
    {
        m_bSelected = false;
    }

    public virtual void EvButtonControlsPressed(ButtonConsoleControlType.EControlType eControlType)
    {
        TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
    }

    protected void FireEventStartBindingKey()
    {
        if (EventStartBindingKey != null)
            EventStartBindingKey(this);
    }

    protected void FireEventEndBindingKey()
    {
        if (EventEndBindingKey != null)
            EventEndBindingKey(this);
    }

    #region DEBUG
    /// <summary>
    /// Calls to this method are dropped at compile time, arguments included, unless
    /// DEBUG_BINDING_INPUTS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_BINDING_INPUTS")]
    protected void Log(string strLog)
    {
        Debug.Log(GetType().Name + " -> " + strLog);
    }
    #endregion
}
