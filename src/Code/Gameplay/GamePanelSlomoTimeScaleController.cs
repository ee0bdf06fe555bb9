/*
 * Blends Time.timeScale, Time.fixedDeltaTime and AudioListener.volume between gameplay and
 * slow-motion values as the slomo plane fades. Event handlers set each from/to pair, show or hide
 * the plane, and enable Update. Update then lerps using the plane's CurrentTime. The plane's
 * end-showing and end-hiding callbacks switch Update off and set the final values. Pausing shows
 * the plane at once and stops time at 0.
 */
using UnityEngine;

public class GamePanelSlomoTimeScaleController : MonoBehaviour
{
	[Header("Slowmotion Plane")]
	public DialogFadeInOut _SlomoPlane;

	[Header("Slowmotion Settings")]
	public float _SlowMotionVolume = 0.5f;
	public float _SlowMotionTimeScale = 0.3f;
	public float _SlowMotionFixedDelta = 0.3f;
	public float _GameplayFixedDelta = 0.3f;
	
	
	/// <summary>
	/// From/to pairs for the blend. Resume handlers reuse the pairs set when slow motion or pause
	/// began.
	/// </summary>
	private float m_fTimeScaleFrom = 1.0f;
	private float m_fTimeScaleTo = 1.0f;
	private float m_fVolumeFrom = 1.0f;
	private float m_fVolumeTo = 1.0f;
	private float m_fFixedDeltaFrom = 1.0f;
	private float m_fFixedDeltaTo = 1.0f;

	public float DialogFadePercent
	{
		get
		{
			return _SlomoPlane.CurrentTime;
		}
	}
	
	#region MONOBEHAVIOUR
	private void Awake()
	{
		_SlomoPlane._EvEndShowing += EvEndShowing;
		_SlomoPlane._EvEndHiding += EvEndHiding;
		m_fFixedDeltaFrom = _GameplayFixedDelta;
		m_fFixedDeltaTo = _GameplayFixedDelta;
		

		DialogConsoleGamePanel.EventSloMotionEnabled += EvSlomoEnabled;
		DialogConsoleGamePanel.EventBtnPausePressed += DialogConsoleGamePanel_EventBtnPausePressed;
		DialogConsolePauseMenu.EventBtnResumePressed += DialogConsolePauseMenu_EventBtnResumePressed;
		DialogSlomoPowerups.EventBtnResumePressed += EvSlomoResumed;

		// Update stays off until a slow-motion or resume event turns it on.
		enabled = false;
	}

	private void OnDestroy()
	{
		DialogConsoleGamePanel.EventSloMotionEnabled -= EvSlomoEnabled;
		DialogConsoleGamePanel.EventBtnPausePressed -= DialogConsoleGamePanel_EventBtnPausePressed;
		DialogConsolePauseMenu.EventBtnResumePressed -= DialogConsolePauseMenu_EventBtnResumePressed;
		DialogSlomoPowerups.EventBtnResumePressed -= EvSlomoResumed;
	}

	private void Update()
	{
		float fDialogFadePercent = DialogFadePercent;

		// For example, from 1 and to 0.3 at fade time 0.5 give a time scale of 0.65.
		Time.timeScale = Mathf.Lerp(m_fTimeScaleFrom, m_fTimeScaleTo, fDialogFadePercent);
		Time.fixedDeltaTime = Mathf.Lerp(m_fFixedDeltaFrom, m_fFixedDeltaTo, fDialogFadePercent);
		AudioListener.volume = Mathf.Lerp(m_fVolumeFrom, m_fVolumeTo, fDialogFadePercent);
	}
	#endregion
	#region EVENTS

	/// <summary>
	/// Fades the plane out and restarts the blend, using the pairs the pause handler left in place.
	/// </summary>
	void DialogConsolePauseMenu_EventBtnResumePressed ()
	{
		_SlomoPlane.Visible = false;
		enabled = true;
	}
	/// <summary>
	/// Shows the plane without a fade and sets time to 0 instead of the slow-motion scale. Update
	/// is disabled, so time stays stopped until resume.
	/// </summary>
	void DialogConsoleGamePanel_EventBtnPausePressed ()
	{
		_SlomoPlane.SetVisible(true);

		m_fTimeScaleFrom = 1.0f;
		m_fTimeScaleTo = _SlowMotionTimeScale;
		m_fVolumeFrom = 1.0f;
		m_fVolumeTo = _SlowMotionVolume;
		m_fFixedDeltaFrom = _GameplayFixedDelta;
		m_fFixedDeltaTo = _SlowMotionFixedDelta;

		Time.timeScale = 0.0f;
		Time.fixedDeltaTime = _SlowMotionFixedDelta;
		AudioListener.volume = _SlowMotionVolume;

		enabled = false;
	}

	private void EvSlomoEnabled()
	{
		m_fTimeScaleFrom = 1.0f;
		m_fTimeScaleTo = _SlowMotionTimeScale;
		m_fVolumeFrom = 1.0f;
		m_fVolumeTo = _SlowMotionVolume;
		m_fFixedDeltaFrom = _GameplayFixedDelta;
		m_fFixedDeltaTo = _SlowMotionFixedDelta;
		
		_SlomoPlane.Visible = true;
		
		enabled = true;
	}
	
	private void EvSlomoResumed()
	{
		_SlomoPlane.Visible = false;

		enabled = true;
	}


	
	/// <summary>
	/// When the plane is fully shown, the slow-motion values are set exactly and the blend stops.
	/// </summary>
	public void EvEndShowing()
	{
		enabled = false;
		Time.timeScale = _SlowMotionTimeScale;
		Time.fixedDeltaTime = _SlowMotionFixedDelta;
		AudioListener.volume = _SlowMotionVolume;
	}
	
	/// <summary>
	/// When the plane is fully hidden, normal time scale 1, the gameplay fixed delta and full
	/// volume are restored.
	/// </summary>
	public void EvEndHiding()
	{
		enabled = false;
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = _GameplayFixedDelta;
		AudioListener.volume = 1.0f;
	}
	#endregion
}
