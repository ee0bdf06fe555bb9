/*
 * Gives the game one static entry point for native-style services: alerts, sharing, review
 * prompts, activity spinners, locale and country lookup, and local notifications. It forwards
 * every call unchanged to the Steam backend. Its only logic of its own derives the user's unit
 * system from IsMetricSystem once and caches it. Log prints only in builds that define
 * DEBUG_ETCETERA.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class IDEtceteraWrapper
{
	public static void ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		IDEtceteraWrapperSteam.ShowAlertWithTitleMessageAndButtons(title, message, buttons);
	}

	/// <summary>
	/// Registration goes through the backend's remove-then-add, so passing the same delegate twice
	/// still registers it once.
	/// </summary>
	public static void AddAlertDelegate(Action<string> delegateFunction)
	{
		IDEtceteraWrapperSteam.AddAlertDelegate(delegateFunction);
	}

	public static void RemoveAlertDelegate(Action<string> delegateFunction)
	{
		IDEtceteraWrapperSteam.RemoveAlertDelegate(delegateFunction);
	}

	public static void SaveImageToPhotoAlbum(string strFilePath, string strFileName, string strAlbumName)
	{
		IDEtceteraWrapperSteam.SaveImageToPhotoAlbum(strFilePath, strFileName, strAlbumName);
	}

	public static bool IsAppInNotificationCenter()
	{
		return IDEtceteraWrapperSteam.IsAppInNotificationCenter();
	}

	public static void AskForReview(int nLaunchAppCount, float fHoursUntilFirstPrompt, float fHoursBetweenPrompts, string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		IDEtceteraWrapperSteam.AskForReview(nLaunchAppCount, fHoursUntilFirstPrompt, fHoursBetweenPrompts, strTitle, strMessage, striTunesAppId, bIsAmazonAppStore);
	}

	public static void AskForReview(string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		IDEtceteraWrapperSteam.AskForReview(strTitle, strMessage, striTunesAppId, bIsAmazonAppStore);
	}

	public static void ShowActivityView(string strMessage, string strTitle = "")
	{
		IDEtceteraWrapperSteam.ShowActivityView(strMessage, strTitle);
	}

	public static void HideActivityView()
	{
		IDEtceteraWrapperSteam.HideActivityView();
	}

	public static string GetCountryCode()
	{
		return IDEtceteraWrapperSteam.GetCountryCode();
	}

	public static string GetLocale()
	{
		return IDEtceteraWrapperSteam.GetLocale();
	}

	public static bool IsMetricSystem()
	{
		return IDEtceteraWrapperSteam.IsMetricSystem();
	}

	public static void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		IDEtceteraWrapperSteam.ShowEmailComposer(toAddress, subject, text, isHTML);
	}

	public static void ShareWithNativeShareIntent(string strText, string strSubject, string strChooserText, string strPathToImage = null)
	{
		IDEtceteraWrapperSteam.ShareWithNativeShareIntent(strText, strSubject, strChooserText, strPathToImage);
	}

	/// <summary>
	/// In this texture overload, the backend encodes the texture to PNG under persistentDataPath
	/// and then records that path.
	/// </summary>
	public static void ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText,
								  Action actionCanceled, Action<string> actionCompleted)
	{
		IDEtceteraWrapperSteam.ShareImage(strFileName, coTexture2D, strAlbumName, strTitle, strSubject, strText,
											  actionCanceled, actionCompleted);
	}

	public static void ShareImage(string strPath, string strAlbumName, string strTitle, string strSubject, string strText, string strLink,
								  Action actionCanceled = null, Action<string> actionCompleted = null)
	{
		IDEtceteraWrapperSteam.ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, strLink,
											  actionCanceled, actionCompleted);
	}

	public static void ShareScreenshot(string strFileName, string strAlbumName, string strTitle, string strSubject, string strText,
									   Action actionCanceled = null, Action<string> actionCompleted = null)
	{
		IDEtceteraWrapperSteam.ShareScreenshot(strFileName, strAlbumName, strTitle, strSubject, strText,
											   actionCanceled, actionCompleted);
	}

	#region System Units
	public enum ESystemUnits
	{
		Unknown,
		Metric,
		Imperial
	}

	/// <summary>
	/// Unknown marks "not yet computed". The SystemUnits getter replaces it with Metric or Imperial
	/// on first read and never resets it, so later answers from the backend are not consulted.
	/// </summary>
	private static ESystemUnits m_eSystemUnits = ESystemUnits.Unknown;

	public static ESystemUnits SystemUnits
	{
		get
		{
			if (m_eSystemUnits == ESystemUnits.Unknown)
			{
				// On Steam this is Imperial only when Steam is initialized and reports the country
				// US. If Steam is not yet initialized on the first read, Metric is returned and
				// cached for the rest of the run.
				m_eSystemUnits = IsMetricSystem() ?
				ESystemUnits.Metric :
				ESystemUnits.Imperial;
			}
			return m_eSystemUnits;
		}
	}

	public static string SystemUnitsName
	{
		// Any value other than Imperial yields "km".
		get { return (SystemUnits == ESystemUnits.Imperial) ? "mi" : "km"; }
	}

	public static float SystemUnitsMultiplier
	{
		// Worked values: Metric gives 1.0 × 0.05 = 0.05, and Imperial gives 0.6215 × 0.05 =
		// 0.031075.
		get { return (((SystemUnits == ESystemUnits.Imperial) ? 0.6215f : 1.0f) * 0.05f); }
	}
	#endregion

	/// <summary>
	/// Arguments pass straight through; strAction arrives at the backend's strTickerText parameter.
	/// </summary>
	public static void ScheduleNotification(int nSceondsFromNow, string strTitle, string strSubtitle, string strAction, string strExtraData, bool bSilent = false)
	{
		IDEtceteraWrapperSteam.ScheduleNotification(nSceondsFromNow, strTitle, strSubtitle, strAction, strExtraData, bSilent);
	}

	public static void CancelAllNotifications()
	{
		IDEtceteraWrapperSteam.CancelAllNotifications();
	}

	public static void CheckNotifications()
	{
		IDEtceteraWrapperSteam.CheckNotifications();
	}

	/// <summary>
	/// Because of the Conditional attribute, the compiler drops every call to Log, including
	/// evaluation of its argument, unless DEBUG_ETCETERA is defined where the call is compiled.
	/// </summary>
	[Conditional("DEBUG_ETCETERA")]
	public static void Log(string strMessage)
	{
		Debug.Log(strMessage);
	}
}
