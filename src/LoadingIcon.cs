/*
 * A loading icon kept across scene loads. When shown it grows along scaleAnim, and when hidden it
 * shrinks linearly; it spins all the time. Once the hide timer falls below zero the object is
 * deactivated.
 */
using UnityEngine;

public class LoadingIcon : MonoBehaviour 
{
    private float m_fSpeed;

    public float startRotation;
    public float angularSpeed = 1;
    private float angle;

    public AnimationCurve scaleAnim;
    public float scaleAnimSpeed;
    public float scaleDownSpeed;
    private float animTimer;

    private Vector3 startScale;

    public Renderer _Icon;
    public Renderer _IconBkg;


    private Transform m_Transform;
    private bool m_bHiding;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        angle = startRotation;
        m_Transform = _Icon.transform;
        m_fSpeed = scaleAnimSpeed;
        startScale = m_Transform.localScale;
        Enable(false);
    }

    private void Update()
    {
        UpdateScale();
        if (animTimer < 0f && m_bHiding == true)
        {
            Enable(false);
        }
    }

    private void UpdateScale()
    {
       float value = 1f;
        // While showing, the curve is sampled; while hiding, the timer itself, clamped to 0..1, is
        // the scale. With scaleDownSpeed 2 the icon shrinks from 1 to 0 in half a second.
        if (m_fSpeed > 0)
            value = scaleAnim.Evaluate(animTimer);
        else
            value = Mathf.Clamp01(animTimer);
        
        m_Transform.localScale = startScale * value;
        animTimer += m_fSpeed * Time.deltaTime;

        angle += angularSpeed * Time.deltaTime;
        m_Transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void Show(bool bShow)
    {
        if (bShow == true)
        {
            animTimer = 0.0f;
            m_fSpeed = scaleAnimSpeed;
            // The scale is applied before activation, so the first visible frame starts at the
            // curve's value at time zero.
            UpdateScale();
            Enable(true);
        }
        else
        {
            // Hiding counts down from 1 at scaleDownSpeed; Update deactivates the object once the
            // timer is negative.
            animTimer = 1.0f;
            m_fSpeed = -scaleDownSpeed;
        }

        m_bHiding = !bShow;
    }

    public void Enable(bool enable)
    {
        gameObject.SetActive(enable);
    }

    private void EvIntroStarted()
    {
        Show(false);
    }
}
