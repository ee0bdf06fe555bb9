/*
 * Exposes a color gradient and two flags in the inspector, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogGradientControl : MonoBehaviour
{
    public Gradient _ColorGradient;
    public bool _UseGradient;         
    public bool _StaticGradient;

    const int GRADIENT_KEYS_NUM = 64;
}
