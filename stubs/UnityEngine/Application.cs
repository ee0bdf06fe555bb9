// Stand-ins for UnityEngine.Application, Screen and SystemInfo (Unity's engine can't be had here): the values a
// standalone build would give; Quit ends the host's loop at the end of the frame.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		internal static string s_strPersistentDataPath = Path.GetFullPath("Save");

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; }

		public static string persistentDataPath
		{
			get { return s_strPersistentDataPath; }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static void CaptureScreenshot(string filename)
		{
		}

		public static void CaptureScreenshot(string filename, int superSize)
		{
		}

		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		internal static int s_nWidth = 1920;
		internal static int s_nHeight = 1080;

		public static int width
		{
			get { return s_nWidth; }
		}

		public static int height
		{
			get { return s_nHeight; }
		}

		public static float dpi
		{
			get { return 96f; }
		}

		public static int sleepTimeout { get; set; }

		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = s_nWidth, height = s_nHeight } }; }
		}
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects
		{
			get { return true; }
		}

		public static bool supportsRenderTextures
		{
			get { return true; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName.GetHashCode().ToString("x8"); }
		}
	}
}
