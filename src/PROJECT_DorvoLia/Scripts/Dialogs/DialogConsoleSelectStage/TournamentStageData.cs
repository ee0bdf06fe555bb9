using UnityEngine;

// A tournament icon on the stage map. The tournament is open (unlocked) while the server lists it and playable
// while it is running; taking part needs enough friends playing the game.
public class TournamentStageData : StageData
{
	[Header("Tournament")]
	public Tournament.ETourtnamentType _TournamentType;
	public int _NumFriendsToUnlock = 5;

	private bool m_bTournamentActive;

	//------------------------------------------------
	public bool IsTournamentActive
	{
		get { return m_bTournamentActive; }
	}

	public bool HasRequiredNumFriends
	{
		get { return TSingleton<IDGameCenterWrapper>.IsSingletonCreated && TSingleton<IDGameCenterWrapper>.singleton.NumAppFriends >= _NumFriendsToUnlock; }
	}

	public override bool CanStartStage
	{
		get { return base.CanStartStage && m_bTournamentActive; }
	}

	//------------------------------------------------
	public override void Init(int nSelectedStage, DialogConsoleSelectStage coDialog, GameSettings.EStageType eStageType)
	{
		base.Init(nSelectedStage, coDialog, eStageType);

		UpdateStatus();
	}

	// reads the tournament state again (the server data changed)
	public void UpdateStatus()
	{
		bool bReady = TSingleton<Tournament>.IsSingletonCreated;

		m_bTournamentActive = bReady && TSingleton<Tournament>.singleton.GetIsTournamentActive(_TournamentType);
		Unlocked = bReady && TSingleton<Tournament>.singleton.GetIsTournamentVisible(_TournamentType);
		Selected = Selected;
	}
}
