/*
 * Pings a renderer's colour back and forth between a start and an end colour over _FadeTime
 * seconds of unscaled time, shaped by _AnimCurve. StartAnim sets the start colour and enables
 * Update. StopAnim only clears the flag, so the current cycle runs back to the start colour before
 * the component disables itself. StopAnimNow, and OnDisable while running, reset straight away.
 */
using UnityEngine;

public class RendererCrossFadeColor : MonoBehaviour 
{
	// Headers
	public AnimationCurve _AnimCurve = null;
	public Renderer _Renderer = null;

	// Settings
	public float _FadeTime	= 0.25f;
	public Color _StartColor = Color.white;
	public Color _EndColor	= Color.white;

	// Variables
	private float m_fDir = 1;
	/// <summary>
	/// True while the fade should keep looping; Update reads it whenever a cycle returns to 0.
	/// </summary>
	private bool m_bEnabled = false;
	private float m_fTimer = 0;

#region |BASE|
	private void Awake()
	{
		enabled = false;
	}

	private void OnDisable()
	{
		// Disabling from outside while the fade is running resets the timer and the colour, so the
		// next StartAnim begins from the start.
		if(m_bEnabled)
		{
			m_bEnabled = false;
			enabled = false;
			m_fDir = 1;
			m_fTimer = 0;
			_Renderer.material.SetColorKeepAlpha(Color.Lerp(_StartColor, _EndColor, _AnimCurve.Evaluate(0)));
		}
	}

	private void Update()
	{
		// m_fDir is +1 or -1. With _FadeTime 0.25 the timer climbs to 0.25, is clamped and
		// reverses, then falls to 0 and reverses again.
		m_fTimer += Time.unscaledDeltaTime * m_fDir;
		if(m_fTimer >= _FadeTime)
		{
			m_fDir *= -1;
			m_fTimer = _FadeTime;
		}
		else if(m_fTimer <= 0)
		{
			m_fDir *= -1;
			m_fTimer = 0;
			// Here a cycle ends at the start colour; after StopAnim the flag is false, so the
			// component turns itself off.
			enabled = m_bEnabled;
		}

		// The timer ratio runs from 0 to 1 and is passed through the curve before lerping, so the
		// curve sets the pacing of the fade.
		_Renderer.material.SetColorKeepAlpha(Color.Lerp(_StartColor, _EndColor, _AnimCurve.Evaluate(m_fTimer / _FadeTime)));
	}
#endregion |BASE|

#region PUBLIC

	public void StartAnim()
	{
		_Renderer.material.SetColorKeepAlpha(_StartColor);
		m_bEnabled = true;
		enabled = true;
	}

	public void StartAnim(Color vStartColor, Color vEndColor)
	{
		_StartColor = vStartColor;
		_EndColor = vEndColor;
		_Renderer.material.SetColorKeepAlpha(_StartColor);
		m_bEnabled = true;
		enabled = true;
	}

	public void StartAnim(SOColor vStartColor, SOColor vEndColor)
	{
		StartAnim(vStartColor._Color, vEndColor._Color);
	}

	public void StopAnim()
	{
		// Does not disable the component; the fade keeps running until the timer next returns to
		// 0.
		m_bEnabled = false;
	}

	public void StopAnimNow()
	{
		if(m_bEnabled)
		{
			m_bEnabled = false;
			enabled = false;
			m_fDir = 1;
			m_fTimer = 0;
			_Renderer.material.SetColorKeepAlpha(Color.Lerp(_StartColor, _EndColor, _AnimCurve.Evaluate(0)));
		}
	}
#endregion

}
