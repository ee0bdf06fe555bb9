/*
 * Puts localized text on a TextMesh and keeps it sized to a box. On enable it waits for the
 * localization manager, reads the font weight from the current font, then listens for language
 * changes. Each new language swaps font, material and character size through
 * UpdateFontAndMaterial, reloads the string through UpdateText, and rescales characters through
 * UpdateCharacterSize so the bounds fit _MaxSize without exceeding _MaxCharacterSize. Init
 * captures the base font, material and sizes, and each entry point runs it first when
 * isInitialised is false.
 */
using System;
using UnityEngine;

[RequireComponent(typeof (TextMesh), typeof (MeshRenderer))]
public class LocalizationTextMesh : MonoBehaviour
{
    public TextMesh _TextMesh;
    public string _TextID;
    public bool _UseMaterialLightOn;

    /// <summary>
    /// Character size and max character size as first read by Init; each language applies its
    /// scales to these values, not to the current ones, so switching languages does not compound
    /// the scales.
    /// </summary>
    protected float m_fBaseCharacterSize;
    protected float m_fSelectedCharacterSize;
    protected float m_fBase_MaxCharacterSize;

    protected Renderer m_coRenderer;
    protected Font m_CODefaultFont;
    protected Material m_CODefaultMaterial;
    protected TextMesh m_coTextMesh;
    /// <summary>
    /// Starts at the enum's default value, and EvNewLanguageLoaded does nothing for a language
    /// equal to it, including that default on the first call.
    /// </summary>
    protected LocalizationManager.ELanguageID m_eCurrLanguage;

    /// <summary>
    /// Upper bound for characterSize after fitting; each language rescales it from the value Init
    /// recorded.
    /// </summary>
    public float _MaxCharacterSize = 1.0f;
    /// <summary>
    /// World-space width and height that the rendered bounds are fitted into; only x and y are used
    /// for fitting.
    /// </summary>
    public Vector3 _MaxSize = new Vector3(2.0f, 2.0f, 0);

    /// <summary>
    /// Selects medium or bold fonts in InitFont, and is set automatically when the current font
    /// matches one of the manager's defaults.
    /// </summary>
    public eFontWeight m_FontWeight;
    /// <summary>
    /// When false, language changes keep the current text and only change font and size, while
    /// assigning TextID still reloads the text.
    /// </summary>
    public bool UpdateTextOnLanguageChange = true;
    protected bool isInitialised;

    public event Action<LocalizationTextMesh> EventNewLanguageLoaded;

    public virtual string TextID
    {
        get { return _TextID; }
        // Assigning forces the string to reload even when UpdateTextOnLanguageChange is false.
        set { _TextID = value; UpdateText(true); }
    }

    public virtual string Text
    {
        get { if (CoTextMesh != null) return CoTextMesh.text; else return string.Empty; }
        set { CoTextMesh.text = value; UpdateCharacterSize(); }
    }

    TextMesh CoTextMesh
    {
        // Uses the assigned _TextMesh when there is one, otherwise this object's TextMesh, and
        // caches the result.
        get { if (m_coTextMesh == null) m_coTextMesh = _TextMesh ? _TextMesh : gameObject.GetComponent<TextMesh>(); return m_coTextMesh; }
    }

    Renderer CoRenderer
    {
        get { if (m_coRenderer == null) m_coRenderer = CoTextMesh.GetComponent<Renderer>(); return m_coRenderer; }
    }

    protected virtual void Awake()
    {
        if (!isInitialised)
        {
            Init();
        }
    }

    protected virtual void Init()
    {
        // Reading Renderer.material gives this renderer its own material instance, and the
        // default-language case restores that instance.
        m_CODefaultFont = CoTextMesh.font;
        m_CODefaultMaterial = CoRenderer.material;
        m_fBaseCharacterSize = CoTextMesh.characterSize;
        m_fBase_MaxCharacterSize = _MaxCharacterSize;

        isInitialised = true;
    }

    void OnDestroy()
    {
        LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
        LocalizationManager.EventInitCompleted -= EvLocalizationManagerInitCompleted;
    }

    void OnDisable()
    {
        LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
        LocalizationManager.EventInitCompleted -= EvLocalizationManagerInitCompleted;
    }

    void OnEnable()
    {
        // If the manager already exists, its state is applied right away instead of waiting for
        // the init event.
        if (LocalizationManager.IsSingletonCreated)
        {
            EvLocalizationManagerInitCompleted();
        }

        LocalizationManager.EventInitCompleted -= EvLocalizationManagerInitCompleted;
        LocalizationManager.EventInitCompleted += EvLocalizationManagerInitCompleted;
    }

