/*
 * Analytics subclass that keeps the base Awake and Init flow and leaves most hooks empty. The
 * parameterised LogEvent flattens its dictionary into one string, and LogScreen puts "Screen" in
 * front of the local copy of the name. Because of Conditional, calls to the private Log helper are
 * compiled only in builds that define DEBUG_ANALYTICS.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class IDAnalyticsManagerFlurry : IDAnalyticsManager
{
	protected override void Awake()
	{
		base.Awake();
	}
	
	private const string KEY_IOS = "YOUR_FLURRY_IOS_KEY";
	private const string KEY_ANDROID = "YOUR_FLURRY_ANDROID_KEY";
	
	public override void Init()
	{
		
	}
	
	public override void LogEvent(string strEventCategory, string strEventName, bool isTimed)
	{
	}
	
	public override void LogEvent(string strEventCategory, string strEventName, Dictionary<string, string> parameters, bool isTimed)
	{
		string strValue = string.Empty;
		foreach (KeyValuePair<string, string> item in parameters)
		{
			// Each pair adds "key=value, ", so {a:1, b:2} yields "a=1, b=2, ", with the separator
			// after the last pair too.
			strValue += item.Key + "=" + item.Value + ", ";
		}
	}

	public override void EndTimedEvent(string strEventCategory, string strEventName)
	{

	}

	public override void EndTimedEvent(string strEventCategory, string strEventName, Dictionary<string, string> parameters)
	{

	}

	public override void LogScreen(string strScreenName)
	{
		strScreenName = "Screen" + strScreenName;
	}

	[Conditional("DEBUG_ANALYTICS")]
	void Log(string msg)
	{
		Debug.Log(msg);
	}
}
