/*
 * Makes one-off scene changes when a linked collider reports a hit. Start hooks OnHit to each
 * element's collider and copies the elements into a working list. A hit passes the random check
 * about one time in five, and then enables and destroys that element's objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigRedDestruction : MonoBehaviour
{
  [Serializable]
  public class DestructionElement
  {
    public ColliderEvent _Collider;
    public GameObject[] _ThingsToDestroy;
    public GameObject[] _ThingsToEnable;
  };

  public DestructionElement[] _Elements;

  private List<DestructionElement> m_TempElements;

  void Start()
  {
    for (int i = 0; i != _Elements.Length; ++i)
    {
      _Elements[i]._Collider.onColliderEnter += OnHit;
    }

    m_TempElements = new List<DestructionElement>(_Elements);
  }

  void OnHit(GameObject other)
  {
    if (UnityEngine.Random.value > 0.2)
      return;

    for (int i = 0; i != m_TempElements.Count; ++i)
    {
      if (m_TempElements[i]._Collider.gameObject == other)
      {
        for (int j = 0; j != m_TempElements[i]._ThingsToEnable.Length; ++j)
        {
          m_TempElements[i]._ThingsToEnable[j].SetActive(true);
        }

        for (int j = 0; j != m_TempElements[i]._ThingsToDestroy.Length; ++j)
        {
          Destroy(m_TempElements[i]._ThingsToDestroy[j]);
        }

        // Removing the matched element means later hits on the same collider find no match and
        // change nothing. The break stops the loop before it reads the shifted index.
        m_TempElements.RemoveAt(i);
        break;
      }
    }
  }
}
