/*
 * Bloom effect driven by the camera on this object, which renders into a half-screen texture.
 * After each render, OnPostRender downsamples that texture with bloom pass 1 and blurs it in
 * _BlurIterations rounds of two passes. It then writes the result into a quarter-screen texture
 * shown on _Quad through _OverlayCamera. OnPostRender depends on EnableFx, which creates both
 * textures and turns the cameras on, and Update keeps this camera's field of view and clip planes
 * equal to the game's main camera.
 */
using UnityEngine;


public class SimpleBloomFx : TSingleton<SimpleBloomFx> 
{
    public enum Resolution
    {
        Low,
        High
    }

    public enum BlurType
    {
        Standard,
        Sgx
    }

    [Header("Unity Fast Bloom")]

    [Range(0.0f, 1.5f)]
    public float _Threshhold = 0.25f;

    [Range(0.0f, 2.5f)]
    public float _Intensity = 0.75f;

    [Range(0.25f, 5.5f)]
    public float _BlurSize = 1.0f;

    [Range(1, 4 )]
    public int _BlurIterations = 1;

    public bool _EnableOnAwake;
    public Camera _OverlayCamera;
    public MeshRenderer _Quad;

    public Resolution _Resolution;
    public BlurType _BlurType;

    public Shader _BloomShader;

    Camera m_coCamera;

    /// <summary>
    /// Fog state saved in OnPreRender and restored in OnPostRender, so fog is off only while this
    /// camera renders.
    /// </summary>
    bool m_bRevertFogStage;

    /// <summary>
    /// Quarter-screen bloom result, assigned as _Quad's texture.
    /// </summary>
    public RenderTexture m_rtDestination;
    RenderTexture m_rtTarget;

    Material m_BloomMaterial;

    /// <summary>
    /// Cached only once GameCamera's singleton exists; until then it is null and Update skips
    /// syncing.
    /// </summary>
    Camera m_coMainCamera;


    Camera CoCamera 
    {
        get 
        {
            if (m_coCamera == null) {
                m_coCamera = GetComponent<Camera>() as Camera;
            }
            return m_coCamera; 
        }
    }

    Camera CoMainCamera 
    {
        get 
        {
            if (m_coMainCamera == null && GameCamera.IsSingletonCreated) {
                m_coMainCamera = GameCamera.singleton.MainCamera;
            }
            return m_coMainCamera; 
        }
    }

    Material BloomMaterial
    {
        get
        {
            if (!m_BloomMaterial) {
                //new material with own shader
                m_BloomMaterial = new Material(_BloomShader) as Material;
            }
            return m_BloomMaterial;
        }
    }


