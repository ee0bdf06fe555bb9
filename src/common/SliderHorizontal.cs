using UnityEngine;
using System;

public class SliderHorizontal : TSlider
{
	public Camera _GUICamera; // Different with TSlider
	public Transform _ValueBar; // 현재 값을 시각적으로 보여주는 BAR

	public AudioClip _SfxTouchDown;				// SFX to play when touch down on slider
	public AudioClip _SfxTouchUp;				// SFX to play when touch up on slider
	public AudioClip _SfxClick;					// SFX to play when click on slider

	[Range(0.0f, 1.0f)]
	public float _ValueStep; // 진행 값. 0f: 조정 불가.
	public float _MaxDeltaX = 10f; // X로 최대 조정 가능한 값
	public float _CameraScale = 1f; // Camera 비율에 따른 삭제 비율
	public float _GamePadDeltaValue = 0.1f; // Game Pad로 조정하는 양

	Vector3 m_vTouchCurrentPos; // 현재 손가락 위치
	Vector3 m_vTouchPrevPos; // 이전 손가락 위치
	Vector3 m_vTouchStartPos; // 시작 위치
	Vector3 m_vSliderStartPos; // 시작 위치
	
	Vector3 m_vInitPos; // 초기 Transform 위치값

	Transform m_COTransform; // this

	public event Action EventBtnUp; // Touch up 시 호출
	public event Action EventBtnClick; // Touch click 시 호출

	/**
	 * 현재의 Value 값
	 */
	public override float Value
	{
		set
		{
			// Input is clamped before the comparison, so a value that clamps to the current one is
			// not a change.
			value = Mathf.Clamp01( value );
			if ( m_fValue != value )
			{
				m_fPrevValue = m_fValue;
				m_fValue = value;

				// Snaps to 1/nStep, not to _ValueStep itself. With _ValueStep 0.3, nStep is
				// ceil(3.33) = 4, so 0.6 becomes round(2.4)/4 = 0.5.
				if ( _ValueStep > 0f )
				{
					int nStep = (int)(Mathf.Ceil(1.0f/_ValueStep));
					m_fValue *= nStep;
					m_fValue = Mathf.Round( m_fValue );
					m_fValue /= nStep;
				}

				// The position is rebuilt from m_vInitPos.x, and y and z are always set to 0.
				m_COTransform.localPosition = new Vector3( m_vInitPos.x + (m_fValue * _MaxDeltaX), 0f, 0f );

				if ( _ValueBar != null )
					_ValueBar.localScale = new Vector3( m_fValue, 1f, 1f );
			}
			// This fires on every assignment, even without a change. Update assigns every frame
			// while dragging, so listeners are called each frame.
			FireEventValueChanged();
		}
		get
		{
			return base.Value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_COTransform = transform;
		m_vInitPos = m_COTransform.localPosition;

		// The Value setter is bypassed here, so no event fires during Awake.
		m_COTransform.localPosition = new Vector3( m_vInitPos.x + (m_fValue * _MaxDeltaX), 0f, 0f );

		if ( _ValueBar != null )
			_ValueBar.localScale = new Vector3( 1f, 1f, 1f );

		IsSelected = false;
	}

	void Start()
	{
		// The inspector camera is replaced only when the GUICamera singleton exists. Otherwise
		// _GUICamera must be assigned, because Update uses it.
		if (TSingleton<GUICamera>.IsSingletonCreated)
		{
			_GUICamera = TSingleton<GUICamera>.singleton._GUICamera;
		}

		// Update runs only between touch down and touch up. EvBtnDown enables it and EvBtnUp
		// disables it.
		enabled = false;
	}

	/**
	 * Touch Down 처리
	 */
	public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction)
	{
		bool bReturn = base.EvBtnDown( coRay, nID, vPos, coCamera, performAction );
		if ( bReturn )
		{
			enabled = true;
			m_vTouchCurrentPos = vPos;
			m_vTouchPrevPos = vPos;
			m_vTouchStartPos = vPos;
			// The drag is measured from the touch start and the slider position at that moment,
			// not added up frame by frame.
			m_vSliderStartPos = m_COTransform.localPosition;

			if ( GetComponent<AudioSource>() && _SfxTouchDown )
			{
				GetComponent<AudioSource>().clip = _SfxTouchDown;
				GetComponent<AudioSource>().Play();
			}
		}
		return bReturn;
	}

