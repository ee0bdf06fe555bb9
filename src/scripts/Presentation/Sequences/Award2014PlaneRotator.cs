/*
 * Spins an award plane half a turn around its local z axis each time the player swipes or taps its
 * collider, or presses left or right on a gamepad. Input handlers start rotations only while
 * m_bEnabled is set. A request that arrives mid-spin is stored and replayed from the tween's
 * completion callback. Update turns the spin into a trail texture offset and hides the text labels
 * when they face away from the camera.
 */
using UnityEngine;

public class Award2014PlaneRotator : MonoBehaviour 
{
	public Collider _Collider;
	public Transform _RotatedObject;
    public Camera _Camera;
	public TextMesh _Number;
	public TextMesh _Label;
	public Renderer _Reverse;
	public ShipSkinController SkinController;
	public float _RotationTime = 1f;
	public GoEaseType _EasyType;
	public float _TouchPressedTime = 0.3f;
	public float _ScreenDistPercent = 0.1f;

	public Renderer[] _Trails;
	public float _TrailTextureOffset = 0.6f;
	public float _TrailDampTime = 0.4f;

	bool m_bEnabled = false;
	bool m_bRotatePressed = false;
	bool m_bFrontVisible = true;

	/// <summary>
	/// Id of the touch that began on the collider. The value -1 means no touch is being tracked.
	/// </summary>
	int m_nTouchID = -1;

	float m_fTouchTime;
	float m_fDist;
	/// <summary>
	/// Direction saved for a rotation that was requested during a running spin. It becomes m_fDist
	/// when that spin completes.
	/// </summary>
	float m_fNextDist;



	Vector3 m_vTouchScreenPos = Vector3.zero;

	Material[] m_TrailMaterials;
	/// <summary>
	/// Accumulated spin angle that drives the trail offset. Update damps it back toward 0.
	/// </summary>
	private float m_fAngle;
	private Quaternion m_qPrevRotation;
	private float m_fAngleSmoothDampVelocity;
	private bool m_bTrailEnabled;




	public static event System.Action EventAwardAnimationCompleted;
	public event System.Action EventAwardRotationCompleted;
	
	void Awake()
	{	
		if(_Trails != null && _Trails.Length > 0)
		{
			m_TrailMaterials = new Material[_Trails.Length];
			
			for(int a=0; a<_Trails.Length; a++)
			{
				m_TrailMaterials[a] = _Trails[a].material;
				
				_Trails[a].enabled = false;
			}
		}
	}
	
	void Start()
	{
		ButtonGamePanelCollect.EventBtnNextPressed += EvGamePanelDismissed;

		if(QualityManager._Selected != null && _Reverse)
		{
			// The mip bias is written to the shared material's texture, so it applies to every
			// renderer that uses that material.
			_Reverse.sharedMaterial.mainTexture.mipMapBias = QualityManager._Selected.GlobalMipmapBias;
		}
	}

	void Update()
	{
		// Quaternion.Angle never returns a negative value, so each frame's rotation only adds to
		// m_fAngle, whichever way the plane spins.
		float fDampAngle = Quaternion.Angle(m_qPrevRotation, _RotatedObject.localRotation);

		m_qPrevRotation = _RotatedObject.localRotation;
		
		m_fAngle = Mathf.Clamp(m_fAngle+fDampAngle, -120, 120);
		
		Vector2 vNewOffset = Vector2.zero;
		
		// For example, at m_fAngle 50 the x offset is 1 - 0.5 = 0.5, which with the default
		// _TrailTextureOffset of 0.6 gives 0.3. Any angle of 100 or more gives 0.
		vNewOffset.x = 1f-Mathf.Clamp01(m_fAngle/100);
		
		for(int a=0; a<m_TrailMaterials.Length; a++)
		{
			m_TrailMaterials[a].mainTextureOffset = vNewOffset*_TrailTextureOffset;
		}
		
		m_fAngle = Mathf.SmoothDamp(m_fAngle, 0, ref m_fAngleSmoothDampVelocity, _TrailDampTime);
		
		// Trails are turned on and off only when this flag changes, and they stay on while the
		// damped angle is at least 1 degree.
		bool bTrailEnabled = Mathf.Abs(m_fAngle) >= 1;
		
		if(bTrailEnabled != m_bTrailEnabled)
		{
			m_bTrailEnabled = bTrailEnabled;
			
			for(int a=0; a<_Trails.Length; a++)
			{
				_Trails[a].enabled = bTrailEnabled;
			}
		}

		if(_Label && _Number)
		{
            // A non-negative dot product means the label faces the same way as the camera. Both
            // text renderers are switched together, and only when their state changes.
            bool bLabelEnabled = Vector3.Dot(_Label.transform.forward, _Camera.transform.forward) >= 0;

            if (bLabelEnabled != _Label.GetComponent<Renderer>().enabled)
            {
                _Label.GetComponent<Renderer>().enabled = bLabelEnabled;

                _Number.GetComponent<Renderer>().enabled = bLabelEnabled;
            }
		}
	}
	
