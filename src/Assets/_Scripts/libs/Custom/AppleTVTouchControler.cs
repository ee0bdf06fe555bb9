#define DEBUG_APPLETV_INPUT

using UnityEngine;
using System.Diagnostics;

using Rewired;

////////////////////////////////////////////////////////////////////
public class AppleTVTouchControler : MonoBehaviour {

	private float m_fRealTimeTouchDown = 0.0f;
	private float m_fRealTimeTouchUp = 0.0f;

	private float m_fPrevRealTime = 0.0f;
	private float m_fCurrentDeltaTime = 0.0f;
	private float m_fLastDeltaTime = 0.0f;

	private Vector3 m_vTouchDownPosition = Vector3.zero;
	private Vector3 m_vTouchUpPosition = Vector3.zero;
	private Vector3 m_vLastTouchPosition = Vector3.zero;
	private Vector3 m_vLastSmoothTouchPosition = Vector3.zero;
	private Vector3 m_vCurrentTouchPosition = Vector3.zero;
	private Vector3 m_vSmoothCurrentTouchPosition = Vector3.zero;
	private Vector3 m_vCurrentDeltaPosition = Vector3.zero;
	private Vector3 m_vSmoothCurrentDeltaPosition = Vector3.zero;

	private int m_nTouchID = -1;


	public float _MinDistForShortSwipe = 100.0f;
	public float _MinDistForLongSwipe = 400.0f;
	public float _LerpSmoothCurrentTouchPos = 5.0f;

	Rewired.Player m_pRewiredPlayer = null;
	ESelectedOption m_eSelectedOption = ESelectedOption.SHORT_SWIPE;
	private enum ESelectedOption {
		SHORT_SWIPE = 0,
		LONG_SWIPE,
		LERP_POS
	}

	//////////////////////////////////////////////////
	public static event System.Action<AppleTVTouchControler> EventTouchDown;
	public static event System.Action<AppleTVTouchControler> EventTouchMoved;
	public static event System.Action<AppleTVTouchControler> EventTouchUp;
	public static event System.Action<AppleTVTouchControler> EventShortSwipeVertical;
	public static event System.Action<AppleTVTouchControler> EventLongSwipeVertical;
	public static event System.Action<AppleTVTouchControler> EventShortSwipeHorizontal;
	public static event System.Action<AppleTVTouchControler> EventLongSwipeHorizontal;


	/*
	--------------- PUBLIC METHODS ---------------------------
	*/

	//////////////////////////////////////////////////
	private void Awake() {
		RegisterToEvents();
	}
	
	//////////////////////////////////////////////////
	private void OnDestroy() {
		UnregisterFromEvents();
	}
	
	//////////////////////////////////////////////////
	public void RegisterToEvents(){
		UnregisterFromEvents();
		GameInput.EventTouchDown += GameInput_EventTouchDown;
		GameInput.EventTouchUp += GameInput_EventTouchUp;
		GameInput.EventTouchPressed += GameInput_EventTouchMoved;
	}

	//////////////////////////////////////////////////
	public void UnregisterFromEvents(){
		GameInput.EventTouchDown -= GameInput_EventTouchDown;
		GameInput.EventTouchUp -= GameInput_EventTouchUp;
		GameInput.EventTouchPressed -= GameInput_EventTouchMoved;
	}
	
	///*
	//--------------- PRIVATE METHODS ---------------------------
	//*/
	
	//////////////////////////////////////////////////
	private void GameInput_EventTouchDown(int nTouchID){
		if( m_nTouchID == -1 ) {
			m_nTouchID = nTouchID;

			m_vTouchDownPosition = GameInput.GetPosition(m_nTouchID);
			m_vLastTouchPosition = m_vTouchDownPosition;
			m_vCurrentTouchPosition = m_vTouchDownPosition;
			m_vLastSmoothTouchPosition = m_vTouchDownPosition;
			m_vSmoothCurrentTouchPosition = m_vTouchDownPosition;

			m_vCurrentDeltaPosition = Vector3.zero;
			m_vSmoothCurrentDeltaPosition = Vector3.zero;

			m_fRealTimeTouchDown = Time.realtimeSinceStartup;
			m_fPrevRealTime = m_fRealTimeTouchDown;
			
			m_fCurrentDeltaTime = 0;
			m_fLastDeltaTime = 0;
			
			if( EventTouchDown != null )
				EventTouchDown(this);
		}
	}
	
