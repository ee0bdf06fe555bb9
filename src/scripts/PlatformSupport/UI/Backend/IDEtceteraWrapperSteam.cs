/*
 * Serves as the backend that the IDEtceteraWrapper facade forwards every call to. The country code
 * comes from the Steam client and decides the unit system, while the locale is fixed. Alerts,
 * spinners, email, notifications and native share are empty, and review prompts and photo saves
 * only log. Sharing an image writes it under persistentDataPath and records the path in player
 * prefs under ShareImgPath. EvShareCompleted then deletes the file named by that key.
 */
using System;

using System.IO;
using System.Diagnostics;

using UnityEngine;
using Steamworks;

using Debug = UnityEngine.Debug;

public class IDEtceteraWrapperSteam
{
	public static event Action<string> EventAlertButtonClicked;

	public IDEtceteraWrapperSteam()
	{
	}

    #region Showing Alert

	public static void ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
	}

	/// <summary>
	/// Calling this twice with the same delegate leaves one registration, which a single
	/// RemoveAlertDelegate call undoes.
	/// </summary>
	public static void AddAlertDelegate(Action<string> delegateFunction)
	{
		EventAlertButtonClicked -= delegateFunction;
		EventAlertButtonClicked += delegateFunction;
	}

	public static void RemoveAlertDelegate(Action<string> delegateFunction)
	{
		EventAlertButtonClicked -= delegateFunction;
	}

    #endregion

	#region Save Picture

	public static void SaveImageToPhotoAlbum(string strFilePath, string strFileName, string strAlbumName)
	{
		Debug.Log("Image Saved To Photo Album");
	}

	#endregion

	#region Application status in notification center

	public static bool IsAppInNotificationCenter()
	{
		return false;
	}

	#endregion

	#region Ask for Review

	public static void AskForReview(int nLaunchAppCount, float fHoursUntilFirstPrompt, float fHoursBetweenPrompts, string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		// Only logs the arguments; no prompt is shown from this backend.
		Debug.Log(string.Format("AskForReview Launch count = {0} Hours = {1} Title = {2} Message = {3} URL = {4} IsAmazonAppStore = {5}", nLaunchAppCount, fHoursBetweenPrompts, strTitle, strMessage, striTunesAppId, bIsAmazonAppStore));
	}

	public static void AskForReview(string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		Debug.Log(string.Format("AskForReviewNow Title = {0} Message = {1} URL = {2} IsAmazonAppStore = {3}", strTitle, strMessage, striTunesAppId, bIsAmazonAppStore));
	}

	#endregion

	#region Showing Spinner

	public static void ShowActivityView(string strMessage, string strTitle = "")
	{

	}

	public static void HideActivityView()
	{

	}

	#endregion

	#region Get Country Code

	public static string GetCountryCode()
	{
		// Asks the Steam client for the country of the user's IP address. IsMetricSystem checks
		// SteamManager.Initialized before calling this.
		return SteamUtils.GetIPCountry();
	}

	public static string GetLocale()
	{
		// Fixed locale, independent of Steam or the operating system.
		return "pl-pl"; // Debug, return polish
	}

	public static bool IsMetricSystem()
	{
		// Guarding on SteamManager.Initialized avoids querying Steam before it is ready. Until
		// then the method falls through to true, so metric is the default. For example,
		// initialized with "US" gives false, while "GB" or no Steam gives true.
		if (SteamManager.Initialized)
		{
			string strCountryCode = GetCountryCode();
			if (strCountryCode == "US") // US Only
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Showing Email

	public static void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{

	}

	#endregion


	#region Share With Native Intent (Android=Share, iOS=Social + Email)

	public static void ShareWithNativeShareIntent(string strText, string strSubject, string strChooserText, string strPathToImage = null)
	{
	}
	#endregion

	#region Share An Image
	public static void ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText,
		Action actionCanceled, Action<string> actionCompleted)
	{
		try
		{
			byte[] byPngData = coTexture2D.EncodeToPNG();

			string strPath = Application.persistentDataPath + "/" + strFileName;

			// FileMode.Create overwrites a file of the same name, so repeated shares with one
			// strFileName reuse one file.
			FileStream coFileStream = new FileStream(strPath, FileMode.Create, FileAccess.Write);
			coFileStream.Write(byPngData, 0, byPngData.Length);
			coFileStream.Close();

			// The Action in sixth place selects the private seven-parameter overload below, which
			// records the path.
			ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
		}
		catch (Exception coException)
		{
			// Errors from encoding, writing or recording end here: they are logged, then shown
			// through the facade's alert.
			Debug.LogError(coException);
			IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new[] { "OK" });
		}
	}

	public static void ShareImage(string strPath, string strAlbumName, string strTitle, string strSubject, string strText, string strLink,
									Action actionCanceled = null, Action<string> actionCompleted = null)
	{

	}

	#endregion

	#region Share A Screen Shot

	public static void ShareScreenshot(string strFileName, string strAlbumName, string strTitle, string strSubject, string strText,
		Action actionCanceled = null, Action<string> actionCompleted = null)
	{
		try
		{
			Application.CaptureScreenshot(strFileName);

			// The path handed on is persistentDataPath plus strFileName, the same name passed to
			// CaptureScreenshot.
			string strPath = Application.persistentDataPath + "/" + strFileName;
			ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
		}
		catch (Exception coException)
		{
			Debug.LogError(coException);
			IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new[] { "OK" });
		}
	}

	#endregion

	#region Native Share Handling
	private static void ShareImage(string strPath, string strAlbumName, string strTitle, string strSubject, string strText,
		Action actionCanceled = null, Action<string> actionCompleted = null)
	{
		try
		{
			// The ShareImgPath key links this call to EvShareCompleted; renaming it in only one
			// place breaks the cleanup.
			PlayerPrefsWrapper.SetString("ShareImgPath", strPath);
		}
		catch (Exception coException)
		{
			Debug.LogError(coException);
			IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new[] { "OK" });
		}
	}

	private static void EvShareCanceled()
	{
		// Cancel reuses the completion cleanup with type "Canceled".
		EvShareCompleted("Canceled");
	}

	private static void EvShareCompleted(string strType)
	{
		string strPath = PlayerPrefsWrapper.GetString("ShareImgPath", string.Empty);
		// An empty result, the default for an unset key, skips deletion entirely.
		if (strPath != string.Empty)
		{
			try
			{
				File.Delete(strPath);
			}
			catch (Exception e)
			{
				// A failed delete is only logged, and the stored key is not cleared, so the next
				// completion tries the same path again.
				Debug.LogError("EvShareCompleted: Nie udalo sie usunac pliku " + strPath + "\n" + e.Message);
			}
		}
	}

	#endregion

	#region Universal Notifications

	public static void ScheduleNotification(int nSceondsFromNow, string strTitle, string strSubtitle, string strTickerText, string strExtraData, bool bSilent)
	{
	}

	public static void CancelAllNotifications()
	{
	}

	public static void CheckNotifications()
	{
	}

	#endregion
}
