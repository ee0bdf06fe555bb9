using UnityEngine;

// The game's log lines that say which object wrote them
public static class Logger
{
	// A warning headed by the name and type of the object that writes it
	public static void LogWarning(Object coContext, string strMessage)
	{
		string strFrom = coContext != null ? coContext.name + " (" + coContext.GetType().Name + ")" : "null";
		Debug.LogWarning(strFrom + " -> " + strMessage);
	}
}
