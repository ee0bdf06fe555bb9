/*
 * Switches a GUI camera on or off in response to dialog events, and marks its rendering with a
 * global shader keyword. Awake subscribes to the dialog-opened and resume events, and OnDestroy
 * removes both handlers. Each handler passes its decision to EnableCamera, which acts only when
 * activation control is on.
 */
using UnityEngine;

//! Controls GUI 3D cameras
public class CameraGUI3D : MonoBehaviour
{
#region Public
    //! True if should be activated when needed
    public bool _ControlCamActivation = false;
#endregion
    
#region Private
    private Camera m_coCamera;

    private Camera CoCamera
    {
        get 
        {
            // Gets the Camera on this GameObject once and caches it; the value stays null if no
            // Camera is attached.
            if(m_coCamera == null)
                m_coCamera = GetComponent<Camera>();

            return m_coCamera;
        }
    }
#endregion
    
#region MonoBehaviour
    void Awake()
    {
        DialogManager.EventDialogOpened += EvDialogOpened;
        DialogConsolePauseMenu.EventBtnResumePressed += EvResumePressed;
    }

    void OnDestroy()
    {
        DialogManager.EventDialogOpened -= EvDialogOpened;
        DialogConsolePauseMenu.EventBtnResumePressed -= EvResumePressed;
    }

    void OnPreRender() 
    {
        // The keyword is global, so it is on only between this camera's pre-render and post-render
        // callbacks.
        Shader.EnableKeyword("CAMERA_GUI");
    }

    void OnPostRender() 
    {
        Shader.DisableKeyword("CAMERA_GUI");
    }
#endregion

#region Eventhandlers
    void EvDialogOpened(TDialog coDialog)
    {
        EnableCamera(coDialog._Camera3DMode != DofFX.Camera3DMode.Off);
    }

    void EvResumePressed()
    {
        EnableCamera(false);
    }
#endregion

#region Private
    void EnableCamera(bool bEnable)
    {
        if(CoCamera != null && _ControlCamActivation)
            CoCamera.enabled = bEnable;
    }
#endregion
}
