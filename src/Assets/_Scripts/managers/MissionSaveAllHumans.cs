/*
 * Requires every human in the stage to be rescued. The first lost human raises the failure event
 * immediately. At stage completion or game over, m_bCompleted is true only when the rescued count
 * equals the stage total, and EndMission then detaches the handlers.
 */
using UnityEngine;

public class MissionSaveAllHumans : TMission 
{
	void OnDestroy()
	{
        Stage.EventGameOver -= this.EvGameOver;
        Stage.EventStageCompleted -= this.EvGameOver;
        Human.EventLostInAction -= this.EvHumanLostInAction;
	}
	//---------------------------------------------
	public override void StartMission(string strMissionID)
	{
		base.StartMission(strMissionID);

		Stage.EventGameOver += this.EvGameOver;
        Stage.EventStageCompleted += this.EvGameOver;
		Human.EventLostInAction += this.EvHumanLostInAction;
	}
	//-------------------------------------------------
	public override void EndMission()
	{
		base.EndMission();

        Stage.EventGameOver -= this.EvGameOver;
        Stage.EventStageCompleted -= this.EvGameOver;
		Human.EventLostInAction -= this.EvHumanLostInAction;
	}
	//-------------------------------------------------
    private void EvGameOver()
    {
        // Exact equality. A stage with 0 humans and 0 rescued also counts as completed.
        m_bCompleted = Stage.singleton._Stats_HumanRescued == Stage.singleton._Stats_HumansTotal;
        EndMission();
    }

	//-------------------------------------------------
	private void EvHumanLostInAction(Human coHuman)
	{
		// Detached first, so a second lost human does not raise the failure again.
		Human.EventLostInAction -= this.EvHumanLostInAction;
		FireEventMissionFailed();
	}
}
