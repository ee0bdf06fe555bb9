// Stand-in for GoKit's GoTween (the library can't be had here): tweens the properties that its GoTweenConfig
// names on one target over a duration, with the config's ease. Start values are taken on the first tick.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	readonly object m_Target;
	readonly float m_fDuration;
	readonly GoEaseType m_EaseType;
	readonly List<GoTweenProperty> m_Properties = new List<GoTweenProperty>();
	bool m_bPrepared;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		m_Target = target;
		m_fDuration = duration;
		m_EaseType = config.m_EaseType;
		foreach (GoTweenProperty prop in config.m_Properties)
		{
			m_Properties.Add(prop.Copy());
		}
		setOnCompleteHandler(config.m_OnComplete);
		autoRemoveOnComplete = true;
		m_bRunning = true;
	}

	internal override bool IsValid()
	{
		UnityEngine.Object obj = m_Target as UnityEngine.Object;
		return !ReferenceEquals(m_Target, null) && (ReferenceEquals(obj, null) || obj != null);
	}

	internal override bool GoTo(float time)
	{
		if (!m_bPrepared)
		{
			m_bPrepared = true;
			foreach (GoTweenProperty prop in m_Properties.ToArray())
			{
				if (!prop.Prepare(m_Target))
				{
					m_Properties.Remove(prop);
				}
			}
		}
		float fElapsed = time < m_fDuration ? time : m_fDuration;
		float fT = m_fDuration > 0f ? GoEase.Evaluate(m_EaseType, fElapsed / m_fDuration) : 1f;
		foreach (GoTweenProperty prop in m_Properties)
		{
			prop.Apply(m_Target, fT);
		}
		return time >= m_fDuration;
	}
}