	void OnDestroy()
	{
		UnregisterEvents();

		ButtonGamePanelCollect.EventBtnNextPressed -= EvGamePanelDismissed;
	}

	bool m_bDismissed = false;

	void RegisterEvents()
	{
		// Each handler is removed before it is added, so the input handlers are registered at most
		// once.
		if(!m_bDismissed)
		{
			GameInput.EventTouchDownEx += EvTouchPressed;
			GameInput.EventTouchUp += EvTouchUp;
			
			GameInput.EventVirtualButtonPressed += EvGamePadPressed;
			
			GameInput.EventGamePadAxisUpdated += GameInput_EventGamePadAxisUpdated;
		}
	}
	
	void UnregisterEvents()
	{
		GameInput.EventTouchDownEx -= EvTouchPressed;
		GameInput.EventTouchUp -= EvTouchUp;
		
		GameInput.EventVirtualButtonPressed -= EvGamePadPressed;
		
		GameInput.EventGamePadAxisUpdated -= GameInput_EventGamePadAxisUpdated;
	}

	void GameInput_EventGamePadAxisUpdated(Vector2 vector, bool arg2, int playerId)
	{
		// A positive x gives a positive direction. Unlike the button and touch paths, axis input
		// that arrives during a spin is dropped, not queued.
		bool pressLeft = vector.x > 0;

		if(m_bEnabled)
		{
			m_fDist = pressLeft ? 1 : -1;
			StartRotation();
			m_bEnabled = false;
			m_bFrontVisible = !m_bFrontVisible;
			m_bRotatePressed = false;

			GetComponent<AudioSource>().Play();
		}

	}

	/// <summary>
	/// Turns input on for the first time. Until this runs, m_bEnabled is false and the input
	/// handlers are not registered.
	/// </summary>
	void EvAwardAnimationCompleted()
	{
		m_bRotatePressed = false;
		
		m_bEnabled = true;
		
		UnregisterEvents();
		RegisterEvents();

		if(EventAwardAnimationCompleted != null)
		{
			EventAwardAnimationCompleted();
		}
	}

	void EvGamePanelDismissed()
	{
		UnregisterEvents();
	}
	
	void EvGamePadPressed(GameInput.EVirtualButton eButton, int playerId = -1)
	{
		if(eButton == GameInput.EVirtualButton.Left ||
		   eButton == GameInput.EVirtualButton.Right)
		{
			if(m_bEnabled)
			{
				// Left maps to -1 and right to 1. While a spin is running, the direction is stored
				// in m_fNextDist for EvRotationCompleted to replay.
				m_fDist = eButton == GameInput.EVirtualButton.Left ? -1 : 1;
				
				StartRotation();
				
				m_bEnabled = false;
				
				m_bFrontVisible = !m_bFrontVisible;
					
				m_bRotatePressed = false;

				GetComponent<AudioSource>().Play();
			}
			else
			{
				m_fNextDist = eButton == GameInput.EVirtualButton.Left ? -1 : 1;
				m_bRotatePressed = true;
				
			}
		}
	}
		