	//////////////////////////////////////////////////
	private void GameInput_EventTouchUp(int nTouchID){
		if( nTouchID == m_nTouchID ) {
			m_vCurrentTouchPosition = GameInput.GetPosition(m_nTouchID);
			m_vCurrentDeltaPosition = m_vCurrentTouchPosition - m_vLastTouchPosition;

			m_vTouchUpPosition = m_vCurrentTouchPosition;
			m_fRealTimeTouchUp = Time.realtimeSinceStartup;
			m_fCurrentDeltaTime = m_fRealTimeTouchUp - m_fPrevRealTime;

			HandleTouchUp();

			if( EventTouchUp != null )
				EventTouchUp(this);
			m_nTouchID = -1;
		}
	}
	
	//////////////////////////////////////////////////
	private void GameInput_EventTouchMoved(int nTouchID){
		if( nTouchID == m_nTouchID ) {

			m_vCurrentTouchPosition = GameInput.GetPosition(m_nTouchID);
			m_vCurrentDeltaPosition = m_vCurrentTouchPosition - m_vLastTouchPosition;
			m_fCurrentDeltaTime = Time.realtimeSinceStartup - m_fPrevRealTime;

			HandleTouchMoved();

			if( EventTouchMoved != null )
				EventTouchMoved(this);

			m_fPrevRealTime = Time.realtimeSinceStartup;
			m_fLastDeltaTime = m_fCurrentDeltaTime;
			m_vLastTouchPosition = m_vCurrentTouchPosition;
			m_vLastSmoothTouchPosition = m_vSmoothCurrentTouchPosition;
		}
	}
	
	//////////////////////////////////////////////////
	private void EvShortSwipeVertical(){
		Log("EvShortSwipe");
		if( EventShortSwipeVertical != null )
			EventShortSwipeVertical(this);
	}
	
	//////////////////////////////////////////////////
	private void EvLongSwipeVertical(){
		Log("EvLongSwipe");
		if( EventLongSwipeVertical != null )
			EventLongSwipeVertical(this);
	}

	//////////////////////////////////////////////////
	private void HandleTouchMoved() {
		m_vSmoothCurrentTouchPosition =  Vector3.Lerp(m_vSmoothCurrentTouchPosition, m_vCurrentTouchPosition, _LerpSmoothCurrentTouchPos * Time.unscaledDeltaTime);
		m_vSmoothCurrentDeltaPosition = m_vSmoothCurrentTouchPosition - m_vLastSmoothTouchPosition;
	}

	//////////////////////////////////////////////////
	private void HandleTouchUp() {

		Vector3 vDistance = m_vCurrentTouchPosition - m_vSmoothCurrentTouchPosition;
		float fHorizontalDistance = Mathf.Abs(vDistance.x);
		float fVerticalDistance = Mathf.Abs(vDistance.y);
		

		Log("HandleTouchUp -> distance = " + vDistance);

		if( fHorizontalDistance > fVerticalDistance ) {
			if( fHorizontalDistance > _MinDistForShortSwipe ) {

				if( fHorizontalDistance > _MinDistForLongSwipe ) {
					if( EventLongSwipeHorizontal != null ) EventLongSwipeHorizontal(this);
				}
				else{
					if( EventShortSwipeHorizontal != null ) EventShortSwipeHorizontal(this);
				}
			}
		}
		else {
			if(fVerticalDistance > _MinDistForShortSwipe ) {
				if( fVerticalDistance > _MinDistForLongSwipe ) {
					EvLongSwipeVertical();
				}
				else{
					EvShortSwipeVertical();
				}
			}

		}
	}

	#if DEBUG_APPLETV_INPUT
	[Conditional("DEBUG_APPLETV_INPUT")]
	#endif
	private void Log(string strLog){
		UnityEngine.Debug.Log(GetType().Name + " -> " + strLog);
	}

