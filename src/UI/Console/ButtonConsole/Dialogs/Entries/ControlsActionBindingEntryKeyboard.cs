/*
 * Lets one row remap a Rewired action to a new keyboard or first-joystick element, and shows the
 * current binding name. As in the other binding rows, lookups run from player to controller to
 * controller map to element map on every read. A press on an active row switches GameInput off and
 * shows a blinking line. It then fills an InputMapper context with the action, axis range, map and
 * element to replace, and starts the mapper two frames later. When the mapper stops, the line is
 * hidden, the end-binding event is raised and input is re-enabled one frame later. The shown name
 * refreshes on the end-binding event, controls reset, mapping refresh, controller changes and
 * control-button selection.
 */
using UnityEngine;
using System;
using Rewired;
using System.Collections;

public class ControlsActionBindingEntryKeyboard : ControlsActionBindingEntry {

    #region VARIABLES
    public TextMesh _Name;
    public TextMesh _Value;

    public SOColor _ColorNameSelected;
    public SOColor _ColorNameNotSelected;

    public GameObject _BlinkingLine;

    public int _PlayerId = 0;
    [ActionIdProperty(typeof(RewiredConsts.Action))]
    public int _RewiredAction;
    [ActionIdProperty(typeof(RewiredConsts.Category))]
    public int _RewiredCategory;
    public Pole _RewiredAxisContribution;
    public AxisRange _RewiredAxisRange;
    public ControllerType _ControllerType;

    private bool m_bIsBindingKey = false;

    /// <summary>
    /// One context is reused for every capture; its fields are overwritten on each press before the
    /// mapper starts.
    /// </summary>
    private InputMapper.Context imContext;
    private InputMapper inputMapper;
    #endregion

    #region PROPERTIES
    private Rewired.Player player {
        get {
            return ReInput.players.GetPlayer(_PlayerId);
        }
    }

    /// <summary>
    /// Both supported controller types return the resolved controller's map in layout 0 of the
    /// configured category. Other types, or no controller, give null.
    /// </summary>
    private ControllerMap controllerMap {
        get {

            if (controller == null)
                return null;

            switch (_ControllerType) {
                case ControllerType.Keyboard:
                    return player.controllers.maps.GetMap(controller.type, controller.id, _RewiredCategory, 0);
                case ControllerType.Joystick:
                    return player.controllers.maps.GetMap(controller.type, controller.id, _RewiredCategory, 0);
            }
            return null;
        }
    }

