/*
 * Moves and scales this transform between a hidden pose (_PositionFrom, _ScaleFrom) and a shown
 * pose (_PositionTo, _ScaleTo) over _MoveTime seconds of unscaled time, with position on _Anim and
 * scale on _ScaleAnim. The Visible setter starts a transition and Update advances m_fTimer.
 * Reaching either end fires the matching _Ev action, while SetVisible jumps to an end immediately.
 */
using UnityEngine;

public class DialogMoveScaleFromTo : DialogInOut
{
	protected enum EState
	{
		HIDE = 0,
		MOVE_IN = 1,
		ACTIVE = 2,
		MOVE_OUT = 3
	}

	public Vector3 _PositionFrom;

	public Vector3 _PositionTo;

	public float _MoveTime = 0.5f;

	public AnimationCurve _Anim;

	public Vector3 _ScaleFrom;

	public Vector3 _ScaleTo;

	public AnimationCurve _ScaleAnim;

	public bool _DeactivateObjectOnHide;

	protected EState m_eState;

	protected float m_fTimer;

	protected Transform m_COTransform;

	protected Vector3 m_vDir;

	public override bool Visible
	{
		get
		{
			return m_eState != EState.HIDE;
		}
		set
		{
			if (value)
			{
				base.gameObject.SetActive(true);
				// A reversed move keeps m_fTimer, so it heads back from where it currently is.
				if (m_eState == EState.HIDE || m_eState == EState.MOVE_OUT)
				{
					m_eState = EState.MOVE_IN;
				}
			}
			else if (m_eState == EState.ACTIVE || m_eState == EState.MOVE_IN)
			{
				m_eState = EState.MOVE_OUT;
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

	public float CurrentTimePercent
	{
		get
		{
			// Normalized progress, from 0 hidden to 1 shown.
			return m_fTimer / _MoveTime;
		}
	}

	protected override void Awake()
	{
		m_COTransform = base.transform;
		m_vDir = _PositionTo - _PositionFrom;
		base.Awake();
	}

	private void Update()
	{
		switch (m_eState)
		{
		case EState.MOVE_IN:
			UpdateMoveIn();
			break;
		case EState.MOVE_OUT:
			UpdateMoveOut();
			break;
		}
	}

	private void UpdateMoveOut()
	{
		m_fTimer -= Time.unscaledDeltaTime;
		if (m_fTimer > 0f)
		{
			SetPos(m_fTimer / _MoveTime);
			return;
		}
		m_fTimer = 0f;
		SetPos(0f);
		m_eState = EState.HIDE;
		// The object stays active after hiding unless _DeactivateObjectOnHide is set.
		base.gameObject.SetActive(!_DeactivateObjectOnHide);
		if (_EvEndHiding != null)
		{
			_EvEndHiding();
		}
	}

	private void UpdateMoveIn()
	{
		m_fTimer += Time.unscaledDeltaTime;
		if (m_fTimer < _MoveTime)
		{
			SetPos(m_fTimer / _MoveTime);
			return;
		}
		m_fTimer = _MoveTime;
		SetPos(1f);
		m_eState = EState.ACTIVE;
		if (_EvEndShowing != null)
		{
			_EvEndShowing();
		}
	}

	protected virtual void SetPos(float fPos)
	{
		m_COTransform.localPosition = _PositionFrom + m_vDir * _Anim.Evaluate(fPos);
		// Vector3.Lerp clamps the scale curve value to 0..1, but position is not clamped. A curve
		// value of 1.2 overshoots the position by 20% of m_vDir but leaves the scale at _ScaleTo.
		m_COTransform.localScale = Vector3.Lerp(_ScaleFrom, _ScaleTo, _ScaleAnim.Evaluate(fPos));
	}

	public override void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			SetPos(1f);
			m_eState = EState.ACTIVE;
			base.gameObject.SetActive(true);
			m_fTimer = _MoveTime;
		}
		else
		{
			SetPos(0f);
			m_eState = EState.HIDE;
			base.gameObject.SetActive(!_DeactivateObjectOnHide);
			m_fTimer = 0f;
		}
	}

	public override void ResetComponent()
	{
		SetVisible(false);
	}

	public void SetFromTo(Vector3 vFrom, Vector3 vTo)
	{
		_PositionFrom = vFrom;
		_PositionTo = vTo;
		m_vDir = _PositionTo - _PositionFrom;
	}
}
