/*
 * Menu option for the friends tournament leaderboard that reports selection, deselection and
 * gamepad presses through static events shared by all instances, leaving the response to whoever
 * subscribes.
 */
using System.Collections.Generic;using UnityEngine;using UnityEngine.Events;
using System;

public class ButtonConsoleLeaderboardTournamentFriends : ButtonConsoleSelectOption {

  public static event Action<ButtonConsoleLeaderboardTournamentFriends> EventButtonSelected;
  public static event Action<ButtonConsoleLeaderboardTournamentFriends> EventButtonUnselected;
  public static event Action<ButtonConsoleLeaderboardTournamentFriends> EventButtonPressed;

  protected override void SetSelected(bool bSelected) {
    
    // Raised before base.SetSelected changes IsSelected, so listeners still see the button as
    // selected.
    if(!bSelected && IsSelected && EventButtonUnselected != null) EventButtonUnselected( this );

    base.SetSelected( bSelected );

    if (bSelected)
      _BtnConfirm.SetActive(true);
   
    if(bSelected && EventButtonSelected != null) EventButtonSelected( this );
  }

  public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1) {
    if (EventButtonPressed != null)
      EventButtonPressed(this);
  }
}