	//////////////////////////////////////////////////
	void Start () {
		m_pRewiredPlayer = ReInput.players.GetPlayer(0);
		m_pRewiredPlayer.RemoveInputEventDelegate(InputPressedCallback, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
		m_pRewiredPlayer.RemoveInputEventDelegate(InputReleasedCallback, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased);

		m_pRewiredPlayer.AddInputEventDelegate(InputPressedCallback, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
		m_pRewiredPlayer.AddInputEventDelegate(InputReleasedCallback, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased);
		m_pRewiredPlayer.AddInputEventDelegate(InputUpdateCallback, UpdateLoopType.Update );
	}

	//////////////////////////////////////////////////
	void Update() {
		if( m_pRewiredPlayer.GetAnyButton() ) {
		}
	}

	//////////////////////////////////////////////////
	private void UnregisteRewired(){
		if( m_pRewiredPlayer != null ) {
			m_pRewiredPlayer.RemoveInputEventDelegate(InputPressedCallback, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
			m_pRewiredPlayer.RemoveInputEventDelegate(InputReleasedCallback, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased);
			m_pRewiredPlayer.RemoveInputEventDelegate(InputUpdateCallback, UpdateLoopType.Update );
		}
	}

	//////////////////////////////////////////////////
	private void InputPressedCallback(InputActionEventData data)
	{
		if( data.actionName == "Up" ) {
			if( m_eSelectedOption > 0 )
				m_eSelectedOption--;
		}
		else if( data.actionName == "Down" ) {
			if( m_eSelectedOption < ESelectedOption.LERP_POS )
				m_eSelectedOption++;
		}
	}

	//////////////////////////////////////////////////
	private void InputReleasedCallback(InputActionEventData data)
	{
	}

	//////////////////////////////////////////////////
	private void InputUpdateCallback(InputActionEventData data)
	{
		if( data.actionName == "Left" ) {
			if( data.GetAxisTimeActive() > 0.0f ) {
				IncrementValue( -data.GetAxis() );
			}
		}
		else if( data.actionName == "Right" ) {
			if( data.GetAxisTimeActive() > 0.0f ) {
				IncrementValue( data.GetAxis() );
			}
		}
	}

	//////////////////////////////////////////////////
	private void IncrementValue( float fValue ) {
		switch (m_eSelectedOption)
		{
		case ESelectedOption.SHORT_SWIPE:
			_MinDistForShortSwipe += fValue;
			break;
		case ESelectedOption.LONG_SWIPE:
			_MinDistForLongSwipe += fValue;
			break;
		case ESelectedOption.LERP_POS:
			_LerpSmoothCurrentTouchPos += fValue;
			break;
		default:
			break;
		}
	}
	//////////////////////////////////////////////////
	private void OnGUI()
	{
		GUI.color = Color.red;
		GUI.Label(new Rect(10, 10, 400, 50), "_MinDistForShortSwipe = " + _MinDistForShortSwipe);
		GUI.Label(new Rect(10, 60, 400, 50), "_MinDistForLongSwipe = " + _MinDistForLongSwipe);
		GUI.Label(new Rect(10, 110, 400, 50), "_LerpSmoothCurrentTouchPos = " + _LerpSmoothCurrentTouchPos);
		GUI.Label(new Rect(10, 160, 400, 50), "m_nTouchID = " + m_nTouchID);
		GUI.Label(new Rect(10, 210, 400, 50), "m_vCurrentTouchPosition = " + m_vCurrentTouchPosition.ToString());
		GUI.Label(new Rect(10, 260, 400, 50), "m_vSmoothCurrentTouchPosition = " + m_vSmoothCurrentTouchPosition.ToString());
		GUI.Label(new Rect(10, 310, 400, 50), "m_vLastTouchPosition = " + m_vLastTouchPosition.ToString());
		GUI.Label(new Rect(10, 360, 400, 50), "m_vLastSmoothTouchPosition = " + m_vLastSmoothTouchPosition.ToString());
		GUI.Label(new Rect(10, 410, 400, 50), "Selected Option = " + m_eSelectedOption);
	}

}
