/*
 * Runs a no-damage mission for Player.singleton and Player.secondPlayer. StartMission chooses
 * between two handler pairs based on m_bCompleted. When it is false, damage or destruction also
 * clears m_bMissionCompleted. When it is true, the alternate handlers raise the failure event
 * without touching that flag. Any failure detaches everything through UnregisterEvents. EndMission
 * copies m_bMissionCompleted into m_bCompleted, so a stage completed with no counted hit ends as
 * completed, and game over ends the mission as failed.
 */
using UnityEngine;

public class MissionTakeNoDamage : TMission 
{
	/// <summary>
	/// Starts true and is cleared only by a counted hit, a player's destruction or game over.
	/// EndMission turns it into the final result.
	/// </summary>
	bool m_bMissionCompleted = true;

	//--------------------------------------------------
	void OnDestroy()
	{
		UnregisterEvents();
    }
	//------------------------------------------------
	private void EvShipTookDamage(Player coPlayer, bool savedByBlacharz = false)
	{
		if(coPlayer != null)
		{
			if(coPlayer == Player.singleton || coPlayer == Player.secondPlayer)
			{
				if (!savedByBlacharz)
				{
					m_bMissionCompleted = false;
					
					UnregisterEvents();
					FireEventMissionFailed();
				}
			}
		}
	}
	//------------------------------------------------
    private void EvMissionFailed(Player coPlayer, bool savedByBlacharz = false)
	{
		if(coPlayer != null)
		{
			if(coPlayer == Player.singleton || coPlayer == Player.secondPlayer)
			{
                if (!savedByBlacharz)
                {
                    UnregisterEvents();
                    FireEventMissionFailed();
                }
			}
		}
	}
	//-------------------------------------------------
	public override void ForceCompleted()
	{
		// Resetting the flag makes the next EndMission report completion.
		m_bMissionCompleted = true;

		base.ForceCompleted();
	}
	//------------------------------------------------
	private void EvPlayerDestroyedMissionFailed(Player coPlayer)
	{
		if(coPlayer != null)
		{
			if(coPlayer == Player.singleton || coPlayer == Player.secondPlayer)
			{
				m_bMissionCompleted = false;

				UnregisterEvents();
				FireEventMissionFailed();
			}
		}
	}
	//------------------------------------------------
	private void EvPlayerDestroyed(Player coPlayer)
	{
		if(coPlayer != null)
		{
			if(coPlayer == Player.singleton || coPlayer == Player.secondPlayer)
			{
				UnregisterEvents();
				FireEventMissionFailed();
			}
		}
	}

	//-------------------------------------------------
	private void EvGameCompleted()
	{
		EndMission();
	}
	//-----------------------------------------------
	private void EvGameOver()
	{
		// Game over fails this mission even when no damage was taken.
		m_bMissionCompleted = false;

		UnregisterEvents();
		FireEventMissionFailed();
		EndMission();
	}
	//-------------------------------------------------
	public override void StartMission (string strMissionID)
	{
		base.StartMission (strMissionID);

		// Removing each handler before adding it keeps a repeated StartMission from subscribing it
		// twice.
		Stage.EventStageCompleted -= this.EvGameCompleted;
		Stage.EventGameOver -= this.EvGameOver;
		Stage.EventStageCompleted += this.EvGameCompleted;
		Stage.EventGameOver += this.EvGameOver;

		if(!m_bCompleted)
		{
			Player.EventShipTookDamage -= this.EvShipTookDamage;
			Player.EventShipTookDamage += this.EvShipTookDamage;
			Player.EventPlayerDestroyed -= this.EvPlayerDestroyedMissionFailed;
			Player.EventPlayerDestroyed += this.EvPlayerDestroyedMissionFailed;
		}else
		{
            Player.EventShipTookDamage -= EvMissionFailed;
            Player.EventShipTookDamage += EvMissionFailed;
            Player.EventPlayerDestroyed -= this.EvPlayerDestroyed;
            Player.EventPlayerDestroyed += this.EvPlayerDestroyed;
		}
	}
	//-------------------------------------------------
	public override void EndMission()
	{
		// Copied ahead of base.EndMission, so the final flag is already in place when the base
		// call runs.
		m_bCompleted = m_bMissionCompleted;
		base.EndMission();
		UnregisterEvents();
	}
	//-------------------------------------------------
	private void UnregisterEvents()
	{
		// Both alternatives of each player handler are removed, because either one may be
		// attached. Removing a delegate that is not attached has no effect.
		Player.EventShipTookDamage -= this.EvShipTookDamage;
        Player.EventShipTookDamage -= this.EvMissionFailed;
        Stage.EventStageCompleted -= this.EvGameCompleted;
        Stage.EventGameOver -= this.EvGameOver;
		Player.EventPlayerDestroyed -= this.EvPlayerDestroyed;
		Player.EventPlayerDestroyed -= this.EvPlayerDestroyedMissionFailed;
	}
}
