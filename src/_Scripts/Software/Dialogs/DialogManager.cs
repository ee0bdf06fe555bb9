/*
 * 
 * Añadir en el inspector de DialogManager el prefab de cada dialogo.
 * 
 */

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// Keeps a registry of dialog objects keyed by GameObject name, creates them from inspector prefabs
/// at startup or from Resources on first request, and routes input to the dialog that holds focus.
/// m_vOpenedDialogs is a stacking order whose last element is the topmost dialog. SetFocusOn moves
/// the focused dialog to that end and, when _SortDialogs is set, respaces the listed dialogs in
/// depth so later entries sit nearer the camera. Dialogs report back through the show, hide and
/// destroy events subscribed in AddDialog, and those reports update the list and the focus. A press
/// on a focused modal dialog goes straight to it; otherwise a raycast on the dialog layer picks and
/// focuses the dialog under the pointer.
/// </summary>
public class DialogManager : TSingleton<DialogManager>
{		
	//-------------//
	// Event
	public static Action<TDialog> EventDialogOpened;
	// Event



	//--------------------------------
    // Publics ---
    //--------------------------------

	public Camera								_Camera						= null;										// camara para la interaccion con los dialogos mediante los toques
	/// <summary>
	/// This is a layer index, not a mask. EvMouseButtonDown raycasts with 1 &lt;&lt; _DialogLayer,
	/// so the default 8 gives mask 256.
	/// </summary>
	public int									_DialogLayer				= 8;										

	/// <summary>
	/// When true, SetFocusOn and the non-modal branch of EvDialogStartShowing rewrite the z of
	/// every listed dialog through SimpleDialogSortZPlus.
	/// </summary>
	public bool									_SortDialogs				= false; 

	/// <summary>
	/// Each prefab is instantiated once in Awake as a child of this object and registered under the
	/// prefab's name.
	/// </summary>
	public GameObject[]							_DialogPrefab				= null;										// Los pre-set de cada dialog
	/// <summary>
	/// Resources paths. CreateDialogOnDemand matches a requested name against each path's file name
	/// without extension, so "Dialogs/DialogConsoleCompare" answers to "DialogConsoleCompare".
	/// </summary>
	public string[]								_DialogPrefabOnDemand		= null;										// dialogs on demand ( se crean sobre la marcha )
	
	public Vector2								_DefaultMinMaxPitch			= Vector2.one;



	[Header("Sfx")]
	public AudioSource                          _DefaultAudioSource			= null;
	public AudioClip							_DefaultSfxOnTouchDownActive		= null;
	public AudioClip							_DefaultSfxOnTouchUpActive			= null;
	public AudioClip							_DefaultSfxOnTouchDownDisabled		= null;
	public AudioClip							_DefaultSfxOnTouchUpDisabled		= null;
	public AudioClip							_DefaultSfxOnTouchClick				= null;
	

	//--------------------------------
    // Privates ---
    //--------------------------------

	// los dialogos que estan instanciados
	private Dictionary<string, TDialog>			m_vDialogs					= new Dictionary<string, TDialog>();

	// los dialogos abiertos
	private	List<TDialog>						m_vOpenedDialogs			= new List<TDialog>();
	// dialogo que tiene el focus
	private TDialog								m_coFocusDialog				= null;

	// los prefabs de cada dialog
	private GameObject[]						m_tDialogPrefab				= null;


	//--------------------------------
    // Properties ---
    //--------------------------------

	public int NumOpenedDialogs
	{
		get { return m_vOpenedDialogs.Count; }
	}

	public int NumDialogs
	{
		get { return m_vDialogs.Count; }
	}

	/// <summary>
	/// Throws KeyNotFoundException for an unregistered name; GetDialog returns null instead.
	/// </summary>
	public TDialog this [string name]
	{
		get
		{		
			return m_vDialogs[name];
		}
	}

	//--------------------------------
    // Methods ---
    //--------------------------------

