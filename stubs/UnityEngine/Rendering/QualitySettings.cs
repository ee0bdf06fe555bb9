// Stand-in for UnityEngine.QualitySettings (Unity's engine can't be had here): the settings the game touches, kept as
// state; there is one quality level.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static bool s_bSoftParticles;
		static int s_nAntiAliasing;
		static int s_nShadowCascades;

		public static bool softParticles
		{
			get { return s_bSoftParticles; }
			set { s_bSoftParticles = value; }
		}

		public static int antiAliasing
		{
			get { return s_nAntiAliasing; }
			set { s_nAntiAliasing = value; }
		}

		public static int shadowCascades
		{
			get { return s_nShadowCascades; }
			set { s_nShadowCascades = value; }
		}

		public static int GetQualityLevel()
		{
			return 0;
		}

		internal static void ResetGlobals()
		{
			s_bSoftParticles = false;
			s_nAntiAliasing = 0;
			s_nShadowCascades = 0;
		}
	}
}
