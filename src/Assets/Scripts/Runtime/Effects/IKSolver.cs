/*
 * Two-bone IK using the law of cosines. Joint0 yaws about Y along the horizontal line to the
 * target, then Joint1 and Joint2 pitch about local X. Runs in the editor, but only while _Edit is
 * set; _ScaleCompensation scales both lengths by lossyScale.x.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IKSolver : MonoBehaviour
{
    public Transform _Target;
    public Transform _Joint0;
    public Transform _Joint1;
    public Transform _Joint2;
    public float _Length1;
    public float _Length2;

    public bool _ScaleCompensation;

    public bool _Edit;

    float m_fL1;
    float m_fL2;

    void Start()
    {
        m_fL1 = _Length1;
        m_fL2 = _Length2;

        if (_ScaleCompensation)
        {
            m_fL1 *= transform.lossyScale.x;
            m_fL2 *= transform.lossyScale.x;
        }
    }

    void Update()
    {
        if (!_Edit)
            return;

        if (_ScaleCompensation)
        {
            m_fL1 = _Length1 * transform.lossyScale.x;
            m_fL2 = _Length2 * transform.lossyScale.x;
        }

        Vector3 v0pos = _Joint0.position;
        Vector3 targetpos = _Target.position;

        // P1-P2
        _Joint0.eulerAngles = Vector3.up * Mathf.Atan2(v0pos.x - targetpos.x, v0pos.z - targetpos.z) * Mathf.Rad2Deg;
        float d = (targetpos - _Joint1.position).sqrMagnitude;
        // a0 is the angle at Joint1 between the first segment and the line to the target, and a1
        // is the angle between the segments. For example, L1 = L2 = 1 and distance √2 give a0 =
        // 45° and a1 = 90°.
        float a0 = Mathf.Acos((m_fL2 * m_fL2 - m_fL1 * m_fL1 - d) / (-2 * m_fL1 * Mathf.Sqrt(d))) * Mathf.Rad2Deg;
        float a1 = Mathf.Acos((d - m_fL1 * m_fL1 - m_fL2 * m_fL2) / (-2 * m_fL1 * m_fL2)) * Mathf.Rad2Deg;
        Vector3 jointToEndEffector = _Joint1.position - targetpos;
        float b = Mathf.Asin(jointToEndEffector.y / jointToEndEffector.magnitude) * Mathf.Rad2Deg;

        // An out-of-reach target or zero distance makes acos or asin return NaN. The frame is then
        // skipped and the joints keep their last angles.
        if (float.IsNaN(a0) || float.IsNaN(a1) || float.IsNaN(b))
            return;

        _Joint1.localEulerAngles = Vector3.right * (a0 - b);
        _Joint2.localEulerAngles = Vector3.right * a1;
    }
}
