/*
 * Sets up a stage light's shadows on Awake and plays its animation when the stage starts. Every
 * instance sets shadow cascades to zero globally. Non-boss lights never cast shadows, and a boss
 * light loses them only when the selected quality turns shadows off. A boss light sets
 * QualityManager.ShadowsEnabled on enable and clears it on destroy.
 */
using UnityEngine;

public class StageLight : MonoBehaviour
{
  private Light m_coLight;
  public bool _BossLight;

  private Light CoLight
  {
    get
    {
      if (m_coLight == null)
      {
        m_coLight = GetComponent<Light>();
      }
      return m_coLight;
    }
  }

  void Awake()
  {
    Stage.EventStartGame += EvStartStage;
    QualitySettings.shadowCascades = 0;
    
    if (!_BossLight)
    {
      CoLight.shadows = LightShadows.None;
    }
    else if (QualityManager._Selected != null && !QualityManager._Selected.RenderShadows)
    {
      CoLight.shadows = LightShadows.None;
    }
  }

  void OnEnable()
  {
    if (_BossLight)
    {
      QualityManager.ShadowsEnabled = true;
    }
  }

  void OnDestroy()
  {
    Stage.EventStartGame -= EvStartStage;

    if (_BossLight)
    {
      QualityManager.ShadowsEnabled = false;
    }
  }

  void EvStartStage()
  {
    if (GetComponent<Animation>() != null)
      GetComponent<Animation>().Play();
  }
}
