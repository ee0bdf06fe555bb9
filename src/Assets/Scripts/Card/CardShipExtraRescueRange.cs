/// <summary>
/// Runs the base collection handling before raising the static EventCollected when it has
/// subscribers; GetValue reports _RangeModificator, which defaults to 0.05.
/// </summary>
public class CardShipExtraRescueRange : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _RangeModificator = 0.05f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _RangeModificator;
    }
}
