/*
 * Implements a button that tracks which touch ID currently holds it and shows one of eight
 * optional state objects, covering active or disabled, selected or not, and pressed or released.
 * It also plays one-shot sounds and particle effects, and raises down, up and force-touch events.
 * The input caller sends EvBtnDown, then EvBtn every frame, then EvBtnUp. EvBtnClick only succeeds
 * while m_nTouchID still holds the same ID, so it must arrive before EvBtnUp clears it. The
 * callback runs at the stage chosen by _ReactionType. Start fills any unset clips, the audio
 * source and the pitch range from DialogManager defaults when that singleton exists.
 */
using UnityEngine;

public class TButton : TDialogComponent {
	[Header("SFX Settings")]
	public	AudioSource     _AudioSource;
	public	AudioClip		_SfxOnTouchDownActive;
	public	AudioClip		_SfxOnTouchUpActive;
	public	AudioClip		_SfxOnTouchDownDisabled;
	public	AudioClip		_SfxOnTouchUpDisabled;
	public	AudioClip		_SfxOnTouchClick;
	public	AudioClip		_SfxOnPerformAction;
	/// <summary>
	/// Multiplied by GameSettings.SfxVolume in PlayAudio, so 0.5 with a global setting of 0.8 plays
	/// at 0.4.
	/// </summary>
	public	float			_SfxVolume = 1;
	/// <summary>
	/// x is the lowest and y the highest pitch picked at random for each sound. Start replaces this
	/// with the DialogManager default unless _OverridePitch is set.
	/// </summary>
	public	Vector2			_MinMaxPitch = Vector2.one;
	public	bool			_OverridePitch = false;

	[Header("Object Active")]
	public	GameObject	_ActiveOnTouchDown;
	public	GameObject	_ActiveOnTouchUp;
	public	GameObject	_ActiveSelectedOnTouchDown;
	public	GameObject	_ActiveSelectedOnTouchUp;

	[Header("Object Disabled")] 
	public	GameObject	_DisabledOnTouchDown;
	public	GameObject	_DisabledOnTouchUp;
	public	GameObject	_DisabledSelectedOnTouchDown;
	public	GameObject	_DisabledSelectedOnTouchUp;

	[Header("Object Indicator")]
	public GameObject _NewItemIndication;

	/// <summary>
	/// Played on press and stopped on release or disable; null entries are skipped.
	/// </summary>
	public ParticleSystem[] _FxOnTouchDown;
	[Header("FX Settings")]
	public bool _ClearParticlesOnDisable = true;

	[Header("3D Touch Settings")]
	public bool PressureTouchEnabled = false;
	[Tooltip("DEBUG! wymusza 3d toucha")]
	public bool debugSimulatePressure = false;
	/// <summary>
	/// Latches once per press when the pressure threshold is crossed. While set it suppresses the
	/// touch-up action, and the end of EvBtnUp clears it.
	/// </summary>
	protected bool wasForceTouchEnabled = false;
	public event System.Action<bool> EventTouchDown;
	public event System.Action<bool> EventTouchUp;
	public event System.Action EventForceUsed;

	/// <summary>
	/// The setter refreshes the state objects, so the visuals follow the new enabled state at once.
	/// </summary>
	private bool m_bEnabled = true;
	public override bool Enabled {
		get { return m_bEnabled; }
		set {
			m_bEnabled = value;
			UpdateButtonStatus();
		}
	}
	
	public bool IsPressed { get { return m_nTouchID != -1; } }
	
	/// <summary>
	/// The base setter writes m_bSelected and raises EventSelectedChanged only on a real change.
	/// SetSelected then refreshes the visuals in every case.
	/// </summary>
	public override bool IsSelected {
		get { return m_bSelected; }
		set {
			base.IsSelected = value;
			SetSelected(value);
		}
	}
	
	/// <summary>
	/// The visuals are read from m_bSelected, not from the argument, so the flag must already be
	/// written before this is called.
	/// </summary>
	public void SetSelected(bool bSelected) {
		UpdateButtonStatus();
	}
	
