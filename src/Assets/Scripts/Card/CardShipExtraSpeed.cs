/// <summary>
/// Runs the base collection handling before raising the static EventCollected when it has
/// subscribers; GetValue reports _SpeedModificator, which defaults to 0.1.
/// </summary>
public class CardShipExtraSpeed : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _SpeedModificator = 0.1f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _SpeedModificator;
    }
}
