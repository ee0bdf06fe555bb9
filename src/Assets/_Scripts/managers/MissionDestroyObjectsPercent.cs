/*
 * Runs a mission that requires at least _PercentToComplete percent of the stage's units to be
 * destroyed. Each escaped unit that is not marked ignoreStats lowers the best percentage still
 * reachable, and the mission fails early once that drops below the target. At stage completion or
 * game over, the actual destroyed percentage sets m_bCompleted. Handlers are attached in
 * StartMission and detached in EndMission and OnDestroy.
 */
using UnityEngine;

public class MissionDestroyObjectsPercent : TMission 
{
	private int m_nUnitsEscaped = 0;

	//---------------------------------------------------
	public int _PercentToComplete = 90;
	//---------------------------------------------------
	public override string Description
	{
		get
		{
			return string.Format(TSingleton<LocalizationManager>.singleton.GetText(_TextDescriptionID), _PercentToComplete);
		}
	}
	//-------------------------------------------------
	void OnDestroy()
	{
		Stage.EventGameOver -= this.EvGameOver;
		Stage.EventStageCompleted -= this.EvGameOver;
		Enemy.EventEscaped -= this.EvEnemyEscaped;
	}
	//-----------------------------------------------------
	public override void StartMission(string strMissionID)
	{
		base.StartMission(strMissionID);

		Stage.EventGameOver += this.EvGameOver;
		Stage.EventStageCompleted += this.EvGameOver;

		Enemy.EventEscaped += this.EvEnemyEscaped;
	}
	//-----------------------------------------------------
	public override void EndMission()
	{
		base.EndMission();

		Stage.EventGameOver -= this.EvGameOver;
		Stage.EventStageCompleted -= this.EvGameOver;

		Enemy.EventEscaped -= this.EvEnemyEscaped;
	}
	//-----------------------------------------------------
	void EvGameOver ()
	{
		// Floored ratio. For example, 45 destroyed out of 50 gives 90, which passes the default
		// target of 90.
		int nPercentDestroyed = Mathf.FloorToInt((float)Stage.singleton._Stats_UnitsDestroyed / (float)Stage.singleton._Stats_UnitsTotal * 100.0f); // % 
		
		m_bCompleted = nPercentDestroyed >= _PercentToComplete;
		EndMission();
	}

	public override void ForceCompleted()
	{
		// With the target at zero, any percentage passes, so an EvGameOver that runs afterwards
		// sets m_bCompleted to true.
		_PercentToComplete = 0;
		base.ForceCompleted();
	}

	//--------------------------------------------------
	private void EvEnemyEscaped(Enemy coEnemy)
	{
        if (coEnemy.ignoreStats)
        {
            return;
        }
		m_nUnitsEscaped++;
		
		// Assumes every unit that has not escaped will be destroyed. With 50 units and 6 escaped,
		// 44/50 gives 88, which fails the default 90.
		int nUnitsDestroyed = Stage.singleton._Stats_UnitsTotal - m_nUnitsEscaped;
		int nPercentDestroyed = Mathf.FloorToInt((float)nUnitsDestroyed / (float)Stage.singleton._Stats_UnitsTotal * 100.0f); // % 
		
		if(nPercentDestroyed < _PercentToComplete)
		{
			// Detaching here keeps later escapes from raising the failure again.
			Enemy.EventEscaped	-= this.EvEnemyEscaped;
			FireEventMissionFailed();
		}
	}
}