	/**
	 * Touch Up 처리
	 */
	public override bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction)
	{
		bool bReturn = base.EvBtnUp( coRay, nID, vPos, coCamera, performAction );
		if ( bReturn )
		{
			enabled = false;

			if ( GetComponent<AudioSource>() && _SfxTouchUp )
			{
				GetComponent<AudioSource>().clip = _SfxTouchUp;
				GetComponent<AudioSource>().Play();
			}

			if ( EventBtnUp != null )
				EventBtnUp();
		}
		return bReturn;
	}

	/**
	 * Touch up 이 일어난 후 Touch down 위치에서 Touch up 처리
	 */
	public override bool EvBtnClick(int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction)
	{
		bool bReturn = base.EvBtnClick( nID, vPos, coCamera, performAction );
		if ( bReturn )
		{
			if ( GetComponent<AudioSource>() && _SfxClick )
			{
				GetComponent<AudioSource>().clip = _SfxClick;
				GetComponent<AudioSource>().Play();
			}

			if ( EventBtnClick != null )
				EventBtnClick();
		}
		return bReturn;
	}
	
	void Update()
	{
		// m_nTouchID is the touch claimed by the base class on touch down.
		m_vTouchCurrentPos = GameInput.GetPosition( m_nTouchID );
		Ray vRay = _GUICamera.ScreenPointToRay( m_vTouchCurrentPos );

		// 처음 위치나 끝위치일 때
		if ( m_fValue == 0f || m_fValue == 1f )
		{
			RaycastHit vHit;
			if ( _Collider.Raycast( vRay, out vHit, float.PositiveInfinity ) )
			{
				Vector3 vMoveValue = _GUICamera.ScreenToWorldPoint( m_vTouchCurrentPos ) - _GUICamera.ScreenToWorldPoint( m_vTouchStartPos );
				// Example: slider at init+2 moved 3 units with _CameraScale 1 and _MaxDeltaX 10
				// gives 5/10 = 0.5. _MaxDeltaX must not be zero.
				float fClampedDeltaX = Mathf.Clamp((m_vSliderStartPos + vMoveValue * _CameraScale).x - m_vInitPos.x, 0, _MaxDeltaX);

				Value = fClampedDeltaX / _MaxDeltaX;
			}
		}
		else
		{
			Vector3 vMoveValue = _GUICamera.ScreenToWorldPoint( m_vTouchCurrentPos ) - _GUICamera.ScreenToWorldPoint( m_vTouchStartPos );
			float fClampedDeltaX = Mathf.Clamp((m_vSliderStartPos + vMoveValue * _CameraScale).x - m_vInitPos.x, 0, _MaxDeltaX);

			Value = fClampedDeltaX / _MaxDeltaX;
		}

		m_vTouchPrevPos = m_vTouchCurrentPos;
	}

	/**
	 * GamePad의 버튼 처리
	 */
	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
	{
		switch ( eButton )
		{
		case GameInput.EVirtualButton.Left:
			// Gamepad steps go through the Value setter, so they are clamped and snapped.
			// EventBtnUp fires as it would for a touch release.
			Value = Value - _GamePadDeltaValue;
			if ( EventBtnUp != null )
				EventBtnUp();
			break;
		case GameInput.EVirtualButton.Right:
			Value = Value + _GamePadDeltaValue;
			if ( EventBtnUp != null )
				EventBtnUp();
			break;
		}
	}
}
