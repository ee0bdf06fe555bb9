/*
 * Flips a collected card between front and back when the player swipes or taps it, presses the
 * left or right virtual button, or moves the gamepad axis, and drives trail effects from how fast
 * it turns. The input handlers share m_bEnabled as a lock, so one flip runs at a time. A request
 * that arrives mid-flip is stored in m_bRotatePressed and m_fNextDist, then replayed from
 * EvRotationCompleted. Input listeners are attached only by EvAnimationShowingCompleted and stay
 * off once the panel's next button fires. Update tracks rotation each frame to animate the trails
 * and to hide the text when it faces away.
 */
using UnityEngine;

public class CollectedCardRotator : MonoBehaviour
{
	public Collider _Collider;
	public Transform _RotatedObject;
	public GameObject _Card;
	public GameObject _Frame;
	public GameObject _Rewers;
	public Camera _Camera;
	public TextMesh _Number; 
	public TextMesh _Label;
	public Shader _TextShaderHack;
	public Texture2D _GoldFrameTexture;
	
	public float _RotationTime = 1;
	public GoEaseType _EasyType;
	public float _TouchPressedTime = 0.3f;
	public float _ScreenDistPercent = 0.1f;
	public float _TrailTextureOffset = 0.6f;
	public float _TrailDampTime = 0.4f;
	
	public Renderer[] _Trails;
	
	private bool m_bFrontVisible = true;
	
	private bool m_bEnabled = false;
	
	private bool m_bRotatePressed = false;
	
	private int m_nTouchID = -1;
	private Vector3 m_vTouchScreenPos = Vector3.zero;
	private float m_fTouchTime = 0;
	/// <summary>
	/// Signed flip direction; only its sign is used, zero or above tweening to positive z angles
	/// and below zero to negative ones.
	/// </summary>
	private float m_fDist = 0;
	
	private float m_fNextDist = 0;	
	
	private Material[] m_TrailMaterials = null;
	
	
	/// <summary>
	/// Recent turning in degrees, accumulated from frame-to-frame rotation and damped toward zero;
	/// it drives the trail offset and visibility.
	/// </summary>
	private float m_fAngle;
	private Quaternion m_qPrevRotation;
	
	private float m_fAngleSmoothDampVelocity;
	private bool m_bTrailEnabled;
	
	private bool m_bDismissed = false;

