/// <summary>
/// Runs the base collection handling, then raises the static EventCollected if it has subscribers;
/// GetValue returns _RegenSpeed, which defaults to 0.01.
/// </summary>
public class CardHealthRegenSpeed : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public float _RegenSpeed = 0.01f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _RegenSpeed;
    }
}
