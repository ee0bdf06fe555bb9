// Stand-ins for UnityEngine.Application, Screen and SystemInfo (Unity's engine can't be had here): the values a
// standalone build would give on this machine; Quit ends the host's loop at the end of the frame.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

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

		// The machine's UI language by its English name (Chinese in traditional characters apart), else Unknown
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				for (CultureInfo c = culture; !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
				{
					if (c.Name == "zh-Hant")
					{
						return SystemLanguage.ChineseTraditional;
					}
					culture = c;
				}
				SystemLanguage eLanguage;
				return Enum.TryParse(culture.EnglishName, out eLanguage) ? eLanguage : SystemLanguage.Unknown;
			}
		}

		// A blank picture of the screen's size (times superSize), in persistentDataPath unless the name is a full path
		public static void CaptureScreenshot(string filename, int superSize = 1)
		{
			int nScale = Math.Max(1, superSize);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Texture2D.BlankPng(Screen.width * nScale, Screen.height * nScale));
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
		// The display's own size; the screen starts at it (EngineLoop.Reset) and SetResolution changes it
		internal const int kDisplayWidth = 1920;
		internal const int kDisplayHeight = 1080;

		static int s_nWidth = kDisplayWidth;
		static int s_nHeight = kDisplayHeight;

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

		// The display's mode and two smaller ones of its shape (2/3 and 5/6 of it), smallest first as Unity lists them
		public static Resolution[] resolutions
		{
			get { return Array.ConvertAll(new[] { 4, 5, 6 }, n => new Resolution { width = kDisplayWidth * n / 6, height = kDisplayHeight * n / 6 }); }
		}

		// No window here: the screen takes the size, full screen or not
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_nWidth = width;
			s_nHeight = height;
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

		// The same in every run: the SHA-1 of the machine's name, as hex
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}
}
