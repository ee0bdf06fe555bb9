using System;
using UnityEngine;

// The game's resolution over UnityEngine.Screen: the size chosen in the options (kept in the "cfg_ScreenResolution"
// option as "WxH"), else the screen's own. Width/Height is what the game draws at; ScreenWidth/ScreenHeight is the screen.
public static class ScreenManager
{
	public static event Action<int, int>	ResolutionChangedEvent;

	private static bool						m_bInitPerformed	= false;
	private static int						m_nWidth			= 0;			// chosen size, 0 when none
	private static int						m_nHeight			= 0;

	public static int Width
	{
		get
		{
			Init();
			return m_nWidth > 0 ? m_nWidth : Screen.width;
		}
	}

	public static int Height
	{
		get
		{
			Init();
			return m_nHeight > 0 ? m_nHeight : Screen.height;
		}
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
		Init();
		if (nWidth <= 0 || nHeight <= 0 || (nWidth == Width && nHeight == Height))
			return;

		m_nWidth	= nWidth;
		m_nHeight	= nHeight;

		// kept for the next run in the option GameSettings.ScreenResolution writes
		PlayerPrefsWrapper.SetString("cfg_ScreenResolution", string.Format("{0}x{1}", nWidth, nHeight));

		if (ResolutionChangedEvent != null)
			ResolutionChangedEvent(nWidth, nHeight);
	}

	// Takes the size chosen in an earlier run
	private static void Init()
	{
		if (m_bInitPerformed)
			return;

		m_bInitPerformed = true;

		string[] tSize = PlayerPrefsWrapper.GetString("cfg_ScreenResolution", string.Empty).Split('x');
		int nWidth, nHeight;
		if (tSize.Length == 2 && int.TryParse(tSize[0], out nWidth) && int.TryParse(tSize[1], out nHeight) && nWidth > 0 && nHeight > 0)
		{
			m_nWidth	= nWidth;
			m_nHeight	= nHeight;
		}
	}
}
