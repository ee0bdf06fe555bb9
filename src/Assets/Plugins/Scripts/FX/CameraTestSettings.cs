/*
 * Same per-camera pattern as CameraSettings: fog, and optionally ambient and the CAMERA_GUI
 * keyword, are set in OnPreRender and put back in OnPostRender. This limits the changes to this
 * camera's rendering. The ambient colour still comes from GlobalGameData when that singleton
 * exists.
 */
using UnityEngine;

public class CameraTestSettings : MonoBehaviour
{
	public bool _FogEnabled;
	public bool _OverrideAmbient;
	public Color _AmbientColor = Color.black;

	private bool m_bRevertFogState;
	private UnityEngine.Rendering.AmbientMode m_eRevertedAmbientMode;
	private Color m_AmbientColor;
	
	private void OnPreRender()
	{
		m_bRevertFogState = RenderSettings.fog;
		RenderSettings.fog = _FogEnabled;
		if (_OverrideAmbient)
		{
			m_AmbientColor = RenderSettings.ambientLight;
			m_eRevertedAmbientMode = RenderSettings.ambientMode;
			// Without GlobalGameData the ambient values are left alone, but the keyword is turned
			// on regardless.
			if (TSingleton<GlobalGameData>.IsSingletonCreated)
			{
				RenderSettings.ambientLight = TSingleton<GlobalGameData>.singleton._GuiAmbientColor;
				RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			}
			Shader.EnableKeyword("CAMERA_GUI");
		}
	}

	private void OnPostRender()
	{
		RenderSettings.fog = m_bRevertFogState;
		if (_OverrideAmbient)
		{
			RenderSettings.ambientMode = m_eRevertedAmbientMode;
			RenderSettings.ambientLight = m_AmbientColor;
			Shader.DisableKeyword("CAMERA_GUI");
		}
	}
}
