/// <summary>
/// After the base collection handling it raises EventCollected if subscribed, and GetValue returns
/// _ForceModificator (default 0.1). IsAvailable requires both the base check and a
/// SaveGame.UpgradeLevelMegaBomb of zero or more, so a negative level makes it unavailable.
/// </summary>
public class CardTimedMegabombExtraForce : TTimedCard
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

    /// <summary>
    /// Whether this card can be show to the player.
    /// </summary>
    public override bool IsAvailable()
    {
        return base.IsAvailable() && (SaveGame.UpgradeLevelMegaBomb >= 0);
    }
}
