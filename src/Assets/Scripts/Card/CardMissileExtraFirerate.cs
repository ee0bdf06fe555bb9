/// <summary>
/// On collection it runs the base handling, then raises the static EventCollected if anyone
/// subscribed; GetValue returns _TimeModificator, which defaults to 0.9.
/// </summary>
public class CardMissileExtraFirerate : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _TimeModificator = 0.9f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _TimeModificator;
    }
}