	/// <summary>
	/// Each slot is shown only when its own mix of selected, pressed and enabled holds. When the
	/// down and up slots reference the same object, pressed is ignored so that object stays on
	/// through the press. Example: enabled, not selected, pressed, with distinct objects turns
	/// _ActiveOnTouchDown on and every other slot off. Null slots are skipped.
	/// </summary>
	protected virtual void UpdateButtonStatus() {
		if(_ActiveOnTouchDown) {
			if(_ActiveOnTouchDown != _ActiveOnTouchUp) {
				_ActiveOnTouchDown.SetActive(!m_bSelected && IsPressed && Enabled);
			} else {
				_ActiveOnTouchDown.SetActive(!m_bSelected && Enabled);
			}
		}
		
		if(_ActiveOnTouchUp) {
			if(_ActiveOnTouchUp != _ActiveOnTouchDown) {
				_ActiveOnTouchUp.SetActive(!m_bSelected && !IsPressed && Enabled);
			} else {
				_ActiveOnTouchUp.SetActive(!m_bSelected && Enabled);
			}
		}

		if(_DisabledOnTouchDown) {
			if(_DisabledOnTouchDown != _DisabledOnTouchUp) {
				_DisabledOnTouchDown.SetActive(!m_bSelected && IsPressed && !Enabled);
			} else {
				_DisabledOnTouchDown.SetActive(!m_bSelected && !Enabled);
			}
		}
		
		if(_DisabledOnTouchUp) {
			if(_DisabledOnTouchUp != _DisabledOnTouchDown) {
				_DisabledOnTouchUp.SetActive(!m_bSelected && !IsPressed && !Enabled);
			} else {
				_DisabledOnTouchUp.SetActive(!m_bSelected && !Enabled);
			}
		}
		
		if(_ActiveSelectedOnTouchDown!=null) {
			if(_ActiveSelectedOnTouchDown!=_ActiveSelectedOnTouchUp) {
				_ActiveSelectedOnTouchDown.SetActive(m_bSelected && IsPressed && Enabled);
			} else {
				_ActiveSelectedOnTouchDown.SetActive(m_bSelected && Enabled);
			}
		}

		if(_ActiveSelectedOnTouchUp!=null) {
			if(_ActiveSelectedOnTouchUp!=_ActiveSelectedOnTouchDown) {
				_ActiveSelectedOnTouchUp.SetActive(m_bSelected && !IsPressed && Enabled);
			} else {
				_ActiveSelectedOnTouchUp.SetActive(m_bSelected && Enabled);
			}
		}
		
		if(_DisabledSelectedOnTouchDown!=null) {
			if(_DisabledSelectedOnTouchDown!=_DisabledSelectedOnTouchUp) {
				_DisabledSelectedOnTouchDown.SetActive(m_bSelected && IsPressed && !Enabled);
			} else {
				_DisabledSelectedOnTouchDown.SetActive(m_bSelected && !Enabled);
			}
		}

		if(_DisabledSelectedOnTouchUp!=null) {
			if(_DisabledSelectedOnTouchUp!=_DisabledSelectedOnTouchDown) {
				_DisabledSelectedOnTouchUp.SetActive(m_bSelected && !IsPressed && !Enabled);
			} else {
				_DisabledSelectedOnTouchUp.SetActive(m_bSelected && !Enabled);
			}
		}
	}
	
	/// <summary>
	/// Stops the press effects when the object is deactivated and clears leftover particles if
	/// _ClearParticlesOnDisable is set. EnableFxOnTouchDown does nothing while Enabled is false.
	/// </summary>
	protected virtual void OnDisable() {
		EnableFxOnTouchDown(false, _ClearParticlesOnDisable);
	}

	protected override void Awake() {
		base.Awake();
		// Goes through the overriding setter, so UpdateButtonStatus runs and the unpressed,
		// unselected state objects are shown before the first frame.
		IsSelected = false;

		if(_NewItemIndication) {
			_NewItemIndication.SetActive(false);
		}
	}
	
	protected virtual void OnDestroy() {
	}
	
	/// <summary>
	/// Runs after Awake. Each field is replaced only when it is unset, so clips assigned in the
	/// inspector win.
	/// </summary>
	protected virtual void Start() {
		// Every button without its own source receives the same DialogManager source, so they all
		// share its volume and pitch settings.
		if(DialogManager.IsSingletonCreated && !_AudioSource) {
			_AudioSource = DialogManager.singleton._DefaultAudioSource;
		}
		
		if(DialogManager.IsSingletonCreated && !_SfxOnTouchDownActive) {
			_SfxOnTouchDownActive = DialogManager.singleton._DefaultSfxOnTouchDownActive;
		}
	
		if(DialogManager.IsSingletonCreated && !_SfxOnTouchUpActive) {
			_SfxOnTouchUpActive = DialogManager.singleton._DefaultSfxOnTouchUpActive;
		}
		
		if(DialogManager.IsSingletonCreated && !_SfxOnTouchDownDisabled) {
			_SfxOnTouchDownDisabled = DialogManager.singleton._DefaultSfxOnTouchDownDisabled;
		}
		
		if(DialogManager.IsSingletonCreated && !_SfxOnTouchUpDisabled) {
			_SfxOnTouchUpDisabled = DialogManager.singleton._DefaultSfxOnTouchUpDisabled;
		}
		
		if(DialogManager.IsSingletonCreated && !_SfxOnTouchClick) {
			_SfxOnTouchClick = DialogManager.singleton._DefaultSfxOnTouchClick;
		}
		
		// Unlike the clips, the pitch range is replaced whenever _OverridePitch is false, whatever
		// value the inspector holds.
		if(DialogManager.IsSingletonCreated && !_OverridePitch) {
			_MinMaxPitch = DialogManager.singleton._DefaultMinMaxPitch;
		}
	}
	
