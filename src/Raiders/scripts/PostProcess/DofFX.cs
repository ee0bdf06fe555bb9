/*
 * Renders a blurred, brightness-adjusted copy of the scene and switches the scene cameras between
 * three modes when dialogs open, show or hide. In DOF mode, each LateUpdate has a hidden grab
 * camera draw the scene without fog into m_SrcTexture. That image is shrunk by successive
 * half-size blits to a quarter, blurred in two passes and passed through the post-process material
 * into m_DstTexture. A quad with its own orthographic camera, drawn after the main camera, shows
 * both textures through the overlay material, while a mask camera renders the _DofMaskLayer
 * objects into a small mask that the post-process material reads. Resolution and quality changes
 * rebuild the textures and rebind them to cameras that are created only once.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DofFX : MonoBehaviour
{
    public Shader _OverlayShader;
    public Shader _PostprocessShader;
    public Shader _BlurShader;
    public Shader _Blur2Shader;
    public LayerMask _DofMaskLayer;
    public Texture2D _DitheringMatrixTexture;

    [Range(0.0f, 1.0f)]
    public float _AmbientBrightness = 0.6f;

    public bool _AlwaysActive = true;

    /// <summary>
    /// Dialog names looked up in Start; the mobile name is tried only when no dialog with the
    /// console name is found.
    /// </summary>
    private string m_strDialogPauseName = "DialogConsoleQuitGame";
    private string m_strDialogMobilePauseName = "DialogMobileQuitGame";

    /// <summary>
    /// Off switches off the main camera, the three effect cameras and this component; Direct leaves
    /// only the main camera on; DOF turns on the effect cameras and this component and turns the
    /// main camera off.
    /// </summary>
    public enum Camera3DMode
    {
        Off,
        Direct,
        DOF,
    }

    // Targets used to calculate the mask and the texture to be blurred
    private RenderTexture    m_SrcTexture;		// Main source
    private RenderTexture    m_DstTexture;		// Blurred version of source    
    private RenderTexture    m_BlurMaskTexture; // Mask used to blur areas
    
    private Material    m_OverlayMaterial;
    private Material    m_PostprocessMaterial;
    private Material	m_BlurMaterial;
    private Material	m_Blur2Material;
    private Transform	m_Target;
    private Vector2		m_vTargetPosition;

    private Camera m_GrabCamera;				// Grab the full screen texture
    private Camera m_OverlayCamera;				// Draw Full screen quad to blur and modify Texcoords
    private Camera m_BlurMaskCamera;			// Render Mask texture
    private Camera m_coCamera;					// Reference to primary camera used in scene

    /// <summary>
    /// Found in Start; its end-of-showing event switches to DOF and its end-of-hiding event
    /// switches to Off.
    /// </summary>
    private TDialog m_PauseDialog;
    /// <summary>
    /// Current mode; LateUpdate copies the main camera's lens and culling settings to the grab
    /// camera only while this is DOF.
    /// </summary>
    private Camera3DMode m_Camera3DMode;

    //--------------------------------------------------------------------------
    // Properties 
    //--------------------------------------------------------------------------
    #region
    private Material overlayMaterial
    {
        // Lazily creates the material from its shader; Unity's null check is also false after the
        // material was destroyed, so a destroyed material is recreated on the next access.
        get {
            if (!m_OverlayMaterial)
            {
                m_OverlayMaterial = new Material(_OverlayShader); 
            }
            return m_OverlayMaterial;
        }
    }

    //--------------------------------------------------------------------------
    private Material postprocessMaterial
    {
        get {
            if (!m_PostprocessMaterial)
            {
                m_PostprocessMaterial = new Material(_PostprocessShader); 
            }
            return m_PostprocessMaterial;
        }
    }

    //--------------------------------------------------------------------------
    private Material blurMaterial
    {
        get {
            if (!m_BlurMaterial)
            {
                m_BlurMaterial = new Material(_BlurShader); 
            }
            return m_BlurMaterial;
        }
    }

    //--------------------------------------------------------------------------
    private Material blur2Material
    {
        get {
            if (!m_Blur2Material)
            {
                m_Blur2Material = new Material(_Blur2Shader); 
            }
            return m_Blur2Material;
        }
    }

    //--------------------------------------------------------------------------
    private Camera CoCamera
    {
        // Caches the Camera on this object, which the RequireComponent attribute makes sure
        // exists.
        get {
            if (m_coCamera == null)
            {
                m_coCamera = GetComponent<Camera>();
            }
            return m_coCamera;
        }
    }
    #endregion
    
    //--------------------------------------------------------------------------
    // Unity Functions
    //--------------------------------------------------------------------------
    #region
    //--------------------------------------------------------------------------
    void Awake()
    {
        // Subscribed in Awake, before Start builds anything; both handlers repeat Start's shader
        // check, so they do nothing when setup was skipped.
        ScreenManager.ResolutionChangedEvent += EvResolutionChanged;
        QualityManager.EventQualityChanged += EvQualityChanged;
    }

    //--------------------------------------------------------------------------
    void Start() 
    {
        // Subscribed before the lookup so that every dialog opened from now on sets the mode
        // through EventDialogOpened.
        DialogManager.EventDialogOpened += EventDialogOpened;
        
        if (TSingleton<DialogManager>.IsSingletonCreated)
        {
            m_PauseDialog = TSingleton<DialogManager>.singleton.GetDialog(m_strDialogPauseName);

            if (m_PauseDialog == null)
            {
                m_PauseDialog = TSingleton<DialogManager>.singleton.GetDialog(m_strDialogMobilePauseName);
            }
        }

        if (QualityManager._Selected == null)
        {
            // A value of -1 lets the platform use its default frame rate when no quality level is
            // selected.
            Application.targetFrameRate = -1;
        }

        // Setup needs the blur and overlay shaders and image-effect support; once the component is
        // disabled, LateUpdate never runs.
        if (!_BlurShader || !_OverlayShader || !SystemInfo.supportsImageEffects) 
        {
            // Disable if we don't support image effects
            enabled = false;
        } 
        else 
        {
            // Initialize Cameras and Textures
            InitializeCamerasAndTextures();
        }

        // Enable(Off) turns off every camera here, the main one included, until a dialog sets a
        // mode; Enable returns early if setup was skipped and the cameras do not exist.
        if (m_PauseDialog != null)
        {
            m_PauseDialog.EvDialogEndHiding += EventHidePause;
            m_PauseDialog.EvDialogEndShowing += EventShowPause;
            Enable(Camera3DMode.Off);
        }
    }

    //--------------------------------------------------------------------------
    void OnDestroy()
    {
        // The events are reached through their types, so the handlers must be removed or the
        // events would keep calling into this destroyed component.
        ScreenManager.ResolutionChangedEvent -= EvResolutionChanged;
        QualityManager.EventQualityChanged -= EvQualityChanged;

        DialogManager.EventDialogOpened -= EventDialogOpened;

        if (m_PauseDialog != null)
        {
            m_PauseDialog.EvDialogEndHiding -= EventHidePause;
            m_PauseDialog.EvDialogEndShowing -= EventShowPause;
        }

        // Only the Camera components are destroyed here, not the GameObjects that carry them.
        RemoveObject(m_SrcTexture);
        RemoveObject(m_DstTexture);
        RemoveObject(m_BlurMaskTexture);
        RemoveObject(m_OverlayMaterial);
        RemoveObject(m_PostprocessMaterial);
        RemoveObject(m_BlurMaterial);
        RemoveObject(m_Blur2Material);
        RemoveObject(m_GrabCamera);
        RemoveObject(m_OverlayCamera);
        RemoveObject(m_BlurMaskCamera);
    }

    //--------------------------------------------------------------------------
    private void RemoveObject(Object obj)
    {
        // Unity's overloaded null check also skips objects that were already destroyed.
        if (obj != null)
        {
            Destroy(obj);
        }
    }

    //--------------------------------------------------------------------------
    void InitializeCamerasAndTextures()
    {
        // The overlay quad and its camera go on this layer so that only that camera sees the quad.
        int nFXLayer = LayerMask.NameToLayer("FX");

        // Create the GrabCamera
        float fOffsetRes = QualitySettings.antiAliasing < 2 ? 1.15f : 1.0f;
        // Without hardware antialiasing the source is rendered 15% larger and scaled down later,
        // e.g. 1920x1080 becomes 2208x1242; with 2x or more samples it stays at screen size.
        int nWidth = Mathf.RoundToInt(ScreenManager.Width * fOffsetRes);
        int nHeight = Mathf.RoundToInt(ScreenManager.Height * fOffsetRes);
        // The result must be assigned: CreateTexture never writes back through its ref parameter.
        m_SrcTexture = CreateTexture(ref m_SrcTexture, nWidth, nHeight, 16, QualitySettings.antiAliasing); // Render full-screen for better vision

        nWidth = ScreenManager.Width;
        nHeight = ScreenManager.Height;
        // Integer division, e.g. 1920x1080 gives 480x270, the same size LateUpdate computes for
        // its blur targets.
        m_DstTexture = CreateTexture(ref m_DstTexture, nWidth / 4, nHeight / 4); // Render the blurred texture in 1/4 of the screen

        m_BlurMaskTexture = CreateTexture(ref m_BlurMaskTexture, 128, 128); // Render the blur mask

        // Create the Grab Camera
        GameObject goCamera;
        Camera cam3D = null;
        // Cameras are built only on the first call; later calls from resolution or quality changes
        // only rebind their target textures.
        if (!m_GrabCamera)
        {
            goCamera = new GameObject("DOF_GrabCamera", typeof(Camera));
            goCamera.AddComponent<CameraGUI3D>();
            CameraFogSettings cameraSettings = goCamera.AddComponent<CameraFogSettings>();
            goCamera.hideFlags = HideFlags.DontSave;
            cameraSettings._FogEnabled = false; // Dont render fog

            cam3D = goCamera.GetComponent<Camera>();
            // Copies the main camera's lens and culling mask; LateUpdate keeps them in sync while
            // in DOF.
            cam3D.fieldOfView = CoCamera.fieldOfView;
            cam3D.nearClipPlane = CoCamera.nearClipPlane;
            cam3D.farClipPlane = CoCamera.farClipPlane;
            cam3D.cullingMask = CoCamera.cullingMask;
            cam3D.clearFlags = CameraClearFlags.SolidColor;
            // Cleared to transparent black, so alpha in m_SrcTexture is zero wherever nothing is
            // drawn.
            cam3D.backgroundColor = new Color(0, 0, 0, 0);
            cam3D.enabled = false; // Render only when I say so

            // Parented at zero local offset and rotation, so it sees exactly what the main camera
            // sees.
            goCamera.transform.parent = transform;
            cam3D.transform.localRotation = Quaternion.identity;
            cam3D.transform.localPosition = Vector3.zero;
            cam3D.targetTexture = m_SrcTexture;
            m_GrabCamera = cam3D;
            m_GrabCamera.transparencySortMode = TransparencySortMode.Orthographic;
        }
        else
        {
            m_GrabCamera.targetTexture = m_SrcTexture;
        }

        // Create the OverlayCamera
        if (!m_OverlayCamera)
        {
            // The primitive quad also carries the camera; the primitive's collider is removed
            // because only its mesh is needed.
            goCamera = GameObject.CreatePrimitive(PrimitiveType.Quad);
            goCamera.AddComponent<Camera>();
            goCamera.name = "DOF_FX";
            goCamera.hideFlags = HideFlags.DontSave;
            Destroy(goCamera.GetComponent<Collider>());

            cam3D = goCamera.GetComponent<Camera>();
            // Orthographic size 0.5 with aspect 1 gives a view exactly one unit square, the size
            // of the default quad at the camera's origin, so the quad fills the screen; near -1
            // and far 1 keep it inside the clip range.
            cam3D.orthographic = true;
            cam3D.orthographicSize = 0.5f;
            goCamera.layer = nFXLayer;
            cam3D.cullingMask = 1 << nFXLayer;
            // One depth above the main camera and with no clear, so it draws over whatever the
            // main camera rendered.
            cam3D.depth = CoCamera.depth + 1;
            cam3D.clearFlags = CameraClearFlags.Nothing;
            cam3D.useOcclusionCulling = false;
            cam3D.nearClipPlane = -1;
            cam3D.farClipPlane = 1;

            cam3D.transform.parent = transform;
            cam3D.transform.localRotation = Quaternion.identity;
            cam3D.transform.localPosition = Vector3.zero;
            cam3D.GetComponent<Renderer>().material = overlayMaterial;
            cam3D.GetComponent<Renderer>().material.SetTexture("_BlurredTex", m_DstTexture);
            // _DitherTex is optional and is set only when the overlay shader declares it.
            if (cam3D.GetComponent<Renderer>().material.HasProperty("_DitherTex"))
            {
                cam3D.GetComponent<Renderer>().material.SetTexture("_DitherTex", _DitheringMatrixTexture);
            }
            
            cam3D.GetComponent<Renderer>().material.mainTexture = m_SrcTexture;
            cam3D.aspect = 1.0f;
            m_OverlayCamera = cam3D;
            
            // Disable only if main camera is available
            if (Camera.main != null)
            {
                // Check if the main camera has lower depth than the FX camera, otherwise let's disable some of the fx
                if( Camera.main.depth > CoCamera.depth )
                    CoCamera.cullingMask = 0;
                else
                    CoCamera.enabled = false;
            }
            // Else disable the camera (the tutorial lesson camera for instance)
            else
            {
                // With a main camera present, this camera is switched off unless Camera.main has a
                // higher depth; in that case it stays enabled but has its culling mask cleared. If
                // this camera is Camera.main itself, the depths are equal and it is switched off.
                // Without a main camera it is simply switched off.
                CoCamera.enabled = false;
            }
        }
        else
        {
            // Rebinds the rebuilt textures to the existing overlay material; _DitherTex and the
            // main camera are left as they were.
            m_OverlayCamera.GetComponent<Renderer>().material.SetTexture("_BlurredTex", m_DstTexture);
            m_OverlayCamera.GetComponent<Renderer>().material.mainTexture = m_SrcTexture;
        }

        // Create the BlurMask camera
        if (!m_BlurMaskCamera)
        {
            goCamera = new GameObject("DOF_BlurMask", typeof(Camera));
            goCamera.hideFlags = HideFlags.DontSave;
            cam3D = goCamera.GetComponent<Camera>();
            cam3D.fieldOfView = CoCamera.fieldOfView;
            cam3D.nearClipPlane = CoCamera.nearClipPlane;
            cam3D.farClipPlane = CoCamera.farClipPlane;
            cam3D.cullingMask = _DofMaskLayer; // The layer where the blurred objects will be
            cam3D.clearFlags = CameraClearFlags.SolidColor;
            cam3D.backgroundColor = new Color(0, 0, 0, 0);
            // Averages the screen aspect with 16:9: a 4:3 screen gives (1.333 + 1.778) / 2 ≈
            // 1.556, and a 16:9 screen keeps 1.778.
            cam3D.aspect = (ScreenManager.Aspect + (16f / 9f)) * 0.5f; // See how the aspect changes by how much the widescreen changes

            goCamera.transform.parent = transform;
            cam3D.transform.localRotation = Quaternion.identity;
            cam3D.transform.localPosition = Vector3.zero;
            // Always renders into the fixed 128x128 mask, whatever the screen size.
            cam3D.targetTexture = m_BlurMaskTexture;
            m_BlurMaskCamera = cam3D;
        }
        else
        {
            m_BlurMaskCamera.targetTexture = m_BlurMaskTexture;
        }

        // Assign the mask to the post process material
        postprocessMaterial.SetTexture("_MaskTex", m_BlurMaskTexture);
    }

    //--------------------------------------------------------------------------
    RenderTexture CreateTexture(ref RenderTexture rt, int width, int height, int depth = 0, int AA = 1)
    {
        // The texture is kept when width and height already match; depth and antialiasing are not
        // compared, so a change in AA alone does not recreate it.
        RenderTexture rtTemp = rt;

        if (rt == null || rt.width != width || rt.height != height)
        {
            // Destroy old texture
            if (rt)
            {
                // Destroy is deferred to the end of the frame, so anything still bound to the old
                // texture stays valid for the current frame.
                RemoveObject(rt);
            }

            rtTemp = new RenderTexture(width, height, depth, RenderTextureFormat.ARGB32);
            // QualitySettings.antiAliasing can be 0, and a render texture needs at least 1 sample.
            rtTemp.antiAliasing = Mathf.Max(AA, 1);
            rtTemp.Create();
            rtTemp.hideFlags = HideFlags.DontSave;
        }
        return rtTemp;
    }

    //--------------------------------------------------------------------------
    void LateUpdate()
    {
        // LateUpdate runs only while this component is enabled, and Enable ties that to DOF mode.
        if (Application.isPlaying)
        {
            // Sync Cameras
            if (m_GrabCamera && m_Camera3DMode == Camera3DMode.DOF)
            {
                m_GrabCamera.fieldOfView = CoCamera.fieldOfView;
                m_GrabCamera.nearClipPlane = CoCamera.nearClipPlane;
                m_GrabCamera.farClipPlane = CoCamera.farClipPlane;
                m_GrabCamera.cullingMask = CoCamera.cullingMask;
            }

            // The mask camera follows the main camera's lens whenever it is on, and its mask is
            // reset to _DofMaskLayer every frame.
            if (m_BlurMaskCamera && m_BlurMaskCamera.enabled)
            {
                m_BlurMaskCamera.fieldOfView = CoCamera.fieldOfView;
                m_BlurMaskCamera.nearClipPlane = CoCamera.nearClipPlane;
                m_BlurMaskCamera.farClipPlane = CoCamera.farClipPlane;
                m_BlurMaskCamera.cullingMask = _DofMaskLayer;
            }

            // Grab Texture
            if (m_SrcTexture)
            {
                // Store RenderSettings
                bool bFog = RenderSettings.fog;
                // Fog and ambient light are changed only around the manual render and restored
                // right after, so the main camera's render is not affected.
                RenderSettings.fog = false;
                Color clrAmbient = RenderSettings.ambientLight;
                UnityEngine.Rendering.AmbientMode eAmbientMode = RenderSettings.ambientMode;

                if (TSingleton<GlobalGameData>.IsSingletonCreated)
                {
                    // Ambient light for the grab uses the GUI ambient color only when
                    // GlobalGameData exists; otherwise the scene's ambient is kept.
                    RenderSettings.ambientLight = TSingleton<GlobalGameData>.singleton._GuiAmbientColor;
                }

                // A global keyword lets shaders branch for this one render; it is disabled again
                // right after.
                Shader.EnableKeyword("CAMERA_GUI");
                // The camera is kept disabled so Unity never draws it on its own; it renders
                // exactly once per frame here.
                m_GrabCamera.enabled = false;
                m_GrabCamera.Render();

                // Restore RenderSettings
                RenderSettings.fog = bFog;
                Shader.DisableKeyword("CAMERA_GUI");
                RenderSettings.ambientLight = clrAmbient;
                RenderSettings.ambientMode = eAmbientMode;

                // Blur
                int Width = ScreenManager.Width;
                int Height = ScreenManager.Height;

                // Each target is half the previous size: at 1920x1080 they are 1920x1080, 960x540
                // and 480x270; m_SrcTexture may be 1.15x larger and is scaled down by the first
                // blit.
                RenderTexture RT_0 = RenderTexture.GetTemporary(Width, Height);
                RenderTexture RT_1 = RenderTexture.GetTemporary(Width / 2, Height / 2);
                RenderTexture RT_2 = RenderTexture.GetTemporary(Width / 4, Height / 4);

                // From here Width and Height are the quarter size, so the offsets below are
                // multiples of one quarter-res texel, e.g. 1/480 ≈ 0.00208 in UV at 1920 wide.
                Width = Width / 4;
                Height = Height / 4;

                float fBlurOffset = 1.0f;

                blur2Material.SetFloat("H_OFFSET_1", 1.0f / Width * fBlurOffset);
                blur2Material.SetFloat("H_OFFSET_2", 2.0f / Width * fBlurOffset);
                blur2Material.SetFloat("H_OFFSET_3", 3.0f / Width);			// Reached by lower scaled tex

                blur2Material.SetFloat("V_OFFSET_1", 1.0f / Height * fBlurOffset);
                blur2Material.SetFloat("V_OFFSET_2", 2.0f / Height * fBlurOffset);
                blur2Material.SetFloat("V_OFFSET_3", 3.0f / Height);			// Reached by lower scaled tex

                RenderTexture RT_Tmp_1 = RenderTexture.GetTemporary(Width, Height);
                RenderTexture RT_Tmp_2 = RenderTexture.GetTemporary(Width, Height);

                // Downscale+SetAlpha Pass
                Graphics.Blit(m_SrcTexture, RT_0);

                // Downscale+Alpha
                Graphics.Blit(RT_0, RT_1);
                // Plain blits with no material, each resampling into the next smaller target.
                Graphics.Blit(RT_1, RT_2);
                // BlurPass
                Graphics.Blit(RT_2, RT_Tmp_2, blur2Material, 0);
                // Pass 0 writes RT_Tmp_2 from RT_2 and pass 1 reads it back into RT_Tmp_1, both
                // using the offsets set above.
                Graphics.Blit(RT_Tmp_2, RT_Tmp_1, blur2Material, 1);

                postprocessMaterial.SetFloat("_Brightness", _AmbientBrightness);
                // The final result lands in m_DstTexture, which the overlay quad samples as
                // _BlurredTex; this material also holds the _MaskTex bound during setup.
                Graphics.Blit(RT_Tmp_1, m_DstTexture, postprocessMaterial, 0);

                // Release Temp
                RenderTexture.ReleaseTemporary(RT_Tmp_1);
                // Temporaries go back to the pool every frame, and none of them outlives this
                // method.
                RenderTexture.ReleaseTemporary(RT_Tmp_2);
                RenderTexture.ReleaseTemporary(RT_0);
                RenderTexture.ReleaseTemporary(RT_1);
                RenderTexture.ReleaseTemporary(RT_2);
            }
        }
    }

    //--------------------------------------------------------------------------
    void BlurPass(Material material, int width, int height, RenderTexture src, RenderTexture dst)
    {
        // Make texel offsets
        float fBlurOffset = 1.0f;
        // Same offset scheme as LateUpdate, but sized by the given width and height and drawn with
        // pass 0 only; fBlurOffset scales the one- and two-texel offsets, not the three-texel one.
        material.SetFloat("H_OFFSET_1", 1.0f / width * fBlurOffset);
        material.SetFloat("H_OFFSET_2", 2.0f / width * fBlurOffset);
        material.SetFloat("H_OFFSET_3", 3.0f / width);			// Reached by lower scaled tex

        material.SetFloat("V_OFFSET_1", 1.0f / height * fBlurOffset);
        material.SetFloat("V_OFFSET_2", 2.0f / height * fBlurOffset);
        material.SetFloat("V_OFFSET_3", 3.0f / height);			// Reached by lower scaled tex

        // Draw
        Graphics.Blit(src, dst, material, 0);
    }

    //--------------------------------------------------------------------------
    void Enable( Camera3DMode mode )
    {
        // The cameras exist only after InitializeCamerasAndTextures has run, so a mode request
        // before setup, or after a failed shader check, is ignored and m_Camera3DMode stays
        // unchanged.
        if (!m_GrabCamera || !m_BlurMaskCamera || !m_OverlayCamera)
        {
            return;
        }
        bool bDof = mode == Camera3DMode.DOF;
        m_GrabCamera.enabled = bDof;
        m_BlurMaskCamera.enabled = bDof;
        m_OverlayCamera.enabled = bDof;
        // The main camera is on only in Direct; in DOF the overlay quad draws the grabbed image in
        // its place.
        CoCamera.enabled = mode == Camera3DMode.Direct;

        m_Camera3DMode = mode;
        // Enabling this component only in DOF means LateUpdate's grab and blur work is skipped in
        // the other modes.
        enabled = bDof;
    }

    //--------------------------------------------------------------------------
    private void EventShowPause(string strName)
    {
        // Pause shown selects DOF; pause hidden selects Off, which also leaves the main camera off
        // until another dialog sets a mode.
        Enable(Camera3DMode.DOF);
    }

    //--------------------------------------------------
    private void EventHidePause(string strName)
    {
        Enable(Camera3DMode.Off);
    }


    //--------------------------------------------------------------------------
    private void EventDialogOpened(TDialog dialog)
    {
        if (dialog != null)
        {
            // Every opened dialog, the pause dialog included, applies its own _Camera3DMode; a
            // null dialog is ignored.
            Enable(dialog._Camera3DMode);
        }
    }
    
    //--------------------------------------------------------------------------
    private void EvResolutionChanged(int nWidth, int nHeight)
    {
        // Same gate as Start; rebuilds the textures at the new screen size and rebinds them to the
        // existing cameras.
        if (!_BlurShader || !_OverlayShader || !SystemInfo.supportsImageEffects) return;
        InitializeCamerasAndTextures();
    }

    //--------------------------------------------------------------------------
    private void EvQualityChanged()
    {
        // A change in QualitySettings.antiAliasing switches the source scale between 1.15 and 1,
        // so the source texture changes size and is recreated.
        if (!_BlurShader || !_OverlayShader || !SystemInfo.supportsImageEffects) return;
        InitializeCamerasAndTextures();
    }
    
    #endregion
}
