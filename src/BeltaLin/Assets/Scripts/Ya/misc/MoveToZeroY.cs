/*
 * Moves the object's world Y to zero over _Time seconds, eased by _Curve. It leaves X and Z as
 * they are each frame, then disables itself.
 */
using UnityEngine;

public class MoveToZeroY : MonoBehaviour
{
    public float _Time;
    public AnimationCurve _Curve;

    private Transform m_CoTransform;
    private float m_fPhase;
    private float m_fOriginalY;

    private void Start()
    {
        m_CoTransform = transform;
        m_fOriginalY = m_CoTransform.position.y;
    }


    private void Update()
    {
        // The phase grows by deltaTime/_Time; the start height is captured once, in Start.
        m_fPhase += Time.deltaTime/_Time;
        Vector3 pos = m_CoTransform.position;
        pos.y = Mathf.Lerp(m_fOriginalY, 0.0f, _Curve.Evaluate(m_fPhase));
        m_CoTransform.position = pos;
        if (m_fPhase >= 1.0f)
        {
            enabled = false;
        }
    }
}
