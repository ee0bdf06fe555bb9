/*
 * Copilot variant that returns _ModifierValue as BulletSpeedMultiplier; StageParams takes the
 * Mathf.Min of it and its global multiplier.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_SlowBullets : Copilot
{
    [Comment("ModifierValue to wartosc spowolnienia")]
    public int komentarz;

    public override float BulletSpeedMultiplier
    {
        get
        {
            return _ModifierValue;
        }
    }
}
