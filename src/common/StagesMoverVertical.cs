using System;
using UnityEngine;

public class StagesMoverVertical : TStagesMover
{
	public float _BackSpeed = 5f; // Touch UP 시 돌아가는 속도
	public float _DampingSpeed = 7f; // Touch Up 시 Damping 되는 속도
	public Vector2 _MinMaxDrag; // 화면에 드래그 가능한 최소, 최대 값
	public Vector2 _MinMaxPosY; // 스크롤이 움직일 수 있는 범위
	public float _SpeedMultiplierOnTouchUp = 1f; // Touch UP 시 이동속도를 강화시킴
	public Transform _Root; // 스크롤 될 객체

	protected Vector3 m_vInitPos; // 초기 위치값

	Vector3 m_vDestPosition; // UI가 이동하려는 목적지
	Vector3 m_vPrevPosition; // 직전의 터치 포지션
	Vector3 m_vDeltaSpeed; // 터치 Up 시 남은 드래그 속도
	
	Camera m_COGUICamera; // GUI Camera

	protected override void Awake()
	{
		base.Awake();

		enabled = false;

		// This is the reference point for SetFocus and MoveTo. _Root must be assigned before
		// Awake.
		m_vInitPos = _Root.localPosition;
	}

	/**
	 * Touch Down 처리
	 */
	public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction)
	{
		bool bReturn = base.EvBtnDown( coRay, nID, vPos, coCamera, performAction );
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
			// X 무시
			m_vDeltaSpeed.x = 0f;
			// Z 무시
			m_vDeltaSpeed.z = 0f;
			// 작을 경우에는 0으로 합니다.
			if ( Mathf.Abs( m_vDeltaSpeed.y ) < 0.2f )
				m_vDeltaSpeed.y = 0f;

			// 목적지는 현재 DeltaSpeed와 현재 위치를 더함
			Vector3 vDest = _Root.localPosition + m_vDeltaSpeed;
			// 목적지 중 y축만 최대 위치 -_MinMaxDrag.x ~ +_MinMaxDrag.y 로 설정
			vDest.y = Mathf.Clamp( vDest.y, _MinMaxPosY.x - _MinMaxDrag.x, _MinMaxPosY.y + _MinMaxDrag.x );
			_Root.localPosition = vDest;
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
			if ( m_vDestPosition.y < _MinMaxPosY.x || m_vDestPosition.y > _MinMaxPosY.y )
			{
				// When released outside the range, inertia is dropped and Update goes straight to
				// spring-back.
				m_vDeltaSpeed = Vector3.zero;
			}
			else
			{
				// Inside the range, the last frame's drag delta becomes the fling speed.
				m_vDeltaSpeed.y *= _SpeedMultiplierOnTouchUp;
			}

			// 최종 위치 중 y축만 최대 위치 _MinMaxPosY.x ~ _MinMaxPosY.y 로 설정
			m_vDestPosition.y = Mathf.Clamp( m_vDestPosition.y, _MinMaxPosY.x, _MinMaxPosY.y );
			// Update runs the fling, then the spring-back, and disables itself within 0.002 of the
			// target.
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
			m_vDeltaSpeed.y = Mathf.Lerp( m_vDeltaSpeed.y, 0f, _DampingSpeed * Time.deltaTime );
			// 현재 위치 + DeltaSpeed
			Vector3 vDest = _Root.localPosition + m_vDeltaSpeed;
			// 작을 경우 멈추게 하기 위한 로직
			if ( vDest.y < _MinMaxPosY.x - _MinMaxDrag.x || vDest.y > _MinMaxPosY.y + _MinMaxDrag.x )
			{
				// Leaving the overshoot band stops the fling. The clamp below holds the root at
				// the band edge.
				m_vDeltaSpeed = Vector3.zero;
			}
			// 넣으려는 값이 MinMaxDrag.x와 MinMaxDrag.y 안에 들어가지 않으면 자름
			vDest.y = Mathf.Clamp( vDest.y, _MinMaxPosY.x - _MinMaxDrag.x, _MinMaxPosY.y + _MinMaxDrag.x );
			_Root.localPosition = vDest;
			// The root may stay in the overshoot band, but the destination is clamped into
			// _MinMaxPosY for spring-back.
			m_vDestPosition = vDest;
			// 계산된 값을 UI가 넘어갈 수 없는 위치로 바로 계산하여 설정합니다.
			m_vDestPosition.y = Mathf.Clamp( m_vDestPosition.y, _MinMaxPosY.x, _MinMaxPosY.y );
		}
		else // DeltaSpeed가 작으면 Lerp을 해서 서서히 위치를 정정해준다.
		{
			// The factor is _BackSpeed * deltaTime. With 5 at 60 fps, about 8% of the remaining
			// distance is covered per frame.
			_Root.localPosition = Vector3.Lerp( _Root.localPosition, m_vDestPosition, _BackSpeed * Time.deltaTime);
			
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
		vLocalPos.x = 0f;
		vLocalPos.z = 0f;
		// The item's y is negated and offset from the initial root position. An item at -24 with
		// initial y 0 gives 24, then that is clamped to _MinMaxPosY.
		vLocalPos.y *= -1f;

		Vector3 vDest = _Root.localPosition;
		vDest.y = Mathf.Clamp( m_vInitPos.y + vLocalPos.y, _MinMaxPosY.x, _MinMaxPosY.y );
		_Root.localPosition = vDest;
		m_vDestPosition = vDest;
		// Snaps at once and stops Update, which cancels any fling or spring-back in progress.
		enabled = false;
	}

	/**
	 *애니매이션을 주며 이동 - 필요할 때
	 * @param vPos : 목적지 
	 */
	public override void MoveTo(Vector3 vLocalPos)
	{
		vLocalPos.x = 0f;
		vLocalPos.z = 0f;
		vLocalPos.y *= -1f;

		Vector3 vDest = _Root.localPosition;
		vDest.y = Mathf.Clamp( m_vInitPos.y + vLocalPos.y, _MinMaxPosY.x, _MinMaxPosY.y );
		// Only the destination is set, and Update eases toward it. A leftover fling speed above
		// 0.002 runs first.
		m_vDestPosition = vDest;
		
		enabled = true;
	}

	/**
	 * 움직이는 값을 Y로 설정
	 */
	protected override float GetChangingValue(ref Vector3 vValue)
	{
		return vValue.y;
	}

	/**
	 * 움직이는 Value에 좌표로 반환
	 */
	protected override void SetChangingValue(ref Vector3 vValue, float fValue)
	{
		vValue.y = fValue;
	}

	/**
	 * 움직이지 않는 값 강제로 0
	 */
	protected override void ClearNotChangingValue(ref Vector3 vValue)
	{
		vValue.x = 0f;
		vValue.z = 0f;
	}
}
