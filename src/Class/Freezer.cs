/*
 * Fakes a frozen, reflective look on the chosen renderers, in the editor and in play mode. Each
 * frame a hidden camera renders the surroundings into a small cubemap. While it renders, every
 * mesh renderer under the pivot is switched off, so the object does not show up in its own
 * reflection. The cubemap feeds a copy of the freeze material, which replaces the target
 * renderers' materials on first use. OnDestroy puts the original materials back and frees the
 * generated objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class Freezer : MonoBehaviour {

    public Renderer[] _FreezeObjects;
    public Transform _FreezedObjectPivot;
    public Material _FreezeMaterial;

    Camera m_coCamera;
    public Cubemap m_Cubemap;
    Material[] m_OrgMaterials;
    Material m_FreezeMaterial;    

    [Range(0.1f, 10.0f)]
    public float _Refraction = 1.0f;
    [Range(1.0f, 16.0f)]
    public float _FresnelPow = 1.0f;
    MeshRenderer[] m_vAllRenderers;

    public LayerMask _CullingMask;

    /// <summary>
    /// Creates the capture camera on first use. It is hidden and never saved, and it is disabled,
    /// so it renders only through RenderToCubemap. The culling mask is copied only when the camera
    /// is created.
    /// </summary>
    Camera CoCamera
    {
        get
        {
            if (m_coCamera == null)
            {
                GameObject obj = new GameObject("camera", new Type[] { typeof(Camera) });
                obj.hideFlags = HideFlags.HideAndDontSave;
                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                m_coCamera = obj.GetComponent<Camera>();
                m_coCamera.enabled = false;
                m_coCamera.nearClipPlane = 0.1f;
                m_coCamera.farClipPlane = 15.0f;
                m_coCamera.hideFlags = HideFlags.HideAndDontSave;
                m_coCamera.cullingMask = _CullingMask;
                m_coCamera.clearFlags = CameraClearFlags.Skybox;
            }
            return m_coCamera;
        }
    }

    Cubemap cubemap
    {
        get
        {
            if (m_Cubemap == null)
            {
                // A 32x32 face size keeps each per-frame capture small.
                m_Cubemap = new Cubemap(32, TextureFormat.ARGB32, false);
                m_Cubemap.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Cubemap;
        }
    }

    Material FreezeMaterial
    {
        get
        {
            // On first access, each target's shared material is saved by index before the copy is
            // assigned. OnDestroy relies on those indices to restore them.
            if (m_FreezeMaterial == null)
            {
                m_FreezeMaterial = new Material(_FreezeMaterial);
                m_FreezeMaterial.SetTexture("_CubeMap", cubemap);
                m_OrgMaterials = new Material[_FreezeObjects.Length];
                for (int i = 0; i < _FreezeObjects.Length;++i)
                { 
                    if (_FreezeObjects != null)
                    {
                        var renderer = _FreezeObjects[i];
                        m_OrgMaterials[i] = renderer.sharedMaterial;
                        renderer.material = m_FreezeMaterial; // stavi kopiu freeze materiala
                    }
                }               
            }
            return m_FreezeMaterial;
        }
    }

    Renderer[] AllRenderers {
        get
        {
            if (m_vAllRenderers == null)
            {
                // The result is cached on first access, so renderers added under the pivot later
                // are not hidden during capture.
                m_vAllRenderers = _FreezedObjectPivot.GetComponentsInChildren<MeshRenderer>();                           
            }
           return m_vAllRenderers;
        }
    }

    void OnEnable()
    {

    }

    /// <summary>
    /// Play mode uses Destroy and edit mode needs DestroyImmediate, because deferred destruction
    /// does not run outside play mode.
    /// </summary>
    void OnDestroy()
    {
        m_coCamera = null;
        if (m_Cubemap != null)
        {
            if (Application.isPlaying)
            {
                Destroy(m_Cubemap);
            }
            else
            {
                DestroyImmediate(m_Cubemap);
            }
            m_Cubemap = null;
        }

        if (m_FreezeMaterial != null)
        {
            if (m_OrgMaterials != null && _FreezeObjects != null)
            {
                // The loop is bounded by both arrays, in case the target list changed length after
                // the materials were saved.
                for (int i = 0; i < m_OrgMaterials.Length && i < _FreezeObjects.Length; ++i)
                {
                    if (_FreezeObjects[i] != null)
                    {
                        _FreezeObjects[i].sharedMaterial = m_OrgMaterials[i];
                    }
                }
                m_OrgMaterials = null;
            }
            if (Application.isPlaying)
            {
                Destroy(m_FreezeMaterial);
            }
            else
            {
                DestroyImmediate(m_FreezeMaterial);
            }
            m_FreezeMaterial = null;
        }


    }

    void Update()
    {
        // The shader receives the reciprocal. For example, 2 becomes 0.5, and the 0.1..10 range
        // maps back to 10..0.1.
        FreezeMaterial.SetFloat("_Refraction", 1.0f / _Refraction);
        FreezeMaterial.SetFloat("_Fresnel", _FresnelPow);

        foreach (var renderer in AllRenderers)
        {
            renderer.enabled = false;
        }

        CoCamera.RenderToCubemap(cubemap);

        foreach (var renderer in AllRenderers)
        {
            renderer.enabled = true;
        }

    }

    [ContextMenu("FindRenderers")]
    void FindRenderers()
    {
        if (_FreezedObjectPivot == null)
        {
            Debug.LogError("Setup Pivot first");
            return;
        }

        // get renderers
        Renderer[] renderers = _FreezedObjectPivot.GetComponentsInChildren<MeshRenderer>(true);
        List<MeshRenderer> foundObjects = new List<MeshRenderer>();

    }
}
