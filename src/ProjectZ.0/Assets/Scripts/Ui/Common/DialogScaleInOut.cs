/*
 * Scales this transform from near zero up to the localScale it had at Awake, linearly over
 * _FadeInOutTime seconds. Unlike the move and fade components, it uses scaled Time.deltaTime, so
 * the animation stops while Time.timeScale is 0. The Visible setter starts a transition, Update
 * advances it, and the virtual update steps can be overridden.
 */
using UnityEngine;

public class DialogScaleInOut : DialogInOut
{
	protected enum EState
	{
		HIDE_SCALE = 0,
		SCALE_IN = 1,
		ACTIVE = 2,
		SCALE_OUT = 3
	}

	public float _FadeInOutTime = 0.5f;

	protected EState m_eState = EState.ACTIVE;

	protected float m_fTimer;

	protected Transform m_COTransform;

	protected Vector3 m_vInitScale;

	public override bool Visible
	{
		get
		{
			// A scale-out in progress already counts as not visible.
			return m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN;
		}
		set
		{
			if (value)
			{
				base.gameObject.SetActive(true);
				if (m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT)
				{
					m_eState = EState.SCALE_IN;
				}
			}
			else if (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN)
			{
				m_eState = EState.SCALE_OUT;
			}
		}
	}

	public override bool IsActive
	{
		get
		{
			return m_eState == EState.ACTIVE;
		}
	}

	protected override void Awake()
	{
		m_COTransform = base.transform;
		m_vInitScale = m_COTransform.localScale;
		// Starting ACTIVE means fully scaled, so the timer begins full.
		if (m_eState == EState.ACTIVE)
		{
			m_fTimer = _FadeInOutTime;
		}
		base.Awake();
	}

	private void Update()
	{
		switch (m_eState)
		{
		case EState.SCALE_IN:
			UpdateScaleIn();
			break;
		case EState.SCALE_OUT:
			UpdateScaleOut();
			break;
		}
	}

	protected virtual void UpdateScaleOut()
	{
		m_fTimer -= Time.deltaTime;
		if (m_fTimer > 0f)
		{
			SetScale(m_fTimer / _FadeInOutTime);
			return;
		}
		m_fTimer = 0f;
		SetScale(0f);
		m_eState = EState.HIDE_SCALE;
		if (_EvEndHiding != null)
		{
			_EvEndHiding();
		}
	}

	protected virtual void UpdateScaleIn()
	{
		m_fTimer += Time.deltaTime;
		if (m_fTimer < _FadeInOutTime)
		{
			SetScale(m_fTimer / _FadeInOutTime);
			return;
		}
		m_fTimer = _FadeInOutTime;
		SetScale(1f);
		m_eState = EState.ACTIVE;
		if (_EvEndShowing != null)
		{
			_EvEndShowing();
		}
	}

	protected virtual void SetScale(float fScale)
	{
		// The 0.001 floor keeps the scale from ever reaching exactly zero.
		fScale = Mathf.Max(fScale, 0.001f);
		m_COTransform.localScale = m_vInitScale * fScale;
	}

	public override void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			SetScale(1f);
			m_eState = EState.ACTIVE;
			base.gameObject.SetActive(true);
			m_fTimer = _FadeInOutTime;
		}
		else
		{
			SetScale(0f);
			m_eState = EState.HIDE_SCALE;
			// An immediate hide deactivates the object, but a finished scale-out does not.
			base.gameObject.SetActive(false);
			m_fTimer = 0f;
		}
	}

	public void UpdateInitScale()
	{
		// Re-reads the current localScale as the full size, then reapplies the current progress
		// once Awake has cached the transform.
		m_vInitScale = base.transform.localScale;
		if ((bool)m_COTransform)
		{
			SetScale(m_fTimer / _FadeInOutTime);
		}
	}
}