    /// <summary>
    /// Keyboard gives the player's keyboard. Joystick gives only the first joystick, or null when
    /// the player has none.
    /// </summary>
    private Controller controller {
        get {
            switch (_ControllerType) {
                case ControllerType.Keyboard:
                    return player.controllers.Keyboard;
                case ControllerType.Joystick:
                    if (player.controllers.Joysticks.Count > 0)
                        return player.controllers.Joysticks[0];
                    break;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns the last element bound to the action whose axis contribution matches the configured
    /// pole, or null when there is no map or no match.
    /// </summary>
    private ActionElementMap actionElementMap {
        get {
            ActionElementMap result = null;

            if (controllerMap != null) {
                var elements = controllerMap.GetElementMapsWithAction(_RewiredAction);
                for (int cnt = 0; cnt < elements.Length; ++cnt) {
                    if (elements[cnt].axisContribution == _RewiredAxisContribution) {
                        result = elements[cnt];
                    }
                }
            }

            return result;
        }
    }
    #endregion

    #region FUNCTIONS
    protected override sealed void Awake() {
        base.Awake();

        EventEndBindingKey += ControlsActionBindingEntry_EventEndBindingKey;

        DialogConsoleControls.EventResetControlsConfirmed += UpdateValue;
        DialogConsoleControls.EventRefreshMapping += UpdateValue;
        ButtonConsoleControlType.EventButtonSelected += ButtonConsoleControlType_EventButtonSelected;

        GameInput.EventControllersChanged += GameInput_EventControllersChanged;

        // Modifier keys such as Shift can become a binding on their own once held for 0.1 seconds.
        // Modifier-plus-key combinations are not accepted.
        inputMapper = new InputMapper();
        inputMapper.options.allowKeyboardModifierKeyAsPrimary = true;
        inputMapper.options.allowKeyboardKeysWithModifiers = false;
        inputMapper.options.holdDurationToMapKeyboardModifierKeyAsPrimary = 0.1f;

        // The mapper's stop event drives the end of a capture: it hides the line, raises the
        // end-binding event and re-enables GameInput.
        inputMapper.StoppedEvent += InputMapper_StoppedEvent;
        imContext = new InputMapper.Context();
    }

    /// <summary>
    /// StartCoroutine needs an active GameObject, so hidden rows skip the delayed refresh.
    /// </summary>
    private void GameInput_EventControllersChanged() {
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUpdateValue());
    }

    private void ButtonConsoleControlType_EventButtonSelected(ButtonConsoleControlType obj) {
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUpdateValue());
    }



    private void ControlsActionBindingEntry_EventEndBindingKey(ControlsActionBindingEntry obj) {
        UpdateValue();
    }

    /// <summary>
    /// Shows the element's identifier name up to the first " +". For a name of the form "A + B",
    /// only "A" is displayed. With no element map, or no name, the value is empty.
    /// </summary>
    private void UpdateValue() {
        var senseBtnMap = actionElementMap;
        if (senseBtnMap != null) {
            string s = senseBtnMap.elementIdentifierName;
            if (s != null) {
                s = s.Split(new string[] { " +" }, StringSplitOptions.RemoveEmptyEntries)[0];
                _Value.text = s;
            } else {
                _Value.text = String.Empty;
            }
        } else {
            _Value.text = String.Empty;
        }
    }

    /// <summary>
    /// Start shows the element's key code. Later refreshes through UpdateValue replace it with the
    /// identifier name.
    /// </summary>
    protected void Start() {
        var senseBtnMap = actionElementMap;
        
        if (senseBtnMap != null) {
            _Value.text = senseBtnMap.keyCode.ToString();
        }
    }

    protected override sealed void OnDestroy() {
        EventEndBindingKey -= ControlsActionBindingEntry_EventEndBindingKey;
        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;

        DialogConsoleControls.EventResetControlsConfirmed -= UpdateValue;
        DialogConsoleControls.EventRefreshMapping -= UpdateValue;
        ButtonConsoleControlType.EventButtonSelected -= ButtonConsoleControlType_EventButtonSelected;

        GameInput.EventControllersChanged -= GameInput_EventControllersChanged;

        // The stop event is unhooked before the mapper reference is dropped.
        inputMapper.StoppedEvent -= InputMapper_StoppedEvent;
        inputMapper = null;

        base.OnDestroy();
    }

    public override sealed void Init(ButtonConsoleControlType.EControlType eControlType) {

        base.Init(eControlType); // Must be first!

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
        // Presses on a hidden row are ignored entirely, including the base handling, because the
        // capture relies on coroutines.
        if (gameObject.activeInHierarchy) {

            base.EvButtonControlsPressed(eControlType);
            GameInput.IsActive = false; // To prevent other inputs from registering

            //Value text
            _Value.text = string.Empty;

            //Enable blink
            _BlinkingLine.SetActive(true);

            // The map and element are read now, so the mapper works on the element that was bound
            // at the time of the press.
            imContext.actionId = _RewiredAction;
            imContext.actionRange = _RewiredAxisRange;
            imContext.controllerMap = controllerMap;
            imContext.actionElementMapToReplace = actionElementMap;


            // Set as soon as a capture begins, before any key arrives; nothing in this class
            // resets it.
            GameInput.ControlsRemapped = true;

            FireEventStartBindingKey();

            StartCoroutine(DelayedRegisterToInputs());
        }
    }

    /// <summary>
    /// Waits two frames so events from the opening press are past before the mapper listens. The
    /// capture gives up after 5 seconds. Mouse X and Y movement is ignored. Conflicts with other
    /// bindings are not checked and are ignored if found.
    /// </summary>
    private System.Collections.IEnumerator DelayedRegisterToInputs() {
        yield return null;
        yield return null;

        inputMapper.options.timeout = 5f;
        inputMapper.options.ignoreMouseXAxis = true;
        inputMapper.options.ignoreMouseYAxis = true;
        inputMapper.options.checkForConflicts = false;
        inputMapper.options.defaultActionWhenConflictFound = InputMapper.ConflictResponse.Ignore;

        inputMapper.Start(imContext);
    }

    /// <summary>
    /// The refresh runs two frames after the coroutine starts, so binding changes made in those
    /// frames are shown.
    /// </summary>
    private System.Collections.IEnumerator DelayedUpdateValue() {
        yield return null;
        yield return null;
        UpdateValue();
    }



    private void InputMapper_StoppedEvent(InputMapper.StoppedEventData obj) {
        StopListeningToMapper();
    }

    private void StopListeningToMapper() {
        // Disable blink
        _BlinkingLine.SetActive(false);

        FireEventEndBindingKey();

        StartCoroutine(DelayedActivateInputs());
    }



    #region Unused ?
    /// <summary>
    /// Writes the button name, removes its own listener, hides the line, raises the end-binding
    /// event and re-enables input one frame later.
    /// </summary>
    private void GameInput_EventVirtualButtonPressedInactive(GameInput.EVirtualButton eButton, int nPlayerID) {

        _Value.text = eButton.ToString();

        GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;

        // Disable blink
        _BlinkingLine.SetActive(false);

        FireEventEndBindingKey();

        StartCoroutine(DelayedActivateInputs());
    }
    #endregion

    /// <summary>
    /// GameInput stays off for the rest of the frame in which the capture ended.
    /// </summary>
    private System.Collections.IEnumerator DelayedActivateInputs() {
        yield return null;
        GameInput.IsActive = true;
    }
    #endregion
}
