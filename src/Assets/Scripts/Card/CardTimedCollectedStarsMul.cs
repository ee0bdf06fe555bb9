/// <summary>
/// This timed card runs the TTimedCard collection handling, then raises EventCollected if it has
/// subscribers; GetValue reports _CollectedStarsModificator, which defaults to 1.5.
/// </summary>
public class CardTimedCollectedStarsMul : TTimedCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _CollectedStarsModificator = 1.5f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _CollectedStarsModificator;
    }
}