	/// <summary>
	/// Claims the touch only when no other touch holds the button, the component is active and the
	/// ray hits the collider. A disabled button still shows its pressed visuals and sound but
	/// returns false. If another ID already holds the button, this still returns true while
	/// enabled, because it tests the held ID rather than this hit.
	/// </summary>
	public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		RaycastHit coRayHit;

		if(!IsPressed && IsActive && _Collider.Raycast(coRay, out coRayHit, Mathf.Infinity)) {
            m_nTouchID = nID;
            // The pressure ID is recorded only when the feature is on and the device reports
            // pressure support.
            if (PressureTouchEnabled && GameSettings.TouchPressureSupported)
                pressureTouchTouchID = nID;

            UpdateButtonStatus();

			PlayAudio((Enabled) ? _SfxOnTouchDownActive : _SfxOnTouchDownDisabled);
			EnableFxOnTouchDown(true);

			// The EventTouchDown argument is true whenever the reaction type is OnTouchDown, even
			// if EvPerformAction skipped the callback on a disabled button.
			if(_ReactionType == EReactionType.OnTouchDown) {
				EvPerformAction(nID, vPos, coCamera, performAction);
				if (EventTouchDown != null)
					EventTouchDown(true);
			} else {
				if (EventTouchDown != null)
					EventTouchDown(false);
			}			
		}
		
