/*
 * Shows a timed hint for the laser, shield and megabomb buttons, armed only when the save holds an
 * upgraded powerup and the same stage-5 rule as the fire hint allows it. It first appears after
 * the fly-in and comes back after every resume from the pause menu until one of the three buttons
 * is pressed. Each run refreshes the labels from player 0's Rewired bindings, shows only the
 * powerups the player owns, and hides the fader after _DelayToHideTutorial seconds, or at once on
 * game over or stage completion.
 */
using I2.Loc;
using Rewired;
using System.Collections;
using UnityEngine;

public class GamePanelTutorialGamepadPowerups : MonoBehaviour {
  public DialogFadeInOut _Fader;
  public float _DelayToStartTutorial;
  public float _DelayToHideTutorial = 3f;

  public GameObject _Laser;
  public GameObject _EnergyShield;
  public GameObject _MegaBomb;

  //pad
  public TextMesh _TextShield;
  public TextMesh _TextLaser;
  public TextMesh _TextMegabomb;
  //kbd
  public TextMesh _TextShieldKbd;
  public TextMesh _TextLaserKbd;
  public TextMesh _TextMegabombKbd;

  public BorderedGUI _ButtonShieldPad;
  public BorderedGUI _ButtonLaserPad;
  public BorderedGUI _ButtonBombPad;
  public BorderedGUI _ButtonShieldKbd;
  public BorderedGUI _ButtonLaserKbd;
  public BorderedGUI _ButtonBombKbd;

  public float _MaxNoScaleWidth;


  IEnumerator m_EnumeratorTutorial;

  static bool m_bFirePressed = false;
  public static bool HasPlayedTutorial{
    get {return m_bFirePressed;}
    set { m_bFirePressed = value;}
  }