    void EvLocalizationManagerInitCompleted()
    {
        LocalizationManager.EventInitCompleted -= EvLocalizationManagerInitCompleted;

        // auto identify the font weight
        if (CoTextMesh.font == LocalizationManager.singleton._DefaultMediumFont)
        {
            m_FontWeight = eFontWeight.medium;
        }
        else if (CoTextMesh.font == LocalizationManager.singleton._DefaultBoldFont)
        {
            m_FontWeight = eFontWeight.bold;
        }


        // Removing the handler before adding it avoids a double subscription, and the direct call
        // then applies the language that is currently selected.
        LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
        LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
        EvNewLanguageLoaded(LocalizationManager.singleton.SelectedLanguage);
    }

    protected void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
    {
        // Only an actual change of language does work. Font and material change even on an
        // inactive object, but the text reload and EventNewLanguageLoaded wait until the object is
        // active.
        if (m_eCurrLanguage != eLanguageID)
        {
            m_eCurrLanguage = eLanguageID;
            UpdateFontAndMaterial(eLanguageID);
            if (gameObject.activeInHierarchy)
            {
                UpdateText(false);
                if (EventNewLanguageLoaded != null)
                {
                    EventNewLanguageLoaded(this);
                }
            }
        }
    }

    public virtual void UpdateFontAndMaterial(LocalizationManager.ELanguageID eLanguageID)
    {
        if (!isInitialised)
        {
            Init();
        }

        // The listed languages load their own fonts through InitFont, and every other language
        // goes back to the font, material and sizes that Init captured.
        switch (eLanguageID)
        {
            case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED:
                {
                    InitFont(eLanguageID);
                    break;
                }
            case LocalizationManager.ELanguageID.JAPANESE:
                {
                    InitFont(eLanguageID);
                    break;
                }
            case LocalizationManager.ELanguageID.KOREAN:
                {
                    InitFont(eLanguageID);
                    break;
                }
            case LocalizationManager.ELanguageID.VIETNAMESE:
                {
                    InitFont(eLanguageID);
                    break;
                }
            case LocalizationManager.ELanguageID.RUSSIAN:
                {
                    InitFont(eLanguageID);
                    break;
                }
            case LocalizationManager.ELanguageID.TURKISH:
                {
                    InitFont(eLanguageID);
                    break;
                }
            default:
                {
                    CoTextMesh.font = m_CODefaultFont;
                    CoRenderer.material = m_CODefaultMaterial;
                    CoRenderer.material.mainTexture.filterMode = FilterMode.Bilinear;
                    // A fontSize of 0 makes the TextMesh use the font's own size, and both
                    // character sizes return to their Init values.
                    CoTextMesh.fontSize = 0;
                    CoTextMesh.characterSize = m_fBaseCharacterSize*1f;
                    _MaxCharacterSize = m_fBase_MaxCharacterSize*1f;
                    break;
                }
        }
    }


    protected void InitFont(LocalizationManager.ELanguageID eLanguageID)
    {
        LocalizationManager.LanguageData pFontData = null;
        pFontData = LocalizationManager.singleton.GetFontData(eLanguageID);

        Font pFont = null;
        Material pMaterial = null;

        // Picks the language's font for the current weight; with _UseMaterialLightOn, the
        // language's light-on material replaces the font's own material.
        if (m_FontWeight == eFontWeight.medium)
        {
            pFont = pFontData._FontMedium;
            if (pFont != null)
            {
                pMaterial = _UseMaterialLightOn ? pFontData._MaterialFontMediumLightOn : pFont.material;
            }
        }

        if (m_FontWeight == eFontWeight.bold)
        {
            pFont = pFontData._FontBold;
            if (pFont != null)
            {
                pMaterial = _UseMaterialLightOn ? pFontData._MaterialFontBoldLightOn : pFont.material;
            }
        }

        // A weight other than medium or bold, or a missing font, falls back to the built-in Arial
        // font and its material.
        if (pFont == null)
        {
            pFont = Resources.GetBuiltinResource(typeof (Font), "Arial.ttf") as Font;
            pMaterial = pFont.material;
        }

        CoTextMesh.font = pFont;
        CoTextMesh.GetComponent<Renderer>().material = pMaterial;

        CoTextMesh.fontSize = pFontData._FontSize;
        // Scales apply to the Init values, so a base characterSize of 0.1 with a
        // _CharacterSizeScale of 1.5 gives 0.15, whatever languages came before.
        CoTextMesh.characterSize = m_fBaseCharacterSize*pFontData._CharacterSizeScale;
        _MaxCharacterSize = m_fBase_MaxCharacterSize*pFontData._MaxCharacterSizeScale;
    }


    protected virtual void UpdateText(bool forceUpdate = false)
    {
        if (!isInitialised)
        {
            Init();
        }

        // forceUpdate is true from the TextID setter, while language events pass false.
        if (UpdateTextOnLanguageChange || forceUpdate)
        {
            CoTextMesh.text = LocalizationManager.singleton.GetText(_TextID);
        }

        // Empty text has no bounds to measure, so sizing is skipped.
        if (CoTextMesh.text.Length > 0)
        {
            UpdateCharacterSize();
        }
    }