	void EvTouchPressed(int nTouchID)
	{
		if(m_nTouchID == -1)
		{
			Ray pRay = _Camera.ScreenPointToRay(GameInput.GetPosition(nTouchID));
			RaycastHit pHit;
			
			if(_Collider.Raycast(pRay, out pHit, float.PositiveInfinity))
			{
				m_nTouchID = nTouchID;
				
				m_vTouchScreenPos = GameInput.GetPosition(m_nTouchID);
				m_fTouchTime = Time.time;
			}
			
		}
	}
		
	void EvTouchUp(int nTouchID)
	{
		if(nTouchID == m_nTouchID)
		{
			if(m_bEnabled == true)
			{
				// The swipe length is taken as a fraction of screen width. For example, 300 px on
				// a 1920 px screen is about 0.156, which passes the 0.1 threshold if the release
				// comes within 0.3 s. Otherwise m_fDist keeps its last value, so a tap spins the
				// same way as the previous spin.
				float fPosXDist = (GameInput.GetPosition(m_nTouchID).x-m_vTouchScreenPos.x)/Screen.width;
					
				if(Mathf.Abs(fPosXDist) >= _ScreenDistPercent && Time.time-m_fTouchTime < _TouchPressedTime)
				{
					m_fDist = fPosXDist;
				}
				
				StartRotation();
				m_bEnabled = false;
				m_bFrontVisible = !m_bFrontVisible;
				m_bRotatePressed = false;

				GetComponent<AudioSource>().Play();
			}
			else
			{
				float fPosXDist = (GameInput.GetPosition(m_nTouchID).x-m_vTouchScreenPos.x)/Screen.width;
				
				if(Mathf.Abs(fPosXDist) >= _ScreenDistPercent && Time.time-m_fTouchTime < _TouchPressedTime)
				{
					m_fNextDist = fPosXDist;
				}
				
				m_bRotatePressed = true;
			}
			m_nTouchID = -1;
		}
	}
	
	void StartRotation()
	{
		for(int a=0; a<_Trails.Length; a++)
		{
			// Mirrors each trail's x scale to match the spin direction. For example, m_fDist =
			// -0.2 makes every trail's x scale negative.
			float fSign = m_fDist >= 0 ? 1 : -1;
			
			Vector3 vLocalScle = _Trails[a].gameObject.transform.localScale;
			vLocalScle.x = fSign * Mathf.Abs(vLocalScle.x);
			_Trails[a].gameObject.transform.localScale = vLocalScle;
		}
		
		if(m_bFrontVisible)
		{
			// From the front face, the plane snaps to 180 degrees around y and tweens z to +180 or
			// -180 depending on the sign of m_fDist.
			_RotatedObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
			
			if(m_fDist >= 0)
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().
									  localRotation(Quaternion.Euler(0, 180, 180), false).
					                  setEaseType(_EasyType).
				                      onComplete(EvRotationCompleted));
			}
			else
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().
									  localRotation(Quaternion.Euler(0, 180, -180),false).
									  setEaseType(_EasyType).
				                      onComplete(EvRotationCompleted));
			}
		}
		else
		{
			if(m_fDist >= 0)
			{
				// From the back face, it tweens z to +0.1 or -0.1, and the sign of m_fDist chooses
				// which of the two targets is used.
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().
									  localRotation(Quaternion.Euler(0, 180, 0.1f), false).
									  setEaseType(_EasyType).
				                      onComplete(EvRotationCompleted));
			}
			else
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().
									  localRotation(Quaternion.Euler(0, 180, -0.1f),false).
									  setEaseType(_EasyType).
				                      onComplete(EvRotationCompleted));
			}
		}
	}

	
	void EvRotationCompleted(AbstractGoTween coTween)
	{
		m_bEnabled = true;
		
		Go.removeTween(coTween);
		
		if(EventAwardRotationCompleted != null)
		{
			EventAwardRotationCompleted();
		}

		// Replays a rotation that was queued while the last one ran, using the stored direction.
		if(m_bRotatePressed)
		{
			m_fDist = m_fNextDist;
			
			m_bRotatePressed = false;

			StartRotation();
			m_bEnabled = false;
			m_bFrontVisible = !m_bFrontVisible;
			m_bRotatePressed = false;

			GetComponent<AudioSource>().Play();

		}
	}

	public void EvPlaneShown()
	{
		if(SkinController)
		{
			SkinController.ShowNewParts();
		}

	}

}