		return(m_nTouchID != -1 && Enabled);
	}
    /// <summary>
    /// Touch ID watched for pressure; -1 when none.
    /// </summary>
    int pressureTouchTouchID = -1;

	/// <summary>
	/// Called every frame while a touch is down; it only detects force touch and never fires the
	/// perform callback.
	/// </summary>
	public override void EvBtn(TDialog.InputData cInputData) {
        if (PressureTouchEnabled)
        {
            if ((m_nTouchID == cInputData.nID || pressureTouchTouchID == cInputData.nID) && GameSettings.TouchPressureSupported)
            {
                bool pressureThresholdForceTouch = false;

                // Uses the dialog touch ID as an index into Input.touches. The count guard means
                // nID 1 needs at least two current touches.
                if (Input.touchCount >= cInputData.nID + 1)
                {
                    var t = Input.touches[cInputData.nID];
                    var prs = t.pressure;
                    // Counts as a force touch only when the device reports a maximum above 1 and
                    // pressure exceeds 60% of it. Example: a maximum of 5 needs pressure above 3.
                    if (t.maximumPossiblePressure > 1f && prs > t.maximumPossiblePressure * 0.6f)
                        pressureThresholdForceTouch = true;
                }

                if (debugSimulatePressure)
                    pressureThresholdForceTouch = true;

                RaycastHit coRayHit;
                // The wasForceTouchEnabled latch makes EventForceUsed fire once per press, and
                // only while the touch ray is still over the collider.
                if (pressureThresholdForceTouch && !wasForceTouchEnabled && _Collider.Raycast(cInputData.coRay, out coRayHit, Mathf.Infinity))
                {
                    wasForceTouchEnabled = true;

                    if (EventForceUsed != null)
                        EventForceUsed();
                }
            }
        }
	}
	
	/// <summary>
	/// Releases when the ID matches the holder, or matches the pressure ID after a force touch.
	/// Otherwise it returns false and nothing changes.
	/// </summary>
	public override bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if(m_nTouchID == nID || (wasForceTouchEnabled && pressureTouchTouchID == nID)) {
			
			m_nTouchID = -1;
		    if (pressureTouchTouchID == nID)
		        pressureTouchTouchID = -1;

			UpdateButtonStatus();
			
			PlayAudio((Enabled) ? _SfxOnTouchUpActive : _SfxOnTouchUpDisabled);
			EnableFxOnTouchDown(false);
			
			RaycastHit coRayHit;
			// The touch-up action needs the OnTouchUp reaction, a callback and a release ray still
			// over the collider. A force touch consumes the action, and listeners then get false.
			if(_ReactionType == EReactionType.OnTouchUp && performAction != null && _Collider.Raycast(coRay, out coRayHit, Mathf.Infinity)) {
                if (!wasForceTouchEnabled)
                {
                    EvPerformAction(nID, vPos, coCamera, performAction);
                    if (EventTouchUp != null)
                        EventTouchUp(true);
                }
                else
                {
                    if (EventTouchUp != null)
                        EventTouchUp(false);
                }
			} else {
				if(EventTouchUp != null)
					EventTouchUp(false);
			}
			
            // Cleared here so that the next press can trigger force touch again.
            wasForceTouchEnabled = false;
            return true;
		}

		return(false);
	}
	
	/// <summary>
	/// The click sound plays whether or not the OnClick action ran.
	/// </summary>
	public override bool EvBtnClick(int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if(m_nTouchID == nID) {
			if(_ReactionType == EReactionType.OnClick) {
				EvPerformAction(nID, vPos, coCamera, performAction);
			}
			
			PlayAudio(_SfxOnTouchClick);
			return(true);
		}
		
		return(false);
	}

	/// <summary>
	/// Every reaction path funnels through here. Both the callback and its sound need Enabled and
	/// IsActive.
	/// </summary>
	public virtual void EvPerformAction(int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if(performAction != null && Enabled && IsActive) {
			performAction(this, nID, coCamera);
			PlayAudio(_SfxOnPerformAction);
		}
	}

    /// <summary>
    /// Clears the touch ID so a gamepad press leaves no touch ownership, but it does not refresh
    /// the state objects. If no perform clip is set, the touch-down clip plays instead. Without a
    /// callback, the disabled clip plays and listeners get false.
    /// </summary>
    public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId)
    {
        if (Visible)
        {
            if (IsActive && Enabled)
            {
                m_nTouchID = -1;

                if (performAction != null)
                {
                    performAction(this, playerId, null);

                    if (_SfxOnPerformAction)
                    {
                        PlayAudio(_SfxOnPerformAction);
                    }
                    else
                    {
                        PlayAudio(_SfxOnTouchDownActive);
                    }

                    if (EventTouchDown != null)
                        EventTouchDown(true);
                }
                else
                {
                    PlayAudio(_SfxOnTouchDownDisabled);

                    if (EventTouchDown != null)
                        EventTouchDown(false);
                }

                EnableFxOnTouchDown(true);
            }
        }
    }


    /// <summary>
    /// Select on a visible, enabled button goes straight to EvPerformAction with the button
    /// position and a null camera. Any other case goes to the base, which routes Select to the
    /// EvGamePadBtnDown override; that override does nothing while hidden, inactive or disabled.
    /// </summary>
    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
    {
        if (eButton == GameInput.EVirtualButton.Select && Visible && Enabled)
        {
            EvPerformAction(playerId, this.transform.position, null, performAction);
        }
        else
        {
            base.EvVirtualButtonPressed(eButton, playerId, performAction);
        }
    }

	/// <summary>
	/// Sets volume and pitch on the source before each one-shot, so the next sound from a shared
	/// source overwrites them. A missing source or clip makes this a no-op.
	/// </summary>
	protected virtual void PlayAudio(AudioClip clip) {
		if(_AudioSource && clip) {
			_AudioSource.volume = _SfxVolume * GameSettings.SfxVolume;
			_AudioSource.pitch = Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
			_AudioSource.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Does nothing while Enabled is false, for both starting and stopping.
	/// </summary>
	public virtual void EnableFxOnTouchDown(bool bEnabled, bool bClear = false) {
		if(_FxOnTouchDown != null && Enabled) {		
			for(int i = 0; i < _FxOnTouchDown.Length; ++i) {
				if(_FxOnTouchDown[i] != null) {
					if(bEnabled) {
						_FxOnTouchDown[i].Play();
					} else {
						_FxOnTouchDown[i].Stop();
						if(bClear) {
							_FxOnTouchDown[i].Clear();
						}
					}
				}
			}
		}
	}
	
	public void EnableNewItemIndication(bool bEnabled) {
		if(_NewItemIndication != null) {
			_NewItemIndication.SetActive(bEnabled);
		}
	}
	
	protected bool IsNewItemIndicationVisible {
		// Uses activeSelf, so it reports the indicator's own flag even when a parent is inactive.
		get { return _NewItemIndication != null && _NewItemIndication.activeSelf; }
	}

	/// <summary>
	/// Calls are removed at compile time unless DEBUG_BUTTONS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_BUTTONS")]
	private void Log(string strMessage) {
		Debug.Log(this.GetType().Name + " -> " + strMessage);
	}
}
