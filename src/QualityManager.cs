using System;
using UnityEngine;

// The graphics quality picked in the options (pref "cfg_GraphicsQuality", a CustomQualityLevel): what the effects
// read from the selected level, the frame rate, the anti-aliasing, and the real-time shadows that a boss light or a
// 3D dialog turns on while it is shown. Static API over the persistent "Singletons/QualityManager" prefab, which
// holds the levels; with no manager _Selected is null and the effects render everything.
public class QualityManager : TSingleton<QualityManager>
{
	// What one quality level renders
	[Serializable]
	public class QualityLevel
	{
		public bool RenderShadows = true;
		public int ShadowsResolution = 256;
		public bool RenderTrails = true;
		public bool AnimatedVegetation = true;
		public bool ParticlePixelScore = true;
		public float GlobalMipmapBias = 0.0f;
		public bool EnableLuckyShot = true;
		public bool RenderVignette = true;
		public bool EnableHitFx = true;
		public bool RenderClouds = true;
	}

	public const int TargetFramerate = 60;

	private const string PREF_QUALITY = "cfg_GraphicsQuality";

	[ArrayPrettyIndexer("Quality", "High", "Very High", "Fantastic")]
	public QualityLevel[] _QualityLevels = new QualityLevel[]
	{
		new QualityLevel { RenderShadows = false, AnimatedVegetation = false, ParticlePixelScore = false, GlobalMipmapBias = 0.5f, RenderClouds = false },
		new QualityLevel { ShadowsResolution = 128, GlobalMipmapBias = 0.25f },
		new QualityLevel()
	};

	public static QualityLevel _Selected;
	public static int _CurrentQualityLevel = -1;		// -1 until a level is selected
	public static bool _EnableExplosions = true;		// enemies' explosion fx
	public static bool _ForceReparentObjects = false;	// the map loopers always reparent their terrain objects

	public static event Action EventQualityChanged;

	private static bool m_bShadowsEnabled;

	// Real-time shadows: on while something shown asks for them and the level renders shadows
	public static bool ShadowsEnabled
	{
		get { return m_bShadowsEnabled && (_Selected == null || _Selected.RenderShadows); }
		set { m_bShadowsEnabled = value; }
	}

	// Selects the level's settings; the anti-aliasing (0, 2, 4, 8) changes only with bApplyExpensiveChanges, as the
	// render targets are made again for it (the listeners of EventQualityChanged do that)
	public static void SelectQuality(CustomQualityLevel eLevel, bool bApplyExpensiveChanges, int nAntiAliasing)
	{
		_CurrentQualityLevel = (int)eLevel;
		_Selected = null;
		if (IsSingletonCreated && _CurrentQualityLevel < singleton._QualityLevels.Length)
		{
			_Selected = singleton._QualityLevels[_CurrentQualityLevel];
		}

		if (bApplyExpensiveChanges)
		{
			QualitySettings.antiAliasing = nAntiAliasing;
		}
		Application.targetFrameRate = TargetFramerate;

		if (EventQualityChanged != null)
		{
			EventQualityChanged();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (singleton == this)
		{
			DontDestroyOnLoad(gameObject);
			int nLevel = Mathf.Clamp(PlayerPrefsWrapper.GetInt(PREF_QUALITY), 0, (int)CustomQualityLevel.Fantastic);
			SelectQuality((CustomQualityLevel)nLevel, true, 0);
		}
	}

	protected override void OnDestroy()
	{
		if (singleton == this)
		{
			_Selected = null;
			_CurrentQualityLevel = -1;
		}
		base.OnDestroy();
	}
}
