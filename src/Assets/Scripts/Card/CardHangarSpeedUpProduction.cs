/// <summary>
/// Never offered through IsAvailable; collecting it raises the static EventCollected after base
/// handling.
/// </summary>
public class CardHangarSpeedUpProduction : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _ProductionSpeedModificator = 0.05f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        // A static event with no subscribers is null, so the check prevents a
        // NullReferenceException.
        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _ProductionSpeedModificator;
    }

    /// <summary>
    /// Whether this card can be show to the player.
    /// </summary>
    public override bool IsAvailable()
    {
        // Never offered, whatever the base rules decide.
        return false;
    }
}
