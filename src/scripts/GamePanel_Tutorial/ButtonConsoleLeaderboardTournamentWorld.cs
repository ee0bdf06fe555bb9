/*
 * Menu option for the world tournament leaderboard; like the other leaderboard buttons it shows
 * its confirm button when selected and hands selection, deselection and gamepad presses to
 * static-event subscribers without acting on them itself.
 */
using System.Collections.Generic;using UnityEngine;using UnityEngine.Events;
using System;

public class ButtonConsoleLeaderboardTournamentWorld : ButtonConsoleSelectOption {

  public static event Action<ButtonConsoleLeaderboardTournamentWorld> EventButtonSelected;
  public static event Action<ButtonConsoleLeaderboardTournamentWorld> EventButtonUnselected;
  public static event Action<ButtonConsoleLeaderboardTournamentWorld> EventButtonPressed;

  protected override void SetSelected(bool bSelected) {
    if(!bSelected && IsSelected && EventButtonUnselected != null) EventButtonUnselected( this );

    base.SetSelected( bSelected );

    if (bSelected)
      _BtnConfirm.SetActive(true);

    if (bSelected && EventButtonSelected != null) EventButtonSelected(this);
  }

  /// <summary>
  /// Ignores performAction and playerId; the press only goes out through EventButtonPressed.
  /// </summary>
  public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1) {
    if (EventButtonPressed != null)
      EventButtonPressed(this);
  }
}
