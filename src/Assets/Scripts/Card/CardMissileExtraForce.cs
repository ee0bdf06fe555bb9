/// <summary>
/// On collection it runs the base handling, then raises the static EventCollected if anyone
/// subscribed; GetValue returns _ForceModificator, which defaults to 0.1.
/// </summary>
public class CardMissileExtraForce : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _ForceModificator = 0.1f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _ForceModificator;
    }
}
