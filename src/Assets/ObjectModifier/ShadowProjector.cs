/*
 * Projects dynamic shadows from a camera on the same GameObject onto chosen receiver meshes. Each
 * active LateUpdate queues the caster meshes (taken from ShadowCaster children of
 * _ShadowCastParents) and the receivers for that camera. It then renders the camera into
 * m_RenderTexture, and the camera's OnRenderImage blurs the result into m_ShadowTexture.
 * RenderShadow then redraws every receiver with a second material that samples m_ShadowTexture
 * through m_mtxProjection. Both the caster clip matrix and the receiver UV matrix come from
 * UpdateProjection, which reads the projector transform, and in play mode work happens only while
 * GameCamera's FastPos lies in a window around the projector's own position.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ShadowProjector : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Created on first use of ShadowBlurMaterial and destroyed in OnDestroy; it stays null while
    /// _ShadowBlurShader is unassigned.
    /// </summary>
    private Material m_ShadowBlurMaterial;


    private Material ShadowBlurMaterial
    {
        get
        {
            if (!m_ShadowBlurMaterial && _ShadowBlurShader)
            {
                m_ShadowBlurMaterial = new Material(_ShadowBlurShader);
                // HideAndDontSave keeps the runtime material out of the hierarchy and out of saved
                // scenes, so OnDestroy has to free it.
                m_ShadowBlurMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return m_ShadowBlurMaterial;
        }
    }

    /// <summary>
    /// Per-mesh draw data: _Material is drawn into the projector camera (cast or clearing shader),
    /// and _Material2, set only for receivers, draws the visible shadow in the normal scene.
    /// </summary>
    public class ShadowObject
    {
        public MeshFilter _MeshFilter;
        public Mesh _Mesh;
        public Transform _Transform;
        public GameObject _GameObject;
        public Renderer _Renderer;
        public Material _Material;
        public Material _Material2;
    }

    //General
    public Light _MainLight;
    /// <summary>
    /// When set, LateUpdate copies _MainLight's rotation onto the projector after each shadow
    /// render.
    /// </summary>
    public bool _MainLightOrientation;
    /// <summary>
    /// Requested shadow map size; it is read through ShadowResolution, which clamps it, and in play
    /// mode it is overwritten from the selected quality preset.
    /// </summary>
    public int _Resolution = 128;
    public GameObject[] _ShadowCastParents;
    public MeshFilter[] _ShadowReceivers;
    public GameObject[] _BlobShadows;

    //Shader

    public Shader _ShadowCastShader;
    public Shader _ShadowReceiverShader;
    public Shader _ShadowClearShader;
    public Shader _ShadowBlurShader;

    /// <summary>
    /// Bypasses both the FastPos distance window and the activation checks in IsActive.
    /// </summary>
    public bool _AlwaysActive;

    /// <summary>
    /// Subtracted from white to form the blur material's color, e.g. a shadow color of 0.3 gray
    /// yields 0.7 gray.
    /// </summary>
    public Color _ShadowColor;
    public Texture2D _FalloffTexture;
    /// <summary>
    /// Distance along the projector's forward axis over which the falloff coordinate runs from 0 to
    /// 1; used only when _FalloffTexture is set.
    /// </summary>
    public float _FalloffDistance = 10.0f;

    /// <summary>
    /// Blur tap spacing in shadow-map texels; 0 gives no spread.
    /// </summary>
    [Range(0.0f, 5.0f)]
    public float _Softness = 1.0f;


    /// <summary>
    /// Blurred shadow map that receivers sample; m_RenderTexture below is the raw camera target
    /// with a depth buffer.
    /// </summary>
    private RenderTexture m_ShadowTexture;
    private RenderTexture m_RenderTexture;

    private List<ShadowObject> m_ShadowCasters = new List<ShadowObject>();
    private List<ShadowObject> m_ShadowReceivers = new List<ShadowObject>();

    private Matrix4x4 m_mtxProjection;
    private Matrix4x4 m_mtxClipping;

    private Material m_ShadowCastMaterial;
    private Material m_ShadowReceiverMaterial;
    private Material m_ShadowClearMaterial;

    private bool m_bInitialized;
    private bool m_bActivated;
    /// <summary>
    /// FastPos value for the projector's z position, refreshed in Awake and OnEnable; IsActive
    /// compares it against the camera's current FastPos.
    /// </summary>
    private int m_nFastPos;

    private Transform m_CoTransform;
    private Camera m_CoCamera;

    /// <summary>
    /// Animated projectors keep the component enabled and recompute their matrices every frame;
    /// static ones compute them once in Awake and wait for Activate.
    /// </summary>
    public bool _AnimatedProjector;

    #endregion

    #region Cached Components

    Transform CoTransform
    {
        get
        {
            if (!m_CoTransform) m_CoTransform = transform;
            return m_CoTransform;
        }
    }

    Camera CoCamera
    {
        get
        {
            if (!m_CoCamera) m_CoCamera = GetComponent<Camera>();
            return m_CoCamera;
        }
    }

    #endregion

    #region Properties

    int ShadowResolution
    {
        // Clamped to 2..1024, so 4096 becomes 1024 and 0 becomes 2; CreateTextures compares
        // texture widths against this value, so a changed _Resolution rebuilds both textures.
        get { return Mathf.Clamp(_Resolution, 2, 1024); }
    }

    #endregion

    #region Unity

    /// <summary>
    /// Play-mode setup: destroys the whole GameObject when the selected quality disables shadows,
    /// otherwise takes the quality resolution, gathers casters and receivers and computes the
    /// matrices once.
    /// </summary>
    void Awake()
    {
        if (Application.isPlaying)
        {
            if (QualityManager._Selected != null)
            {
                if (!QualityManager._Selected.RenderShadows)
                {
                    UnityEngine.GameObject.Destroy(gameObject);
                    return;
                }
                else
                {
                    _Resolution = QualityManager._Selected.ShadowsResolution;
                }
            }

            FindCasters();

            if (GameCamera.IsSingletonCreated)
            {
                m_nFastPos = GameCamera.singleton.DistanceToFastPos(CoTransform.position.z);
            }

            foreach (GameObject blobShadow in _BlobShadows)
            {
                if (blobShadow)
                {
                    // The renderer flag is combined with activeSelf before SetActive runs, so a
                    // blob shadow that started inactive keeps its renderer off; blob shadows end
                    // up active only for non-animated projectors.
                    blobShadow.GetComponent<Renderer>().enabled &= blobShadow.gameObject.activeSelf;
                    blobShadow.SetActive(!_AnimatedProjector);
                }
            }

            // Non-animated projectors stop receiving LateUpdate until Activate sets enabled again.
            enabled = _AnimatedProjector;

            UpdateProjection();

            // Set here so IsActive no longer activates a static projector on its own and
            // LateUpdate does not recompute its matrices.
            m_bInitialized = true;

            m_ShadowCastMaterial = new Material(_ShadowCastShader);
            m_ShadowReceiverMaterial = new Material(_ShadowReceiverShader);
            m_ShadowClearMaterial = new Material(_ShadowClearShader);
        }
    }

    /// <summary>
    /// Activate sets enabled, which runs this, so the FastPos reference is taken from where the
    /// projector stands at that moment.
    /// </summary>
    void OnEnable()
    {
        if (GameCamera.IsSingletonCreated)
        {
            m_nFastPos = GameCamera.singleton.DistanceToFastPos(CoTransform.position.z);
        }
    }

    /// <summary>
    /// Releases the textures and materials this component created; they are hidden and unsaved, so
    /// nothing else frees them.
    /// </summary>
    void OnDestroy()
    {
        CustomDestroy(m_RenderTexture);
        m_RenderTexture = null;

        CustomDestroy(m_ShadowTexture);
        m_ShadowTexture = null;

        CustomDestroy(m_ShadowBlurMaterial);
        m_ShadowBlurMaterial = null;

        CustomDestroy(m_ShadowCastMaterial);
        m_ShadowCastMaterial = null;

        CustomDestroy(m_ShadowReceiverMaterial);
        m_ShadowReceiverMaterial = null;

        CustomDestroy(m_ShadowClearMaterial);
        m_ShadowClearMaterial = null;
    }

    void CustomDestroy(Object obj)
    {
        if (obj != null)
            UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// In play mode the projector is active only when camera FastPos minus m_nFastPos lies between
    /// -20 and 10 inclusive (a projector at 50 qualifies for camera FastPos 30 to 60). Even then it
    /// needs to be uninitialized, animated or activated. In edit mode it is always active.
    /// </summary>
    bool IsActive()
    {
        if (_AlwaysActive) return true;

        bool bActivated = false;
        if (Application.isPlaying)
        {
            int delta = GameCamera.singleton.FastPos - m_nFastPos;
            if (delta >= -20 && delta <= 10)
            {
                bActivated = !m_bInitialized || _AnimatedProjector || m_bActivated;
            }
        }
        else bActivated = true;

        return bActivated;
    }

    void LateUpdate()
    {
        if (!IsActive()) return;

        // Edit mode and animated projectors follow the transform each frame; a static projector
        // recomputes only if Awake did not.
        if (!Application.isPlaying || _AnimatedProjector || !m_bInitialized)
        {
            UpdateProjection();
            m_bInitialized = true;
        }

        // Called every frame so that a resolution change takes effect before the camera renders.
        CreateTextures();

        int nLayer = GameSettings.DynamicShadowsLayer;
        foreach (ShadowObject item in m_ShadowCasters)
        {
            if (item._GameObject && item._GameObject.activeSelf && item._GameObject.activeInHierarchy)
            {
                Matrix4x4 mtxFinalTransform = Matrix4x4.TRS(item._Transform.position, item._Transform.rotation, item._Transform.lossyScale);

                // _ShadowClip maps the caster's object space into the falloff space built in
                // m_mtxClipping.
                item._Material.SetMatrix("_ShadowClip", (m_mtxClipping * mtxFinalTransform));

                DrawMesh(item, nLayer);
            }
        }

        // Receivers are also drawn into the projector camera, with the clearing material.
        foreach (ShadowObject item in m_ShadowReceivers)
        {
            if (item._GameObject && item._GameObject.activeSelf && item._GameObject.activeInHierarchy)
            {
                DrawMesh(item, nLayer);
            }
        }

        // The camera is disabled in UpdateProjection, so this is the only place it renders; the
        // meshes queued above are included, and OnRenderImage fills m_ShadowTexture and sets
        // m_bImageReady during this call.
        CoCamera.Render();

        // The new rotation reaches the matrices only when UpdateProjection next runs, which is
        // every frame in edit mode or for animated projectors.
        if (_MainLightOrientation)
        {
            FixOrientation();
        }

        // Runs after Render so receivers sample this frame's blurred map.
        RenderShadow();
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // Offsets are in UV units: Softness 1 at resolution 128 gives OFFSET_1 = 1/128 and
        // OFFSET_3 = 3/128, so taps sit 1 to 3 texels apart.
        ShadowBlurMaterial.SetFloat("OFFSETS", (1.0f * _Softness) / ShadowResolution);
        ShadowBlurMaterial.SetFloat("OFFSET_1", (1.0f * _Softness) / ShadowResolution);
        ShadowBlurMaterial.SetFloat("OFFSET_2", (2.0f * _Softness) / ShadowResolution);
        ShadowBlurMaterial.SetFloat("OFFSET_3", (3.0f * _Softness) / ShadowResolution);
        ShadowBlurMaterial.color = (Color.white - _ShadowColor);

        // Two blur passes: pass 0 copies the camera image into a temporary texture of shadow-map
        // size, and pass 1 copies that into m_ShadowTexture.
        RenderTexture tmp = RenderTexture.GetTemporary(ShadowResolution, ShadowResolution);
        m_ShadowTexture.DiscardContents();
        Graphics.Blit(src, tmp, ShadowBlurMaterial, 0);
        Graphics.Blit(tmp, m_ShadowTexture, ShadowBlurMaterial, 1);
        RenderTexture.ReleaseTemporary(tmp);

        m_bImageReady = true;

    }

    /// <summary>
    /// Stays false until the first blur, so RenderShadow draws nothing before a shadow map exists.
    /// </summary>
    bool m_bImageReady;

    /// <summary>
    /// Draws each visible receiver a second time on the default layer with its receiver material.
    /// _ShadowProj turns the receiver's object space into shadow-map UVs, and mainTexture is
    /// reassigned because CreateObject may have run before m_ShadowTexture existed.
    /// </summary>
    void RenderShadow()
    {
        if (!IsActive() || !m_bImageReady) return;

        int nLayer = GameSettings.DefaultLayer;
        foreach (ShadowObject item in m_ShadowReceivers)
        {
            if (item._GameObject && item._GameObject.activeSelf && item._GameObject.activeInHierarchy)
            {
                Matrix4x4 mtxFinalTransform;
                Transform transform = item._Transform;
                mtxFinalTransform = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
                
                // Clip transform is world * object for the clip space.
                item._Material2.SetMatrix("_ShadowProj", (m_mtxProjection * mtxFinalTransform));
                item._Material2.mainTexture = m_ShadowTexture;

                Graphics.DrawMesh(item._Mesh, mtxFinalTransform, item._Material2, nLayer);
            }
        }
    }

    /// <summary>
    /// Queues the mesh for CoCamera only, on the given layer, at the object's current world
    /// transform.
    /// </summary>
    void DrawMesh(ShadowObject shadowObject, int layer)
    {
        if (shadowObject._GameObject && shadowObject._GameObject.activeSelf && shadowObject._GameObject.activeInHierarchy)
        {
            Matrix4x4 mtxFinalTransform;

            Transform transform = shadowObject._Transform;
            mtxFinalTransform = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);

            // Clip transform is world * object for the clip space.
            Graphics.DrawMesh(shadowObject._Mesh, mtxFinalTransform, shadowObject._Material, layer, CoCamera);
        }
    }

    /// <summary>
    /// Sets up the attached camera as a disabled, square, forward-rendered camera cleared to
    /// transparent black. It then rebuilds m_mtxProjection from this transform, plus m_mtxClipping
    /// when a falloff texture is set.
    /// </summary>
    void UpdateProjection()
    {
        Color clearColor = Color.black;
        clearColor.a = 0.0f;

        CoCamera.enabled = false;
        CoCamera.renderingPath = RenderingPath.Forward;
        CoCamera.aspect = 1.0f;
        CoCamera.clearFlags = CameraClearFlags.SolidColor;
        CoCamera.backgroundColor = clearColor;

        // Projection matrix is generally the same as a camera's projection
        Matrix4x4 mtxProj;
        if (CoCamera.orthographic)
        {
            // The orthographic x half-extent is the y half-extent times fieldOfView:
            // orthographicSize 4 gives y in -2..2 and x in -2·fieldOfView..2·fieldOfView.
            float size = CoCamera.orthographicSize * 0.5f;

            mtxProj = Matrix4x4.Ortho(-size * CoCamera.fieldOfView, size * CoCamera.fieldOfView, -size, size, CoCamera.nearClipPlane, CoCamera.farClipPlane);
        }
        else
        {
            mtxProj = Matrix4x4.Perspective(CoCamera.fieldOfView, CoCamera.aspect, CoCamera.nearClipPlane, CoCamera.farClipPlane);
        }

        Matrix4x4 mtxModelView = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Matrix4x4 mtxWorldToLocal = mtxModelView.inverse;

        // Flips z so points in front of the projector (local +z) fall into the projection matrix's
        // viewing direction.
        Matrix4x4 mtxFlip = Matrix4x4.Scale(new Vector3(1, 1, -1));

        // bias will convert clip space xy from [-w..w] to [0..w]
        Matrix4x4 mtxBias = Matrix4x4.Scale(new Vector3(0.5f, 0.5f, 1.0f));

        // scale will fix xy into [0..1] and thus uvs
        Matrix4x4 mtxScale = Matrix4x4.TRS(
            new Vector3(0.5f, 0.5f, 0.0f),
            Quaternion.identity,
            Vector3.one
        );


        // Applied right to left: world to projector space, xy halved, z flipped, projected, then
        // 0.5·w added to xy; after the divide, a point on the projector's axis lands at UV (0.5,
        // 0.5).
        m_mtxProjection = mtxScale * mtxProj * mtxFlip * mtxBias * mtxWorldToLocal;


        if (_FalloffTexture)
        {
            float falloffScale = 1.0f / _FalloffDistance;

            mtxBias = Matrix4x4.Scale(Vector3.one * falloffScale);
            mtxScale = Matrix4x4.TRS(
                Vector3.one * -CoCamera.nearClipPlane,
                Quaternion.identity,
                Vector3.one
            );

            mtxFlip = Matrix4x4.identity;
            // Row 0 becomes (0, 0, 1, 0), so the clipping result's x is (local z − near) /
            // _FalloffDistance: near 0.3 and distance 10 map local z 5.3 to 0.5.
            mtxFlip[0, 0] = 0f;
            mtxFlip[0, 1] = 0f;
            mtxFlip[0, 2] = 1f;

            m_mtxClipping = mtxFlip * mtxBias * mtxScale * mtxWorldToLocal;
        }
    }

    /// <summary>
    /// Recreates each texture when it is missing or its width differs from ShadowResolution. The
    /// camera texture gets a 16-bit depth buffer and becomes the camera's target; the blurred
    /// texture has no depth buffer.
    /// </summary>
    void CreateTextures()
    {
        if (!m_RenderTexture || m_RenderTexture.width != ShadowResolution)
        {
            m_RenderTexture = new RenderTexture(ShadowResolution, ShadowResolution, 16, RenderTextureFormat.Default);
            m_RenderTexture.useMipMap = false;
            m_RenderTexture.Create();
            m_RenderTexture.hideFlags = HideFlags.HideAndDontSave;
            CoCamera.targetTexture = m_RenderTexture;
        }

        if (!m_ShadowTexture || m_ShadowTexture.width != ShadowResolution)
        {
            m_ShadowTexture = new RenderTexture(ShadowResolution, ShadowResolution, 0, RenderTextureFormat.Default);
            m_ShadowTexture.hideFlags = HideFlags.HideAndDontSave;
            m_ShadowTexture.useMipMap = false;
            m_ShadowTexture.Create();
        }
    }

    /// <summary>
    /// Also runnable from the inspector context menu.
    /// </summary>
    [ContextMenu("Main Light Orientation")]
    void FixOrientation()
    {
        if (_MainLight)
        {
            transform.rotation = _MainLight.transform.rotation;
        }
    }

    [ContextMenu("Find Shadow Casters")]
    void FindCasters()
    {
        if (_ShadowCastParents != null)
        {
            ClearObjects(ref m_ShadowCasters);

            foreach (GameObject go in _ShadowCastParents)
            {
                ShadowCaster[] childCasters = go.GetComponentsInChildren<ShadowCaster>(true);
                for (int i = 0; i < childCasters.Length; i++)
                {
                    MeshFilter meshFilter = childCasters[i].GetComponent<MeshFilter>();
                    if (meshFilter)
                    {
                        // Casters get only the cast material; receivers below get the clearing
                        // material plus the receiver material.
                        m_ShadowCasters.Add(CreateObject(meshFilter, _ShadowCastShader, null));
                    }
                }
            }
        }

        if (_ShadowReceivers != null)
        {
            ClearObjects(ref m_ShadowReceivers);

            foreach (MeshFilter meshFilter in _ShadowReceivers)
            {
                if (meshFilter)
                {
                    m_ShadowReceivers.Add(CreateObject(meshFilter, _ShadowClearShader, _ShadowReceiverShader));
                }
            }
        }
    }

    /// <summary>
    /// Both materials take _FalloffTexture as main texture at first, and the object keeps the
    /// MeshFilter's shared mesh.
    /// </summary>
    ShadowObject CreateObject(MeshFilter mesh_filter, Shader shader, Shader shader2)
    {
        ShadowObject shadowObject = new ShadowObject();
        shadowObject._Mesh = mesh_filter.sharedMesh;
        shadowObject._Transform = mesh_filter.transform;
        shadowObject._GameObject = mesh_filter.gameObject;
        shadowObject._MeshFilter = mesh_filter;
        shadowObject._Renderer = mesh_filter.GetComponent<Renderer>();

        shadowObject._Material = new Material(shader);
        shadowObject._Material.hideFlags = HideFlags.HideAndDontSave;
        shadowObject._Material.mainTexture = _FalloffTexture;

        if (shader2)
        {
            shadowObject._Material2 = new Material(shader2);
            shadowObject._Material2.hideFlags = HideFlags.HideAndDontSave;
            shadowObject._Material2.mainTexture = m_ShadowTexture;
        }

        return shadowObject;
    }

    /// <summary>
    /// Destroys each entry's first material immediately, which also works in edit mode, before
    /// emptying the list.
    /// </summary>
    void ClearObjects(ref List<ShadowObject> objects)
    {
        foreach (ShadowObject item in objects)
        {
            DestroyImmediate(item._Material);
        }

        objects.Clear();
    }

    /// <summary>
    /// Turns a static projector on: enabled restarts LateUpdate and m_bActivated satisfies
    /// IsActive; Deactivate only clears the flag, so LateUpdate keeps running but returns early.
    /// </summary>
    void Activate()
    {
        enabled = true;

        m_bActivated = true;
    }

    void Deactivate()
    {
        m_bActivated = false;
    }

    #endregion

    #region Editor

    [ContextMenu("Set Ambient Color as Shadow")]
    void AmbientAsShadowColor()
    {
        _ShadowColor = RenderSettings.ambientLight;
    }
    #endregion
}
