/*
 * Runs a star-collection mission. Stars are counted as lost when a bonus star goes uncollected or
 * when an enemy whose GetStartNo is positive escapes. The mission fails early once even the best
 * outcome still possible drops below _PercentStarsToComplete. StartMission attaches the handlers,
 * and EndMission and OnDestroy detach them. On stage completion or game over, the floored
 * percentage of stars collected sets m_bCompleted before EndMission runs.
 */
using UnityEngine;

public class MissionCollectStarsPercent : TMission 
{
	/// <summary>
	/// Running count of stars that can no longer be collected. The early-failure check assumes
	/// every other star will still be collected.
	/// </summary>
	private int m_nStarsNotCollected = 0;

	//---------------------------------------------------
	public int _PercentStarsToComplete = 90;
	//---------------------------------------------------
	public override string Description
	{
		get
		{
			// The localized text is used as a format string, and the required percentage fills its
			// first placeholder.
			return string.Format(TSingleton<LocalizationManager>.singleton.GetText(_TextDescriptionID), _PercentStarsToComplete);
		}
	}
	//-----------------------------------------------------
	void OnDestroy()
	{
		Stage.EventGameOver -= this.EvGameOver;
		Stage.EventStageCompleted -= this.EvGameOver;
		BonusStar.EventStarNotCollected	-= this.EvStarNotCollected;
		Enemy.EventEscaped -= this.EvEnemyEscaped;
	}

	public override void StartMission(string strMissionID)
	{
		base.StartMission(strMissionID);

		Stage.EventStageCompleted += this.EvGameOver;
		Stage.EventGameOver += this.EvGameOver;
		BonusStar.EventStarNotCollected += this.EvStarNotCollected;
		Enemy.EventEscaped += this.EvEnemyEscaped;
	}

	//--------------------------------------------------
	public override void EndMission()
	{
		base.EndMission();

		Stage.EventGameOver -= this.EvGameOver;
		Stage.EventStageCompleted -= this.EvGameOver;
		BonusStar.EventStarNotCollected	-= this.EvStarNotCollected;
		Enemy.EventEscaped -= this.EvEnemyEscaped;
	}
	//--------------------------------------------------
	private void EvGameOver()
	{
		// Skipped when the stage has no stars, which avoids a division by zero and leaves
		// m_bCompleted as it was.
		if(Stage.singleton._Stats_StarsTotal > 0)
		{
			m_bCompleted = Stage.singleton._Stats_StarsCollected >= Stage.singleton._Stats_StarsTotal;
            // Floored ratio. For example, 9 of 10 stars gives 90, which meets the default 90,
            // while 17 of 19 gives 89.47, floored to 89, which misses.
            int percentStarsCollected = Mathf.FloorToInt((float)Stage.singleton._Stats_StarsCollected / (float)Stage.singleton._Stats_StarsTotal * 100.0f);
            m_bCompleted = percentStarsCollected >= _PercentStarsToComplete;
		}
		EndMission();
	}
	//-------------------------------------------------
	private void StarsMissed(int nStarsNum)
	{
		m_nStarsNotCollected += nStarsNum;
		// Best case still reachable, counting every star not yet missed as collected. With 20
		// stars and 3 missed, 17/20 gives 85, which is below the default 90 and fails.
		int nStarsCollected = Stage.singleton._Stats_StarsTotal - m_nStarsNotCollected;
		int nStarsPercent = Mathf.FloorToInt((float)nStarsCollected / (float)Stage.singleton._Stats_StarsTotal * 100.0f);
		if(nStarsPercent < _PercentStarsToComplete)
		{
			// Only the star handler is detached, so later missed stars do not raise the failure
			// again. The escape handler stays attached.
			BonusStar.EventStarNotCollected	-= this.EvStarNotCollected;
			FireEventMissionFailed();
		}
	}
	//-------------------------------------------------
	private void EvStarNotCollected(BonusStar coBonusStar)
	{
		StarsMissed(1);
	}
	//-------------------------------------------------
	private void EvEnemyEscaped(Enemy coEnemy)
	{
		// Enemies that carry no stars are ignored. An enemy that does carry stars adds its whole
		// count at once.
		if(coEnemy && coEnemy.GetStartNo() > 0)
		{
			StarsMissed(coEnemy.GetStartNo());
		}	
	}
}
