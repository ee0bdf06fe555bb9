/// <summary>
/// Available only when the base check passes and UpgradeLevelLaser is non-negative.
/// </summary>
public class CardLaserPowerStation : TCard
{
    public override bool IsAvailable()
    {
        return base.IsAvailable() && (SaveGame.UpgradeLevelLaser >= 0);
    }
}
