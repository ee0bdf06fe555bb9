/*
 * Spawns one copy of _Prefab on Start and parents it to this object. The copy uses this object's
 * position and rotation or the prefab's own, depending on the override flags. The gizmo marks the
 * spot with a sphere and short blue, green and red axis ticks.
 */
using UnityEngine;

public class InstantiateOnStart : MonoBehaviour
{
    public GameObject _Prefab;
    public bool _OverrideLocalScale = false;
    public bool _OverridePosition = true;
    public bool _OverrideRotation = true;

    void Start()
    {
        Transform inst = GameObject.Instantiate<GameObject>(_Prefab, (_OverridePosition) ? transform.position : _Prefab.transform.position, (_OverrideRotation) ? transform.rotation : _Prefab.transform.rotation).transform;
        // Done before parenting, so the world scale is 1. The parent setter keeps world scale, so
        // the local scale is then adjusted against the parent's scale.
        if (_OverrideLocalScale)
            inst.localScale = Vector3.one;
        inst.parent = transform;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, 0.125f);
        Gizmos.DrawLine(transform.position, transform.TransformPoint(0f, 0f, 0.5f));
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.TransformPoint(0f, 0f, 0.5f), transform.TransformPoint(0f, 0f, 0.625f));
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.TransformPoint(0f, 0f, 0.5f), transform.TransformPoint(0f, 0.125f, 0.5f));
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.TransformPoint(0f, 0f, 0.5f), transform.TransformPoint(0.125f, 0f, 0.5f));
    }
}
