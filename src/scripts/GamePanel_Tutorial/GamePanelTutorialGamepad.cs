/*
 * Shows a one-time hint for the fire button when the ship arrives in a stage, labelled from player
 * 0's Rewired bindings. Start arms it on the end of the fly-in, or on the intro flight for stage 0
 * and below, unless stage 5 is played without the disable-EMP card. The armed handler runs a
 * delayed coroutine on CoroutineManager that shows the fader only if the hint is unplayed, auto
 * fire is off and primary weapons are not enabled. A Fire press, game over or stage completion
 * hides it.
 */
using I2.Loc;
using Rewired;
using System.Collections;
using UnityEngine;

public class GamePanelTutorialGamepad : MonoBehaviour {
  public DialogFadeInOut _Fader;
  public float _DelayToStartTutorial;
  
  public BorderedGUI _ButtonPad;
  public BorderedGUI _ButtonKbd;
  public TextMesh _TextPad;
  public TextMesh _TextKbd;
  
  public Transform _DescriptionPivot;
  public float _MaxNoScaleWidth;
  //ustawienie szaerokosci


  IEnumerator m_Enumerator;

  /// <summary>
  /// Static, so it outlives this object and is shared with GamePanelTutorialManager, which skips
  /// creating the hint once it is true; Start resets it whenever the hint is armed.
  /// </summary>
  static bool m_bFirePressed = false;
  public static bool HasPlayedTutorial {
    get { return m_bFirePressed; }
    set { m_bFirePressed = value; }
  }

  void OnDestroy() {
    Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
    Stage.EventGameOver -= EvGameOver;
    Stage.EventStageCompleted -= EvStageCompleted;
    Intro.EventIntroFlightFinished -= EvIntroFlightFinished;
    // The coroutine runs on CoroutineManager, not on this object, so it has to be stopped there
    // explicitly.
    if(m_Enumerator!=null && TSingleton<CoroutineManager>.IsSingletonCreated) TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_Enumerator);
  }

  void Start() {
    _Fader.SetVisible(false);
    if (GameSettings.SelectedStage != 5 || TSingleton<CardsManager>.singleton.HasDisableEMPField) {
      HasPlayedTutorial = false;

      if (GameSettings.SelectedStage > 0) {
        Player.EventEndAnimFlyIntoStage += EvEndAnimFlyIntoStage;
      } else {
        Intro.EventIntroFlightFinished += EvIntroFlightFinished;
      }

    }
  }

  void EvIntroFlightFinished() {
    Intro.EventIntroFlightFinished -= EvIntroFlightFinished;
    // Remove before add so the press handler is registered once even if it was already attached.
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;

    m_Enumerator = DelayedShowTutorial();
    TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_Enumerator);
  }

  void EvEndAnimFlyIntoStage(Player pPlayer) {
    Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;

    m_Enumerator = DelayedShowTutorial();
    TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_Enumerator);
  }

  void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID) {
    if (eButton == GameInput.EVirtualButton.Fire) {
      GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
      GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
      Stage.EventGameOver -= EvGameOver;
      Stage.EventStageCompleted -= EvStageCompleted;
      HasPlayedTutorial = true;
      _Fader.Visible = false;
    }
  }

  IEnumerator DelayedShowTutorial() {
    if (_DelayToStartTutorial > 0)
      yield return new WaitForSeconds(_DelayToStartTutorial);

    // Checked after the delay, so a Fire press during the wait, or auto fire for player 0, keeps
    // the hint from appearing.
    if (!HasPlayedTutorial && !GameInput.AutoFire(0)) {
      GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
      GameInput.EventControllerTypeChanged += EvDefaultGamePadChanged;
      if (!Player.singleton.PrimaryWeaponsEnabled) {
        Stage.EventGameOver -= EvGameOver;
        Stage.EventGameOver += EvGameOver;
        Stage.EventStageCompleted -= EvStageCompleted;
        Stage.EventStageCompleted += EvStageCompleted;

        UpdateMapping();

        _Fader.Visible = true;
      }

    }
  }

  void EvGameOver() {
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
    _Fader.Visible = false;
  }

  void EvStageCompleted() {
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
    _Fader.Visible = false;
  }

  void EvDefaultGamePadChanged(ControllerType nDefaultControllerType) {
    UpdateMapping();
  }

  #region Read Input Mappings
  /// <summary>
  /// Reads player 0's map for this controller in category 1, layout 0, and returns the element name
  /// of the first binding of the action; the action needs at least one binding there.
  /// </summary>
  private string GetActionKey(Controller controller, int action) {
    Rewired.Player player = ReInput.players.GetPlayer(0);
    int categotyid = 1;
    ControllerMap map = player.controllers.maps.GetMap(controller.type, controller.id, categotyid, 0);

    ActionElementMap[] aems = map.GetElementMapsWithAction(action);
    return aems[0].elementIdentifierName;
  }
  #endregion

  void UpdateMapping() {
    Rewired.Player player = ReInput.players.GetPlayer(0);

    // Only the main controller's hint is shown: a joystick uses the first joystick and base width
    // 12, anything else the keyboard and base width 10.
    if (GameInput.MainControllerType == ControllerType.Joystick) {
      _ButtonKbd.gameObject.SetActive(false);
      UpdateTextAndButton(_TextPad, _ButtonPad, GetActionKey(player.controllers.Joysticks[0], 4), 12);
    } else {
      _ButtonPad.gameObject.SetActive(false);
      UpdateTextAndButton(_TextKbd, _ButtonKbd, GetActionKey(player.controllers.Keyboard, 4), 10);
    }
  }

  void UpdateTextAndButton(TextMesh tMesh, BorderedGUI button, string text, float baseButtonWidth) {
    tMesh.text = text;
    if (text.Length > 1)
      tMesh.characterSize = .8f;
    else
      tMesh.characterSize = 1;
    button.gameObject.SetActive(true);
    float textWidth = tMesh.GetComponent<MeshRenderer>().bounds.size.x;

    // The button grows only by the overflow: base 12, limit 1.0, text 1.5 wide gives width 12.5;
    // narrower text leaves Szerokosc as it was.
    if (textWidth > _MaxNoScaleWidth) {
      button.Szerokosc = baseButtonWidth + (textWidth - _MaxNoScaleWidth);
    }

    // The description pivot sits half the button width to the right, e.g. 6.25 for width 12.5.
    _DescriptionPivot.localPosition = (Vector3.right * (button.Szerokosc / 2));
  }
}
