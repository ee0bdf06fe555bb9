/*
 * Copilot variant that only reports PointsForPowerups as true; _ModifierValue is left for readers
 * of this copilot.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_Points : Copilot
{
    [Comment("ModifierValue to wartosc punktowa skrzynek")]
    public int komentarz;

    public override bool PointsForPowerups
    {
        get { return true; }
    }
}
