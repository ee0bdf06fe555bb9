using System;
using UnityEngine;

// The application's state for the managers, through static events: quit, pause/resume, a turned screen, and whether
// the internet can be reached (refreshed at start, on resume and every few seconds). It sits on the persistent
// "Singletons/System" prefab and passes on the messages Unity sends it.
public class SystemManager : TSingleton<SystemManager>
{
	private const float REFRESH_INTERNET_TIME = 5.0f;	// seconds between two internet checks

	public static event Action EventOnApplicationQuit;
	public static event Action<bool> EventOnApplicationPause;
	public static event Action<ScreenOrientation> EventScreenOrientationChanged;
	public static event Action<bool> EventEndRefreshingInternetConnection;

	private static bool m_bIsInternetConnection;

	private float m_fRefreshInternetTimer;
	private ScreenOrientation m_eScreenOrientation;

	public static bool IsInternetConnection
	{
		get { return m_bIsInternetConnection; }
	}

	// True when the system's version is fVersion ("major.minor", one digit of minor) or newer
	public static bool IsMinOSVersion(float fVersion)
	{
		Version osVersion = Environment.OSVersion.Version;
		int nMajor = (int)fVersion;
		// One digit of minor: 10.3 gives major 10 and minor 3, and the rounding absorbs float
		// error such as 0.29999.
		int nMinor = Mathf.RoundToInt((fVersion - nMajor) * 10.0f);
		return osVersion.Major > nMajor || (osVersion.Major == nMajor && osVersion.Minor >= nMinor);
	}

	// The standalone screen has no orientation of its own: its shape tells it
	private static ScreenOrientation ScreenOrientationNow
	{
		// A square screen counts as landscape.
		get { return Screen.width >= Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
	}

	protected override void Awake()
	{
		base.Awake();
		// Duplicate instances skip all setup. The Unity messages below check the singleton for the
		// same reason.
		if (singleton == this)
		{
			DontDestroyOnLoad(gameObject);
			ScreenManager.Init();
			m_eScreenOrientation = ScreenOrientationNow;
			// Set here so IsInternetConnection is valid before SingletonStart; no listener is told
			// yet.
			m_bIsInternetConnection = Application.internetReachability != NetworkReachability.NotReachable;
		}
	}

	protected override void SingletonStart()
	{
		base.SingletonStart();
		RefreshInternetConnection(true);
	}

	private void Update()
	{
		if (singleton != this)
		{
			return;
		}

		// Unscaled time keeps the checks running while timeScale is 0.
		m_fRefreshInternetTimer -= Time.unscaledDeltaTime;
		if (m_fRefreshInternetTimer <= 0.0f)
		{
			RefreshInternetConnection(false);
		}

		ScreenOrientation eOrientation = ScreenOrientationNow;
		if (eOrientation != m_eScreenOrientation)
		{
			m_eScreenOrientation = eOrientation;
			if (EventScreenOrientationChanged != null)
			{
				EventScreenOrientationChanged(eOrientation);
			}
		}
	}

	private void OnApplicationPause(bool bPause)
	{
		if (singleton != this)
		{
			return;
		}

		if (EventOnApplicationPause != null)
		{
			EventOnApplicationPause(bPause);
		}

		// The connection may have changed while paused, so listeners are always told on resume.
		if (!bPause)
		{
			RefreshInternetConnection(true);
		}
	}

	private void OnApplicationQuit()
	{
		if (singleton != this)
		{
			return;
		}

		if (EventOnApplicationQuit != null)
		{
			EventOnApplicationQuit();
		}
		// Saved after the listeners ran, so what they store on quit reaches the file.
		PlayerPrefsWrapper.SaveRepository(PlayerPrefsWrapper.SAVE_GAME_FILE_NAME);
	}

	// Checks the connection again; tells the listeners at start and on resume, else only when it changed
	private void RefreshInternetConnection(bool bAlwaysTell)
	{
		bool bWasConnection = m_bIsInternetConnection;
		m_bIsInternetConnection = Application.internetReachability != NetworkReachability.NotReachable;
		// Every check restarts the timer, so a forced check also pushes the next periodic one back
		// 5 seconds.
		m_fRefreshInternetTimer = REFRESH_INTERNET_TIME;

		if ((bAlwaysTell || bWasConnection != m_bIsInternetConnection) && EventEndRefreshingInternetConnection != null)
		{
			EventEndRefreshingInternetConnection(m_bIsInternetConnection);
		}
	}
}