  void OnDestroy() {
    Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
    // Start adds this handler twice and each -= removes one occurrence, so both lines are needed
    // to detach it fully.
    DialogConsolePauseMenu.EventBtnResumePressed -= EvButonReminder;
    DialogConsolePauseMenu.EventBtnResumePressed -= EvButonReminder;
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
    Stage.EventGameOver -= EvGameOver;
    Stage.EventStageCompleted -= EvStageCompleted;

    // The coroutine lives on CoroutineManager, so it is stopped there; the reference is null when
    // none is running.
    if ( m_EnumeratorTutorial!=null && TSingleton<CoroutineManager>.IsSingletonCreated) TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_EnumeratorTutorial);
  }

  void Start() {
    _Fader.SetVisible(false);
    if (SaveGame.HasUpgradedAnyPowerup) {
      if (GameSettings.SelectedStage != 5 || TSingleton<CardsManager>.singleton.HasDisableEMPField) {

        HasPlayedTutorial = false;
        Player.EventEndAnimFlyIntoStage += EvEndAnimFlyIntoStage;
        DialogConsolePauseMenu.EventBtnResumePressed += EvButonReminder;
        DialogConsolePauseMenu.EventBtnResumePressed += EvButonReminder;
      }
    }
  }

  /// <summary>
  /// Runs on each resume; once the hint has been played the coroutine finds the flag set and shows
  /// nothing.
  /// </summary>
  void EvButonReminder() {
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    UpdateMapping();

    m_EnumeratorTutorial = DelayedShowTutorial();
    TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_EnumeratorTutorial);
  }

  void EvEndAnimFlyIntoStage(Player pPlayer) {
    Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;   
    GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    UpdateMapping();

    m_EnumeratorTutorial = DelayedShowTutorial();
    TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_EnumeratorTutorial);
  }

  void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID) {
    // Any one of the three powerup buttons counts as playing the hint.
    if(eButton == GameInput.EVirtualButton.Laser || eButton== GameInput.EVirtualButton.Shield || eButton== GameInput.EVirtualButton.Megabomb){
      GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
      GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
      Stage.EventGameOver -= EvGameOver;
      Stage.EventStageCompleted -= EvStageCompleted;
      HasPlayedTutorial = true;
      _Fader.Visible = false;
      // Stops the running coroutine so its wait and hide steps are dropped, and clears the field
      // so OnDestroy has nothing left to stop.
      if (m_EnumeratorTutorial != null) {
        TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_EnumeratorTutorial);
        m_EnumeratorTutorial = null;
      }
    }
  }

  IEnumerator DelayedShowTutorial() {
    if (_DelayToStartTutorial > 0)
      yield return new WaitForSeconds(_DelayToStartTutorial);

    if (!HasPlayedTutorial) {
      GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
      GameInput.EventControllerTypeChanged += EvDefaultGamePadChanged;
      Stage.EventGameOver -= EvGameOver;
      Stage.EventGameOver += EvGameOver;
      Stage.EventStageCompleted -= EvStageCompleted;
      Stage.EventStageCompleted += EvStageCompleted;

      // Each icon shows when its upgrade level is zero or above or at least one has been
      // collected; the others stay hidden.
      _Laser.SetActive(SaveGame.UpgradeLevelLaser >= 0 || SaveGame.CollectedNumLaser > 0);
      _EnergyShield.SetActive(SaveGame.UpgradeLevelEnergyShield >= 0 || SaveGame.CollectedNumEnergyShield > 0);
      _MegaBomb.SetActive(SaveGame.UpgradeLevelMegaBomb >= 0 || SaveGame.CollectedNumMegaBomb > 0);

      _Fader.Visible = true;

      // Stays up for _DelayToHideTutorial seconds, 3 by default, then hides even without a press;
      // the flag stays false, so the next resume shows it again.
      yield return new WaitForSeconds(_DelayToHideTutorial);

      _Fader.Visible = false;
    }
    // Cleared at the end so OnDestroy and the press handler don't stop a finished coroutine.
    m_EnumeratorTutorial = null;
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

  void UpdateMapping() {
    Rewired.Player player = ReInput.players.GetPlayer(0);

    // Action ids 6, 5 and 7 feed the shield, laser and megabomb labels; pad buttons start at width
    // 10 and keyboard ones at 8, and the other set is hidden.
    if (GameInput.MainControllerType == ControllerType.Joystick) {
      _ButtonShieldKbd.gameObject.SetActive(false);
      _ButtonLaserKbd.gameObject.SetActive(false);
      _ButtonBombKbd.gameObject.SetActive(false);
      
      UpdateTextAndButton(_TextShield, _ButtonShieldPad, GetActionKey(player.controllers.Joysticks[0], 6), 10);
      UpdateTextAndButton(_TextLaser, _ButtonLaserPad, GetActionKey(player.controllers.Joysticks[0], 5),10);
      UpdateTextAndButton(_TextMegabomb, _ButtonBombPad, GetActionKey(player.controllers.Joysticks[0], 7), 10);
    } else {
      _ButtonShieldPad.gameObject.SetActive(false);
      _ButtonLaserPad.gameObject.SetActive(false);
      _ButtonBombPad.gameObject.SetActive(false);
      
      UpdateTextAndButton(_TextShieldKbd, _ButtonShieldKbd, GetActionKey(player.controllers.Keyboard, 6), 8);
      UpdateTextAndButton(_TextLaserKbd, _ButtonLaserKbd, GetActionKey(player.controllers.Keyboard, 5), 8);
      UpdateTextAndButton(_TextMegabombKbd, _ButtonBombKbd, GetActionKey(player.controllers.Keyboard, 7), 8);
    }
  }

  #region Read Input Mappings
  /// <summary>
  /// Same lookup as the fire hint: category 1, layout 0 of player 0's map, first binding of the
  /// action, which must exist.
  /// </summary>
  private string GetActionKey(Controller controller, int action) {
    Rewired.Player player = ReInput.players.GetPlayer(0);
    int categotyid = 1;
    ControllerMap map = player.controllers.maps.GetMap(controller.type, controller.id, categotyid, 0);

    ActionElementMap[] aems = map.GetElementMapsWithAction(action);
    
    return aems[0].elementIdentifierName;
  }
  #endregion

  void UpdateTextAndButton(TextMesh tMesh, BorderedGUI button, string text, float baseButtonWidth) {
    tMesh.text = text;
    // Multi-character labels use size 0.6 and single characters 0.8, both smaller than in the fire
    // hint.
    if(text.Length>1)
      tMesh.characterSize=.6f;
    else 
      tMesh.characterSize=.8f;
    button.gameObject.SetActive(true);
    float textWidth = tMesh.GetComponent<MeshRenderer>().bounds.size.x;
   
    // Widened only by the overflow: base 8, limit 1.0, text 1.4 gives 8.4; unlike the fire hint,
    // no pivot is moved.
    if (textWidth > _MaxNoScaleWidth) {
      button.Szerokosc = baseButtonWidth + (textWidth - _MaxNoScaleWidth);
    }
  }
}
