/*
 * Shows a localized texture on this object's material. Awake takes the renderer's own material
 * instance and subscribes to language changes, Start applies the texture for _TextID, and each
 * language change sets it again as _MainTex.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class LocalizationTexture : MonoBehaviour
{
    public string _TextID;

    private Material m_COMaterial;

    private void Awake()
    {
        m_COMaterial = GetComponent<Renderer>().material;
        LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
    }

    private void OnDestroy()
    {
        LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
    }

    private void Start()
    {
        UpdateText();
    }

    private void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
    {
        UpdateText();
    }

    protected virtual void UpdateText()
    {
        m_COMaterial.SetTexture("_MainTex", LocalizationManager.singleton.GetTextureText(_TextID));
    }
}
