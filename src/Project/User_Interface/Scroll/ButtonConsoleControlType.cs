/*
 * A menu button for one input scheme, keyboard or gamepad for player one or two. It reports
 * selection changes, presses and joystick id changes through static events, so listeners hear from
 * every instance and get the sender as the argument.
 */
using System;
using UnityEngine;

public class ButtonConsoleControlType : ButtonConsoleSelectOption
{
    public static event Action<ButtonConsoleControlType> EventButtonSelected;
    public static event Action<ButtonConsoleControlType> EventButtonUnselected;
    public static event Action<ButtonConsoleControlType> EventButtonPressed;
    public static event Action<ButtonConsoleControlType> EventJoystickIdChanged;

    public enum EControlType
    {
        Keyboard_P1,
        Keyboard_P2,
        Gamepad_P1,
        Gamepad_P2
    }

    [Header("Button Controls Settings")]
    public EControlType _ControlType;

    private int m_joystickId;
    public int JoystickId
    {
        get { return m_joystickId; }
        set
        {
            // The event is raised on every assignment, even when the value is unchanged.
            m_joystickId = value;
            if (EventJoystickIdChanged != null)
                EventJoystickIdChanged(this);
        }
    }

    protected override void SetSelected(bool bSelected)
    {
        // IsSelected is read before the base call, so this fires only on a change from selected to
        // unselected.
        if (!bSelected && IsSelected && EventButtonUnselected != null)
            EventButtonUnselected(this);

        base.SetSelected(bSelected);

		if (bSelected)
			_BtnConfirm.SetActive(true);

        if (bSelected && EventButtonSelected != null)
            EventButtonSelected(this);
    }

    public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        if (EventButtonPressed != null)
            EventButtonPressed(this);
    }
}
