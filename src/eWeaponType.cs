/// <summary>
/// Weapon kinds; none is 0, so the default value means no weapon.
/// </summary>
public enum eWeaponType
{
    none,
    SingleShot,
    DoubleShot,
    TripleShot,
    Laser,
    Missile,
    Wave,
    Flamethrower,
    MegaBomb,
    Lightning,
    ShieldCharger
}
