/*
 * Makes this object hop to _Target. Start detaches and disables it. TestPosition starts a hop when
 * the target is more than _MinDistance away on any axis. Update, enabled only during a hop, blends
 * position by _FlatCurve, lifts it by _UpCurve, and stops with the stomp effect once the phase
 * reaches 1.
 */
using UnityEngine;

public class IKTargetJump : MonoBehaviour
{
    public Transform _Target;
    public float _Speed;
    public float _MinDistance;
    public AnimationCurve _FlatCurve;
    public AnimationCurve _UpCurve;
    public AudioSource _StompSound;
    public ParticleSystem _StompFX;

    public float _MinPitch;
    public float _MaxPitch;

    Vector3 m_vInitialPosition;
    Vector3 m_vTargetPosition;
    Vector3 m_vRandomOffset = Vector3.zero;
    Vector3 m_vRef;

    float m_fPhase = 0f;

    Transform m_CoTransform;

    void Start()
    {
        m_CoTransform = transform;
        m_CoTransform.parent = null;
        enabled = false;
    }

    void Update()
    {
        // The phase grows by _Speed per second, so a _Speed of 2 finishes the hop in 0.5 s. The
        // target is read every frame, so a moving target is followed.
        m_fPhase += Time.deltaTime * _Speed;
        m_CoTransform.position = Vector3.Lerp(m_vInitialPosition, _Target.position + m_vRandomOffset, _FlatCurve.Evaluate(m_fPhase)) + Vector3.up * _UpCurve.Evaluate(m_fPhase);

        if (m_fPhase >= 1f)
        {
            if (_StompFX)
            {
                _StompFX.transform.position = m_CoTransform.position;

                _StompFX.Play();
            }
            enabled = false;
        }
    }

    public void TestPosition()
    {
        // Calls made during a hop are ignored, so the start point is never reset mid-air.
        if (enabled)
            return;

        Vector3 displace = transform.position - _Target.position;
        if (Mathf.Abs(displace.x) > _MinDistance || Mathf.Abs(displace.y) > _MinDistance || Mathf.Abs(displace.z) > _MinDistance)
        {
            m_vInitialPosition = m_CoTransform.position;
            m_vRandomOffset.y = 0f;
            m_fPhase = 0f;
            enabled = true;
            if (_StompSound)
            {
                _StompSound.PlayOneShot(_StompSound.clip);
            }
        }
    }
}
