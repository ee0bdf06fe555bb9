/// <summary>
/// Adds nothing to TTimedCard, so all its behaviour comes from the base.
/// </summary>
public class CardTimedRandomPowerup : TTimedCard
{
}
