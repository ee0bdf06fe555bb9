/*
 * When the cards manager reports HasDisableEMPField, Start activates _WaveEMP and removes
 * _EMPField.
 */
using UnityEngine;

public class StageEmpField : MonoBehaviour
{
  public GameObject _WaveEMP;
  public GameObject _EMPField;

  void Start()
  {
    if (TSingleton<CardsManager>.singleton.HasDisableEMPField)
    {
      _WaveEMP.SetActive(true);
      _EMPField.SetActive(false);
      Destroy(_EMPField);
    }
  }
}
