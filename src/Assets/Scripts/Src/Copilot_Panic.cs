/*
 * Copilot variant that turns on PanicButton and stores the threshold arrays and probabilities tied
 * to it; the class only holds these values and computes nothing from them.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_Panic : Copilot
{
    /// <summary>
    /// These arrays do nothing here; whoever reads them decides their indexing and length.
    /// </summary>
    public float[] _ShieldDmgTrigger;
    public float[] _MegabombCountTrigger;
    public float[] _NearDistance;
    public float[] _VeryNearDistance;

    [Comment("ModifierValue to okres sprawdzania niebiezpieczenstw\n\nTechnik sprawdza bullety/samoloty co tyle sekund\n\nproponuje ustawic 0.2, czyli 5 razy na sekunde\n\nJest to tez prawdopodobienstwo odpalenia powerupa w danym sprawdzeniu\n\nShield Dmg Trigger - sila pociskow dookola, ktore odpalaja shielda\nMegabomb Count Trigger - ilosc pociskow na ekranie do odpalenia megabomby")]
    public int komentarz;

    /// <summary>
    /// Range limits these inspector values to 0..1, which suits probabilities.
    /// </summary>
    [Range(0f,1f)]
    public float _DeathSpotMegabombProbability = 0.75f;

    [Range(0f,1f)]
    public float _LaserProbability = 0.5f;

    [Range(0f,1f)]
    public float _LuckyShieldProbability = 0.5f;

    [Range(0f,1f)]
    public float _KamikazeShieldProbability = 0.5f;

    /// <summary>
    /// Unlike the probabilities above, this field has no Range limit.
    /// </summary>
    public float _FailedProbabilityCheckTimer = 1;

    public override bool PanicButton
    {
        get { return true; }
    }
}
