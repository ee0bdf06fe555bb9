/// <summary>
/// Runs the base collection handling, then raises EventCollected when anyone has subscribed.
/// </summary>
public class CardWingman : TCard
{
    public static event System.Action EventCollected;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }
}
