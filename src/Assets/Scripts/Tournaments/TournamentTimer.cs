using UnityEngine;

// Time left of the selected tournament (to its end while it runs, to its start otherwise), from the server times
// kept by Tournament; written each second as [DD:]HH:MM:SS while the object is enabled.
public class TournamentTimer : MonoBehaviour
{
	public TextMesh _TextMeshTimer;

	private void OnEnable()
	{
		UpdateTimer();
		InvokeRepeating("UpdateTimer", 1.0f, 1.0f);
	}

	private void OnDisable()
	{
		CancelInvoke("UpdateTimer");
	}

	private void UpdateTimer()
	{
		if(_TextMeshTimer == null)
		{
			return;
		}

		if(false == TSingleton<Tournament>.IsSingletonCreated || false == TSingleton<Tournament>.singleton.IsReady)
		{
			_TextMeshTimer.text = string.Empty;
			return;
		}

		System.TimeSpan cTimeLeft = TSingleton<Tournament>.singleton.getTimeSpan(GameSettings.SelectedTournamentType);
		System.TimeSpan cTimeSpan = new System.TimeSpan(0, 0, Mathf.CeilToInt((float)cTimeLeft.TotalSeconds));

		if(0 >= Mathf.FloorToInt((float)cTimeSpan.TotalDays))
		{
			_TextMeshTimer.text = Mathf.FloorToInt((float)cTimeSpan.TotalHours).ToString("D2") + ":" + cTimeSpan.Minutes.ToString("D2") + ":" + cTimeSpan.Seconds.ToString("D2");
		}
		else
		{
			_TextMeshTimer.text = Mathf.FloorToInt((float)cTimeSpan.TotalDays).ToString("D2") + ":" + cTimeSpan.Hours.ToString("D2") + ":" + cTimeSpan.Minutes.ToString("D2") + ":" + cTimeSpan.Seconds.ToString("D2");
		}
	}
}
