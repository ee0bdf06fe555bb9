/// <summary>
/// Raises EventCollected after the base collection handling if it has subscribers. GetValue returns
/// _PriceModificator, which the Inspector limits to the range 0 to 1 and which defaults to 0.1.
/// </summary>
public class CardUpgradeLowerPrice : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    [UnityEngine.Range(0.0f, 1.0f)]
    public float _PriceModificator = 0.1f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    /// <summary>
    /// Modificator for upgrade price. 0% mean standard price, 100% free..
    /// </summary>
    public override float GetValue()
    {
        return _PriceModificator;
    }
}
