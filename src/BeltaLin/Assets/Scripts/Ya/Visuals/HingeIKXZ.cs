/*
 * Bends a two-segment hinge toward a target every frame, in the editor as well. The root turns to
 * face the target, the first segment yaws by a triangle angle, and the second segment aims
 * straight at the target.
 */
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class HingeIKXZ : MonoBehaviour
{
    public Transform _Segment1;
    public Transform _Segment2;
    public Transform _Target;
    public float _SegmentLength;
    public bool _Mirror;

    private Vector3 m_vLocalTargetPos;
    private Transform m_CoTransform;
    private float m_fAngle1;

    private void Start()
    {   
    }

    private void Update()
    {
        // Facing the target first puts it on the local Z axis, so the length of the local vector
        // is the distance in local units.
        transform.LookAt(_Target, Vector3.up);
        m_vLocalTargetPos = transform.InverseTransformPoint(_Target.position);
        // With two segments of length L and a target distance d, the yaw is acos(d/2/L), e.g. L 1
        // and d 1 give 60°. The distance d must not exceed 2L. _Mirror flips the sign to bend the
        // other way.
        m_fAngle1 = Mathf.Acos(m_vLocalTargetPos.magnitude/2.0f/_SegmentLength) * Mathf.Rad2Deg;
        _Segment1.localEulerAngles = Vector3.up * m_fAngle1*(_Mirror?-1.0f:1.0f);
        _Segment2.LookAt(_Target, Vector3.up);
    }
}
