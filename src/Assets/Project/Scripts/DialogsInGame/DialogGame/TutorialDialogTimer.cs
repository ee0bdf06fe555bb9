/*
 * Counts a tutorial timer down from _Seconds to zero, showing it as MM:SS and as a progress-ring
 * texture offset. Two seconds after Start it shows the second info panel, highlights the speed-up
 * button and listens for game pad buttons. After that, a mouse click on the button or certain pad
 * buttons end the countdown at once. Either way, reaching zero shows the third panel. Half a
 * second later it unsubscribes, deselects the button, disables the component and raises the static
 * EventCounterFinished. A speed-up also raises EventBtnSpeedUpPressed and speeds up shield
 * production.
 */
using UnityEngine;
using System;
using System.Collections;

public class TutorialDialogTimer : MonoBehaviour {
	public static event Action EventCounterFinished;
	public static event Action EventBtnSpeedUpPressed;
	public TextMesh _TextMesh;

	public GameObject _Info1;
	public GameObject _Info2;
	public GameObject _Info3;
	public Renderer _ProgressRing;
	public TButton _SpeedUpBtn;
	public GameObject _BlinkBtnSpeedUp;

	public float _Seconds = 15;
	public float _DelayEnableSpeedUpBlinkig = 2.0F;
	private float m_fSeconds;
	private float m_fDelayEnableSpeedUpBlinkig;

	// Use this for initialization
	void Awake () {    
		m_fSeconds = _Seconds;
		m_fDelayEnableSpeedUpBlinkig = _DelayEnableSpeedUpBlinkig;
 		_Info3.SetActive( false );
		_Info2.SetActive( false );
    }
	void OnDestroy() {
		// Covers destruction while still subscribed; removing a handler that was never added does
		// nothing.
		GameInput.EventVirtualButtonPressed -= new Action<GameInput.EVirtualButton, int>(EventGamePadButtonPressed);
	}

	// Use this for initialization
	void Start () {
		// This 2 s delay is fixed; _DelayEnableSpeedUpBlinkig only controls when the blink object
		// appears.
		StartCoroutine( DelaysShowSpeedUp(2.0F) );
	}
	
	// Update is called once per frame
	void Update () {
		if ( m_fSeconds > 0f ) {
			m_fSeconds -= Time.deltaTime;
			if ( m_fSeconds <= 0f ) {
				m_fSeconds = 0f;
				_Info1.SetActive( false );
				_Info2.SetActive( false );
				_Info3.SetActive( true );
				StartCoroutine( DelaysShowPressBack(0.5F) );
			}

			// Rounding up keeps 00:00 from showing early; 14.2 s left reads 00:15.
			TimeSpan fTime = new TimeSpan( 0, 0, Mathf.CeilToInt( m_fSeconds ) );
			_TextMesh.text = fTime.Minutes.ToString( "D2" ) + ":" + fTime.Seconds.ToString( "D2" );

			// The x offset runs from 0.5 - 1 = -0.5 at the start to 0.5 at zero.
			_ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(0.5f - m_fSeconds / _Seconds, 0));

			CheckSpeedUpPressed();
		}
	}
	
	private IEnumerator DelaysShowSpeedUp(float fDelay) {
		yield return new WaitForSeconds(fDelay);
		// Removing first keeps the handler from being added twice.
		GameInput.EventVirtualButtonPressed -= new Action<GameInput.EVirtualButton, int>(EventGamePadButtonPressed);
		GameInput.EventVirtualButtonPressed += new Action<GameInput.EVirtualButton, int>(EventGamePadButtonPressed);
		_Info2.SetActive(true);
		_SpeedUpBtn.IsSelected = true;
	}
	
	private IEnumerator DelaysShowPressBack(float fDelay) {
		yield return new WaitForSeconds(fDelay);
		GameInput.EventVirtualButtonPressed -= new Action<GameInput.EVirtualButton, int>(EventGamePadButtonPressed);
		_SpeedUpBtn.IsSelected = false;
		enabled = false;		

		if (EventCounterFinished != null) {
			EventCounterFinished();
		}
	}
	private void CheckSpeedUpPressed() {
		// Clicks count only while the second panel is up, which is after the start delay and
		// before the end.
		if (_Info2.activeSelf && m_fSeconds > 0f) {
			if ( m_fDelayEnableSpeedUpBlinkig > 0f ) {
				m_fDelayEnableSpeedUpBlinkig -= Time.deltaTime;
				if ( m_fDelayEnableSpeedUpBlinkig <= 0f ) {
					_BlinkBtnSpeedUp.SetActive(true);
				}
			}
			if ( Input.GetMouseButtonDown(0) ) {
				Ray coRay = TSingleton<GUICamera>.singleton._GUICamera.ScreenPointToRay( Input.mousePosition );
				RaycastHit coRHit;
				if ( _SpeedUpBtn._Collider.Raycast( coRay, out coRHit, float.PositiveInfinity ) ){
					EvBtnSpeedUpPressed();
				}
			} 
		}
	}

	private void EvBtnSpeedUpPressed() {
		// Stops a second finish coroutine from starting once the countdown is already over.
		if ( m_fSeconds <= 0f ) return;
		m_fSeconds = 0f;
		_Info1.SetActive( false );
		_Info2.SetActive( false );
		_Info3.SetActive( true );
		StartCoroutine( DelaysShowPressBack(0.5F) );

		TimeSpan fTime = new TimeSpan( 0, 0, Mathf.CeilToInt( m_fSeconds ) );
		_TextMesh.text = fTime.Minutes.ToString( "D2" ) + ":" + fTime.Seconds.ToString( "D2" );
		_ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(0.5f - m_fSeconds / _Seconds, 0));

		if ( EventBtnSpeedUpPressed != null ) {
			EventBtnSpeedUpPressed();
		}

		TSingleton<UpgradeManager>.singleton.SpeedUpProduction(UpgradeManager.EShipEquipmentType.Shield);
	}

	private void EventGamePadButtonPressed(GameInput.EVirtualButton ePadButton, int playerId = -1) {
		switch (ePadButton) {
		case GameInput.EVirtualButton.Select:
		case GameInput.EVirtualButton.Back:
		case GameInput.EVirtualButton.Laser:
		case GameInput.EVirtualButton.Shield:
		case GameInput.EVirtualButton.Megabomb:
			// Unsubscribed before the call so that later presses no longer reach this handler.
			GameInput.EventVirtualButtonPressed -= new Action<GameInput.EVirtualButton, int>(EventGamePadButtonPressed);
			EvBtnSpeedUpPressed();
			break;
		}
	}
}
