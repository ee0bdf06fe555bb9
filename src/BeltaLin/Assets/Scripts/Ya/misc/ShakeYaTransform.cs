/*
 * Jitters the object's local position around its parent's origin. CalculateNewPos picks a random
 * direction scaled by the amplitude curve and reschedules itself after a random period, while
 * Update smooth-damps toward that point.
 */
using UnityEngine;

public class ShakeYaTransform : MonoBehaviour
{
    public AnimationCurve _ShakeAmplitude;
    public float _Duration;
    public float _MinPeriod;
    public float _MaxPeriod;
    public float _SmoothTime;

    private Transform m_CoTransform;
    private Vector3 m_vNewPosition;
    private Vector3 m_vRef;
    private float m_fCurvePhase;

    private void Start()
    {
        m_CoTransform = transform;
        CalculateNewPos();
    }

    private void Update()
    {
        // The phase is never clamped, so past 1 the curve's wrap mode sets the amplitude. The
        // shake never stops on its own.
        m_fCurvePhase += Time.deltaTime/_Duration;
        m_CoTransform.localPosition = Vector3.SmoothDamp(m_CoTransform.localPosition, m_vNewPosition, ref m_vRef, _SmoothTime);
    }

    private void CalculateNewPos()
    {
        m_vNewPosition = Random.onUnitSphere * _ShakeAmplitude.Evaluate(m_fCurvePhase);
        Invoke("CalculateNewPos", Random.Range(_MinPeriod, _MaxPeriod));
    }
}
