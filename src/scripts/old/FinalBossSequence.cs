/*
 * Plays the boss intro as a timed chain of states. First it fades out with input off and players
 * invincible. Then it shows the cutscene with players and wingmen hidden, moves the camera to the
 * boss wave and fades. Finally it restores players, input, music and HUD and activates the wave.
 * SetState only moves forward in enum order, and each step schedules the next through NextState
 * after _FadeTime or _FlightTime. Skip handlers are subscribed only during the flight, where skip,
 * Fire or Select jump to FlightOut.
 */
using UnityEngine;
using System.Collections;

public class FinalBossSequence : MonoBehaviour
{
	public enum eBossSequenceState
	{
		Idle,
		Start,
		FlightIn,
		FlightOut,
		BeginAction
	}
	
	public GameObject _BossCutscene;
	public GameObject _BossWave;
	public float _FadeTime = 2.0F;
	public float _FlightTime = 15.0F;
	public float _CameraOffset = 15.0F;
	public Vector2 _ThundersMinMaxDelay = new Vector2(0.1F,10.0F);
	public CutsceneSkipHelper _SkipHelper;
    public AnimateLinearFog _FogAnimator;
	private PlayerWingman[] m_tWingmen;
	/// <summary>
	/// Starts at Idle, the lowest value, so the SetState(Start) call in Start passes the
	/// forward-only check.
	/// </summary>
	private eBossSequenceState m_State = eBossSequenceState.Idle;

    void Awake()
    {
        // The wave stays inactive until SequenceBeginAction turns it on.
        if (_BossWave) _BossWave.SetActive(false);
    }

	void Start()
	{
		SetState( eBossSequenceState.Start );
	}

	void OnDestroy()
	{
		// Unsubscribing here as well covers destruction during the flight, before
		// SequenceFlightOut removes the handlers.
		GameInput.EventSkipPressed-=new System.Action<bool>(EvSkipPressed);
		GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;
	}

	System.Collections.IEnumerator NextState( float fDelay, eBossSequenceState state )
	{
		yield return new WaitForSeconds(fDelay);
		SetState(state);
	}

	void SetState( eBossSequenceState state )
	{
		// Enum order is the sequence order, so a repeated or earlier state is dropped. For
		// example, the FlightOut timer firing after a skip has already reached FlightOut does
		// nothing.
		if( m_State < state )
		{
			StopCoroutine("NextState");

			switch( state )
			{
			case eBossSequenceState.Start:
				SequenceStart();
				StartCoroutine(NextState(_FadeTime,eBossSequenceState.FlightIn));
				break;
			case eBossSequenceState.FlightIn:
				SequenceFlightIn();
				StartCoroutine(NextState(_FlightTime,eBossSequenceState.FlightOut));
				break;
			case eBossSequenceState.FlightOut:
				SequenceFlightOut();
				StartCoroutine(NextState(_FadeTime,eBossSequenceState.BeginAction));
				break;
			case eBossSequenceState.BeginAction:
				SequenceBeginAction();
				break;
			}
			
			m_State = state;
		}
	}

	void SequenceStart()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// The fade is 0.1 s shorter than the _FadeTime timer that moves to FlightIn, so with 2.0
		// it lasts 1.9 s.
		TSingleton<FadeScreen>.singleton.SetFadeTime(_FadeTime-0.1F);
		TSingleton<FadeScreen>.singleton.LockInputOnBecameInvisible = true;

        GameInput.IsActive = false;
        // Resets any slowed or paused time scale so the scaled WaitForSeconds timers last their
        // nominal time.
        Time.timeScale = 1.0F;

        TSingleton<StageMusicManager>.singleton.FadeOut( _FadeTime );

        TSingleton<FadeScreen>.singleton.Visible = true;
		TSingleton<DialogManager>.singleton.gameObject.SetActive(false);
		