    protected virtual void UpdateCharacterSize()
    {
        if (!isInitialised)
        {
            Init();
        }

        // Scales by the smaller of the two axis ratios between _MaxSize and the world-space
        // bounds, which can grow or shrink the text, then caps the result at _MaxCharacterSize.
        // For example, bounds of 4 by 1 with a _MaxSize of 2 by 2 give ratios of 0.5 and 2, so a
        // characterSize of 0.2 becomes 0.1.
        Vector3 size = CoRenderer.bounds.size;
        // Needs a TextID and non-zero bounds, otherwise the size is left unchanged.
        if (!string.IsNullOrEmpty(_TextID) && size.x > 0 && size.y > 0)
        {
            // apply max size from script settings
            float adjustScaler = _MaxSize.x/size.x;
            if (adjustScaler > _MaxSize.y/size.y)
            {
                adjustScaler = _MaxSize.y/size.y;
            }

            CoTextMesh.characterSize *= adjustScaler;

            // apply max char size
            if (CoTextMesh.characterSize > _MaxCharacterSize)
            {
                CoTextMesh.characterSize = _MaxCharacterSize;
            }
        }
    }

    public void ForceUpdateCharacterSize()
    {
        if (!isInitialised)
        {
            Init();
        }

        // Performs the same fit as UpdateCharacterSize, but measures with rotation set to identity
        // so the axis-aligned bounds match the unrotated text, and does not require a TextID.
        Quaternion keepRot = gameObject.transform.rotation;
        gameObject.transform.rotation = Quaternion.identity;
        Vector3 size = CoRenderer.bounds.size;
        gameObject.transform.rotation = keepRot;

        if (size.x > 0 && size.y > 0)
        {
            // apply max size from script settings
            float adjustScaler = _MaxSize.x/size.x;
            if (adjustScaler > _MaxSize.y/size.y)
            {
                adjustScaler = _MaxSize.y/size.y;
            }

            CoTextMesh.characterSize *= adjustScaler;

            // apply max char size
            if (CoTextMesh.characterSize > _MaxCharacterSize)
            {
                CoTextMesh.characterSize = _MaxCharacterSize;
            }
        }
    }

    protected virtual void OnDrawGizmos()
    {
        if (CoTextMesh)
        {
            Vector3 posText = CoTextMesh.transform.position;
            Vector3 posSize = CoTextMesh.transform.position;

            // The transform position is the text's anchor point, so each case moves it by half a
            // size toward the centre of the text bounds and of the _MaxSize box; MiddleCenter is
            // already the centre.
            switch (CoTextMesh.anchor)
            {
                case TextAnchor.LowerLeft:
                    posText.x += CoTextMesh.GetComponent<Renderer>().bounds.size.x / 2;
                    posText.y += CoTextMesh.GetComponent<Renderer>().bounds.size.y / 2;
                    posSize.x += _MaxSize.x / 2;
                    posSize.y += _MaxSize.y / 2;
                    break;

                case TextAnchor.LowerCenter:
                    posText.y += CoTextMesh.GetComponent<Renderer>().bounds.size.y / 2;
                    posSize.y += _MaxSize.y / 2;
                    break;

                case TextAnchor.LowerRight:
                    posText.x -= CoTextMesh.GetComponent<Renderer>().bounds.size.x / 2;
                    posText.y += CoTextMesh.GetComponent<Renderer>().bounds.size.y / 2;
                    posSize.x -= _MaxSize.x / 2;
                    posSize.y += _MaxSize.y / 2;
                    break;

                case TextAnchor.MiddleLeft:
                    posText.x += CoTextMesh.GetComponent<Renderer>().bounds.size.x / 2;
                    posSize.x += _MaxSize.x / 2;
                    break;

                case TextAnchor.MiddleCenter:
                    break;

                case TextAnchor.MiddleRight:
                    posText.x -= CoTextMesh.GetComponent<Renderer>().bounds.size.x / 2;
                    posSize.x -= _MaxSize.x / 2;
                    break;

                case TextAnchor.UpperLeft:
                    posText.x += CoTextMesh.GetComponent<Renderer>().bounds.size.x / 2;
                    posText.y -= CoTextMesh.GetComponent<Renderer>().bounds.size.y / 2;
                    posSize.x += _MaxSize.x / 2;
                    posSize.y -= _MaxSize.y / 2;
                    break;

                case TextAnchor.UpperCenter:
                    posText.y -= CoTextMesh.GetComponent<Renderer>().bounds.size.y / 2;
                    posSize.y -= _MaxSize.y / 2;
                    break;

                case TextAnchor.UpperRight:
                    posText.x -= CoTextMesh.GetComponent<Renderer>().bounds.size.x / 2;
                    posText.y -= CoTextMesh.GetComponent<Renderer>().bounds.size.y / 2;
                    posSize.x -= _MaxSize.x / 2;
                    posSize.y -= _MaxSize.y / 2;
                    break;
            }

            // Blue marks the current rendered bounds, and red marks the box they are fitted into.
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(posText, CoTextMesh.GetComponent<Renderer>().bounds.size);

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(posSize, _MaxSize);
        }
    }
}
