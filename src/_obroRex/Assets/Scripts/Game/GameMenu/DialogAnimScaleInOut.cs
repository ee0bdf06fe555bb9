/*
 * Shapes the inherited scale animation: progress goes through _AnimCurve, and the result
 * multiplies m_vInitScale.
 */
using UnityEngine;

public class DialogAnimScaleInOut : DialogScaleInOut
{
    public AnimationCurve _AnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    protected override void SetScale(float fScale)
    {
        m_COTransform.localScale = m_vInitScale * _AnimCurve.Evaluate(fScale);
    }
}
