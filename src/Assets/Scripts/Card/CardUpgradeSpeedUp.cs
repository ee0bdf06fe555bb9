/// <summary>
/// Raises EventCollected after the base collection handling if it has subscribers; GetValue returns
/// _UpgradeSpeedModificator, which the Inspector limits to 0 through 1 (default 0.05).
/// </summary>
public class CardUpgradeSpeedUp : TCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    [UnityEngine.Range(0.0f, 1.0f)]
    public float _UpgradeSpeedModificator = 0.05f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        if (EventCollected != null) EventCollected();
    }

    /// <summary>
    /// Modificator for upgrade speed.
    /// </summary>
    public override float GetValue()
    {
        return _UpgradeSpeedModificator;
    }
}
