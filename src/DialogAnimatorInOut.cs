/*
 * Shows and hides a dialog by setting the Animator triggers Show, Hide, ShowNow and HideNow, and
 * tracks a four-step state alongside them. Visible starts an animated transition. SetVisible and
 * GoToEndAnimation jump straight to the end. The animation reports back by calling AnimEndShowing
 * or AnimEndHiding, which settle the state and raise the end events; hiding also deactivates the
 * object.
 */
using UnityEngine;

public class DialogAnimatorInOut : DialogInOut
{
	public Animator _Animator;
	[Comment("Animator powinien miec cztery triggery: 1.'Show' odpala pokazywanie\n2.'Hide' odpala chowanie\n3.'ShowNow' pokazuje natychmiast\n4.'HideNow' chowa natychmiast\nAnimacje tranzycji powinny sie konczyc wywolaniem eventow AnimEndShowing i AnimEndHiding", "", 15)]
	public int dummyComment;
	
	/// <summary>
	/// Starts hidden. MOVE_IN becomes ACTIVE, and MOVE_OUT becomes HIDE, only through
	/// AnimEndShowing, AnimEndHiding or the instant paths.
	/// </summary>
	protected EState m_eState = EState.HIDE;

	protected Transform m_COTransform;

	protected enum EState
	{
		HIDE,
		MOVE_IN,
		ACTIVE,
		MOVE_OUT
	}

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
				gameObject.SetActive(true);
				// A show starts only from HIDE. In any other state the object is just activated
				// and the running animation carries on.
				if (m_eState == EState.HIDE)
				{
					m_eState = EState.MOVE_IN;
					// Clearing Hide first stops a pending hide trigger from firing right after
					// Show.
					_Animator.ResetTrigger("Hide");
					_Animator.SetTrigger("Show");
				}
			}
			else
			{
				// A hide that is already running or finished is ignored, so Hide is never set
				// twice.
				if (m_eState == EState.HIDE || m_eState == EState.MOVE_OUT)
				{
					return;
				}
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
		m_COTransform = transform;
		base.Awake();
	}

	public override void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			m_eState = EState.ACTIVE;
			gameObject.SetActive(true);
			// The other triggers are cleared so nothing queued replays after the instant jump.
			_Animator.SetTrigger("ShowNow");
			_Animator.ResetTrigger("Show");
			_Animator.ResetTrigger("Hide");
			_Animator.ResetTrigger("HideNow");
		}
		else
		{
			m_eState = EState.HIDE;
			_Animator.SetTrigger("HideNow");
			_Animator.ResetTrigger("Show");
			_Animator.ResetTrigger("Hide");
			_Animator.ResetTrigger("ShowNow");
			// The object is deactivated only after the HideNow trigger has been set.
			gameObject.SetActive(false);
		}
	}

	public override void ResetComponent()
	{
		SetVisible(false);
	}

	public void AnimEndShowing()
	{
		m_eState = EState.ACTIVE;
		if (_EvEndShowing != null)
			_EvEndShowing();
	}

	public void AnimEndHiding()
	{
		m_eState = EState.HIDE;
		if (_EvEndHiding != null)
			_EvEndHiding();
		
		// Deactivation comes after the event, so _EvEndHiding handlers still see the object
		// active.
		gameObject.SetActive(false);
	}

	public override void GoToEndAnimation()
	{
		// Any state other than MOVE_IN, including ACTIVE and HIDE, ends in the hidden state.
		if (m_eState == EState.MOVE_IN)
		{
			_Animator.SetTrigger("ShowNow");
			_Animator.ResetTrigger("Show");
			_Animator.ResetTrigger("Hide");
			_Animator.ResetTrigger("HideNow");
			AnimEndShowing();
		}
		else
		{
			_Animator.SetTrigger("HideNow");
			_Animator.ResetTrigger("Show");
			_Animator.ResetTrigger("Hide");
			_Animator.ResetTrigger("ShowNow");
			AnimEndHiding();
		}
	}

	public override void FastForward()
	{
	}
}
