using UnityEngine;
using System;

// Base of the stage missions (medals). MissionsManager instantiates one per mission and calls StartMission with the
// mission's pref key; the mission decides m_bCompleted and calls EndMission, which saves a newly won medal as
// JUST_COMPLETED (the stage map shows it and turns it to COMPLETED). A medal counts only for a completed stage.
public abstract class TMission : MonoBehaviour
{
	public string _TextDescriptionID;
	public Material _MaterialIconMissionInProgress;
	public Material _MaterialIconMissionCompleted;

	public static event Action<TMission> EventMissionFailed;

	protected bool m_bCompleted;

	private bool m_bCompletedPreviously;
	private string m_strMissionID;

	//------------------------------------------------
	public bool Completed
	{
		get { return m_bCompleted; }
	}

	public bool CompletedPreviously
	{
		get { return m_bCompletedPreviously; }
	}

	public virtual string Description
	{
		get { return TSingleton<LocalizationManager>.singleton.GetText(_TextDescriptionID); }
	}

	//------------------------------------------------
	public virtual void StartMission(string strMissionID)
	{
		m_strMissionID = strMissionID;
		m_bCompletedPreviously = PlayerPrefsWrapper.GetInt(strMissionID, (int)MissionsManager.EMissionStatus.NOT_COMPLETED) != (int)MissionsManager.EMissionStatus.NOT_COMPLETED;

		// a medal already won stands until the mission decides otherwise
		m_bCompleted = m_bCompletedPreviously;
	}

	//------------------------------------------------
	public virtual void EndMission()
	{
		// no medal when the stage was not completed
		if (Stage.singleton != null && !Stage.singleton.isGameCompleted())
		{
			m_bCompleted = false;
		}

		if (m_bCompleted && !m_bCompletedPreviously && !string.IsNullOrEmpty(m_strMissionID))
		{
			PlayerPrefsWrapper.SetInt(m_strMissionID, (int)MissionsManager.EMissionStatus.JUST_COMPLETED);
		}
	}

	//------------------------------------------------
	// the medal is won whatever happens: saved now
	public virtual void ForceCompleted()
	{
		m_bCompleted = true;

		if (!m_bCompletedPreviously && !string.IsNullOrEmpty(m_strMissionID))
		{
			PlayerPrefsWrapper.SetInt(m_strMissionID, (int)MissionsManager.EMissionStatus.JUST_COMPLETED);
		}
	}

	//------------------------------------------------
	protected void FireEventMissionFailed()
	{
		if (EventMissionFailed != null)
			EventMissionFailed(this);
	}
}
