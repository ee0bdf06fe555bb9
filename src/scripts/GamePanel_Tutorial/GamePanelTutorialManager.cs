/*
 * Creates the tutorial hints for a stage from Resources: the fire hint under this transform while
 * it is unplayed, and the powerup hint while its saved flag is unset and a random starting powerup
 * card or an upgrade exists.
 */
using UnityEngine;

public class GamePanelTutorialManager : MonoBehaviour {

  public string _PrefabTutorialGamepad;
  public string _PrefabTutorialPowerup;


  void Start() {
    if( !GamePanelTutorialGamepad.HasPlayedTutorial && !string.IsNullOrEmpty( _PrefabTutorialGamepad )) {
      GameObject tutorialGamepad = Instantiate<GameObject>(Resources.Load<GameObject>(_PrefabTutorialGamepad));
      tutorialGamepad.transform.SetParent( transform, false );
    }
    if(!GamePanelTutorialPowerup.HasPlayedTutorial && !string.IsNullOrEmpty(_PrefabTutorialPowerup)) {
      if (TSingleton<CardsManager>.singleton.HasRandomPowerupAtStart ||SaveGame.HasUpgradedAnyPowerup) {
        GameObject tutorialPowerup = Instantiate<GameObject>(Resources.Load<GameObject>(_PrefabTutorialPowerup));
      }
      
    }

    
  }
}
