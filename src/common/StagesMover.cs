using System;
using UnityEngine;

public class StagesMover : TStagesMover
{
	public float _DragSpeed = 30f; // Drag 속도 
	public float _BackSpeed = 5f; // Touch UP 시 돌아가는 속도
	public float _DampingSpeed = 7f; // Touch Up 시 Damping 되는 속도
	public Vector2 _MinMaxDrag; // 화면에 드래그 가능한 최소, 최대 값
	public Vector2 _MinMaxPosX; // 스크롤이 움직일 수 있는 범위
	public float _Dir = -1f; // 방향
	public float _SpeedMultiplierOnTouchUp = 1f; // Touch UP 시 이동속도를 강화시킴
	public Transform _Root; // 스크롤 될 객체

	protected Vector3 m_vDestPosition; // UI가 이동하려는 목적지
	protected Vector3 m_vPrevPosition; // 직전의 터치 포지션
	protected Vector3 m_vDeltaSpeed; // 터치 Up 시 남은 드래그 속도

	protected Camera m_COGUICamera; // GUI Camera

	public Vector3 DestPosition
	{
		get { return m_vDestPosition; }
	}

	protected bool m_bEnabled = true;

	public override bool Enabled
	{
		set
		{
			m_bEnabled = value;
			// Disabling also stops Update and drops the touch ID, so EvBtn ignores the rest of the
			// drag.
			if ( !value )
			{
				enabled = false;

				if ( m_nTouchID != -1 )
					m_nTouchID = -1;
			}
		}
		get
		{
			return m_bEnabled;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		enabled = false;
	}

	/**
	 * Touch Down 처리
	 */
	public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction)
	{
		// Because of short-circuit evaluation, a disabled mover never reaches the base handler and
		// never claims the touch.
		bool bReturn = Enabled && base.EvBtnDown( coRay, nID, vPos, coCamera, performAction );
		if ( bReturn )
		{
			m_vPrevPosition = vPos;
			m_vDestPosition = _Root.localPosition;
			// Update stays off while dragging so the inertia code does not fight EvBtn. EvBtnUp
			// turns it back on.
			enabled = false;
		}
		return bReturn;
	}

	/**
	 * Touch Down 후 이동 처리
	 */
	public override void EvBtn(TDialog.InputData cInputData)
	{
		if ( m_nTouchID == cInputData.nID )
		{
			// 움직인 만큼 DeltaSpeed
			m_vDeltaSpeed = cInputData.coCamera.ScreenToWorldPoint( cInputData.vPos ) - cInputData.coCamera.ScreenToWorldPoint( m_vPrevPosition );
			// Y 무시
			m_vDeltaSpeed.y = 0f;
			// Z 무시
			m_vDeltaSpeed.z = 0f;
			// 작을 경우에는 0으로 합니다.
			if ( Mathf.Abs( m_vDeltaSpeed.x ) < 0.2f )
				m_vDeltaSpeed.x = 0f;

			// 목적지는 현재 DeltaSpeed와 현재 위치를 더함
			Vector3 vDest = m_vDestPosition + m_vDeltaSpeed;
			// 목적지 중 x축만 최대 위치 -_MinMaxDrag.x ~ +_MinMaxDrag.y 로 설정
			vDest.x = Mathf.Clamp( vDest.x, _MinMaxPosX.x - _MinMaxDrag.x, _MinMaxPosX.y + _MinMaxDrag.x );

			// 움직인 만큼(Touch Down에서 Touch Up 시까지) 위치로 이동
			_Root.localPosition = Vector3.Lerp( _Root.localPosition, vDest, _DragSpeed * Time.deltaTime);
			// m_vDestPosition holds the unsmoothed target, so the root lags behind it. Each frame
			// adds its delta to the target, not to the root.
			m_vPrevPosition = cInputData.vPos;
			m_vDestPosition = vDest;
		}
	}

