/*
 * Base for analytics back ends: every logging hook is an empty virtual method, so calls do nothing
 * unless a subclass overrides them. Awake lets the TSingleton base run first, then calls Init only
 * on the instance the singleton field refers to, so any other instance skips Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class IDAnalyticsManager : TSingleton<IDAnalyticsManager>
{
	protected override void Awake()
	{
		base.Awake();
		if (TSingleton<IDAnalyticsManager>.singleton == this)
			Init();
	}
	
	public virtual void Init()
	{
	}
	
	public virtual void LogEvent(string strEventCategory, string strEventName, bool isTimed)
	{
	}
	
	public virtual void LogEvent(string strEventCategory, string strEventName, Dictionary<string, string> parameters, bool isTimed)
	{
	}

	public virtual void EndTimedEvent(string strEventCategory, string strEventName)
	{
	}

	public virtual void EndTimedEvent(string strEventCategory, string strEventName, Dictionary<string, string> parameters)
	{
	}
	
	public virtual void LogScreen(string strScreenName)
	{
	}
}
