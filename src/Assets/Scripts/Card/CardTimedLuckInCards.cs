public class CardTimedLuckInCards : TTimedCard
{
    public static event System.Action EventCollected;

    [UnityEngine.Header("Specific Card Data")]
    [UnityEngine.Range(0.0f, 1.0f)]
    public float _LuckModificator = 0.5f;

    public override void EvCollectedCard()
    {
        base.EvCollectedCard();

        // The flag is set before EventCollected fires, so handlers already see it as 1.
        PlayerPrefsWrapper.SetIntSecure("TCCG", 1);

        if (EventCollected != null) EventCollected();
    }

    public override void EvTimeCardFinished()
    {
        base.EvTimeCardFinished();
        
        // The flag is cleared only here, so it stays 1 for the card's whole run.
        PlayerPrefsWrapper.SetIntSecure("TCCG", 0);
    }

    public override float GetValue()
    {
        return _LuckModificator;
    }

    /// <summary>
    /// Whether this card can be show to the player.
    /// </summary>
    public override bool IsAvailable()
    {
        //are there any more permanent cards to collect, then it makes little sense to collect this card again
        return base.IsAvailable() && ((NumCollected == 0) || (TSingleton<CardsManager>.singleton.GetNumAvailablePermanentCards() > 0));
    }
}
