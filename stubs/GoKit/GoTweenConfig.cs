// Stand-in for GoKit's GoTweenConfig (the library can't be had here): what a tween animates (the properties the
// game uses: position, rotation, localRotation, a float member by name), its ease and its onComplete handler.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GoKit's config also has delay, iterations, loop type, onUpdate and more properties; none exist
/// here.
/// </summary>
public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> m_Properties = new List<GoTweenProperty>();
	internal GoEaseType m_EaseType = GoEaseType.Linear;
	internal Action<AbstractGoTween> m_OnComplete;

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		m_Properties.Add(new GoPositionProperty(endValue, isRelative));
		return this;
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		m_Properties.Add(new GoRotationProperty(endValue, isRelative, false));
		return this;
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		m_Properties.Add(new GoRotationProperty(endValue, isRelative, true));
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		m_Properties.Add(new GoFloatProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		m_EaseType = easeType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		m_OnComplete = onComplete;
		return this;
	}
}