	void Awake()
	{
		if(_Trails != null && _Trails.Length > 0)
		{
			m_TrailMaterials = new Material[_Trails.Length];
			for(int i=0; i<_Trails.Length; i++)
			{
				// Each trail's material is cached so Update can shift its texture offset every
				// frame; trails start hidden.
				m_TrailMaterials[i] = _Trails[i].material;
				_Trails[i].enabled = false;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		ButtonGamePanelCollect.EventBtnNextPressed += EvGamePanelDismissed;
	}
	
		
	// Update is called once per frame
	void Update ()
	{
		// Quaternion.Angle is never negative, so m_fAngle grows only from rotation and shrinks
		// only through the damping below.
		float angle = Quaternion.Angle(m_qPrevRotation, _RotatedObject.localRotation);
		m_qPrevRotation = _RotatedObject.localRotation;
		
		m_fAngle = Mathf.Clamp(m_fAngle + angle, -120, 120);
		
		Vector2 offset = Vector2.zero;
		// Faster turning lowers the offset: with m_fAngle at 50, offset.x is 1 - 0.5 = 0.5, scaled
		// by the default 0.6 to 0.3; at 100 or more it is 0.
		offset.x = 1f - Mathf.Clamp01(m_fAngle/100);
	
		for (int i =0; i<m_TrailMaterials.Length; i++)
		{
			m_TrailMaterials[i].mainTextureOffset = offset * _TrailTextureOffset;
		}
		
		m_fAngle = Mathf.SmoothDamp(m_fAngle,0,ref m_fAngleSmoothDampVelocity, _TrailDampTime);
		
		// Trails show while the damped angle is at least one degree, and renderers are touched
		// only when that state changes.
		bool bTrailEnabled = Mathf.Abs(m_fAngle) >= 1;
		
		if(bTrailEnabled != m_bTrailEnabled)
		{
			m_bTrailEnabled = bTrailEnabled;
			for(int i=0; i<_Trails.Length; i++)
			{
				_Trails[i].enabled = bTrailEnabled;
			}
		}
		
		// A non-negative dot product means the label faces the same way as the camera; only then
		// are the label and number drawn.
		bool bVisible = Vector3.Dot(_Label.transform.forward, _Camera.transform.forward)>= 0;
		
		if(bVisible != _Label.GetComponent<Renderer>().enabled)
		{
			_Label.GetComponent<Renderer>().enabled = bVisible;
			  _Number.GetComponent<Renderer>().enabled = bVisible;
		}
	}
	
	void OnDestroy()
	{
		UnregisterEvents();
		ButtonGamePanelCollect.EventBtnNextPressed -= EvGamePanelDismissed;
	}
	
	private void RegisterEvents()
	{
		if(!m_bDismissed)
		{
			GameInput.EventTouchDown += EvTouchPressed;
			GameInput.EventTouchUp += EvTouchUp;
			GameInput.EventVirtualButtonPressed += EvGamePadPressed;
			GameInput.EventGamePadAxisUpdated += GameInput_EventGamePadAxisUpdated;
		}
	}
	
	void UnregisterEvents()
	{
		GameInput.EventTouchDown -= EvTouchPressed;
		GameInput.EventTouchUp -= EvTouchUp;
		GameInput.EventVirtualButtonPressed -= EvGamePadPressed;
		GameInput.EventGamePadAxisUpdated -= GameInput_EventGamePadAxisUpdated;
	}
	
	void GameInput_EventGamePadAxisUpdated (Vector2 vector, bool arg2, int playerId)
	{
		// An x of exactly zero counts as left; unlike the buttons, axis input that arrives
		// mid-flip is not queued.
		bool bRight = vector.x > 0;
		if(m_bEnabled)
		{
			m_fDist = bRight ? 1 : -1;
			StartRotation();
			
			m_bEnabled = false;
			// Toggled after StartRotation because it reads m_bFrontVisible to choose the start and
			// end angles.
			m_bFrontVisible = ! m_bFrontVisible;
			m_bRotatePressed = false;

			GetComponent<AudioSource>().Play();
		}
	}
	
	void EvAnimationShowingCompleted()
	{
		
		m_bRotatePressed = false;
		m_bEnabled = true;
		
		UnregisterEvents();
		// Removing before adding keeps each handler subscribed once, even if this runs more than
		// once.
		RegisterEvents();
	}
	
	void EvGamePanelDismissed()
	{
		m_bDismissed = true;
		UnregisterEvents();
		UnregisterEvents();
	}
	
	void EvGamePadPressed (GameInput.EVirtualButton eButton, int playerId = -1)
	{
		if (eButton == GameInput.EVirtualButton.Left || eButton == GameInput.EVirtualButton.Right)
		{		
			if(m_bEnabled)
			{
				m_fDist = (eButton == GameInput.EVirtualButton.Left) ? -1 : 1;
				StartRotation();
				
				m_bEnabled = false;
				m_bFrontVisible = ! m_bFrontVisible;
				m_bRotatePressed = false;
	

				GetComponent<AudioSource>().Play();
			}
			else
			{
				// Presses during a flip are remembered and replayed by EvRotationCompleted; only
				// the latest direction is kept.
				m_fNextDist = (eButton == GameInput.EVirtualButton.Left) ? -1 : 1;
				m_bRotatePressed = true;
			}
		}
	}
	
	void EvTouchPressed (int nTouchID)
	{	
		// Only one touch is tracked at a time, and only one that begins on the card's collider.
		if(m_nTouchID == -1)
		{	

			Ray ray = _Camera.ScreenPointToRay(GameInput.GetPosition(nTouchID));
			
			RaycastHit hitInfo; 
			if( _Collider.Raycast(ray, out hitInfo, Mathf.Infinity))
			{
				m_nTouchID = nTouchID;
				m_vTouchScreenPos = GameInput.GetPosition(m_nTouchID);
				
				m_fTouchTime = Time.time;
			}
		}
	}
	
	void EvTouchUp (int nTouchID)
	{
		if(nTouchID == m_nTouchID)
		{
			
			if(m_bEnabled)
			{
				// Horizontal travel as a fraction of screen width: 150 px right on a 1000 px
				// screen gives 0.15, which passes the default 0.1 threshold if released within 0.3
				// s.
				float fDist = ((float)GameInput.GetPosition(m_nTouchID).x - m_vTouchScreenPos.x)/((float)Screen.width);
				if(Mathf.Abs(fDist) >= _ScreenDistPercent && Time.time - m_fTouchTime < _TouchPressedTime)
				{
					// A slow or short gesture leaves m_fDist unchanged, so a tap flips the same
					// way as the previous flip.
					m_fDist = fDist;
				}
				StartRotation();
				
				m_bEnabled = false;
				m_bFrontVisible = ! m_bFrontVisible;
				m_bRotatePressed = false;
				
	
				GetComponent<AudioSource>().Play();
			}
			else
			{
				
				float fDist = ((float)GameInput.GetPosition(m_nTouchID).x - m_vTouchScreenPos.x)/((float)Screen.width);
				if(Mathf.Abs(fDist) >= _ScreenDistPercent && Time.time - m_fTouchTime < _TouchPressedTime)
				{
					m_fNextDist = fDist;
				}

				m_bRotatePressed = true;
			}
			
			m_nTouchID = -1;
		}
	}
	
	
	void StartRotation()
	{		
		for(int i=0; i<_Trails.Length; i++)
		{
			// Trail scale x is mirrored to match the flip direction.
			float dir = m_fDist >=0 ? 1 : -1;
			Vector3 vScale = _Trails[i].gameObject.transform.localScale;
			vScale.x = dir * Mathf.Abs(vScale.x);
			_Trails[i].gameObject.transform.localScale = vScale;
		}
		
		if(m_bFrontVisible)
		{
			// From the front, the card first snaps to its rest pose, then tweens to +180 or -180
			// on z by the sign of m_fDist.
			_RotatedObject.localRotation = Quaternion.Euler(0,180,0);
			if(m_fDist >= 0)
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().localRotation(Quaternion.Euler(0,180,180),false).setEaseType(_EasyType)	.onComplete(EvRotationCompleted));
			}
			else
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().localRotation(Quaternion.Euler(0,180,-180),false).setEaseType(_EasyType)	.onComplete(EvRotationCompleted));
			}
			
		}
		else
		{
			
			if(m_fDist >= 0)
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().localRotation(Quaternion.Euler(0,180,0.1f),false).setEaseType(_EasyType)	.onComplete(EvRotationCompleted));
			}
			else
			{
				Go.to(_RotatedObject, _RotationTime, new GoTweenConfig().localRotation(Quaternion.Euler(0,180,-0.1f),false).setEaseType(_EasyType)	.onComplete(EvRotationCompleted));
				
			}
				
			
		}
	}
	
	void EvRotationCompleted(AbstractGoTween coTween)
	{
		m_bEnabled = true;
		// The finished tween is removed before a queued flip can start another.
		Go.removeTween(coTween);
		
		if(m_bRotatePressed)
		{
			// A queued request runs the same flip sequence with the stored direction.
			m_fDist = m_fNextDist;
			m_bRotatePressed = false;
			StartRotation();
			
			m_bEnabled = false;
			m_bFrontVisible = ! m_bFrontVisible;
			m_bRotatePressed = false;

			GetComponent<AudioSource>().Play();
		}
	}
}
