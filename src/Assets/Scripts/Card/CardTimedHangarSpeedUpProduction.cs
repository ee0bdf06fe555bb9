/// <summary>
/// Raises EventCollected after the base collection handling and EventFinished after the base finish
/// handling, each only when it has subscribers. GetValue returns _ProductionSpeedModificator, which
/// defaults to 0.5. IsAvailable returns false without consulting the base check, so the card always
/// reports itself unavailable.
/// </summary>
public class CardTimedHangarSpeedUpProduction : TTimedCard
{
    public static event System.Action EventCollected;
    public static event System.Action EventFinished;

    [UnityEngine.Header("Specific Card Data")]
    public float _ProductionSpeedModificator = 0.5f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override void EvTimeCardFinished()
    {
        base.EvTimeCardFinished();

        if (EventFinished != null) EventFinished();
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
        return false;
    }
}