    /// <summary>
    /// Releases both render textures and destroys the bloom material before the base singleton
    /// teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        if (m_rtDestination) {
            m_rtDestination.Release();
            m_rtDestination = null;
        }

        if (m_BloomMaterial) {
            Object.Destroy(m_BloomMaterial);
            m_BloomMaterial = null;
        }

        if (m_rtTarget) {
            m_rtTarget.Release();
            m_rtTarget = null;
        }

        base.OnDestroy();
    }

    //overrides
    protected override void SingletonStart()
    {
        base.SingletonStart(); 

        if (_EnableOnAwake)
        {
            EnableFx(); //activate bloom
        }
    }

    void Update()
    {
        if (CoMainCamera)
        {
            CoCamera.fieldOfView = CoMainCamera.fieldOfView;
            CoCamera.nearClipPlane = CoMainCamera.nearClipPlane;
            CoCamera.farClipPlane = CoMainCamera.farClipPlane;
        }
    }

    void OnPreRender()
    {
        //disable fog rendering in pre pass - remember orig fog state                       
        m_bRevertFogStage = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    void OnPostRender()
    {
        //restore fog stage in post pass ;)
        RenderSettings.fog = m_bRevertFogStage;

        //setup blur resolution depending on user tool setting
        int blurDivider = (_Resolution == Resolution.Low) ? 4 : 2;
        // Low also halves the blur spread passed to the shader, so _BlurSize 1 becomes 0.5.
        float rtScaleOffset = (_Resolution == Resolution.Low) ? 0.5f : 1.0f;

        // copy source to the smaller texture
        int texHeight = m_rtTarget.width / blurDivider;
        // texHeight is computed from the width and passed as GetTemporary's width, so the copy
        // keeps the target's shape: a 960x540 target gives 240x135 at Low and 480x270 at High.
        int texWidth = m_rtTarget.height / blurDivider;
        RenderTexture rtDownSample = RenderTexture.GetTemporary(texHeight, texWidth, 0, RenderTextureFormat.ARGB32);
        rtDownSample.filterMode = FilterMode.Bilinear;
        // Pass 1 performs the copy into the small texture.
        Graphics.Blit(m_rtTarget, rtDownSample, BloomMaterial, 1);

        // cut shader pass index for choosing correct render mode for this platform
        int passOffs = (_BlurType == BlurType.Standard) ? 0 : 2;

        // blur in both axes
        for (int iter = 0; iter < _BlurIterations; iter++)
        {
            // _Parameter packs blur spread, threshold and intensity; Standard uses passes 2 and 3,
            // Sgx passes 4 and 5.
            BloomMaterial.SetVector("_Parameter", new Vector4(_BlurSize * rtScaleOffset, 0.0f, _Threshhold, _Intensity));
            RenderTexture rtBlur = RenderTexture.GetTemporary(texHeight, texWidth, 0, RenderTextureFormat.ARGB32);
            rtBlur.filterMode = FilterMode.Bilinear;

            Graphics.Blit(rtDownSample, rtBlur, BloomMaterial, (2 + passOffs));

            // Each temporary is released as soon as the next one holds its result, so only one
            // survives the loop and it is released after the final copy.
            RenderTexture.ReleaseTemporary(rtDownSample);
            rtDownSample = rtBlur;
            rtBlur = RenderTexture.GetTemporary(texHeight, texWidth, 0, RenderTextureFormat.ARGB32);
            rtBlur.filterMode = FilterMode.Bilinear;

            Graphics.Blit(rtDownSample, rtBlur, BloomMaterial, (3 + passOffs));

            RenderTexture.ReleaseTemporary(rtDownSample);
            rtDownSample = rtBlur;
        }

        // The final copy uses no material and scales the blurred image to the destination size.
        Graphics.Blit(rtDownSample, m_rtDestination);

        RenderTexture.ReleaseTemporary(rtDownSample);
    }

    void EnableFx()
    {
        // Textures are built only when missing or no longer created, so repeated calls do not
        // reallocate; the cameras and quad are set up in the same branch.
        if (m_rtTarget == null || m_rtDestination == null || !m_rtTarget.IsCreated() || !m_rtDestination.IsCreated()) {

            // A 1920x1080 screen gives a 960x540 target with 16-bit depth and a 480x270
            // destination.
            int width = Mathf.RoundToInt(ScreenManager.ScreenWidth / 2);
            int height = Mathf.RoundToInt(ScreenManager.ScreenHeight / 2);

            m_rtTarget = new RenderTexture(width, height, 16);
            m_rtTarget.useMipMap = false;
            m_rtTarget.Create();
            m_rtTarget.filterMode = FilterMode.Bilinear;

            // and a tiny one to work with
            width = Mathf.RoundToInt(ScreenManager.ScreenWidth / 4);
            height = Mathf.RoundToInt(ScreenManager.ScreenHeight / 4);

            m_rtDestination = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
            m_rtDestination.Create();
            m_rtDestination.filterMode = FilterMode.Bilinear;

            CoCamera.enabled = true;
            CoCamera.ResetAspect();
            CoCamera.targetTexture = m_rtTarget;

            _OverlayCamera.gameObject.SetActive(true);
            _OverlayCamera.enabled = true;
            _OverlayCamera.ResetAspect();
            _OverlayCamera.aspect = 1.0f;
            _Quad.material.mainTexture = m_rtDestination;
        }
    }
}
