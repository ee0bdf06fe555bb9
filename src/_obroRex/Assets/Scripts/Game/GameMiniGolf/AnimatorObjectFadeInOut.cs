/*
 * Fades a set of mesh, TextMesh, sprite and UI Image targets together by one shared alpha between
 * 0 and 1. Init wraps every target in a ColorData entry that remembers its color and a per-target
 * maximum alpha. SetBlend then scales each entry's alpha by that maximum and writes it back,
 * keeping the RGB the target currently has. The Alpha property drives SetBlend, and Update copies
 * the public field _CurrentAlpha into it each frame, edit mode included. Targets can be added or
 * removed at run time from a GameObject's hierarchy, and per-target limits or alpha can be
 * overridden through the SetMaxAlpha and SetColor overloads.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AnimatorObjectFadeInOut : MonoBehaviour
{
    public string _ColorID = "_Color";
    public Renderer[] _Renderers;
    public TextMesh[] _TextRenderers;
    public SpriteRenderer[] _SpriteRenderers;
    public UnityEngine.UI.Image[] _ImageRenderers;
    public float _CurrentAlpha = 1f;

    protected enum EState
    {
        HIDE_GLOW,          
        FADE_IN_GLOW,
        ACTIVE_GLOW,
        FADE_OUT_GLOW,				
    }

    /// <summary>
    /// One entry per target, in the order renderers, text meshes, sprites, images; the int overload
    /// of SetMaxAlpha indexes into this order.
    /// </summary>
    private ColorData[] m_vColorData;
    /// <summary>
    /// Cleared by OnValidate, so the next Alpha change rebuilds the entries from the edited arrays.
    /// </summary>
    private bool m_bInitPerformed = false;
    protected EState m_eState = EState.ACTIVE_GLOW;
    /// <summary>
    /// The blend currently applied; Update compares _CurrentAlpha, the requested value, against it.
    /// </summary>
    private float m_fCurrentAlpha = 1f;

    public bool Visible
    {
        // Visible needs some alpha and the object itself to be active; IsActive needs alpha of
        // exactly 1.
        get { return m_fCurrentAlpha > 0f && gameObject.activeSelf; }

    }

    public bool IsActive
    {
        get { return m_fCurrentAlpha == 1f; }
    }


    public float Alpha
    {
        get { return m_fCurrentAlpha; }
        set
        {
            // Equal values are skipped, so setting the same alpha twice touches no materials.
            if (value != m_fCurrentAlpha)
            {
                if (!m_bInitPerformed)
                {
                    Init();
                }

                // Out-of-range requests are clamped: 1.4 becomes 1 and -0.2 becomes 0.
                float fClampedAlpha = Mathf.Clamp01(value);

                SetBlend(fClampedAlpha);
            }
        }
    }

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Builds nothing unless all four arrays are assigned; the entries array then stays null
        // until a later call finds them all set.
        if (!m_bInitPerformed && _Renderers != null && _TextRenderers != null && _SpriteRenderers != null && _ImageRenderers != null)
        {
            // The offsets below place each group after the previous one: with 2 renderers and 3
            // text meshes, the first sprite lands at index 5.
            m_vColorData = new ColorData[(_Renderers.Length + _TextRenderers.Length + _SpriteRenderers.Length + _ImageRenderers.Length)];

            for (int i = 0; i < _Renderers.Length; ++i)
            {
                m_vColorData[i] = new ColorData(_Renderers[i], _ColorID);
            }

            for (int i = 0; i < _TextRenderers.Length; ++i)
            {
                m_vColorData[_Renderers.Length + i] = new ColorData(_TextRenderers[i]);
            }

            for (int i = 0; i < _SpriteRenderers.Length; ++i)
            {
                m_vColorData[_Renderers.Length + _TextRenderers.Length + i] = new ColorData(_SpriteRenderers[i]);
            }

            for (int i = 0; i < _ImageRenderers.Length; ++i)
            {
                m_vColorData[_Renderers.Length + _TextRenderers.Length + _SpriteRenderers.Length + i] = new ColorData(_ImageRenderers[i]);
            }

            m_bInitPerformed = true;
            // Every target starts fully transparent after initialization; Update then moves it to
            // _CurrentAlpha on the next frame if the two differ.
            SetBlend(0f);
        }
    }

    void Update()
    {
        // Polls the public field, so changes to it take effect on the next frame.
        if (_CurrentAlpha != m_fCurrentAlpha)
        {
            Alpha = _CurrentAlpha;
        }
    }

    void SetBlend(float fAlpha)
    {
        // The stored alpha is clamped, while entries receive fAlpha as passed; ColorData.Alpha
        // caps the result at each entry's maximum.
        m_fCurrentAlpha = Mathf.Clamp01(fAlpha);

        for (int i = 0; i < m_vColorData.Length; ++i)
        {
            m_vColorData[i].Alpha = fAlpha;
            // Rewrites the entry's color with its new alpha; SetColor takes only the alpha from it
            // and keeps the target's current RGB.
            m_vColorData[i].SetColor(_ColorID, m_vColorData[i].Color);
        }
    }

    /// <summary>
    /// Matches the first entry with this renderer; an untracked renderer is ignored. The new
    /// maximum reaches the target at the next SetBlend or SetColor.
    /// </summary>
    public void SetMaxAlpha(Renderer coRenderer, float fMaxAlpha)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].CORenderer == coRenderer)
            {
                m_vColorData[i].MaxAlpha = fMaxAlpha;
                break;
            }
        }
    }

    public void SetMaxAlpha(int nIndex, float fMaxAlpha)
    {
        // Indices at or past the end are ignored; the index follows the Init ordering of
        // m_vColorData.
        if(nIndex < m_vColorData.Length)
        {
            m_vColorData[nIndex].MaxAlpha = fMaxAlpha;
        }
    }

    public void SetMaxAlpha(TextMesh coTextMesh, float fMaxAlpha)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].COTextMesh == coTextMesh)
            {
                m_vColorData[i].MaxAlpha = fMaxAlpha;
                break;
            }
        }
    }

    /// <summary>
    /// Only the alpha of vColor is applied, capped by the entry's maximum; the RGB written back is
    /// read from the material.
    /// </summary>
    public void SetColor(Renderer coRenderer, Color vColor)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].CORenderer == coRenderer)
            {
                m_vColorData[i].SetColor(_ColorID, vColor);
                break;
            }
        }
    }   

    /// <summary>
    /// Sets the maximum first, so the supplied alpha is capped by the new value.
    /// </summary>
    public void SetColor(Renderer coRenderer, Color vColor, float fMaxAlpha)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].CORenderer == coRenderer)
            {
                m_vColorData[i].MaxAlpha = fMaxAlpha;
                m_vColorData[i].SetColor(_ColorID, vColor);
                break;
            }
        }
    }

    public void SetColor(TextMesh coTextMesh, Color vColor)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].COTextMesh == coTextMesh)
            {
                m_vColorData[i].SetColor(_ColorID, vColor);
                break;
            }
        }
    }

    public void SetColor(TextMesh coTextMesh, Color vColor, float fMaxAlpha)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].COTextMesh == coTextMesh)
            {
                m_vColorData[i].MaxAlpha = fMaxAlpha;
                m_vColorData[i].SetColor(_ColorID, vColor);
                break;
            }
        }
    }

    public void AddGameObject(GameObject go)
    {
        // Collects the same kinds of targets Init handles except UI Images, inactive children
        // included.
        List<Renderer> vRenderers = new List<Renderer>();
        List<TextMesh> vTextRenderers = new List<TextMesh>();
        List<SpriteRenderer> vSpriteRenderers = new List<SpriteRenderer>();
        vRenderers.AddRange(go.GetComponentsInChildren<MeshRenderer>(true));
        vTextRenderers.AddRange(go.GetComponentsInChildren<TextMesh>(true));
        vSpriteRenderers.AddRange(go.GetComponentsInChildren<SpriteRenderer>(true));

        // TextMesh objects also carry a MeshRenderer; removing it keeps the text from being
        // tracked twice.
        for (int i = 0; i < vTextRenderers.Count; i++)
        {
            vRenderers.Remove(vTextRenderers[i].GetComponent<Renderer>());
        }
        for (int i = 0; i < vSpriteRenderers.Count; i++)
        {
            vRenderers.Remove(vSpriteRenderers[i].GetComponent<Renderer>());
        }

        // Drops renderers with no shared material, and renderers whose material lacks the
        // configured property while having both _Color and _TintColor; iterating backwards keeps
        // indices valid while removing.
        for (int i = vRenderers.Count - 1; i >= 0; i--)
        {
            if(vRenderers[i].sharedMaterial == null || (!vRenderers[i].sharedMaterial.HasProperty(_ColorID) && vRenderers[i].sharedMaterial.HasProperty("_Color") && vRenderers[i].sharedMaterial.HasProperty("_TintColor")))
            {
                vRenderers.RemoveAt(i);
            }
        }

        // New entries are appended after the existing ones, so indices used by SetMaxAlpha(int)
        // keep their meaning. Adding the same object twice creates duplicate entries.
        List<ColorData> vAll = new List<ColorData>(m_vColorData);

        for (int i = 0; i < vRenderers.Count; i++)
        {
            vAll.Add(new ColorData(vRenderers[i], _ColorID));
        }
        for (int i = 0; i < vTextRenderers.Count; i++)
        {
            vAll.Add(new ColorData(vTextRenderers[i]));
        }
        for (int i = 0; i < vSpriteRenderers.Count; i++)
        {
            vAll.Add(new ColorData(vSpriteRenderers[i]));
        }
        m_vColorData = vAll.ToArray();
        // New targets take the current blend right away.
        SetBlend(Alpha);
    }


    public void RemoveGameObject(GameObject go)
    {
        List<Renderer> vRenderers = new List<Renderer>();
        List<TextMesh> vTextRenderers = new List<TextMesh>();
        List<SpriteRenderer> vSpriteRenderers = new List<SpriteRenderer>();
        vRenderers.AddRange(go.GetComponentsInChildren<MeshRenderer>(true));
        vTextRenderers.AddRange(go.GetComponentsInChildren<TextMesh>(true));
        vSpriteRenderers.AddRange(go.GetComponentsInChildren<SpriteRenderer>(true));

        for (int i = 0; i < vTextRenderers.Count; i++)
        {
            vRenderers.Remove(vTextRenderers[i].GetComponent<Renderer>());
        }
        for (int i = 0; i < vSpriteRenderers.Count; i++)
        {
            vRenderers.Remove(vSpriteRenderers[i].GetComponent<Renderer>());
        }

        for (int i = vRenderers.Count - 1; i >= 0; i--)
        {
            if (vRenderers[i].sharedMaterial == null || (!vRenderers[i].sharedMaterial.HasProperty(_ColorID) && vRenderers[i].sharedMaterial.HasProperty("_Color") && vRenderers[i].sharedMaterial.HasProperty("_TintColor")))
            {
                vRenderers.RemoveAt(i);
            }
        }

        // Every entry matching a collected target is removed, duplicates included; the remaining
        // targets are not re-blended.
        List<ColorData> vAll = new List<ColorData>(m_vColorData);

        for (int i = 0; i < vRenderers.Count; i++)
        {
            for (int k = vAll.Count - 1; k >= 0; k--)
            {
                if (vAll[k].CORenderer == vRenderers[i])
                {
                    vAll.RemoveAt(k);
                }
            }
        }
        for (int i = 0; i < vTextRenderers.Count; i++)
        {
            for (int k = vAll.Count - 1; k >= 0; k--)
            {
                if (vAll[k].COTextMesh == vTextRenderers[i])
                {
                    vAll.RemoveAt(k);
                }
            }
        }
        for (int i = 0; i < vSpriteRenderers.Count; i++)
        {
            for (int k = vAll.Count - 1; k >= 0; k--)
            {
                if (vAll[k].COSpriteRenderer == vSpriteRenderers[i])
                {
                    vAll.RemoveAt(k);
                }
            }
        }

        // Removal shifts later entries down, so indices given to SetMaxAlpha(int) can change.
        m_vColorData = vAll.ToArray();
    }


    public void PrintRendererData(Renderer coRenderer)
    {
        for (int i = 0; i < m_vColorData.Length; i++)
        {
            if (m_vColorData[i].CORenderer == coRenderer)
            {

                break;
            }
        }
    }


    /// <summary>
    /// Wraps one target, with one of the four references set per constructor, together with its
    /// last known color and a maximum alpha that caps every alpha written to it.
    /// </summary>
    class ColorData
    {
        Color m_vColor;
        Renderer m_CORenderer;
        TextMesh m_COTextMesh;
        SpriteRenderer m_COSpriteRenderer;
        UnityEngine.UI.Image m_COImageRenderer;
        float m_fMaxAlpha = 1f;

        public ColorData(Renderer coRenderer, string strColorID)
        {
            m_CORenderer = coRenderer;
            m_vColor = GetMaterialColor(m_CORenderer, strColorID);
            // The material's starting alpha becomes the ceiling, so a half-transparent material
            // never fades above half.
            MaxAlpha = m_vColor.a;
        }
        public ColorData(TextMesh coText)
        {
            m_COTextMesh = coText;
            // Text entries keep the default maximum of 1 rather than their starting alpha.
            m_vColor = m_COTextMesh.color;
        }
      	
		public ColorData(SpriteRenderer coSprite)
		{
			m_COSpriteRenderer = coSprite;
			m_vColor = m_COSpriteRenderer.color;
            MaxAlpha = m_vColor.a;
		}

        public ColorData(UnityEngine.UI.Image coImage)
        {
            m_COImageRenderer = coImage;
            m_vColor = m_COImageRenderer.color;
            MaxAlpha = m_vColor.a;
        }

        public Color Color
        {
            get { return m_vColor; }
        }

        public float MaxAlpha
        {
            get { return m_fMaxAlpha; }
            set
            {
                m_fMaxAlpha = value;
                if (m_vColor.a > m_fMaxAlpha)
                    m_vColor.a = m_fMaxAlpha;
            }
        }

        public float Alpha
        {
            set 
			{
				// For a positive maximum this caps value at 1: with maximum 0.8, value 0.5 gives
				// 0.4 and value 1.5 gives 0.8.
				if (value*m_fMaxAlpha <= m_fMaxAlpha)
				{
					m_vColor.a = (value*m_fMaxAlpha);
				}
				else
				{
					m_vColor.a = m_fMaxAlpha;
				}
			}
        }


        public TextMesh COTextMesh
        {
            get { return m_COTextMesh; }
        }


        public Renderer CORenderer
        {
            get { return m_CORenderer; }
        }

        public SpriteRenderer COSpriteRenderer
        {
            get { return m_COSpriteRenderer; }
        }

        public UnityEngine.UI.Image COImageRenderer
        {
            get { return m_COImageRenderer; }
        }

        public void SetColor(string strColorID, Color vColor)
        {
            if (vColor.a > m_fMaxAlpha)
                vColor.a = m_fMaxAlpha;

            // The first non-null target decides which branch runs; each branch re-reads the
            // target's color and replaces only its alpha.
            if (m_CORenderer)
            {
                m_vColor = GetMaterialColor(m_CORenderer, strColorID);
                m_vColor.a = vColor.a;
                SetMaterialColor(m_CORenderer, m_vColor, strColorID);
            }
            else if (m_COTextMesh)
            {
                m_vColor = m_COTextMesh.color;
                m_vColor.a = vColor.a;
                m_COTextMesh.color = m_vColor;
            }
            else if (m_COSpriteRenderer)
            {
                m_vColor = m_COSpriteRenderer.color;
                m_vColor.a = vColor.a;
				m_COSpriteRenderer.color = m_vColor;
            }
            else if (m_COImageRenderer != null)
            {
                m_vColor = m_COImageRenderer.color;
                m_vColor.a = vColor.a;
                m_COImageRenderer.color = m_vColor;
            }
        }

        /// <summary>
        /// Writes to every material slot of the renderer, trying the configured property, then
        /// _Color, then _TintColor; materials with none of these are left alone.
        /// </summary>
        public void SetMaterialColor(Renderer coRenderer, Color coColor, string strColorID)
        {
            Material[] vMaterials = GetObjectMaterials(coRenderer);

            for (int i = 0; i < vMaterials.Length; i++)
            {
                if (vMaterials[i] != null)
                {
                    if (vMaterials[i].HasProperty(strColorID))
                        vMaterials[i].SetColor(strColorID, coColor);
                    else if (strColorID != "_Color" && vMaterials[i].HasProperty("_Color"))
                        vMaterials[i].color = coColor;
                    else if (strColorID != "_TintColor" && vMaterials[i].HasProperty("_TintColor"))
                        vMaterials[i].SetColor("_TintColor", coColor);
                    else
                        continue;
                }
            }
        }


        public Color GetMaterialColor(Renderer coRenderer, string strColorID)
        {
            // Reads only the renderer's first material with the same fallback order, returning
            // white when none of the properties exist.
            Material vMaterial = GetObjectMaterial(coRenderer);
            if (vMaterial.HasProperty(strColorID))
                return vMaterial.GetColor(strColorID);
            else if (strColorID != "_Color" && vMaterial.HasProperty("_Color"))
                return vMaterial.color;
            else if (strColorID != "_TintColor" && vMaterial.HasProperty("_TintColor"))
                return vMaterial.GetColor("_TintColor");
            else
                return Color.white;
        }


        Material GetObjectMaterial(Renderer coRenderer)
        {
            return coRenderer.material;
        }

        Material[] GetObjectMaterials(Renderer coRenderer)
        {
            return coRenderer.materials;
        }
    }

    /// <summary>
    /// Editor helper that fills the four arrays from all children, inactive ones included,
    /// excluding renderers owned by text, sprite or image objects and applying the same material
    /// filter as AddGameObject.
    /// </summary>
    [ContextMenu("Find Renderers")]
    public void FindRenderers()
    {
        List<Renderer> vRenderer = new List<Renderer>();
        vRenderer.AddRange(gameObject.GetComponentsInChildren<MeshRenderer>(true));

        _TextRenderers = gameObject.GetComponentsInChildren<TextMesh>(true);
        _SpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        _ImageRenderers = gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);

        for (int i = 0; i < _TextRenderers.Length; i++)
        {
            vRenderer.Remove(_TextRenderers[i].GetComponent<Renderer>());
        }
        for (int i = 0; i < _SpriteRenderers.Length; i++)
        {
            vRenderer.Remove(_SpriteRenderers[i].GetComponent<Renderer>());
        }
        for (int i = 0; i < _ImageRenderers.Length; i++)
        {
            vRenderer.Remove(_ImageRenderers[i].GetComponent<Renderer>());
        }
        for (int i = vRenderer.Count - 1; i >= 0; i--)
        {
            if (vRenderer[i].sharedMaterial == null || (!vRenderer[i].sharedMaterial.HasProperty(_ColorID) && vRenderer[i].sharedMaterial.HasProperty("_Color") && vRenderer[i].sharedMaterial.HasProperty("_TintColor")))
            {
                vRenderer.RemoveAt(i);
            }
        }
        _Renderers = vRenderer.ToArray();
    }

    /// <summary>
    /// Any inspector edit forces Init to rebuild the entries on the next Alpha change.
    /// </summary>
    private void OnValidate()
    {
        m_bInitPerformed = false;
    }

    /// <summary>
    /// Calls are compiled only when UNITY_EDITOR is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    protected static void Log(string strLog)
    {
        Debug.Log(strLog);
    }
}
