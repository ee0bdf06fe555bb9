/*
 * Shows and toggles the invert flag of one Rewired action element, for a chosen player and
 * controller type. The player, controller, controller map and element map come from chained
 * properties that are looked up again on every read, so each read follows the current Rewired
 * state. A press flips a local flag and writes it to the element map when one is found. It then
 * redraws the value as localized text with a matching colour and raises a static event. The row
 * also redraws after a controls reset or a mapping refresh, and two frames after any control
 * button is selected.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System;

public class ControlsActionBindingEntryInvertX : ControlsActionBindingEntry {

    #region EVENTS
    public static event System.Action<ControlsActionBindingEntryInvertX> EventValueChanged;
    #endregion

    #region VARIABLES
    public TextMesh _Name;
    public TextMesh _Value;

    public SOColor _ColorNameSelected;
    public SOColor _ColorNameNotSelected;
    public SOColor _ColorValueSelected;
    public SOColor _ColorValueNotSelected;
    [ActionIdProperty(typeof(RewiredConsts.Action))]
    public int _RewiredAction;
    [ActionIdProperty(typeof(RewiredConsts.Category))]
    public int _RewiredCategory;
    public Pole _RewiredAxisContribution;
    public AxisRange _RewiredAxisRange;
    public ControllerType _ControllerType;
    public int _PlayerID;

    private bool m_bIsBindingKey = false;

    public string _LID_ON = "ID_GM_099";    // On
    public string _LID_OFF = "ID_GM_100";   // Off

    private bool m_bEnabled = false;
    #endregion


    #region PROPERTIES
    /// <summary>
    /// Looked up from ReInput on every access; nothing is cached.
    /// </summary>
    private Rewired.Player player {
        get {
            return ReInput.players.GetPlayer(_PlayerID);
        }
    }

    /// <summary>
    /// For both supported controller types this returns the resolved controller's map in layout 0
    /// of the configured category. Any other controller type, or a missing controller, gives null.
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
    /// Keyboard returns the player's keyboard. Joystick uses only the first joystick assigned to
    /// the player and gives null when the player has none.
    /// </summary>
    private Controller controller {
        get {
            switch (_ControllerType) {
                case ControllerType.Keyboard:
                    return player.controllers.Keyboard;
                case ControllerType.Joystick:
                    if (player.controllers.joystickCount > 0)
                        return player.controllers.Joysticks[0];
                    break;
            }
            return null;
        }
    }

    /// <summary>
    /// Of the elements bound to the action, this returns the last one whose axis contribution
    /// matches the configured pole. It returns null when there is no map or nothing matches. For
    /// example, if an action has a positive and a negative element and the pole is Positive, only
    /// the positive element is used.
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
    #region INHERITED
    protected override sealed void Awake() {
        base.Awake();

        DialogConsoleControls.EventResetControlsConfirmed += UpdateValue;
        DialogConsoleControls.EventRefreshMapping += UpdateValue;
        ButtonConsoleControlType.EventButtonSelected += ButtonConsoleControlType_EventButtonSelected;
    }

    protected override sealed void OnDestroy() {
        DialogConsoleControls.EventResetControlsConfirmed -= UpdateValue;
        DialogConsoleControls.EventRefreshMapping -= UpdateValue;
        ButtonConsoleControlType.EventButtonSelected -= ButtonConsoleControlType_EventButtonSelected;

        base.OnDestroy();
    }

    public override sealed void Init(ButtonConsoleControlType.EControlType eControlType) {

        base.Init(eControlType); // Must be first

        UpdateValue();
    }

    /// <summary>
    /// When no element map is found, the previous flag is kept and shown. The name colour is reset
    /// to the unselected colour on every redraw.
    /// </summary>
    private void UpdateValue() {
        var senseBtnMap = actionElementMap;

        if (senseBtnMap != null) {
            m_bEnabled = senseBtnMap.invert;
        }

        TextMeshExtension.SetColorKeepAlpha(_Name, _ColorNameNotSelected);
        _Value.text = m_bEnabled ? TSingleton<LocalizationManager>.singleton.GetText(_LID_ON) : TSingleton<LocalizationManager>.singleton.GetText(_LID_OFF);
        TextMeshExtension.SetColorKeepAlpha(_Value, m_bEnabled ? _ColorValueSelected : _ColorValueNotSelected);
    }

    /// <summary>
    /// The redraw runs two frames after the coroutine starts, so mapping changes made during those
    /// frames are shown.
    /// </summary>
    private System.Collections.IEnumerator DelayedUpdateValue() {
        yield return null;
        yield return null;
        UpdateValue();
    }

    //EventButtonSelected listener
    private void ButtonConsoleControlType_EventButtonSelected(ButtonConsoleControlType obj) {
        // StartCoroutine needs an active GameObject, so hidden rows skip the delayed redraw.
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

        // Without an element map only the local flag flips, so the shown value changes but no
        // Rewired mapping does. UpdateValue then reads the map again, so the display matches what
        // was written.
        m_bEnabled = !m_bEnabled;
        var senseBtnMap = actionElementMap;
        if (senseBtnMap != null) {
            senseBtnMap.invert = m_bEnabled;
        }
        UpdateValue();

        // The event is static and shared by all invert-X rows, so listeners receive the sender to
        // tell the rows apart.
        if (EventValueChanged != null)
            EventValueChanged.Invoke(this);
    }
    #endregion



    #endregion
}
