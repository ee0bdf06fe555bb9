/*
 * Fits text as its base class does, but measures at a fixed world scale. Awake records lossyScale,
 * and each resize temporarily unparents the object, applies that scale and clears rotation before
 * the base fit runs, then restores parent, scale and rotation.
 */
using UnityEngine;

public class LocalizationTextMeshManualResize : LocalizationTextMesh
{
    private Vector3 m_vBaseLossyScale;

    protected override void Awake() {

        base.Awake();

        m_vBaseLossyScale = transform.lossyScale;
    }

    /// <summary>
    /// Reapplies the current language's font and sizes, then refreshes and refits the text.
    /// </summary>
    public void ManualScaleUpdate() {

        UpdateFontAndMaterial(m_eCurrLanguage);
        UpdateText();
    }

    protected override void UpdateCharacterSize()
    {
        if (!isInitialised)
        {
            Init();
        }

        MeshRenderer myRenderer = (MeshRenderer)GetComponent<MeshRenderer>();

        Transform savedParent = transform.parent;
        Vector3 savedLocalScale = transform.localScale;
        transform.parent = null;
        transform.localScale = m_vBaseLossyScale;

        Quaternion keepRot = transform.rotation;
        transform.rotation = Quaternion.identity;
        base.UpdateCharacterSize();
        transform.rotation = keepRot;

        transform.parent = savedParent;
        transform.localScale = savedLocalScale;
    }
}
