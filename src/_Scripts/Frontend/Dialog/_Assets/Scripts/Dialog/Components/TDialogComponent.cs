/*
 * Provides the base for interactive dialog elements: a collider, an optional DialogInOut animator,
 * a reaction type and a selection flag. It also declares virtual touch, Siri-remote and gamepad
 * handlers for subclasses to override. The default EvBtnDown claims a touch ID on a collider hit,
 * and the perform callback fires at the stage named by _ReactionType. Visibility is delegated to
 * _ComponentInOut when one is assigned. Otherwise the GameObject is toggled directly and the
 * end-of-showing or end-of-hiding callback is raised immediately.
 */
using UnityEngine;

public class TDialogComponent : MonoBehaviour {

    /// <summary>
    /// Each receives the GameObject's name when showing or hiding completes.
    /// </summary>
    public System.Action<string> EvComponentEndShowing;
    public System.Action<string> EvComponentEndHiding;

	public Collider		_Collider;
	public DialogInOut _ComponentInOut;
	public bool _LockInput = true;
	public EReactionType _ReactionType;
	public System.Action<bool> EventSelectedChanged; // <- button parameter: is selected
	
	public enum EReactionType {
		OnTouchDown,
		OnTouchUp,
		OnClick
	}

	protected bool m_bSelected = false;
	/// <summary>
	/// -1 means no touch holds the component; subclasses test against this value.
	/// </summary>
	protected int m_nTouchID = -1;

	// selection
	public virtual bool IsSelected {
		get { return m_bSelected; }
		set {
			// Only a real change raises EventSelectedChanged, so assigning the same value is
			// silent.
			if(m_bSelected != value) {
				m_bSelected = value;
				if (EventSelectedChanged != null)
					EventSelectedChanged(value);
			}
		}
	}

	// visibility

	public virtual bool Visible {
		get {
			if(_ComponentInOut)
				return _ComponentInOut.Visible;

			// Without an animator the getter uses activeInHierarchy, while the setter only changes
			// the object's own flag. Setting true under an inactive parent therefore still reads
			// false.
			return gameObject.activeInHierarchy;
		}
		set {
			if(_ComponentInOut) {
				_ComponentInOut.Visible = value;
			} else {
				gameObject.SetActive(value);
				if(value) {
					EvEndShowing();
				} else {
					EvEndHiding();
				}
			}
		}
	}

	public virtual bool IsActive {
		get {
			if(_ComponentInOut)
				return _ComponentInOut.IsActive;

			// Uses activeSelf, not the hierarchy, when no animator is assigned.
			return gameObject.activeSelf;
		}
	}

	// enabled

	public virtual bool Enabled {
		// Always true, and the setter discards the value; subclasses that track enabling override
		// both.
		get { return true; }
		set {
		}
	}

	// Init

	protected virtual void Awake() {
		if (_ComponentInOut != null)
		{
			_ComponentInOut._EvEndHiding += EvEndHiding;
			_ComponentInOut._EvEndShowing += EvEndShowing;
		}
	}

	public virtual bool EvBtnDown(TDialog.InputData cInputData, System.Action<TDialogComponent, int, Camera> performAction) {
		return(EvBtnDown(cInputData.coRay, cInputData.nID, cInputData.vPos, cInputData.coCamera, performAction));
	}
	
	public virtual bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		RaycastHit coRayHit;
		
		// Reset on every call, so a miss also clears any earlier touch.
		m_nTouchID = -1;
		
		if(IsActive) {
			if(_Collider != null && _Collider.Raycast(coRay, out coRayHit, Mathf.Infinity)) {
				m_nTouchID = nID;

				if(_ReactionType == EReactionType.OnTouchDown && performAction != null)
					performAction(this, nID, coCamera);
			}
		}
		
		return(m_nTouchID != -1);
	}

	public virtual void EvBtn(TDialog.InputData cInputData) {
	}
	
	public virtual bool EvBtnUp(TDialog.InputData cInputData, System.Action<TDialogComponent, int, Camera> performAction) {
		return(EvBtnUp(cInputData.coRay, cInputData.nID, cInputData.vPos, cInputData.coCamera, performAction));
	}
	
	/// <summary>
	/// Only the ID that claimed the press releases it. The OnTouchUp callback also needs the
	/// release ray to hit the collider again.
	/// </summary>
	public virtual bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if(m_nTouchID == nID) {			
			m_nTouchID = -1;
			
			RaycastHit coRayHit;
			if(_ReactionType == EReactionType.OnTouchUp && performAction != null && _Collider.Raycast(coRay, out coRayHit, Mathf.Infinity)) {
				performAction(this, nID, coCamera);
			}

			return(true);
		}
		
		return(false);
	}
	
	public virtual bool EvBtnClick(int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if(m_nTouchID == nID) {
			if(_ReactionType == EReactionType.OnClick && performAction != null) {
				performAction(this, nID, coCamera);
			}
			
			return(true);
		}
		
		return(false);
	}

	/// <summary>
	/// By default Siri-remote input is not handled.
	/// </summary>
	public virtual bool EvSiriTouchDown(int nID, Vector3 vPos, Camera coCamera) {
		return false;
	}

	public virtual bool EvSiriTouchUp(int nID, Vector3 vPos, Camera coCamera) {
		return false;
	}

    public virtual void EvSiriTouchUpdate(TDialog.InputData input_data) {}

    // gamepad

    public virtual void EvAxesUpdated(Vector2 axes, bool moved, int playerId)
    {

    }

    public virtual void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
    {
        // Only Select is mapped, to a gamepad press; every other button is ignored here.
        switch (eButton)
        {
            case GameInput.EVirtualButton.Select:
                EvGamePadBtnDown(performAction, playerId);
                break;
        }

    }

    public virtual void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
    {
        switch (eButton)
        {
            case GameInput.EVirtualButton.Select:
                EvGamePadBtnUp(performAction, playerId);
                break;
        }

    }

    /// <summary>
    /// Checks the animator-based Visible and IsActive as well as activeInHierarchy, since with an
    /// animator these can disagree.
    /// </summary>
    protected bool CanBeSelected(TDialogComponent coComponent) {
        return (coComponent != null && coComponent.Visible && coComponent.IsActive && coComponent.Enabled && coComponent.gameObject.activeInHierarchy);
	}

    public virtual void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        if (Visible) { 
            if (IsActive)
            {
                if (performAction != null)
                {
                    // The player ID takes the place of the touch ID, and no camera is passed.
                    performAction(this, playerId, null);
                }
            }
        }
    }

    public virtual void EvGamePadBtnUp(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {

    }

	public virtual void EvEndShowing() {
        if (EvComponentEndShowing != null)
            EvComponentEndShowing(name);
	}
	 
	public virtual void EvEndHiding() {
        if (EvComponentEndHiding != null)
            EvComponentEndHiding(name);
	}

	public virtual void SetVisible(bool bVisible) {
		if(_ComponentInOut) {
			// With an animator this calls its SetVisible method rather than the Visible property
			// used by the Visible setter.
			_ComponentInOut.SetVisible(bVisible);
		} else {
			gameObject.SetActive(bVisible);
			
			if(bVisible) {
				EvEndShowing();
			} else {
				EvEndHiding();
			}
		}
	}

	public virtual void PlaySwitchGamePadFocus() {}
}
