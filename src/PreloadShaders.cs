/*
 * Warms up shaders by drawing the camera's first frame through one material per listed shader into
 * a 16x16 temporary texture, then shuts itself down. Start turns everything off when render
 * textures or image effects are unsupported. OnRenderImage marks the cache done, and the next
 * Update destroys the camera and deactivates the object.
 */
using UnityEngine;

public class PreloadShaders : MonoBehaviour 
{
    public Shader[] _Shaders;

    Material[] m_ShaderCacheMaterials;

    bool m_bCached;
    Camera m_coCamera;

    Camera CoCamera
    {
        get
        {
            if (!m_coCamera)
            {
                m_coCamera = gameObject.GetComponent<Camera>();
            }

            return m_coCamera;
        }
    }

    void Start()
    {
        if (SystemInfo.supportsRenderTextures && SystemInfo.supportsImageEffects)
        {
            CoCamera.enabled = true;
        }
        else
        {
            CoCamera.enabled = false;
            gameObject.SetActive(false);
        }    
    }

    void Update()
    {
        if (m_bCached)
        {
            CoCamera.enabled = false;
            Destroy(CoCamera);
            gameObject.SetActive(false);
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (m_ShaderCacheMaterials == null && !m_bCached && _Shaders != null && _Shaders.Length > 0)
        {            
            RenderTexture renderCache = RenderTexture.GetTemporary(16, 16);            
            m_ShaderCacheMaterials = new Material[_Shaders.Length];
            for (int i = 0; i < _Shaders.Length; ++i)
            {
                // Null entries are skipped and leave a null slot in the material array.
                if (_Shaders[i] != null)
                {
                    m_ShaderCacheMaterials[i] = new Material(_Shaders[i]);
                    Graphics.Blit(src, renderCache, m_ShaderCacheMaterials[i]);
                }
            }                
            // Clears the active target before release so the temporary is not left bound.
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(renderCache);
        }

        // Set even when there are no shaders, so the object shuts down after a single rendered
        // frame in every case.
        m_bCached = true;
    }
}
