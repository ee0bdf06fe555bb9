/*
 * Color helpers for materials that keep their color in either _Color or _TintColor. Each method
 * uses _Color when the shader has it and otherwise reads or writes _TintColor. The KeepAlpha
 * variants replace only red, green and blue, and SetAlphaKeepColor replaces only alpha.
 */
using UnityEngine;

public static class MaterialExtension
{
    public static Color GetColor(this Material coMaterial)
    {

        if (coMaterial.HasProperty("_Color"))
        {
            return coMaterial.color;
        }
        else
        {
            return coMaterial.GetColor("_TintColor");
        }

    }

    public static void SetColor(this Material coMaterial, Color coColor)
    {

        if (coMaterial.HasProperty("_Color"))
        {
            coMaterial.color = coColor;
        }
        else
        {
            coMaterial.SetColor("_TintColor", coColor);
        }

    }

    /// <summary>
    /// The SOColor overloads pass its _Color field on to the Color versions.
    /// </summary>
    public static void SetColor(this Material coMaterial, SOColor coColor)
    {
        coMaterial.SetColor(coColor._Color);
    }

    public static void SetColorKeepAlpha(this Material coMaterial, Color coColor)
    {

        if (coMaterial.HasProperty("_Color"))
        {
            // Example: writing opaque red onto a material at alpha 0.3 gives red at alpha 0.3.
            coColor.a = coMaterial.color.a;
            coMaterial.color = coColor;
        }
        else
        {
            coColor.a = coMaterial.GetColor("_TintColor").a;
            coMaterial.SetColor("_TintColor", coColor);
        }

    }

    /// <summary>
    /// Uses the named property directly, without choosing between _Color and _TintColor.
    /// </summary>
    public static void SetColorKeepAlpha(this Material coMaterial, Color coColor, string strPropertyName)
    {

        coColor.a = coMaterial.GetColor(strPropertyName).a;
        coMaterial.SetColor(strPropertyName, coColor);
    }

    public static void SetColorKeepAlpha(this Material coMaterial, SOColor coColor)
    {
        coMaterial.SetColorKeepAlpha(coColor._Color);
    }

    public static void SetColorKeepAlpha(this Material coMaterial, SOColor coColor, string strPropertyName)
    {
        coMaterial.SetColorKeepAlpha(coColor._Color, strPropertyName);
    }

    public static void SetAlphaKeepColor(this Material coMaterial, float fAlpha)
    {

        if (coMaterial.HasProperty("_Color"))
        {
            Color coColor = coMaterial.color;
            coColor.a = fAlpha;
            coMaterial.color = coColor;
        }
        else
        {
            Color coColor = coMaterial.GetColor("_TintColor");
            coColor.a = fAlpha;
            coMaterial.SetColor("_TintColor", coColor);
        }
    }
}
