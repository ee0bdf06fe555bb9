/*
 * Shows and hides an object by setting Animator triggers, and AnimEndShowing and AnimEndHiding
 * complete each transition. Visible sets the 'Show' or 'Hide' trigger, while SetVisible uses
 * 'ShowNow' or 'HideNow' for an instant change. Both clear the other triggers so a leftover one
 * cannot fire later.
 */
using System;
using UnityEngine;

public class ObjectAnimatorInOut : DialogInOut
{
	protected enum EState
	{
		HIDE = 0,
		MOVE_IN = 1,
		ACTIVE = 2,
		MOVE_OUT = 3
	}

	[Header("trigger 'Show' to start showing")]
	[Header("trigger 'Hide' to start hiding")]
	[Header("trigger 'ShowNow' to show immediately")]
	[Header("trigger 'HideNow' to hide immediately")]
	public Animator _Animator;

	protected EState m_eState;

	protected Transform m_COTransform;
	public event Action EventEnteredStateActive;
    public event Action EventEnteredStateHide;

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
				// Requests made during MOVE_IN or MOVE_OUT are ignored, unlike the timer-driven
				// components, which reverse.
				if (m_eState == EState.HIDE)
				{
					m_eState = EState.MOVE_IN;
					_Animator.ResetTrigger("Hide");
					_Animator.SetTrigger("Show");
				}
			}
			else if (m_eState == EState.ACTIVE)
			{
				m_eState = EState.MOVE_OUT;
				_Animator.SetTrigger("Hide");
				_Animator.ResetTrigger("Show");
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
		base.Awake();
	}

	public override void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			if (m_eState != EState.ACTIVE)
			{
				m_eState = EState.ACTIVE;
				base.gameObject.SetActive(true);
				_Animator.SetTrigger("ShowNow");
				_Animator.ResetTrigger("Show");
				_Animator.ResetTrigger("Hide");
				_Animator.ResetTrigger("HideNow");
				if (_EvEndShowing != null)
				{
					_EvEndShowing();
				}
			}
		}
		else
		{
			// Events fire only when the state actually changes, but the object is deactivated on
			// every call.
			if (m_eState != 0)
			{
				m_eState = EState.HIDE;
				_Animator.SetTrigger("HideNow");
				_Animator.ResetTrigger("Show");
				_Animator.ResetTrigger("Hide");
				_Animator.ResetTrigger("ShowNow");
				if (_EvEndHiding != null)
				{
					_EvEndHiding();
				}
			}
			base.gameObject.SetActive(false);
		}
	}

	public override void ResetComponent()
	{
		SetVisible(false);
	}

	public void AnimEndShowing()
	{
		if (m_eState == EState.MOVE_IN)
		{
			m_eState = EState.ACTIVE;
			if (_EvEndShowing != null)
			{
				_EvEndShowing();
			}
		}
        // These events fire on every call, even when the state was not MOVE_IN.
        if (EventEnteredStateActive != null)
        {
            EventEnteredStateActive();
        }
	}

	public void AnimEndHiding()
	{
		if (m_eState == EState.MOVE_OUT)
		{
			m_eState = EState.HIDE;
			if (_EvEndHiding != null)
			{
				_EvEndHiding();
			}
			base.gameObject.SetActive(false);
		}
        if (EventEnteredStateHide != null)
        {
            EventEnteredStateHide();
        }
	}

	/// <summary>
	/// Does nothing: transitions here end only through the animation callbacks or SetVisible.
	/// </summary>
	public override void FastForward()
	{
	}
}
