/*
 * Reports a horizontal play area from 0 to ScreenManager.Width. ReduceViewport narrows this camera
 * to that area and adds a background camera that fills the rest with dark gray.
 */
using UnityEngine;

public class ResizeViewport : MonoBehaviour 
{
    Camera m_CameraClear;

    public static float Width
    {
        get { return ScreenManager.Width; }
    }

    public static float Right
    {
        get { return ScreenManager.Width; }
    }

    public static float Left
    {
        get { return 0.0f; }
    }

    void Awake()
    {
        GetComponent<Camera>().useOcclusionCulling = false;
    }

    void OnDestroy()
    {
        m_CameraClear = null;
    }

    void ReduceViewport()
    {
        // Runs once; later calls keep the existing clear camera and rect.
        if (!m_CameraClear)
        {
            GameObject goCameraClear = new GameObject();
            m_CameraClear = goCameraClear.AddComponent<Camera>();
            m_CameraClear.backgroundColor = new Color(0.1f, 0.1f, 0.1f);
            // Renders no layers at depth -100, so it only clears the screen before other cameras
            // draw.
            m_CameraClear.cullingMask = 0;
            m_CameraClear.depth = -100.0f;
            m_CameraClear.clearFlags = CameraClearFlags.SolidColor;
            m_CameraClear.name = "cameraClear";

            // Example: ScreenManager.Width 960 and Screen.width 1920 give rect x 0, width 0.5.
            float viewportScale = (float)(Width) / Screen.width;
            float viewportScaleLeft = (float)(Left) / Screen.width;

            if (GetComponent<Camera>())
            {
                GetComponent<Camera>().rect = new Rect((float)viewportScaleLeft, 0.0f, (float)(viewportScale), 1.0f);
            }
        }
    }
}
