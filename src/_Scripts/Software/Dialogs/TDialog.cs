using System;
using UnityEngine;

// Base of the game's dialogs. DialogManager keys them by GameObject name, shows and hides them (through the
// dialog's DialogInOut) and routes the input to the dialog that has the focus; the dialog passes it on to its
// components: touches and mouse to every component, gamepad to the component it has the focus on. Components
// report a press back through ButtonPressed.
public abstract class TDialog : MonoBehaviour
{
	// A touch or mouse press as the components get it
	public class InputData
	{
		public int			nID;
		public Vector3		vPos;
		public Camera		coCamera;
		public Ray			coRay;

		public InputData(int nID, Vector3 vPos, Camera coCamera)
		{
			this.nID		= nID;
			this.vPos		= vPos;
			this.coCamera	= coCamera;
			this.coRay		= coCamera != null ? coCamera.ScreenPointToRay(vPos) : new Ray(vPos, Vector3.forward);
		}
	}

	//--------------------------------
	// Publics ---
	//--------------------------------

	public DialogInOut					_DialogInOut		= null;							// shows and hides the dialog (this object's own if empty)
	public TDialogComponent[]			_Components			= null;							// buttons and other components of the dialog
	public bool							_IsModal			= true;							// takes the focus from the dialogs under it
	public bool							_IsTransparent		= false;						// touches not taken by a component go on to what is under it
	public DofFX.Camera3DMode			_Camera3DMode		= DofFX.Camera3DMode.Off;		// how the 3D camera behind it is drawn

	public event Action<string>			EvDialogStartShowing;
	public event Action<string>			EvDialogEndShowing;
	public event Action<string>			EvDialogEndHiding;
	public event Action<string>			EvDialogDestroyed;

	//--------------------------------
	// Privates ---
	//--------------------------------

	private DialogInOut					m_coDialogInOut		= null;							// the one whose events we took
	private TDialogComponent			m_coFocusComponent	= null;							// gets the gamepad input

	//--------------------------------
	// Properties ---
	//--------------------------------

	public bool Visible
	{
		get
		{
			if (_DialogInOut != null)
				return _DialogInOut.Visible;

			return gameObject.activeSelf;
		}
	}

	// Shown and done animating: ready for input
	public bool IsActive
	{
		get
		{
			if (_DialogInOut != null)
				return _DialogInOut.Visible && _DialogInOut.IsActive;

			return gameObject.activeInHierarchy;
		}
	}

	public bool IsModal
	{
		get { return _IsModal; }
	}

	//--------------------------------
	// Methods ---
	//--------------------------------

	public virtual void Awake()
	{
		if (_DialogInOut == null)
			_DialogInOut = GetComponent<DialogInOut>();

		if (_Components == null)
			_Components = new TDialogComponent[0];

		m_coDialogInOut = _DialogInOut;
		if (m_coDialogInOut != null)
		{
			m_coDialogInOut._EvEndShowing += EvEndShowing;
			m_coDialogInOut._EvEndHiding += EvEndHiding;
		}
	}

	protected virtual void Start()
	{
		// the first component gets the gamepad unless the dialog says otherwise
		if (m_coFocusComponent == null && _Components.Length > 0)
			SetFocusOnComponent(_Components[0]);
	}

	public virtual void OnDestroy()
	{
		if (m_coDialogInOut != null)
		{
			m_coDialogInOut._EvEndShowing -= EvEndShowing;
			m_coDialogInOut._EvEndHiding -= EvEndHiding;
			m_coDialogInOut = null;
		}

		if (EvDialogDestroyed != null)
			EvDialogDestroyed(name);
	}

	//--------------------------------
	// Show / hide
	//--------------------------------

	public virtual void ShowDialog()
	{
		if (EvDialogStartShowing != null)
			EvDialogStartShowing(name);

		if (_DialogInOut != null)
		{
			_DialogInOut.Visible = true;
		}
		else
		{
			gameObject.SetActive(true);
			EvEndShowing();
		}
	}

	public void ShowDialogNow()
	{
		if (EvDialogStartShowing != null)
			EvDialogStartShowing(name);

		if (_DialogInOut != null)
		{
			_DialogInOut.SetVisible(true);
		}
		else
		{
			gameObject.SetActive(true);
			EvEndShowing();
		}
	}

	public virtual void HideDialog()
	{
		if (_DialogInOut != null)
		{
			_DialogInOut.Visible = false;
		}
		else
		{
			gameObject.SetActive(false);
			EvEndHiding();
		}
	}

	protected void HideDialogNow()
	{
		if (_DialogInOut != null)
		{
			_DialogInOut.SetVisible(false);
		}
		else
		{
			gameObject.SetActive(false);
			EvEndHiding();
		}
	}

	public virtual void EvEndShowing()
	{
		if (EvDialogEndShowing != null)
			EvDialogEndShowing(name);
	}

	public virtual void EvEndHiding()
	{
		if (EvDialogEndHiding != null)
			EvDialogEndHiding(name);
	}

