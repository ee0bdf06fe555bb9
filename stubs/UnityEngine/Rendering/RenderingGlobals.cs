// Not a Unity class: puts the rendering stand-ins' static state (fog, quality, global shader keywords, the active
// render texture, GUI and Gizmos colours) back to its start, for a new world.
namespace UnityEngine
{
	internal static class RenderingGlobals
	{
		internal static void Reset()
		{
			RenderSettings.ResetGlobals();
			QualitySettings.ResetGlobals();
			Shader.ResetGlobals();
			RenderTexture.ResetGlobals();
			GUI.ResetGlobals();
			Gizmos.ResetGlobals();
		}
	}
}
