/*
 * Base for show/hide components; its defaults report always visible and do nothing, and subclasses
 * override SetVisible, Visible, FadeTime and the rest. Awake or Start calls SetVisible(false),
 * according to _HideOnAction, and subclasses invoke _EvEndShowing or _EvEndHiding when a
 * transition finishes.
 */
using UnityEngine;

public class ObjectInOut : MonoBehaviour
{
	public enum EHideType
	{
		DONT_HIDE,
		ON_AWAKE,
		ON_START
	}
    public EHideType _HideOnAction;

	public virtual bool Visible
	{
		set { }
		get { return true; }
	}

    public virtual float FadeTime
    {
        set { }
        get { return 0.0f; }
    }

	public virtual bool IsActive
	{
		get { return true; }
	}

	public bool HideOnAwakeOrStart
    {
        get { return _HideOnAction != EHideType.DONT_HIDE; } 
    }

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

	public System.Action _EvEndShowing;
	public System.Action _EvEndHiding;
}