		foreach( Player plr in Player._Players )
		{
			if( !plr.IsDestroyed )
			{
				plr.EnableInvincibilty();
			}
		}
	}
	
	void SequenceFlightIn()
	{
		TSingleton<GUICamera>.singleton.ShowVignette( false );

		// disable player
		foreach( Player plr in Player._Players )
		{
			if( !plr.IsDestroyed )
				plr.gameObject.SetActive(false);
		}
		
		// disable wingmen
		m_tWingmen = GameObject.FindObjectsOfType<PlayerWingman>();
        if (m_tWingmen != null)
        {
            foreach (PlayerWingman coWingman in m_tWingmen)
            {
                coWingman.gameObject.SetActive(false);
            }
        }

		TSingleton<FadeScreen>.singleton.SetVisible(true);
		TSingleton<GameCamera>.singleton.EnableCameras( false, true, true );
		TSingleton<FadeScreen>.singleton.SetFadeTime(_FadeTime-0.1F);
		TSingleton<FadeScreen>.singleton.Visible = false;
		
		if( _BossCutscene ) _BossCutscene.SetActive(true);
        if (_FogAnimator) _FogAnimator._IgnoreCameraOffset = true;
		if( TSingleton<CardsManager>.singleton )
			TSingleton<CardsManager>.singleton.ShowCard(false);

		GameInput.EventSkipPressed+=new System.Action<bool>(EvSkipPressed);
		GameInput.EventVirtualButtonPressedInactive += GameInput_EventVirtualButtonPressedInactive;
	}

	void SequenceFlightOut()
	{
		GameInput.EventSkipPressed-=new System.Action<bool>(EvSkipPressed);
		GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;

		if( _BossWave )
		{
			Vector3 v = TSingleton<GameCamera>.singleton.Position;
			// Places the camera _CameraOffset units before the wave along z: a wave at z 300 with
			// the default 15 puts the camera at 285.
			v.z = _BossWave.transform.position.z - _CameraOffset;
			TSingleton<GameCamera>.singleton.Position = v;

            if (m_tWingmen != null)
            {
                foreach (PlayerWingman coWingman in m_tWingmen)
                {
                    coWingman.ResetSpring();
                }
            }
		}

		TSingleton<FadeScreen>.singleton.Visible = true;
	}

	void SequenceBeginAction()
	{
		// Restores the device sleep setting that SequenceStart overrode.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

	    if (TSingleton<CardsManager>.singleton)
	        TSingleton<CardsManager>.singleton.ShowCard(true);
        TSingleton<FadeScreen>.singleton.SetVisible(true);
		TSingleton<GUICamera>.singleton.ShowVignette( true );
		TSingleton<DialogManager>.singleton.gameObject.SetActive(true);
		TSingleton<GameCamera>.singleton.EnableCameras( true, true, false );
		TSingleton<FadeScreen>.singleton.LockInputOnBecameInvisible = false;
		TSingleton<FadeScreen>.singleton.Visible = false;
		if( _BossCutscene ) _BossCutscene.SetActive(false);
        if (_BossWave) _BossWave.SetActive(true);
        if (_FogAnimator) _FogAnimator._IgnoreCameraOffset = false;

		TSingleton<StageMusicManager>.singleton.TurnOnBossTheme(0.0F);

		GameInput.IsActive = true;

		foreach( Player plr in Player._Players )
		{
			if( !plr.IsDestroyed )
			{
				plr.DisableInvincibilty();
				plr.gameObject.SetActive(true);
			}
		}
        if (m_tWingmen != null)
        {   
            foreach (PlayerWingman coWingman in m_tWingmen)
            {
                coWingman.gameObject.SetActive(true);
            }
        }

		// There is no state after BeginAction, so the component is switched off.
		enabled = false;
	}

    public static event System.Action EventSequenceBecameVisible;
    public static event System.Action EventSequenceBecameInvisible;

	void EvSkipPressed( bool bMouseKey )
	{
		if( m_State == eBossSequenceState.FlightIn )
		{
			SetState(eBossSequenceState.FlightOut);
			if( _SkipHelper )
				_SkipHelper.Skip(_FadeTime);
		}
	}
	void GameInput_EventVirtualButtonPressedInactive(GameInput.EVirtualButton btn, int plrId)
	{
		// Fire and Select pressed while input is inactive count as a skip, passed on as a mouse
		// press.
		if( btn == GameInput.EVirtualButton.Fire || btn == GameInput.EVirtualButton.Select )
		{
			EvSkipPressed( true );
		}
	}
}
