/*
 * Menu option for the local tournament leaderboard that relabels itself each time the leaderboards
 * dialog is shown, and reports selection and gamepad presses through static events. Its
 * subscription to the dialog lasts from Awake to OnDestroy.
 */
using I2.Loc;
using System;
using UnityEngine;

public class ButtonConsoleLeaderboardTournamentLocal : ButtonConsoleSelectOption {
  [Header( "Button Settings" )]
  public string _LIDName;

  public static event Action<ButtonConsoleLeaderboardTournamentLocal> EventButtonSelected;
  public static event Action<ButtonConsoleLeaderboardTournamentLocal> EventButtonUnselected;

  public static event Action<ButtonConsoleLeaderboardTournamentLocal> EventButtonPressed;

  protected sealed override void Awake() {
    base.Awake();
    DialogConsoleLeaderboards.EventShowed += EvDialogShowed;
  }

  void OnDestroy() {
    DialogConsoleLeaderboards.EventShowed -= EvDialogShowed;
  }

  void EvDialogShowed(DialogConsoleLeaderboards pDialog){
   // Rebuilt on every show from the localized text of _LIDName, a space and the country code, so a
   // language change is picked up the next time the dialog opens.
   _Name.text= TSingleton<LocalizationManager>.singleton.GetText(_LIDName) +" "+ IDEtceteraWrapper.GetCountryCode();
  }

  protected override void SetSelected(bool bSelected) {
    if (!bSelected && IsSelected && EventButtonUnselected != null) EventButtonUnselected(this);

    base.SetSelected(bSelected);

    if (bSelected)  _BtnConfirm.SetActive(true);

    if (bSelected && EventButtonSelected != null) EventButtonSelected(this);
  }

  public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1) {
    if (EventButtonPressed != null)
      EventButtonPressed(this);
  }
}
