/*
 * Scales its transform uniformly along _Animation: enabling restarts the timer, and each Update
 * advances it by _Speed times frame time, evaluates the curve at the time clamped to 0–1 and
 * multiplies by the current scale, stopping after the timer reaches 1. With _Speed 2 the curve
 * plays in half a second.
 */
using UnityEngine;

public class BulletScaleAnimation : MonoBehaviour
{
	public AnimationCurve	_Animation;
	public float			_Speed = 1f;
	public float			_BaseScale = 1f;

	float					m_fTimer;
	Transform				m_CoTransform;
	bool					m_bEnabled;

	float					m_fScale = 1f;
    
    public float Scale {
        set {
            // Scale is relative to _BaseScale: setting 2 with _BaseScale 0.5 gives a factor of 1.
            m_fScale = value * _BaseScale;
        }
    }

	void Awake()
	{
		m_CoTransform = transform;
		m_fScale = _BaseScale;
	}

	void OnEnable()
	{
		Init();
	}

	void Init()
	{
		m_fTimer = 0f;
		SetScale(_Animation.Evaluate(0f));
		m_bEnabled = true;
	}

	void Update()
	{
		if (m_bEnabled)
		{
			m_fTimer += _Speed * Time.deltaTime;

			// Clamp the value between 0 and 1
			float fValue = _Animation.Evaluate(Mathf.Clamp01(m_fTimer));
			SetScale(fValue * m_fScale);

			// Check transformation time
			if (m_fTimer >= 1f)
			{
				m_bEnabled = false;
			}
		}
	}

	void SetScale(float fScale)
	{
		m_CoTransform.localScale = Vector3.one * fScale;
	}
}
