/*
 * Plays a fly-by sound attached under an enemy. After _FadeOutDelay it fades the volume out over
 * _FadeOutTime through SfxFade and destroys itself. If the enemy escapes, the sound is moved to
 * the enemy's parent.
 */
using UnityEngine;

[RequireComponent(typeof(SfxFade))]
[RequireComponent(typeof(AudioSource))]
public class FlyBy : MonoBehaviour 
{
    public float _FadeOutDelay = 3;
    public float _FadeOutTime = 3;

    private Enemy m_ParentEnemy;
    private SfxFade m_Fade;
    private float m_Pitch;

    void Awake()
    {
        // Requires a parent transform, and a parent without Enemy simply skips the escape hook.
        m_ParentEnemy = transform.parent.gameObject.GetComponent<Enemy>();
        if (m_ParentEnemy != null)
        {
            m_ParentEnemy.EventEnemyEscaped += EvEnemyEscaped;
        }

        m_Fade = this.gameObject.GetComponent<SfxFade>();

        m_Pitch = this.GetComponent<AudioSource>().pitch;		// The sound from its prefab instance
    }

    void OnDestroy()
    {
        if (m_ParentEnemy != null)
        {
            m_ParentEnemy.EventEnemyEscaped -= EvEnemyEscaped;
        }
    }

    void Update()
    {
        _FadeOutDelay -= Time.deltaTime;
        if (_FadeOutDelay <= 0.0f)
        {
            FadeOut();
            // The object is destroyed by whichever comes first: this timer or the fade-finished
            // event.
            GameObject.Destroy(this.gameObject, _FadeOutTime);
            // Disabling stops Update so that the fade is started only once.
            this.enabled = false;
        }
    }

    void FadeOut()
    {
        if (m_Fade)
        {
            m_Fade._TargetVolume = 0.0f;
            m_Fade._Time = _FadeOutTime;
            // The target pitch is the starting pitch, so only the volume changes.
            m_Fade._TargetPitch = m_Pitch;
            m_Fade.Fade();
            m_Fade.EventFadeFinished += EvFadeFinished;
        }
    }

    void EvEnemyEscaped( Enemy coEnemy )
    {
        if (m_ParentEnemy != null)
        {
            this.transform.parent = m_ParentEnemy.transform.parent;
        }
    }

    void EvFadeFinished() 
    {
        m_Fade.EventFadeFinished -= EvFadeFinished;
        GameObject.Destroy(this.gameObject);
    }
}
