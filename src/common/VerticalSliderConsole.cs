/*
 * Shows a 0 to 1 value as an indicator between two local positions and a bar whose texture
 * scrolls. The Value setter stores a clamped target and enables Update, which eases the shown
 * value toward it. SetValueNow jumps straight to the value and disables Update. Visibility goes
 * through the optional fade component, or else through the GameObject's active state.
 */
using UnityEngine;

public class VerticalSliderConsole : MonoBehaviour
{
	public DialogInOut _FadeInOut; // Fade In, Out 처리를 하고싶다면 설정
	public Vector3 _MinLocalPos;
	public Vector3 _MaxLocalPos;
	public float _LerpSpeed = 10f;
	public Transform _Indicator;
	public Renderer _RendererValueBar;

	// visible
	public bool Visible
	{
		set
		{
			if (_FadeInOut != null)
			{
				_FadeInOut.Visible = value;
			}
			else
			{
				gameObject.SetActive(value);
			}
		}
		get
		{
			if (_FadeInOut != null)
			{
				return _FadeInOut.Visible;
			}
			return gameObject.activeSelf;
		}
	}

	public void SetVisible(bool bVisible)
	{
		if ( _FadeInOut != null )
		{
			_FadeInOut.SetVisible( bVisible );
		}
		else
		{
			gameObject.SetActive( bVisible );
		}
	}

	float m_fCurrentValue;
	float m_fValue = 0f;

	public float Value
	{
		set
		{
			value = Mathf.Clamp01( value );
			if ( m_fValue != value )
			{
				m_fValue = value;

				enabled = true;
			}
		}
		get
		{
			return m_fValue;
		}
	}

	void Awake()
	{
		enabled = false;
	}

	void Update()
	{
		// Unscaled time keeps the easing running when Time.timeScale is 0. Update is never
		// disabled here after arrival; only SetValueNow does that.
		m_fCurrentValue = Mathf.Lerp( m_fCurrentValue, m_fValue, _LerpSpeed * Time.unscaledDeltaTime );
		SetCurrentValue( m_fCurrentValue );
	}

	public void SetValueNow(float fValue)
	{
		fValue = Mathf.Clamp01( fValue );
		m_fValue = fValue;
		SetCurrentValue( fValue );

		enabled = false;
	}

	void SetCurrentValue(float fValue)
	{
		m_fCurrentValue = fValue;
		_Indicator.localPosition = Vector3.Lerp( _MinLocalPos, _MaxLocalPos, m_fCurrentValue );
		// The offset runs from 0 at value 0 to -0.5 at value 1; for example, 0.4 gives a vertical
		// offset of -0.2.
		_RendererValueBar.material.mainTextureOffset = new Vector2( 0f, -0.5f * m_fCurrentValue);
	}
}
