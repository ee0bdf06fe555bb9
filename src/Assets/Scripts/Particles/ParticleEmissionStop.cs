/*
 * Turns off the particle system's emission, and this component, once the object moves no more than
 * 0.01 units between LateUpdates, and can keep its forward direction level each frame.
 */
using UnityEngine;

public class ParticleEmissionStop : MonoBehaviour
{
    public bool _FixUpOrientation = false;

    private Vector3 m_vLastPos;
    private Transform m_CoTransform;

    private void Start()
    {
        m_CoTransform = transform;
    }

    private void LateUpdate()
    {
        // m_vLastPos starts at zero, so an object sitting at the origin stops on its first frame.
        if ((m_CoTransform.position - m_vLastPos).sqrMagnitude <=
            0.0001f)
        {
            ParticleSystem.EmissionModule mod =
                GetComponent<ParticleSystem>().emission;

            mod.enabled = false;
            enabled = false;
        }

        m_vLastPos = m_CoTransform.position;

        if (_FixUpOrientation)
        {
            Vector3 tempForward = m_CoTransform.forward;
            tempForward.y = 0;
            m_CoTransform.rotation =
                Quaternion.LookRotation(tempForward.normalized);
        }
    }
}
