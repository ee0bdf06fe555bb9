// Stand-in for UnityEngine.RenderSettings (Unity's engine can't be had here): the scene's fog and ambient light, kept
// as state with Unity's defaults; nothing is lit.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class RenderSettings
	{
		static bool s_bFog;
		static Color s_FogColor;
		static float s_fFogStartDistance;
		static float s_fFogEndDistance;
		static Color s_AmbientLight;
		static AmbientMode s_eAmbientMode;

		static RenderSettings()
		{
			ResetGlobals();
		}

		public static bool fog
		{
			get { return s_bFog; }
			set { s_bFog = value; }
		}

		public static Color fogColor
		{
			get { return s_FogColor; }
			set { s_FogColor = value; }
		}

		public static float fogStartDistance
		{
			get { return s_fFogStartDistance; }
			set { s_fFogStartDistance = value; }
		}

		public static float fogEndDistance
		{
			get { return s_fFogEndDistance; }
			set { s_fFogEndDistance = value; }
		}

		public static Color ambientLight
		{
			get { return s_AmbientLight; }
			set { s_AmbientLight = value; }
		}

		public static AmbientMode ambientMode
		{
			get { return s_eAmbientMode; }
			set { s_eAmbientMode = value; }
		}

		/// <summary>
		/// Not in Unity's RenderSettings; the static constructor and RenderingGlobals.Reset both
		/// run it, so each world starts from these values.
		/// </summary>
		internal static void ResetGlobals()
		{
			s_bFog = false;
			s_FogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			s_fFogStartDistance = 0f;
			s_fFogEndDistance = 300f;
			s_AmbientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			s_eAmbientMode = AmbientMode.Skybox;
		}
	}
}
