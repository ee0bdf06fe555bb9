/*
 * Assigns the parent control's joystick to player 0 or player 1, and shows the player as 1 or 2.
 * The joystick id comes from the parent control's joystick-id event. UpdateValue finds which of
 * the two players holds that joystick, and gives it to player 0 when neither does. A press flips
 * between the players and moves the joystick there. An input lock lets only one flip through until
 * a virtual button is released or the row is selected or unselected, two frames later. Each change
 * raises a static event with this row as the sender.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using System;

public class ControlsActionBindingEntryPlayer : ControlsActionBindingEntry {

    #region EVENTS
    public static event System.Action<ControlsActionBindingEntryPlayer> EventValueChanged;
    #endregion

    #region VARIABLES
    public TextMesh _Name;
    public TextMesh _Value;

    public SOColor _ColorNameSelected;
    public SOColor _ColorNameNotSelected;
    public SOColor _ColorValueSelected;
    public SOColor _ColorValueNotSelected;

    private bool m_bIsBindingKey = false;

    public ButtonConsoleControlType _ParentControl;
    /// <summary>
    /// Set after a flip and cleared two frames after a virtual button release or a selection
    /// change, so a single held press flips the player only once.
    /// </summary>
    bool m_bLockInput = false;
    /// <summary>
    /// Written only from EventJoystickIdChanged for _ParentControl; until then it keeps the int
    /// default of 0.
    /// </summary>
    int m_joystickId;
    int playerId = 1;
    #endregion

    public int JoystickID {
        get {
            return m_joystickId;
        }
    }

    public int PlayerID {
        get {
            return playerId;
        }
    }

    #region FUNCTIONS
    #region INHERITED
    override protected sealed void Awake() {
        base.Awake();

        m_bLockInput = false;

        ButtonConsoleControlType.EventJoystickIdChanged += ButtonConsoleControlType_EventJoystickIdChanged;

        GameInput.EventVirtualButtonReleased += GameInput_EventVirtualButtonReleased;
        ButtonConsoleControlType.EventButtonSelected += ButtonConsoleControlType_EventButtonSelected;
    }

    private void GameInput_EventVirtualButtonReleased(GameInput.EVirtualButton arg1, int arg2) {
        // A coroutine cannot start on an inactive GameObject, so hidden rows stay locked until
        // they are selected or initialized again.
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUnlock());
    }

    private void ButtonConsoleControlType_EventJoystickIdChanged(ButtonConsoleControlType obj) {
        // The event is static, so every row receives it; only the row whose parent raised it takes
        // the id.
        if (obj == _ParentControl) {
            m_joystickId = obj.JoystickId;
        }

    }



    override protected sealed void OnDestroy() {
        ButtonConsoleControlType.EventButtonSelected -= ButtonConsoleControlType_EventButtonSelected;
        ButtonConsoleControlType.EventJoystickIdChanged -= ButtonConsoleControlType_EventJoystickIdChanged;
        GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;

        base.OnDestroy();
    }

    override public sealed void Init(ButtonConsoleControlType.EControlType eControlType) {
        base.Init(eControlType);

        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameNotSelected);
        m_bLockInput = false;

        UpdateValue();
    }

    //EventButtonSelected listener
    private void ButtonConsoleControlType_EventButtonSelected(ButtonConsoleControlType obj) {
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUpdateValue());
    }

    private System.Collections.IEnumerator DelayedUpdateValue() {
        yield return null;
        yield return null;
        UpdateValue();
    }

    private System.Collections.IEnumerator DelayedUnlock() {

        yield return null;
        yield return null;

        m_bLockInput = false;
    }

    /// <summary>
    /// Player 0 is checked first, then player 1. If neither holds the joystick, it is added to
    /// player 0. The event is raised on every call, even when the player did not change.
    /// </summary>
    private void UpdateValue() {
        int newPlayerIndex = -1;

        if (Rewired.ReInput.players.GetPlayer(0).controllers.GetController<Joystick>(m_joystickId) != null) {
            newPlayerIndex = 0;
        }
        else if (Rewired.ReInput.players.GetPlayer(1).controllers.GetController<Joystick>(m_joystickId) != null) {
            newPlayerIndex = 1;
        }
        else {
            //Default joystick to the first player controller
            newPlayerIndex = 0;
            Rewired.ReInput.players.GetPlayer(0).controllers.AddController<Joystick>(m_joystickId, true);
        }

        playerId = newPlayerIndex;
        // Shows the 1-based number: player index 0 shows "1" and index 1 shows "2".
        _Value.text = String.Empty + (1 + playerId) ;

        if (EventValueChanged != null)
            EventValueChanged.Invoke(this);
    }

    override protected sealed void EvSelected() {
        base.EvSelected();

        // Unlocking on selection changes lets the next press through even when no virtual button
        // release arrives.
        StartCoroutine(DelayedUnlock());
        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameSelected);
    }

    override protected sealed void EvUnselected() {
        base.EvUnselected();


        StartCoroutine(DelayedUnlock());
        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameNotSelected);
    }

    override public sealed void EvButtonControlsPressed(ButtonConsoleControlType.EControlType eControlType) {
        base.EvButtonControlsPressed(eControlType);
        if (!m_bLockInput)
        {
            m_bLockInput = true;

            // Toggles between the two players: (0 + 1) % 2 = 1 and (1 + 1) % 2 = 0.
            playerId = (playerId +1)% 2;


            // The true argument asks Rewired to remove the joystick from other players, so only
            // the new player keeps it.
            Rewired.ReInput.players.GetPlayer(playerId).controllers.AddController<Joystick>(m_joystickId, true);


            _Value.text = String.Empty + (1 + playerId);


            if (EventValueChanged != null)
                EventValueChanged.Invoke(this);
        }
    }
    #endregion



    #endregion
}
