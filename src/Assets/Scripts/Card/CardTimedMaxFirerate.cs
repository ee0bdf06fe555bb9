/// <summary>
/// Raises EventCollected after the base collection handling when subscribed; GetValue converts the
/// integer _NumFirerate, 9 by default, to a float.
/// </summary>
public class CardTimedMaxFirerate : TTimedCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    public int _NumFirerate = 9;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    public override float GetValue()
    {
        return _NumFirerate;
    }
}
