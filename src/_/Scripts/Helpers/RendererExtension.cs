/*
 * Swaps a renderer's material and carries over the alpha of the old material's color.
 */
using UnityEngine;

public static class RendererExtension
{

    public static void SetMaterialKeepAlpha(this Renderer coRenderer, Material coMaterial)
    {

        // Does nothing when either object is missing or destroyed.
        if (coRenderer && coMaterial)
        {

            Color coColorOld;
            Color coColorNew;
            string strColorPropertyOld = coRenderer.material.HasProperty("_Color") ? "_Color" : "_TintColor";
            string strColorPropertyNew = coMaterial.HasProperty("_Color") ? "_Color" : "_TintColor";

            // The old color is read before the swap, since afterwards the old material is no
            // longer on the renderer.
            coColorOld = coRenderer.material.GetColor(strColorPropertyOld);
            coRenderer.material = coMaterial;
            coColorNew = coRenderer.material.GetColor(strColorPropertyNew);
            coColorNew.a = coColorOld.a;
            coRenderer.material.SetColor(strColorPropertyNew, coColorNew);

        }

    }

}
