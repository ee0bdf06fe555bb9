/*
 * Pixelates the view while a pixel skin is selected. Listed cameras render into a low-resolution
 * grab texture, and each frame that texture is copied into a second texture. An overlay material
 * on a quad then shows it through this object's own camera. Activation follows SkinsManager skin
 * selection and is gated on the last permanent card and more than one collected skin. The state is
 * published through the static PixelizeEnabled flag and EventPixelizeEnabled. Fog is switched off
 * while this camera renders and restored afterwards.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class PixelFX : TSingleton<PixelFX> 
{
    public Texture2D _PixelTexture;
    public Shader _OverlayShader;
    public Camera[] _Cameras;
    public Renderer _Quad;
    public float _GrabTextureScale = 0.25f;
    public float _DestTextureScale = 0.25f;
    public float _PixelSize = 4f;
    public bool _DebugMode;

    Material m_OverlayMaterial;
    RenderTexture m_RenderTexture;
    RenderTexture m_DestTexture;
    Camera m_BlitCamera;
    int m_nActiveSkin;

    bool m_bRevertFogState;

    Camera m_coCamera;
    Camera m_coMainCamera;

    public static event Action<bool> EventPixelizeEnabled;

    Camera CoCamera
    {
        get
        {
            if (m_coCamera == null)
            {
                m_coCamera = GetComponent<Camera>();
            }

            return m_coCamera;
        }
    }

    /// <summary>
    /// Stays null when no overlay shader is assigned or the platform lacks image-effect support.
    /// </summary>
    Material OverlayMaterial
    {
        get
        {
            if (m_OverlayMaterial == null && IsSupported)
            {
                m_OverlayMaterial = new Material(_OverlayShader);
            }

            return m_OverlayMaterial;
        }
    }

    bool IsSupported
    {
        get
        {
            return _OverlayShader != null && SystemInfo.supportsImageEffects;
        }
    }

    static bool m_bActive = false;
    public static bool PixelizeEnabled
    {
        get
        {
            return m_bActive;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Only the instance that became the singleton resets the cameras, so a duplicate does not
        // undo the live effect's camera targets.
        if (singleton == this)
        {
            DisableFx();
        }
    }

    protected override void SingletonStart()
    {
        base.SingletonStart();
        // Under ExecuteInEditMode this also runs in the editor, where the effect is not switched
        // off and skin events are not subscribed.
        if (Application.isPlaying)
        {
            Activate(false);
            SkinsManager.EventSkinSelected += EvSkinSelected;
        }
    }

    protected override void OnDestroy()
    {
        // Removing a handler that was never added is harmless, so this is also correct for
        // edit-mode instances.
        SkinsManager.EventSkinSelected -= EvSkinSelected;
        DisableFx();
        base.OnDestroy();
    }

    void EnableFx()
    {
        // Rebuilding happens only when a texture is missing or lost; a repeat call while both
        // exist does nothing and does not fire the event again.
        if (m_RenderTexture == null || m_DestTexture == null || !m_RenderTexture.IsCreated() || !m_DestTexture.IsCreated())
        {
            // With the default scale 0.25, a 1280x720 screen gives a 320x180 grab texture.
            int w = Mathf.RoundToInt(ScreenManager.ScreenWidth * _GrabTextureScale);
            int h = Mathf.RoundToInt(ScreenManager.ScreenHeight * _GrabTextureScale);

            // RenderTexture for the camera to grab the image.
            m_RenderTexture = new RenderTexture(w, h, 16);
            m_RenderTexture.Create();
            m_RenderTexture.filterMode = FilterMode.Point;

            // w and h are reused, so _PixelWidth and _PixelHeight below receive the destination
            // texture's size, not the grab size.
            w = Mathf.RoundToInt(ScreenManager.ScreenWidth * _DestTextureScale);
            h = Mathf.RoundToInt(ScreenManager.ScreenHeight * _DestTextureScale);

            // RenderTexture to blit on.
            m_DestTexture = new RenderTexture(w, h, 0, RenderTextureFormat.Default);
            m_DestTexture.Create();
            m_DestTexture.filterMode = FilterMode.Point;

            // Enable Fx.
            foreach (Camera cam in _Cameras)
            {
                if (cam != null)
                {
                    cam.targetTexture = m_RenderTexture;
                }
            }
            CoCamera.enabled = true;

            // Configure the camera for the temporary swap drawing.
            CoCamera.ResetAspect();
            // Fixes the aspect at 1 so this camera's projection does not follow the screen's
            // shape.
            CoCamera.aspect = 1.0f;

            OverlayMaterial.SetTexture("_MainTex", m_DestTexture);
            OverlayMaterial.SetTexture("_Pattern", _PixelTexture);
            OverlayMaterial.SetFloat("_PixelWidth", (float)w);
            OverlayMaterial.SetFloat("_PixelHeight", (float)h);
            _Quad.sharedMaterial = OverlayMaterial;

            m_bActive = true;

            if (EventPixelizeEnabled != null)
            {
                EventPixelizeEnabled(true);
            }
        }
    }

    void DisableFx()
    {
        // Cleared first so OnPreRender stops blitting before the textures below are released.
        m_bActive = false;

        // Disable Fx.
        foreach (Camera cam in _Cameras)
        {
            if (cam != null)
            {
                cam.targetTexture = null;
            }
        }
        CoCamera.enabled = false;

        if (m_RenderTexture != null) 
        {
            // Release frees the GPU memory at once, while Destroy only removes the object at the
            // end of the frame.
            m_RenderTexture.Release();
            UnityEngine.Object.Destroy(m_RenderTexture);
            m_RenderTexture = null;
        }

        if (m_DestTexture != null)
        {
            m_DestTexture.Release();
            UnityEngine.Object.Destroy(m_DestTexture);
            m_DestTexture = null;
        }

        if (EventPixelizeEnabled != null)
        {
            EventPixelizeEnabled(false);
        }
    }

    /// <summary>
    /// Runs before this object's camera renders and copies the latest grab into the texture the
    /// quad shows. Fog state is saved here and put back in OnPostRender.
    /// </summary>
    void OnPreRender()
    {
        if (m_bActive)
        {
            Graphics.Blit(m_RenderTexture, m_DestTexture);
            m_bRevertFogState = RenderSettings.fog;
            RenderSettings.fog = false;
        }
    }
    void OnPostRender()
    {
        RenderSettings.fog = m_bRevertFogState;
    }

    void Activate(bool bActivate)
    {
        // Any other case, including a pixel skin without the card or with one skin or fewer, turns
        // the effect off.
        if (bActivate && CardsManager.singleton.LastPermanentCardCollected && SkinsManager.singleton.NumCollectedSkins > 1)
        {
            EnableFx();
        }
        else
        {
            DisableFx();
        }
    }

    void EvSkinSelected(int nSkinId)
    {
        SkinsManager.SkinData coSkin = SkinsManager.singleton.GetCollectedSkin(nSkinId);
        // An unknown or uncollected skin id yields null and turns the effect off.
        Activate(coSkin != null && coSkin._Skin._IsPixelSkin);
    }
}
