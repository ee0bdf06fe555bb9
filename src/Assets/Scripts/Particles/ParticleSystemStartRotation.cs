/*
 * Emits one particle every _TimeInterval seconds, giving each the next angle in _Angles as its
 * start rotation and wrapping back to the first angle.
 */
using UnityEngine;

public class ParticleSystemStartRotation : MonoBehaviour
{
    public float[] _Angles;

    private int m_nAngleIndex = 0;
    private ParticleSystem m_PSystem;

    public float _TimeInterval;

    private void Start()
    {
        m_PSystem = GetComponent<ParticleSystem>();

        if (m_PSystem)
        {
            this.EmitParticle();
        }
    }

    private void EmitParticle()
    {
        // Degrees become radians, e.g. 90 becomes about 1.571.
        m_PSystem.startRotation = _Angles[m_nAngleIndex] * Mathf.PI / 180.0f;
        m_PSystem.Emit(1);
        m_nAngleIndex++;
        if (m_nAngleIndex == _Angles.Length)
        {
            m_nAngleIndex = 0;
        }
        Invoke("EmitParticle", _TimeInterval);
    }
}
