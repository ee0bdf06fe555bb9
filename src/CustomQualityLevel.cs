/// <summary>
/// Three quality tiers; with implicit values High is 0 and Fantastic is 2.
/// </summary>
public enum CustomQualityLevel
{
    High,
    VeryHigh,
    Fantastic
}
