/*
 * Menu option that opens the platform achievements panel. A Select release first runs the base
 * handling, then a coroutine turns off all game input for half a second before showing the panel;
 * selection changes are broadcast through static events.
 */
using System.Collections;
using System;
using UnityEngine;

public class ButtonConsolePlatformAchievements : ButtonConsoleSelectOption {

  public static event Action<ButtonConsolePlatformAchievements> EventButtonSelected;
  public static event Action<ButtonConsolePlatformAchievements> EventButtonUnselected;

  public override void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction) {
    base.EvVirtualButtonReleased(eButton, playerId, performAction);
    if (eButton == GameInput.EVirtualButton.Select) {

      StartCoroutine(DelayedShowPanel());
    }
  }

  protected override void SetSelected(bool bSelected) {
    if (!bSelected && IsSelected && EventButtonUnselected != null) EventButtonUnselected(this);

    base.SetSelected(bSelected);

    if (bSelected) 
      _BtnConfirm.SetActive(true);
    

    if (bSelected && EventButtonSelected != null) EventButtonSelected(this);
  }

  IEnumerator DelayedShowPanel() {
    // GameInput stays inactive through the 0.5 s wait and is switched back on just before the
    // panel call.
    GameInput.IsActive = false;
    yield return new WaitForSeconds(.5f);
    GameInput.IsActive = true;
    TSingleton<IDGameCenterWrapper>.singleton.ShowPanelAchievements();
  }

  public override void Init() {
    base.Init();
  }
}
