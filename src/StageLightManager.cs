/*
 * Turns the boss light on when the main boss enters, and off when the game quits or the stage
 * summary animation starts. At start it also sets one global BRDF specular-filter shader keyword.
 * Each handler unsubscribes itself after acting, so each switch happens once, and OnDestroy
 * removes any subscriptions still held.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StageLightManager : MonoBehaviour
{
  public enum eBRDFLmapSpecFilter
  {
    Red,
    Green,
    Blue
  }

  public Light _BossLight;
  public eBRDFLmapSpecFilter _BRDFLmapSpecFilter;

  void Start()
  {
    Boss.EventBossEnteredStage += EvBossEnteredStage;
    Stage.EventQuitGame += EvQuitGame;
    DialogConsoleStageSummary.EventStartAnimation += EvQuitGame;

    UpdateSpecFilterMode();
  }

  void OnDestroy()
  {
    Boss.EventBossEnteredStage -= EvBossEnteredStage;
    Stage.EventQuitGame -= EvQuitGame;
    DialogConsoleStageSummary.EventStartAnimation -= EvQuitGame;
  }

  void EvBossEnteredStage(Boss coBoss)
  {
    if (coBoss.IsMainBoss && _BossLight)
    {
      Boss.EventBossEnteredStage -= EvBossEnteredStage;
      _BossLight.gameObject.SetActive(true);
    }
  }


  void EvQuitGame()
  {
    Stage.EventQuitGame -= EvQuitGame;
    DialogConsoleStageSummary.EventStartAnimation -= EvQuitGame;

    if (_BossLight)
    { 
      _BossLight.gameObject.SetActive(false);
    }
  }

  void UpdateSpecFilterMode()
  {
    // Clearing all three keywords first leaves only the selected one enabled. Any value outside
    // the enum falls through to Blue.
    Shader.DisableKeyword("BRDF_RED");
    Shader.DisableKeyword("BRDF_GREEN");
    Shader.DisableKeyword("BRDF_BLUE");

    switch (_BRDFLmapSpecFilter)
    {
      case eBRDFLmapSpecFilter.Red:
        Shader.EnableKeyword("BRDF_RED");
        break;
      case eBRDFLmapSpecFilter.Green:
        Shader.EnableKeyword("BRDF_GREEN");
        break;
      case eBRDFLmapSpecFilter.Blue:
      default:
        Shader.EnableKeyword("BRDF_BLUE");
        break;
    }
  }
}
