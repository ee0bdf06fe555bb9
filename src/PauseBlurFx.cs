/*
 * Draws a blurred, tinted glass look over the camera image while the game is paused, with tint
 * opacity tied to Time.timeScale. Each frame OnRenderImage blurs the source into a half-size
 * texture in two blur-material passes. It then composites the source through the main material
 * into a persistent full-size texture, which is copied to the destination. EvPauseFadeVisible
 * enables the component on pause and sets a fade flag on unpause. Update then disables the
 * component once timeScale is back near 1.
 */
using UnityEngine;

public class PauseBlurFx : MonoBehaviour 
{
    public Shader _Shader;
    public Shader _BlurShader;
    public Color _GlassTintColor;

    public float _BumpStrength = 10f;

    private RenderTexture m_RenderTexture;
    private RenderTexture m_rtBlured;
    private Material m_Material;
    private Material m_BlurMaterial;

    private bool m_bFadeOut;

    /// <summary>
    /// Created on first use from _Shader; HideAndDontSave keeps it out of the hierarchy and out of
    /// saved scenes, so it has to be destroyed explicitly.
    /// </summary>
    private Material material
    {
        get
        {
            if (!m_Material)
            {
                m_Material = new Material(_Shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }

            return m_Material;
        }
    }

    private Material blurMaterial
    {
        get
        {
            if (!m_BlurMaterial)
            {
                m_BlurMaterial = new Material(_BlurShader);
                m_BlurMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return m_BlurMaterial;
        }
    }

	private void Awake()
	{
	}

    private void OnEnable()
    {
    }

    /// <summary>
    /// Destroying the texture and main material here is safe because the null checks in
    /// OnRenderImage and the material getter rebuild them when the effect is re-enabled.
    /// </summary>
    private void OnDisable()
    {
        if (m_RenderTexture)
        {
            DestroyImmediate(m_RenderTexture);
        }
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }

	private void OnDestroy()
	{
	}

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // A destroyed texture compares equal to null, so this also covers the state left by
        // OnDisable; a change of source size rebuilds the texture at the new size.
        if (m_RenderTexture == null ||
            m_RenderTexture.width != src.width ||
            m_RenderTexture.height != src.height)
        {
            if (m_RenderTexture)
            {
                DestroyImmediate(m_RenderTexture);
            }

            // create render&blur textures
            m_RenderTexture = new RenderTexture(src.width, src.height, 0, RenderTextureFormat.Default);
            m_RenderTexture.Create();
            m_RenderTexture.hideFlags = HideFlags.HideAndDontSave;
            // Fills the new texture with the current frame so it holds a valid image before the
            // composite pass writes to it.
            Graphics.Blit(src, m_RenderTexture);
        }

        // Blur runs at half resolution, e.g. a 1920x1080 source gives 960x540.
        int nWidth = src.width / 2;
        int nHeight = src.height / 2;
        if (m_rtBlured == null)
        {
            // create render&blur textures
            m_rtBlured = new RenderTexture(nWidth, nHeight, 0, RenderTextureFormat.Default);
            m_rtBlured.Create();
            m_rtBlured.hideFlags = HideFlags.HideAndDontSave;
            Graphics.Blit(src, m_rtBlured);
        }

        // update shader parameter
        blurMaterial.SetFloat("H_OFFSET_1", 1.0f / nWidth);
        blurMaterial.SetFloat("H_OFFSET_2", 2.0f / nWidth);
        blurMaterial.SetFloat("H_OFFSET_3", 3.0f / nWidth);
        blurMaterial.SetFloat("V_OFFSET_1", 1.0f / nHeight);
        blurMaterial.SetFloat("V_OFFSET_2", 2.0f / nHeight);
        blurMaterial.SetFloat("V_OFFSET_3", 3.0f / nHeight);
        material.SetTexture("_MainTex", m_RenderTexture);
        material.SetTexture("_BluredTex", m_rtBlured);

        Color color = _GlassTintColor;
        // Alpha rises as time slows: timeScale 1 gives (0.7/0.7)=1, so alpha 0; 0.65 gives 0.5, so
        // alpha 0.5; 0.3 or below clamps to 0, so alpha 1.
        color.a = 1.0f - Mathf.Clamp01((Time.timeScale - 0.3f) / 0.7f);
        material.color = color;

        RenderTexture rtTempBlurTexture = RenderTexture.GetTemporary(nWidth, nHeight);
        // Pass 0 writes the source into the temporary half-size texture, and pass 1 writes that
        // result into m_rtBlured, which the main material samples as _BluredTex.
        Graphics.Blit(src, rtTempBlurTexture, blurMaterial, 0);
        Graphics.Blit(rtTempBlurTexture, m_rtBlured, blurMaterial, 1);

        Graphics.Blit(src, m_RenderTexture, material);

        Graphics.Blit(m_RenderTexture, dst);

        RenderTexture.ReleaseTemporary(rtTempBlurTexture);
    }

    private void Update()
    {
        // The flag is set only by an unpause, so the effect stays on while timeScale climbs back.
        // At 0.99 the tint alpha is already about 0.014.
        if (m_bFadeOut && Time.timeScale >= 0.99f)
        {
            m_bFadeOut = false;
            enabled = false;
        }
    }

    private void EvPauseFadeVisible(bool pause)
    {
        if (pause)
        {
            m_bFadeOut = false;
            enabled = true;
        }
        else
        {
            // Fade Out Blur Effect.
            m_bFadeOut = true;
        }
    }
}
