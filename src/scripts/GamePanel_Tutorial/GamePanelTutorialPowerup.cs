/*
 * Shows a hint about powerups to non-joystick players, remembered across sessions in PlayerPrefs.
 * Pressing start in the equip-ship dialog arms it for any stage but 5 when the save has a powerup;
 * after the fly-in a delayed coroutine shows it if unplayed. Opening the slow-motion powerup
 * dialog marks it played and hides it, while game over or stage completion only hides it.
 */
using I2.Loc;
using Rewired;
using System.Collections;
using UnityEngine;

public class GamePanelTutorialPowerup : MonoBehaviour {
  public DialogFadeInOut _Fader;
  public float _DelayToStartTutorial;
  
  IEnumerator m_Enumerator;

  public static bool HasPlayedTutorial {
    // Stored under "PlayedTutorialPowerups" as 1 or 0, so unlike the static flags of the other
    // hints it survives a restart.
    get { return PlayerPrefsWrapper.GetInt("PlayedTutorialPowerups", 0) == 1; }
    set { PlayerPrefsWrapper.SetInt("PlayedTutorialPowerups", value ? 1 : 0); }
  }

  void Awake() {
    // Subscribed from Awake, earlier than Start, and dropped after the first press by the handler
    // itself.
    DialogConsoleEquipShip.EventStartStagePressed += EvBtnStartStagePressed;
  }

  void OnDestroy() {
    DialogConsoleEquipShip.EventStartStagePressed -= EvBtnStartStagePressed;
    Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
    DialogSlomoPowerups.EventDialogShowed -= EvEnabledSlowMotion;
    GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
    Stage.EventGameOver -= EvGameOver;
    Stage.EventStageCompleted -= EvStageCompleted;

    if(m_Enumerator != null && TSingleton<CoroutineManager>.IsSingletonCreated) TSingleton<CoroutineManager>.singleton.StopChildCoroutine(m_Enumerator);
  }

  void Start() {
    _Fader.SetVisible( false );
  }

  void EvBtnStartStagePressed() {
    DialogConsoleEquipShip.EventStartStagePressed -= EvBtnStartStagePressed;
    if(GameSettings.SelectedStage != 5 && SaveGame.HasAnyPowerup) {
      Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
      Player.EventEndAnimFlyIntoStage += EvEndAnimFlyIntoStage;
    }
  }

  void EvEndAnimFlyIntoStage(Player pPlayer) {
    Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
    DialogSlomoPowerups.EventDialogShowed -= EvEnabledSlowMotion;
    DialogSlomoPowerups.EventDialogShowed += EvEnabledSlowMotion;
    m_Enumerator = DelayedShowTutorial();
    TSingleton<CoroutineManager>.singleton.StartChildCoroutine(m_Enumerator);
  }

  IEnumerator DelayedShowTutorial() {
    if (_DelayToStartTutorial > 0)
      yield return new WaitForSeconds(_DelayToStartTutorial);

    if (!HasPlayedTutorial) {
      GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
      GameInput.EventControllerTypeChanged += EvDefaultGamePadChanged;
      // With a joystick as main controller the fader stays hidden, but the controller-change
      // listener is already attached, so switching away from the joystick shows it.
      if (GameInput.MainControllerType != ControllerType.Joystick) {
        Stage.EventGameOver -= EvGameOver;
        Stage.EventGameOver += EvGameOver;
        Stage.EventStageCompleted -= EvStageCompleted;
        Stage.EventStageCompleted += EvStageCompleted;
        
        _Fader.Visible = true;
      }

    }
  }

  void EvGameOver() {
    _Fader.Visible = false;
  }

  void EvStageCompleted() {
    _Fader.Visible = false;
  }

  void EvEnabledSlowMotion() {
    DialogSlomoPowerups.EventDialogShowed -= EvEnabledSlowMotion;
    GameInput.EventControllerTypeChanged -= EvDefaultGamePadChanged;
    Stage.EventGameOver -= EvGameOver;
    Stage.EventStageCompleted -= EvStageCompleted;
    // Saved right away, so later stages and sessions skip the hint.
    HasPlayedTutorial = true;
    _Fader.Visible = false;
  }

  void EvDefaultGamePadChanged(ControllerType nDefaultControllerType) {
    _Fader.Visible = (GameInput.MainControllerType != ControllerType.Joystick);
  }
}
