/*
 * Menu option that opens the platform leaderboard panel, using the same half-second input lockout
 * as the achievements button. It broadcasts selection changes through static events but, unlike
 * the leaderboard buttons, does not switch on its confirm button when selected.
 */
using System.Collections;
using System;
using UnityEngine;

public class ButtonConsolePlatformLeaderboards : ButtonConsoleSelectOption {

  public static event Action<ButtonConsolePlatformLeaderboards> EventButtonSelected;
  public static event Action<ButtonConsolePlatformLeaderboards> EventButtonUnselected;

  public override void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction) {
    base.EvVirtualButtonReleased(eButton, playerId, performAction);
    // Only Select opens the panel; other buttons get just the base handling.
    if (eButton == GameInput.EVirtualButton.Select) {

      StartCoroutine(DelayedShowPanel());
      
    }
  }

  protected override void SetSelected(bool bSelected) {
    if (!bSelected && IsSelected && EventButtonUnselected != null) EventButtonUnselected(this);

    base.SetSelected(bSelected);

    if(bSelected && EventButtonSelected != null) EventButtonSelected( this );
  }

  IEnumerator DelayedShowPanel() {
    GameInput.IsActive = false;
    yield return new WaitForSeconds(.5f);
    GameInput.IsActive = true;
    TSingleton<IDGameCenterWrapper>.singleton.ShowPanelLeaderboard();
  }

  public override void Init() {
    base.Init();
  }

}
