using UnityEngine;

//! Swtiches fog rendering for a cameras
public class CameraFogSettings : MonoBehaviour
{
    public bool _FogEnabled = false;
    bool m_bRevertFogState;

    // This is a pre-render callback on the attached camera.
    void OnPreRender()
    {
        // Fog is a global render setting. It is saved here and restored after rendering, so only
        // this camera sees _FogEnabled.
        m_bRevertFogState = RenderSettings.fog;
        RenderSettings.fog = _FogEnabled;
    }

    // This is a post-render callback on the attached camera.
    void OnPostRender()
    {
        RenderSettings.fog = m_bRevertFogState;
    }
}