	//--------------------------------
	// Components
	//--------------------------------

	protected TDialogComponent GetDialogComponent(string strName)
	{
		for (int i = 0; i < _Components.Length; i++)
		{
			if (_Components[i] != null && _Components[i].name == strName)
				return _Components[i];
		}

		// not listed: look for it among the dialog's children
		TDialogComponent[] tChildren = GetComponentsInChildren<TDialogComponent>(true);
		for (int i = 0; i < tChildren.Length; i++)
		{
			if (tChildren[i].name == strName)
				return tChildren[i];
		}

		return null;
	}

	protected void SetFocusOnComponent(TDialogComponent coComponent)
	{
		m_coFocusComponent = coComponent;
	}

	// Pressed by touch, mouse or gamepad: the dialog says what the press does
	protected virtual void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
	}

	//--------------------------------
	// Focus of the dialog (DialogManager)
	//--------------------------------

	public void EvGotFocus()
	{
		Log("EvGotFocus");
	}

	public void EvLostFocus()
	{
		Log("EvLostFocus");
	}

	//--------------------------------
	// Keys and gamepad
	//--------------------------------

	public virtual void EvKeyESCPressed()
	{
	}

	// Moves the focus on to the next component that can take it
	public void EvKeyNextPressed()
	{
		int nCurrent = Array.IndexOf(_Components, m_coFocusComponent);
		for (int i = 1; i <= _Components.Length; i++)
		{
			TDialogComponent coComponent = _Components[(nCurrent + i + _Components.Length) % _Components.Length];
			if (coComponent != null && coComponent.Visible && coComponent.IsActive && coComponent.gameObject.activeInHierarchy)
			{
				SetFocusOnComponent(coComponent);
				return;
			}
		}
	}

	public virtual void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId)
	{
		if (m_coFocusComponent != null)
			m_coFocusComponent.EvVirtualButtonPressed(eButton, playerId, ButtonPressed);
	}

	public void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId)
	{
		if (m_coFocusComponent != null)
			m_coFocusComponent.EvVirtualButtonReleased(eButton, playerId, ButtonPressed);
	}

	public void EvAxisUpdated(Vector2 axes, bool moved, int playerId)
	{
		if (m_coFocusComponent != null)
			m_coFocusComponent.EvAxesUpdated(axes, moved, playerId);
	}

	//--------------------------------
	// Touches and mouse: every component of the dialog gets them
	//--------------------------------

	public virtual bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
	{
		InputData cInputData = new InputData(nID, vPos, coCamera);
		bool bTaken = false;
		for (int i = 0; i < _Components.Length; i++)
		{
			if (IsTouchable(_Components[i]) && _Components[i].EvBtnDown(cInputData, ButtonPressed))
				bTaken = true;
		}

		return bTaken;
	}

	public virtual void EvMouseButton(int nID, Vector3 vPos, Camera coCamera)
	{
		InputData cInputData = new InputData(nID, vPos, coCamera);
		for (int i = 0; i < _Components.Length; i++)
		{
			if (IsTouchable(_Components[i]))
				_Components[i].EvBtn(cInputData);
		}
	}

	public virtual void EvMouseButtonUp(int nID, Vector3 vPos, Camera coCamera)
	{
		InputData cInputData = new InputData(nID, vPos, coCamera);
		for (int i = 0; i < _Components.Length; i++)
		{
			if (IsTouchable(_Components[i]))
				_Components[i].EvBtnUp(cInputData, ButtonPressed);
		}
	}

	public void EvMouseClick(int nID, Vector3 vPos, Camera coCamera)
	{
		for (int i = 0; i < _Components.Length; i++)
		{
			if (IsTouchable(_Components[i]))
				_Components[i].EvBtnClick(nID, vPos, coCamera, ButtonPressed);
		}
	}

	//--------------------------------
	// Siri remote touch pad: the focused component gets it
	//--------------------------------

	public bool EvSiriTouchDown(int nID, Vector3 vPos, Camera coCamera)
	{
		if (m_coFocusComponent != null)
			return m_coFocusComponent.EvSiriTouchDown(nID, vPos, coCamera);

		return false;
	}

	public void EvSiriTouchUp(int nID, Vector3 vPos, Camera coCamera)
	{
		if (m_coFocusComponent != null)
			m_coFocusComponent.EvSiriTouchUp(nID, vPos, coCamera);
	}

	public void EvSiriTouchUpdate(int nID, Vector3 vPos, Camera coCamera)
	{
		if (m_coFocusComponent != null)
			m_coFocusComponent.EvSiriTouchUpdate(new InputData(nID, vPos, coCamera));
	}

	private bool IsTouchable(TDialogComponent coComponent)
	{
		return coComponent != null && coComponent.gameObject.activeInHierarchy;
	}

	[System.Diagnostics.Conditional("DEBUG_DIALOGS")]
	private void Log(string strMessage)
	{
		Debug.Log(name + "->" + strMessage);
	}
}
