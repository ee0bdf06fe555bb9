/*
 * Holds a slider's float value and the value before its last real change. The setter itself raises
 * no event, so subclasses call FireEventValueChanged to pass the current value to listeners.
 */
using UnityEngine;
using System;

public class TSlider : TDialogComponent
{
	protected float m_fValue = -1f;
	protected float m_fPrevValue = -1f;

	/**
	 * 현재 값
	 */
	public virtual float Value
	{
		set
		{
			// Equal assignments leave PrevValue untouched, so it keeps the value from before the
			// last actual change.
			if ( value != m_fValue )
			{
				m_fPrevValue = m_fValue;
				m_fValue = value;
			}
		}
		get
		{
			return m_fValue;
		}
	}

	/**
	 * 이전 값
	 */
	public virtual float PrevValue
	{
		set
		{
			m_fPrevValue = value;
		}
		get
		{
			return m_fPrevValue;
		}
	}

	public event Action<float> EventValueChanged; // 값이 바뀌면 호출되는 함수

	protected void FireEventValueChanged()
	{
		if ( EventValueChanged != null )
			EventValueChanged( m_fValue );
	}
}
