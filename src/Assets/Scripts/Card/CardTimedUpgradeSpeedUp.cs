public class CardTimedUpgradeSpeedUp : TTimedCard
{
    public static event System.Action EventCollected;
    /// <summary>
    /// Raised on finish in place of the base finish handling.
    /// </summary>
    public static event System.Action EventFinished;

    /// <summary>
    /// Range limits only the Inspector slider; values set from code are not clamped.
    /// </summary>
    [UnityEngine.Header("Specific Card Data")]
    [UnityEngine.Range(0.0f, 1.0f)]
    public float _UpgradeSpeedModificator = 0.5f;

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

    /// <summary>
    /// Hide EV_TIMECARDS_FINISH message from the player.
    /// </summary>
    public override void EvTimeCardFinished()
    {
        // Base is not called, so EventFinished is the only thing that runs when the timed card
        // ends.
        if (EventFinished != null) EventFinished();
    }

    /// <summary>
    /// Whether this card can be show to the player.
    /// </summary>
    public override bool IsAvailable()
    {
        //are there any more upgradable things, then it makes no sense to collect this card again
        return base.IsAvailable() && ((NumCollected == 0) || (TSingleton<UpgradeManager>.singleton.CanUpgradeAnything));
    }
}
