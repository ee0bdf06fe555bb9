/*
 * Spins the attached Rigidbody about its own up axis each physics step with torque Value times the
 * step time, and switches itself off after Timeout seconds when Timeout is positive.
 */
using UnityEngine;

public class AddTorque : MonoBehaviour
{
    public float Value;
    public float Timeout;
    private Rigidbody m_CoRigidbody;
    Transform m_CoTransform;

    // Use this for initialization
    void Start()
    {
        m_CoRigidbody = GetComponent<Rigidbody>();
        m_CoTransform = GetComponent<Transform>();
        if (Timeout > 0)
        {
            Invoke("Disable", Timeout);
        }
    }

    void Disable()
    {
        enabled = false;
    }

    void FixedUpdate()
    {
        m_CoRigidbody.AddTorque(m_CoTransform.up * Value * Time.deltaTime);
    }
}
