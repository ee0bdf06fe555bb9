/*
 * Image effect that draws a tinted, scrolling line texture with distortion over the camera output.
 * OnRenderImage keeps an intermediate texture sized to the source, renders the source through the
 * lazily made material into it, and then copies the result to the destination. The line offset
 * scrolls with real time since the last OnEnable. OnDisable destroys the texture and material so
 * that they are rebuilt on next use.
 */
using UnityEngine;

/// <summary>
/// 
/// This is the Distortion Effect, that renders GUI with shader.
/// 
/// </summary>
public class DistortGUI : MonoBehaviour {
    public Shader _Shader = null;
    public Texture _LineTexture;
    public Color _LineTintColor;
    public Texture _LineDistortTexture;
    public float _LineScale = 4;
    public float _LineSpeed = 0.5f;
    [Range(-0.1f, 0.1f)]
    public float _LineDistortMultiplier = 0.01f;

    private RenderTexture m_RenderTexture = null;
    private Material m_Material = null;

    /// <summary>
    /// Set in OnEnable; realtimeSinceStartup keeps the lines scrolling even when Time.timeScale is
    /// zero.
    /// </summary>
    private float m_fDistorStartTime = 0;

    //--------------------------------------------------------------------------
    Material material
    {
        get
        {
            if( !m_Material )
            {
                m_Material = new Material( _Shader );
                m_Material.hideFlags = HideFlags.DontSave;
            }

            return m_Material;
        }
    }

    // Check Init
    //--------------------------------------------------------------------------
    private void Start() 
    {
        if( !_Shader || !SystemInfo.supportsImageEffects )
        {
            // Disabling the component here means OnRenderImage never runs.
            this.enabled = false;
        }
    }

    //--------------------------------------------------------------------------
    void OnEnable()
    {
        m_fDistorStartTime = Time.realtimeSinceStartup;
    }

    // When disabled destroy created stuff
    //--------------------------------------------------------------------------
    void OnDisable()
    {
        if( m_RenderTexture )
        {
            // DestroyImmediate frees both at once; the material property and OnRenderImage
            // recreate them when the component is enabled again.
            DestroyImmediate( m_RenderTexture );
        }

        if( m_Material )
        {
            DestroyImmediate( m_Material );
        }
    }

    //--------------------------------------------------------------------------
    void OnRenderImage( RenderTexture src, RenderTexture dst )
    {
        // The intermediate texture is recreated whenever the source size changes, e.g. after a
        // resolution switch.
        if( m_RenderTexture == null || m_RenderTexture.width != src.width || m_RenderTexture.height != src.height ) 
        {
            // Destroy old texture
            if( m_RenderTexture )
            {
                DestroyImmediate( m_RenderTexture );
            }

            m_RenderTexture = new RenderTexture( src.width, src.height, 0, RenderTextureFormat.ARGB32 );
            m_RenderTexture.Create();
            m_RenderTexture.hideFlags = HideFlags.DontSave;
            Graphics.Blit(src,m_RenderTexture);

        }

        material.SetTexture("_MainTex", m_RenderTexture );
        material.SetTexture("_LineTex", _LineTexture );
        material.SetTexture("_DistortTex", _LineDistortTexture);
        material.SetFloat("_DistortMult", _LineDistortMultiplier);
        material.SetTextureScale("_LineTex",new Vector2(1,_LineScale));
        // The scroll cycles every (_LineScale + 1) / _LineSpeed seconds: with 4 and 0.5 that is 10
        // s, and at 2 s Repeat gives 1, so the y offset is 0.
        material.SetTextureOffset("_LineTex", new Vector2(0,1-Mathf.Repeat((Time.realtimeSinceStartup-m_fDistorStartTime)*_LineSpeed,_LineScale+1)));

        material.color = _LineTintColor;
	
        // Draws the source through the effect into the intermediate texture, then copies that
        // texture to the destination.
        Graphics.Blit(src,m_RenderTexture, material );
        Graphics.Blit(m_RenderTexture, dst);
    }
}
