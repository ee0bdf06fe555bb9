/// <summary>
/// Available only if the base check passes and SaveGame.UpgradeLevelMegaBomb is zero or more.
/// </summary>
public class CardMegabombPowerStation : TCard
{
    public override bool IsAvailable()
    {
        return base.IsAvailable() && (SaveGame.UpgradeLevelMegaBomb >= 0);
    }
}
