/*
 * Fails the mission as soon as any killed enemy is not a Boss; otherwise it reports success when
 * the stage completes or ends in game over. m_bMissionCompleted starts true. EndMission copies it
 * into m_bCompleted before the base call and then detaches all three handlers.
 */
using UnityEngine;

public class MissionKillOnlyBoss : TMission
{
    bool m_bMissionCompleted = true;

    void OnDestroy()
    {
        Enemy.onKilledEvent -= EvEnemyDestroyed;
        Stage.EventStageCompleted -= this.EvGameOver;
        Stage.EventGameOver -= this.EvGameOver;
    }

    void EvEnemyDestroyed(Enemy coEnemy)
    {
        // Any kill of an enemy that is not a Boss ends the mission at once as failed.
        if (!(coEnemy is Boss))
        {
            m_bMissionCompleted = false;
            EndMission();
        }
    }

    void EvGameOver()
    {
        EndMission();
    }
    //-----------------------------------------------------
    public override void StartMission(string strMissionID)
    {
        base.StartMission(strMissionID);

        Enemy.onKilledEvent += this.EvEnemyDestroyed;
        Stage.EventStageCompleted += this.EvGameOver;
        Stage.EventGameOver += this.EvGameOver;
    }
    //-------------------------------------------------
    public override void EndMission()
    {
        m_bCompleted = m_bMissionCompleted;
        base.EndMission();

        Enemy.onKilledEvent -= this.EvEnemyDestroyed;
        Stage.EventStageCompleted -= this.EvGameOver;
        Stage.EventGameOver -= this.EvGameOver;
    }
}
