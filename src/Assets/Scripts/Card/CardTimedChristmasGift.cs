/// <summary>
/// All three availability checks return false, so no stage or difficulty offers this card.
/// </summary>
public class CardTimedChristmasGift : TTimedCard
{
    /// <summary>
    /// If this card can be shown to the player.
    /// </summary>
	public override bool IsAvailable()
	{
		return false;
	}

	protected override bool IsAvailableAtNormalStage (int nStageNr, EGameDifficulty eDifficulty)
	{
		return false;
    }

    public override bool IsAvailableAtStage(GameSettings.EStageType eStageType, EGameDifficulty eDifficulty, int nStageNr)
    {
        return false;
    }
}
