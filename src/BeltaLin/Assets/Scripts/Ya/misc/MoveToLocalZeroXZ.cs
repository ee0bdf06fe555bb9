/*
 * Slides the object's local X and Z to zero over _Time seconds, eased by _Curve. It keeps the
 * current local Y each frame, then disables itself.
 */
using UnityEngine;

public class MoveToLocalZeroXZ : MonoBehaviour
{
    public float _Time;
    public AnimationCurve _Curve;

    private Transform m_CoTransform;
    private float m_fPhase;
    private Vector3 m_vOriginalPos;

    private void Start()
    {
        m_CoTransform = transform;
        m_vOriginalPos = m_CoTransform.localPosition;
    }


    private void Update()
    {
        // The phase grows by deltaTime/_Time, so _Time 2 reaches 1 after two seconds. The curve's
        // value, not the phase, drives the blend.
        m_fPhase += Time.deltaTime/_Time;
        Vector3 pos = m_CoTransform.localPosition;
        pos = Vector3.Lerp(m_vOriginalPos, Vector3.zero, _Curve.Evaluate(m_fPhase));
        pos.y = m_CoTransform.localPosition.y;
        m_CoTransform.localPosition = pos;
        if (m_fPhase >= 1.0f)
        {
            enabled = false;
        }
    }

}
