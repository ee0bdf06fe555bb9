/*
 * Base show/hide component whose members do nothing and report always visible and active with zero
 * fade time. Subclasses override them and fire the _Ev actions when a transition ends.
 */
using System;
using UnityEngine;

public class DialogInOut : MonoBehaviour
{
	public enum EHideType
	{
		DONT_HIDE = 0,
		ON_AWAKE = 1,
		ON_START = 2
	}

	public EHideType _HideOnAction;

	public Action _EvEndShowing;

	public Action _EvEndHiding;

	public Action _EvPreEndHiding;

	public virtual float FadeTime
	{
		get
		{
			return 0f;
		}
		set
		{
		}
	}

	public virtual bool Visible
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public virtual bool IsActive
	{
		get
		{
			return true;
		}
	}

	public bool HideOnAwakeOrStart
	{
		get
		{
			return _HideOnAction != 0;
		}
	}

	/// <summary>
	/// _HideOnAction hides through SetVisible(false) in Awake or Start, so subclasses call
	/// base.Awake after their own setup.
	/// </summary>
	protected virtual void Awake()
	{
		if (_HideOnAction == EHideType.ON_AWAKE)
		{
			SetVisible(false);
		}
	}

	protected virtual void Start()
	{
		if (_HideOnAction == EHideType.ON_START)
		{
			SetVisible(false);
		}
	}

	public virtual void SetVisible(bool bVisible)
	{
	}

	public virtual void GoToEndAnimation()
	{
	}

	public virtual void FastForward()
	{
	}

	public virtual void ResetComponent()
	{
	}
}
