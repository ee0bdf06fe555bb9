/*
 * On Awake, removes the trail pivot objects when the selected quality setting turns trails off.
 */
using UnityEngine;

public class ZALNORIA_TrailRenderer : MonoBehaviour {

    public Transform[] _Pivots;

    void Awake()
    {
        // If no quality setting has been selected yet, the trails are kept.
        if (_Pivots != null && QualityManager._Selected != null && !QualityManager._Selected.RenderTrails)
        {
            for (int i = 0; i < _Pivots.Length; ++i)
            {
                if (_Pivots[i] != null)
                {
                    Destroy(_Pivots[i].gameObject);
                }
            }
        }
    }
}
