/// <summary>
/// Three station kinds; Megabomb is 0 and so the default value.
/// </summary>
public enum PowerStationType
{
    Megabomb,
    EnergyShield,
    Laser
}
