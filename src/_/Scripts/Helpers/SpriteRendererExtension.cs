/*
 * Color helpers for SpriteRenderer that keep two targets apart. The Material methods change the
 * color of the renderer's material, while GetColor, SetColor and SetColorKeepAlpha use the
 * SpriteRenderer's own color.
 */
using UnityEngine;

public static class SpriteRendererExtension
{
    public static void SetMaterialColor(this SpriteRenderer coSpriteRenderer, Color vColor)
    {
        coSpriteRenderer.material.color = vColor;
    }

    public static void SetMaterialColor(this SpriteRenderer coSpriteRenderer, SOColor vColor)
    {
        coSpriteRenderer.SetMaterialColor(vColor._Color);
    }

    public static Color GetColor(this SpriteRenderer coSpriteRenderer)
    {
        return coSpriteRenderer.color;
    }

    public static void SetColorKeepAlpha(this SpriteRenderer coSpriteRenderer, Color vColor)
    {
        // Keeps the current alpha and takes only red, green and blue from the argument.
        vColor.a = coSpriteRenderer.color.a;
        coSpriteRenderer.color = vColor;
    }

    public static void SetColor(this SpriteRenderer coSpriteRenderer, SOColor vColor)
    {
        coSpriteRenderer.color = vColor._Color;
    }

    public static void SetColorKeepAlpha(this SpriteRenderer coSpriteRenderer, SOColor vColor)
    {
        coSpriteRenderer.SetColorKeepAlpha(vColor._Color);
    }

    public static void SetMaterialAlphaKeepColor(this SpriteRenderer coSpriteRenderer, float fAlpha)
    {
        // Changes only the alpha of the material color.
        Color vColor = coSpriteRenderer.material.color;
        vColor.a = fAlpha;
        coSpriteRenderer.material.color = vColor;
    }
}
