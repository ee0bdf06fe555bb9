// Stand-in for the Google Analytics V4 Unity plugin (the library can't be had here): analytics are not sent,
// each call logs one line. instance is set in Awake when such an object is made, else it stays null.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}

	public void LogScreen(string title)
	{
		Debug.Log("GoogleAnalytics screen: " + title);
	}
}