	/**
	 * Touch Up 처리
	 */
	public override bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction)
	{
		bool bReturn = base.EvBtnUp( coRay, nID, vPos, coCamera, performAction );
		if ( bReturn )
		{
			// Touch up 표면적으로 UI의 범위를 벗어났는 지 체크
			if ( m_vDestPosition.x < _MinMaxPosX.x || m_vDestPosition.x > _MinMaxPosX.y )
			{
				// When released outside the range, inertia is dropped and Update goes straight to
				// spring-back.
				m_vDeltaSpeed = Vector3.zero;
			}
			else
			{

				// Inside the range, the last frame's drag delta becomes the fling speed.
				m_vDeltaSpeed.x *= _SpeedMultiplierOnTouchUp;
			}


			// 최종 위치 중 x축만 최대 위치 _MinMaxPosX.x ~ _MinMaxPosX.y 로 설정
			m_vDestPosition.x = Mathf.Clamp( m_vDestPosition.x, _MinMaxPosX.x, _MinMaxPosX.y );
			// Update runs the fling, then the spring-back, and disables itself when close enough.
			enabled = true;
			m_vPrevPosition = vPos;
		}
		return bReturn;
	}

	/**
	 * DeltaSpeed만큼 더 이동후 점차 원래 자리로. 
	 */
	void Update()
	{
		// DeltaSpeed 크기가 0.002 이상인 경우에는 계속 움직입니다.
		if ( m_vDeltaSpeed.magnitude > 0.002f )
		{
			// 이동하면서 속도를 줄임
			m_vDeltaSpeed.x = Mathf.Lerp( m_vDeltaSpeed.x, 0f, _DampingSpeed * Time.deltaTime );
			// 현재 위치 + DeltaSpeed
			Vector3 vDest = _Root.localPosition + m_vDeltaSpeed;
			// DeltaSpeed 작을 경우 멈추게 하기 위한 로직
			if ( vDest.x < _MinMaxPosX.x - _MinMaxDrag.x || vDest.x > _MinMaxPosX.y + _MinMaxDrag.x )
			{
				// Leaving the overshoot band stops the fling. The clamp below holds the root at
				// the band edge.
				m_vDeltaSpeed = Vector3.zero;
			}

			// 넣으려는 값이 MinMaxDrag.x와 MinMaxDrag.y 안에 들어가지 않으면 자름
			vDest.x = Mathf.Clamp( vDest.x, _MinMaxPosX.x - _MinMaxDrag.x, _MinMaxPosX.y + _MinMaxDrag.x );
			_Root.localPosition = vDest;
			// The root may stay in the overshoot band, but the destination is clamped into
			// _MinMaxPosX, so spring-back returns it.
			m_vDestPosition = vDest;
			// 계산된 값을 UI가 넘어갈 수 없는 위치로 바로 계산하여 설정합니다.
			m_vDestPosition.x = Mathf.Clamp( m_vDestPosition.x, _MinMaxPosX.x, _MinMaxPosX.y );
		}
		// DeltaSpeed가 작으면 Lerp을 해서 서서히 위치를 정정해준다.
		else
		{
			// The factor is _BackSpeed * deltaTime. With 5 at 60 fps, about 8% of the remaining
			// distance is covered per frame.
			_Root.localPosition = Vector3.Lerp( _Root.localPosition, m_vDestPosition, _BackSpeed * Time.deltaTime);
			// Stops within 0.002 of the target and leaves that small residual offset.
			if ((m_vDestPosition - _Root.localPosition).magnitude < 0.002f)
			{
				enabled = false;
			}
		}
	}

	/**
	 *실시간으로 이동
	 * @param vPos : 목적지 
	 */
	public override void SetFocus(Vector3 vLocalPos)
	{
		vLocalPos.y = 0f;
		vLocalPos.z = 0f;
		// _Dir sets the scroll sign. With the default -1, an item at x 20 scrolls the root to -20
		// before clamping.
		vLocalPos.x *= _Dir;

		Vector3 vDest = _Root.localPosition;
		vDest.x = Mathf.Clamp( vLocalPos.x, _MinMaxPosX.x, _MinMaxPosX.y );
		_Root.localPosition = vDest;
		m_vDestPosition = vDest;
		// Snaps at once and stops Update, which cancels any fling or spring-back in progress.
		enabled = false;
	}

	/**
	 *애니매이션을 주며 이동
	 * @param vPos : 목적지 
	 */
	public override void MoveTo(Vector3 vLocalPos)
	{
		vLocalPos.y = 0f;
		vLocalPos.z = 0f;
		vLocalPos.x *= _Dir;

		Vector3 vDest = _Root.localPosition;
		vDest.x = Mathf.Clamp( vLocalPos.x, _MinMaxPosX.x, _MinMaxPosX.y );
		m_vDestPosition = vDest;

		// Only the destination is set, and Update eases toward it. If m_vDeltaSpeed is still above
		// 0.002, the fling branch runs first.
		enabled = true;
	}
}
