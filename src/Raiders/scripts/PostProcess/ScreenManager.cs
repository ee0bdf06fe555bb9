using System;
using UnityEngine;

// The game's resolution over UnityEngine.Screen: the size chosen in the options sets the screen's and is kept in the
// "cfg_ScreenResolution" option as "WxH"; Init applies it again at start. Width/Height, like ScreenWidth/ScreenHeight, is the screen's.
public static class ScreenManager
{
	public static event Action<int, int>	ResolutionChangedEvent;

	public static int Width
	{
		get { return Screen.width; }
	}

	public static int Height
	{
		get { return Screen.height; }
	}

	public static float Aspect
	{
		get { return Height > 0 ? (float)Width / Height : 1f; }
	}

	public static int ScreenWidth
	{
		get { return Screen.width; }
	}

	public static int ScreenHeight
	{
		get { return Screen.height; }
	}

	public static void SetResolution(int nWidth, int nHeight)
	{
		if (nWidth <= 0 || nHeight <= 0 || (nWidth == Width && nHeight == Height))
			return;

		Screen.SetResolution(nWidth, nHeight, true);

		// kept for the next run in the option GameSettings.ScreenResolution writes
		PlayerPrefsWrapper.SetString("cfg_ScreenResolution", string.Format("{0}x{1}", nWidth, nHeight));

		if (ResolutionChangedEvent != null)
			ResolutionChangedEvent(nWidth, nHeight);
	}

	// At start (SystemManager): the size chosen in an earlier run
	public static void Init()
	{
		string[] tSize = PlayerPrefsWrapper.GetString("cfg_ScreenResolution", string.Empty).Split('x');
		int nWidth, nHeight;
		if (tSize.Length == 2 && int.TryParse(tSize[0], out nWidth) && int.TryParse(tSize[1], out nHeight) && nWidth > 0 && nHeight > 0)
			Screen.SetResolution(nWidth, nHeight, true);
	}
}