	// Use this for initialization
	protected override void Awake () 
	{
		base.Awake();
		// Other instances stop here, so only the singleton creates dialogs and subscribes to
		// GameInput.
		if(singleton == this)
		{
			m_tDialogPrefab = _DialogPrefab;
			// creamos los dialogos
			Transform coTransform = transform;
			//--------------------------------
			// instanciamos los dialogos que hay en el array
			for(int i = 0; i < m_tDialogPrefab.Length; i++)
			{
				TDialog dialog		= ((GameObject)Instantiate (m_tDialogPrefab[i], coTransform)).GetComponent<TDialog>();
				// Copies the prefab's local offset so each dialog sits at the same place relative
				// to this manager.
				dialog.transform.localPosition = m_tDialogPrefab[i].transform.localPosition;
				// Replaces the "(Clone)" suffix that Instantiate adds, because the name becomes
				// the dictionary key that callers pass to ShowDialog.
				dialog.name			= m_tDialogPrefab[i].name;
				AddDialog(dialog);
			}
		
			// enfocamos el primer dialogo
			if(m_vOpenedDialogs.Count > 0)
			{	
				// AddDialog puts every new dialog in the opened list, so this picks the first
				// registered prefab. It is assigned directly, so that dialog gets no EvGotFocus
				// call.
				m_coFocusDialog = m_vOpenedDialogs[0];
			}
			
			GameInput.EventVirtualButtonPressed += EvVirtualButtonPressed;
			GameInput.EventVirtualButtonReleased += EvVirtualButtonReleased;

		}
	}

	protected override void OnDestroy ()
	{
		// Removing a handler that was never added does nothing, so an instance that skipped
		// subscribing in Awake can still run this.
		GameInput.EventVirtualButtonPressed -= EvVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= EvVirtualButtonReleased;
		base.OnDestroy ();
	}

	public void AddDialog(TDialog coNewDialog)
	{
		// Names must be unique. A second dialog with an already registered name is neither tracked
		// nor subscribed to.
		if(!m_vDialogs.ContainsKey(coNewDialog.name))
		{
			// The dialog is also appended to the opened list right away, before it is ever shown.
			m_vDialogs.Add(coNewDialog.name, coNewDialog);

			//--------------------------------
			// eventos que nos interesan del dialogo
			//--------------------------------
			coNewDialog.EvDialogStartShowing	+= this.EvDialogStartShowing;
			coNewDialog.EvDialogEndHiding	+= this.EvDialogEndHiding;
			coNewDialog.EvDialogDestroyed += this.RemoveDialog;
			//--------------------------------

			m_vOpenedDialogs.Add(coNewDialog);
		}
	}

