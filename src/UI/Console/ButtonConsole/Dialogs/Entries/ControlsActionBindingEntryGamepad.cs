/*
 * Captures the next gamepad virtual button for one binding row and shows its name. A press on the
 * row switches GameInput off, clears the value and shows a blinking line. It then raises the
 * start-binding event and, two frames later, listens for buttons that arrive while input is
 * inactive. The first such button is written to the value text and the listener is removed. The
 * line is hidden, the end-binding event is raised, and GameInput is switched back on one frame
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class ControlsActionBindingEntryGamepad : ControlsActionBindingEntry {

    #region VARIABLES
    public TextMesh _Name;
    public TextMesh _Value;

    public SOColor _ColorNameSelected;
    public SOColor _ColorNameNotSelected;

    public GameObject _BlinkingLine;

    private bool m_bIsBindingKey = false;
    #endregion


    #region PROPERTIES
    #endregion


    #region FUNCTIONS
    #region INHERITED
    protected override sealed void Awake() {
        base.Awake();

    }

    protected override sealed void OnDestroy() {
        // Removes the listener in case the row is destroyed while it is still waiting for a
        // button.
        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;

        base.OnDestroy();
    }

    public override sealed void Init(ButtonConsoleControlType.EControlType eControlType) {

        base.Init(eControlType);

        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameNotSelected);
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

        GameInput.IsActive = false; // To prevent other inputs from registering

        //Value text
        _Value.text = string.Empty;

        //Enable blink
        _BlinkingLine.SetActive(true);

        FireEventStartBindingKey();

        StartCoroutine(DelayedRegisterToInputs());
    }

    /// <summary>
    /// Waiting two frames keeps button events raised in the frame of the opening press away from
    /// the handler. Removing before adding keeps a single subscription, even after repeated
    /// presses.
    /// </summary>
    private IEnumerator DelayedRegisterToInputs() {
        yield return null;
        yield return null;

        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;
        GameInput.EventVirtualButtonPressedInactive += GameInput_EventVirtualButtonPressedInactive;
    }

    /// <summary>
    /// The first button reported while input is inactive becomes the shown value; unsubscribing
    /// here makes sure only that one button is taken.
    /// </summary>
    private void GameInput_EventVirtualButtonPressedInactive(GameInput.EVirtualButton eButton, int nPlayerID) {

        _Value.text = eButton.ToString();

        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;

        // Disable blink
        _BlinkingLine.SetActive(false);

        FireEventEndBindingKey();

        StartCoroutine(DelayedActivateInputs());
    }

    /// <summary>
    /// GameInput stays inactive for the rest of the frame in which the button was captured.
    /// </summary>
    private IEnumerator DelayedActivateInputs() {
        yield return null;
        GameInput.IsActive = true;
    }
    #endregion

    
    
    #endregion
}