	/// <summary>
	/// Drops only the dictionary entry. m_vOpenedDialogs and m_coFocusDialog keep any reference
	/// they hold to the dialog. Unknown names are ignored.
	/// </summary>
	public void RemoveDialog(string strDialogName)
	{		
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			m_vDialogs.Remove(strDialogName);
		}
	}
	
	protected void EvDialogStartShowing(string strDialogName) 
	{
		// The dialog takes focus unless a modal dialog holds focus and the new one is not modal.
		// In that case it is slotted just beneath the top, so the modal dialog stays in front and
		// keeps focus.
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			// No se bloquea si el dialogo nuevo es no modal.
			if(null == this.m_coFocusDialog || this.m_coFocusDialog.IsModal == false || this.m_vDialogs[strDialogName]._IsModal == true)
			{
				if(m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]) == false)
					m_vOpenedDialogs.Add(m_vDialogs[strDialogName]);

				SetFocusOn(m_vDialogs[strDialogName]);

				// EventDialogOpened is raised in both branches, including when focus stays on the
				// modal dialog.
				if(EventDialogOpened != null)
					EventDialogOpened(m_vDialogs[strDialogName]); 
			}
			else
			{ 
				// The dialog is removed first so it appears only once, then inserted at Count - 1,
				// one below the last entry. Example: with [N, A, M] and modal M focused, showing N
				// gives [A, M] and then [A, N, M].
				if (m_vOpenedDialogs.Contains(m_vDialogs [strDialogName]))
					m_vOpenedDialogs.Remove (m_vDialogs [strDialogName]);
				
				m_vOpenedDialogs.Insert (m_vOpenedDialogs.Count - 1, m_vDialogs [strDialogName]);
				
				if(_SortDialogs)
				{
					SimpleDialogSortZPlus();
				}
			
				if(EventDialogOpened != null)
					EventDialogOpened(m_vDialogs [strDialogName]); 
			}
		}
	}
	


	//--------------------------------
    // Show dialogs
    //--------------------------------

	public void ShowDialog(string strDialogName)
	{
		// CreateDialogOnDemand runs only for unregistered names. If neither lookup finds the
		// dialog, the request is silently ignored.
		if(m_vDialogs.ContainsKey(strDialogName) || CreateDialogOnDemand(strDialogName))
		{
			m_vDialogs[strDialogName].ShowDialog();
		}
	}

	public void ShowDialogNow(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName) || CreateDialogOnDemand(strDialogName))
		{
			m_vDialogs[strDialogName].ShowDialogNow();
		}
	}



	//-------------//

	public bool CreateDialogOnDemand(string strDialogName)
	{
		// Returns false for an already registered name as well as for an unknown one, so callers
		// test ContainsKey first.
		if(!m_vDialogs.ContainsKey(strDialogName))
		{
			for(int i = 0; i < _DialogPrefabOnDemand.Length; i++)
			{
				if (Path.GetFileNameWithoutExtension(_DialogPrefabOnDemand[i]) == strDialogName)
				{
					GameObject 	prefab		= Resources.Load(_DialogPrefabOnDemand [i]) as GameObject;
					TDialog 	nDialog		= ((GameObject)Instantiate (prefab, transform)).GetComponent<TDialog> ();
					nDialog.transform.localPosition = prefab.transform.localPosition;
					// A GameObject loaded from Resources is named after its file, so the instance
					// is registered under the name that matched.
					nDialog.name			= prefab.name;
					AddDialog(nDialog);
					// Stops at the first matching path.
					return true;
				}
			}
		}

		return false;
	}



	//-------------//




	public void ShowDialogAt(string strDialogName, Vector3 vPos)
	{
		if(m_vDialogs.ContainsKey(strDialogName) || CreateDialogOnDemand(strDialogName))
		{
			// The position is in world space and is set before the dialog is shown.
			m_vDialogs[strDialogName].transform.position = vPos;
			m_vDialogs[strDialogName].ShowDialog();
		}
	}
	
	public void HideDialog(string strDialogName)
	{
		// Unlike the show methods, hiding never creates a dialog.
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			m_vDialogs[strDialogName].HideDialog();
		}
	}

	public bool IsDialogVisible(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			return m_vDialogs[strDialogName].Visible;
		}

		return false;
	}

	public bool HasFocus(string strDialogName)
	{
		// Consultamos el dialogo que tiene el foco.
		if(null != m_coFocusDialog && m_coFocusDialog.name == strDialogName)
			return true;

		return false;
	}


	public void  EvKeyNextPressed( )
	{	
		// Unity's object test also treats a destroyed dialog as absent. Input reaches only a
		// focused dialog that is active.
		if (m_coFocusDialog && m_coFocusDialog.IsActive)
		{
			m_coFocusDialog.EvKeyNextPressed();
		}
	}


	public void EvAxisUpdated(Vector2 axes, bool moved, int playerId)
	{
		if (m_coFocusDialog && m_coFocusDialog.IsActive)
		{
			m_coFocusDialog.EvAxisUpdated (axes, moved, playerId);
		}
	}

	public void EvVirtualButtonPressed(GameInput.EVirtualButton btn, int playerId)
	{
		if (m_coFocusDialog && m_coFocusDialog.IsActive)
		{
			m_coFocusDialog.EvVirtualButtonPressed (btn, playerId);
			// Back is delivered twice: once as a virtual button and once as an escape key.
			if (btn == GameInput.EVirtualButton.Back)
			{
				m_coFocusDialog.EvKeyESCPressed();
			}
		}
	}

	public void EvVirtualButtonReleased(GameInput.EVirtualButton btn, int playerId)
	{
		if (m_coFocusDialog && m_coFocusDialog.IsActive)
		{
			m_coFocusDialog.EvVirtualButtonReleased (btn, playerId);
		}
	}

	//	---------//

	public void EvDialogEndHiding(string strDialogName)
	{		
		// La solucion mas sencilla es no tenerlo visible.
		m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]) ;

		// Por si se esconde el que tiene el focus
		if(null != m_coFocusDialog && m_vDialogs[strDialogName] == m_coFocusDialog)
		{	
			// Focus is cleared before SetFocusOn, so the hidden dialog gets no EvLostFocus. Focus
			// then falls to the last, topmost remaining dialog, or stays null when none is open.
			m_coFocusDialog = null;
			if(m_vOpenedDialogs.Count > 0)
			{
				SetFocusOn(m_vOpenedDialogs[(m_vOpenedDialogs.Count-1)]);
			}
		}
	}
	
	/// <summary>
	/// The return value tells the caller whether a dialog consumed the press. A non-transparent
	/// dialog always consumes it, whatever its handler returns; a transparent one decides through
	/// its own return value.
	/// </summary>
	public bool EvMouseButtonDown(int nID, Vector3 vPos)
	{
		// Si hay algun dialogo, le pasamos el evento
		if(m_coFocusDialog && m_coFocusDialog.IsModal)
		{
			// Si dialogo no es transparente ( automatico )
			if(!m_coFocusDialog._IsTransparent)
			{
				m_coFocusDialog.EvMouseButtonDown(nID, vPos, _Camera);							
				
				return true;
			}
			// Si dialogo es transparente ( manual )
			else
			{
				return m_coFocusDialog.EvMouseButtonDown(nID, vPos, _Camera);
			}
		}	
		//--------------------------------
		// nuevos dialogos
		//--------------------------------
		else
		{
			// The ray uses GameInput.GetPosition(nID) rather than vPos; vPos is only passed on to
			// the dialog.
			Ray 	coRay		= _Camera.ScreenPointToRay(GameInput.GetPosition(nID));
			RaycastHit	coHit;

			if(Physics.Raycast(coRay, out coHit, float.PositiveInfinity, 1 << _DialogLayer))
			{
				// Get dialog from object.
				TDialog coDialog = coHit.transform.GetComponent<TDialog>();
				if(coDialog && coDialog.IsActive)
				{
					// Focus is set before the press is forwarded, so the dialog already has focus
					// when it handles it.
					SetFocusOn(coDialog);
					//--------------------------------
					if(!coDialog._IsTransparent)
					{
						coDialog.EvMouseButtonDown(nID, vPos, _Camera);
					
						return true;
					}
					else
					{
						return coDialog.EvMouseButtonDown(nID, vPos, _Camera);
					}
				}
				else
				{
					// A hit on an inactive dialog, or a miss, clears focus without EvLostFocus.
					// Later up and drag events then return false.
					this.m_coFocusDialog = null;
					return false;
				}
			}
			else
			{ 
				this.m_coFocusDialog = null;
				return false;
			} 
		}
	}

	//	---------//

	public bool EvMouseButtonUp(int nID, Vector3 vPos, bool bClicked)
	{
		if(m_coFocusDialog)
		{
			if(bClicked)
			{
				// The click is delivered before the button-up.
				m_coFocusDialog.EvMouseClick(nID, vPos, _Camera);
			}

			m_coFocusDialog.EvMouseButtonUp(nID, vPos, _Camera);			


			// Returns true whenever any dialog has focus, modal or not.
			return true;
		}
		else
		{
			return false;
		}
	}

	//	---------//

	public bool EvMouseButton(int nID, Vector3 vPos)
	{
		if(m_coFocusDialog)
		{
			m_coFocusDialog.EvMouseButton(nID, vPos, _Camera);

			return true;
		}
		else
		{
			return false;
		}
	}

	//	---------//
	//	---------//
	
	
	
	
	public bool EvSiriTouchDown(int nID, Vector3 vPos)
	{
		// Si hay algun dialogo, le pasamos el evento
		if(m_coFocusDialog && m_coFocusDialog.IsModal)
		{
			// Si dialogo no es transparente ( automatico )
			if(!m_coFocusDialog._IsTransparent)
			{
				m_coFocusDialog.EvSiriTouchDown(nID, vPos, _Camera);							
				
				return true;
			}
			// Si dialogo es transparente ( manual )
			else
			{
				return m_coFocusDialog.EvSiriTouchDown(nID, vPos, _Camera);
			}
		}	
		else
		{		
			// Unlike EvMouseButtonDown there is no raycast here, so without a focused modal dialog
			// the touch is not consumed.
			return false;
		}
	}

	//	---------//

	public bool EvSiriTouchUp(int nID, Vector3 vPos)
	{
		if(m_coFocusDialog)
		{
			m_coFocusDialog.EvSiriTouchUp(nID, vPos, _Camera);

			return true;
		}
		else
		{
			return false;
		}
	}

	//	---------//

	public bool EvSiriTouchUpdate(int nID, Vector3 vPos)
	{
		if(m_coFocusDialog)
		{
			m_coFocusDialog.EvSiriTouchUpdate(nID, vPos, _Camera);

			return true;
		}
		else
		{
			return false;
		}
	}

	//	---------//
	//	---------//
	
	
	private void SetFocusOn(TDialog coDialog )
	{
		// Re-focusing the current dialog does nothing, so EvLostFocus and EvGotFocus are not
		// repeated.
		if(this.m_coFocusDialog != coDialog)
		{
			if(this.m_coFocusDialog)
				this.m_coFocusDialog.EvLostFocus();

			this.m_coFocusDialog = coDialog;

			if(this.m_coFocusDialog)
			{				
				this.m_coFocusDialog.EvGotFocus();	
				// Moves the dialog to the end of the list, the top of the stacking order. Remove
				// followed by Add also inserts a dialog that was not yet listed.
				if(m_vOpenedDialogs[m_vOpenedDialogs.Count-1] != this.m_coFocusDialog)
				{
					m_vOpenedDialogs.Remove(m_coFocusDialog);
					m_vOpenedDialogs.Add(m_coFocusDialog);
				}
				// reorder z the dialogs
				if(_SortDialogs && m_vOpenedDialogs.Count > 1)
				{
					SimpleDialogSortZPlus();
				}											   
			}
		}
	}

	//--------------------------------
	// reordenar el eje z pasado -> medio -> zona jugador
	//--------------------------------
	private void SimpleDialogSortZPlus()
	{	
		// The clip range is split into Count + 2 steps, and entry i is placed (i + 2) steps in
		// front of the far plane; only z changes. Example: near 0.3, far 100.3 and three dialogs
		// give a step of 20 and distances 60.3, 40.3 and 20.3, so the last, focused dialog is
		// nearest.
		float 	fZStep 			= (_Camera.farClipPlane - _Camera.nearClipPlane) / (m_vOpenedDialogs.Count + 2);
		Vector3	pos;
		Vector3	camPos			= _Camera.transform.position;
		for(int i = 0; i < m_vOpenedDialogs.Count; ++i)
		{
			pos 		= m_vOpenedDialogs[i].transform.position;
			pos.z 		= (_Camera.transform.forward * (_Camera.farClipPlane - (i+2) * fZStep)).z + camPos.z;

			m_vOpenedDialogs[i].transform.position = pos;
		}
	}
	

	private void DialogSort()
	{	
		// Uses the same step and distances as SimpleDialogSortZPlus. The distance is measured from
		// the world point that ScreenToWorldPoint returns for the dialog's screen position at
		// depth 0, and the whole position is replaced rather than only z.
		float 	fZStep = (_Camera.farClipPlane - _Camera.nearClipPlane) / (m_vOpenedDialogs.Count + 2);
		for(int i = 0; i < m_vOpenedDialogs.Count; ++i)
		{
			// Reseteamos Z y la posicion del dialogo.
			Vector3 	v3ScreenPos = _Camera.WorldToScreenPoint(m_vOpenedDialogs[i].transform.position);
			v3ScreenPos.z 			= 0;
			Vector3 	v3WorldPos 	= _Camera.ScreenToWorldPoint (v3ScreenPos);
			v3WorldPos += _Camera.transform.forward * (_Camera.farClipPlane - (i+2) * fZStep);

			m_vOpenedDialogs[i].transform.position 	= v3WorldPos;
		}
	}


	public TDialog GetDialog(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
			return m_vDialogs[strDialogName];

		return null;
	}
	
	public void PlayDefaultSfxOnTouchDown()
	{
		_DefaultAudioSource.playClip(_DefaultSfxOnTouchDownActive);
	}
	
	public void PlayDefaultSfxOnTouchDownDisabled()
	{
		_DefaultAudioSource.playClip(_DefaultSfxOnTouchDownDisabled);			
	}
	
	/// <summary>
	/// Calls are dropped from builds unless the DEBUG_DIALOGS symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional ("DEBUG_DIALOGS")]
	private void Log(string strMessage)
	{		
		Debug.Log("CardsManager->" + strMessage);
	}

}
