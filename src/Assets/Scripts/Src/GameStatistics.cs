/*
 * Keeps lifetime player statistics and one-time milestone flags. Awake loads them from
 * PlayerPrefsWrapper keys and Save writes them back. Only the singleton instance subscribes to
 * menu, intro, cloud and quit events. Per-stage gameplay events are attached in EvStartGame, and
 * only after the intro has finished. During a stage, kill chains, bullets, stars and VIPs build up
 * in memory; game over, quitting or completing the stage adds Stage's counters and the camera
 * distance into the totals. Save runs on quit, on pause and on the stage summary's Next button,
 * and it also adds elapsed session time to total play time.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class GameStatistics : TSingleton<GameStatistics>
{
	/// <summary>
	/// These fields are static so the static ShopTutorialLaunched and the star setter can use them.
	/// They are still loaded only by the singleton's Awake.
	/// </summary>
	private static bool m_bShopTutorialLaunched = false;
	private static bool m_bIntroFinished = false;

	/// <summary>
	/// One-shot milestone flags: each is persisted as 1 the first time its event fires. Neither
	/// Reset nor Save clears them.
	/// </summary>
	private bool m_bShopVisited = false;
	private bool m_bAllShipsLost = false;

	private bool m_bIntroLaunched = false;
	private bool m_bCloudEnabled = false;

	private int m_nGameSessions = 0;

	// Saved statistics
	private int m_nFriendsSaved = 0;
	private int m_nStarsTotalCollected = 0;
	private int m_nVipSaved = 0;
	private int m_nSurvivorsSaved = 0;
	private int m_nSurvivorsLost = 0;
	private int m_nPlanesLost = 0;
	private int m_nUnitsTotal = 0;
	private int m_nUnitsDestroyed = 0;
	private int m_nChainMaxUnitsDestroyed = 0;
	/// <summary>
	/// Counts kills in the current chain; EvResetPornoPoints moves it into the record and sets it
	/// back to zero.
	/// </summary>
	private int m_nCurrentChainUnitsDestroyed = 0;
	private int m_nBulletsFired = 0;
	/// <summary>
	/// Distances use plain GetFloat/SetFloat, whereas the counters use the Secure variants.
	/// </summary>
	private float m_fNormalTotalDistance = 0;
	private float m_fCoopTotalDistance = 0;
	private float m_fTournamentTotalDistance = 0;
	private float m_fTournamentLongestDistance = 0;

	private float m_fTotalGameTime = 0;
	/// <summary>
	/// Realtime at which the unsaved part of the session began. Save and resuming from pause move
	/// it forward, so no time is counted twice and paused time is skipped.
	/// </summary>
	private float m_fSessionStartTime = 0;

	private Vector3 m_vStageCameraStartPos = Vector3.zero;

	/// <summary>
	/// Adds the unsaved interval to the stored total: saved 100, start 200, realtime 250 gives 150.
	/// </summary>
	public float TotalGameTime { get { return m_fTotalGameTime + Time.realtimeSinceStartup - m_fSessionStartTime; } }
	public int GameSessions { get { return m_nGameSessions; } }
	public int FriendsSaved { get { return m_nFriendsSaved; } }
	public int VipSaved { get { return m_nVipSaved; } }
	public int SurvivorsSaved { get { return m_nSurvivorsSaved; } }
	public int SurvivorsLost { get { return m_nSurvivorsLost; } }
	public int PlanesLost { get { return m_nPlanesLost; } }
	public int UnitsDestroyed { get { return m_nUnitsDestroyed; } }
	public int ChainMaxUnitsDestroyed { get { return m_nChainMaxUnitsDestroyed; } }
	public int BulletsFired { get { return m_nBulletsFired; } }
	public int UnitsTotal { get { return m_nUnitsTotal; } }
	public float TournamentTotalDistance { get { return m_fTournamentTotalDistance; } }
	public float TournamentLongestDistance { get { return m_fTournamentLongestDistance; } }
	public float CoopTotalDistance { get { return m_fCoopTotalDistance; } }
	public float NormalTotalDistance { get { return m_fNormalTotalDistance; } }
	
	public int StarsTotalCollected
	{
		get { return m_nStarsTotalCollected; }
		// Only reached through += in EvCollectedStar. Before the intro finishes, the whole
		// assignment is dropped, so those stars are lost rather than deferred.
		private set
		{ // Add stars only after intro came to an end
			if ((m_bIntroFinished == true))
			{
				m_nStarsTotalCollected = value;
			}
		}
	}

    protected override void Awake()
    {
    	base.Awake();

    	// Only the TSingleton singleton loads data and subscribes. OnDestroy checks the same
    	// condition, so any other instance neither adds nor removes handlers.
    	if (this == TSingleton<GameStatistics>.singleton)
        {
        	// Session timing starts here; realtime that passed before this Awake is not counted.
        	m_fSessionStartTime = Time.realtimeSinceStartup;

			// Every read falls back to 0 (false for flags) when the key is absent, such as on a
			// first launch.
			m_fTotalGameTime = PlayerPrefsWrapper.GetFloatSecure("Stats_TotalGameTime", 0);
			m_nGameSessions = PlayerPrefsWrapper.GetIntSecure("Stats_Sessions", 0);
			m_bShopVisited = PlayerPrefsWrapper.GetIntSecure("Stats_ShopVisited", 0) != 0;
			m_bShopTutorialLaunched = PlayerPrefsWrapper.GetIntSecure("Stats_ShopTutorialLaunched", 0) != 0;
			m_bAllShipsLost = PlayerPrefsWrapper.GetIntSecure("Stats_AllShipsLostLogged", 0) != 0;
			m_bIntroLaunched = PlayerPrefsWrapper.GetIntSecure("Stats_IntroStarted", 0) != 0;
			m_bIntroFinished = PlayerPrefsWrapper.GetIntSecure("Stats_IntroFinished", 0) != 0;
			m_bCloudEnabled = PlayerPrefsWrapper.GetIntSecure("Stats_CloudEnabled", 0) != 0;
			m_nStarsTotalCollected = PlayerPrefsWrapper.GetIntSecure("Stats_TotalStars", 0);

			m_nFriendsSaved = PlayerPrefsWrapper.GetIntSecure("Stats_FriendsSaved", 0);
			m_nVipSaved = PlayerPrefsWrapper.GetIntSecure("Stats_VipSaved", 0);
			m_nSurvivorsSaved = PlayerPrefsWrapper.GetIntSecure("Stats_SurvivorsSaved", 0);
			m_nSurvivorsLost = PlayerPrefsWrapper.GetIntSecure("Stats_SurvivorsLost", 0);
			m_nPlanesLost = PlayerPrefsWrapper.GetIntSecure("Stats_PlanesLost", 0);
			m_nUnitsDestroyed = PlayerPrefsWrapper.GetIntSecure("Stats_UnitsDestroyed", 0);
			m_nChainMaxUnitsDestroyed = PlayerPrefsWrapper.GetIntSecure("Stats_ChainMaxUnitsDestroyed", 0);
			m_nUnitsTotal = PlayerPrefsWrapper.GetIntSecure("Stats_UnitsTotal", 0);
			m_nBulletsFired = PlayerPrefsWrapper.GetIntSecure("Stats_BulletsFired", 0);

			m_fNormalTotalDistance = PlayerPrefsWrapper.GetFloat("Stats_NormalTotalDistance", 0);
			m_fCoopTotalDistance = PlayerPrefsWrapper.GetFloat("Stats_CoopTotalDistance", 0);
			m_fTournamentTotalDistance = PlayerPrefsWrapper.GetFloat("Stats_TournamentTotalDistance", 0);
			m_fTournamentLongestDistance = PlayerPrefsWrapper.GetFloat("Stats_TournamentLongestDistance", 0);

			// Only long-lived events are bound here; RegisterEvents binds the stage events later.
			Intro.EventIntroStarted += EvIntroStarted;
			Stage.EventStartGame += EvStartGame;
			StageIntro.EventIntroCompleted += EvIntroCompleted;

			BtnSelectHomeBase.EventButtonPressed += EvBtnShopPressed;
			Hangar.EventBtnStartStagePressed += EvBtnStartStagePressed;
			IDCloudManager.EventCloudEnabled += EvCloudEnabled;

			DialogConsoleStageSummary.EventBtnNextPressed += EvStageSummaryBtnNextPressed;

			SystemManager.EventOnApplicationQuit += EvOnApplicationQuit;
		}
    }

    protected override void OnDestroy()
    {
    	if (this == TSingleton<GameStatistics>.singleton)
        {
			Intro.EventIntroStarted -= EvIntroStarted;
			Stage.EventStartGame -= EvStartGame;
			StageIntro.EventIntroCompleted -= EvIntroCompleted;

			BtnSelectHomeBase.EventButtonPressed -= EvBtnShopPressed;
			Hangar.EventBtnStartStagePressed -= EvBtnStartStagePressed;
			IDCloudManager.EventCloudEnabled -= EvCloudEnabled;

			DialogConsoleStageSummary.EventBtnNextPressed -= EvStageSummaryBtnNextPressed;

			SystemManager.EventOnApplicationQuit -= EvOnApplicationQuit;

			// Also removes stage handlers that are still attached if this object is destroyed
			// mid-stage.
			UnregisterEvents();
        }

    	base.OnDestroy();
    }

    private void EvOnApplicationQuit()
    {
		Save();
    }

    /// <summary>
    /// Pausing saves, and Save moves the session start to now. On resume the start moves again, so
    /// the paused interval never enters total play time.
    /// </summary>
    private void OnApplicationPause(bool bPause)
    {
    	if (bPause == true)
    	{
    		Save();
    	}
    	else
    	{
    		m_fSessionStartTime = Time.realtimeSinceStartup;
    	}
    }

	/// <summary>
	/// Logs and persists only the first start; later calls find the flag already set.
	/// </summary>
	private void EvIntroStarted()
	{
		if (m_bIntroLaunched == false)
		{
			m_bIntroLaunched = true;

			TSingleton<IDAnalyticsManager>.singleton.LogEvent("Gameplay", "Intro_Started", false);
			PlayerPrefsWrapper.SetIntSecure("Stats_IntroStarted", 1);
		}
	}

	private void EvIntroCompleted()
	{
		if (m_bIntroFinished == false)
		{
			m_bIntroFinished = true;

			TSingleton<IDAnalyticsManager>.singleton.LogEvent("Gameplay", "Intro_Completed", false);
			PlayerPrefsWrapper.SetIntSecure("Stats_IntroFinished", 1);
		}
	}

	/// <summary>
	/// The event name is built from the stage and difficulty, for example a stage name plus
	/// "_Hard_Completed". All stage handlers are then detached.
	/// </summary>
	private void EvStageCompleted()
	{
		TSingleton<IDAnalyticsManager>.singleton.LogEvent("Gameplay", GameSettings.SelectedStageName + "_" + GameSettings.SelectedDifficulty.ToString() + "_Completed", false);
		UnregisterEvents();
	}

	private void EvStageFailed()
	{
		TSingleton<IDAnalyticsManager>.singleton.LogEvent("Gameplay", GameSettings.SelectedStageName + "_" + GameSettings.SelectedDifficulty.ToString() + "_Failed", false);
		UnregisterEvents();
	}

	/// <summary>
	/// Counts a session on every start press. With zero planes left it sets the all-ships-lost
	/// milestone, and only once.
	/// </summary>
	private void EvBtnStartStagePressed(int nNumPlanesLeft)
	{
		PlayerPrefsWrapper.SetIntSecure("Stats_Sessions", ++m_nGameSessions);

		if (nNumPlanesLeft == 0 && !m_bAllShipsLost)
		{
			m_bAllShipsLost = true;
			PlayerPrefsWrapper.SetIntSecure("Stats_AllShipsLostLogged", 1);
		}
	}
	
	private void EvBtnShopPressed(BtnSelectHomeBase pButton)
	{
		if (m_bShopVisited == false)
		{
			m_bShopVisited = true;
			PlayerPrefsWrapper.SetIntSecure("Stats_ShopVisited", 1);
		}
	}

	private void EvCloudEnabled()
	{
		if (m_bCloudEnabled == false)
		{
			m_bCloudEnabled = true;
		
			TSingleton<IDAnalyticsManager>.singleton.LogEvent("Services", "CloudEnabled", false);
			PlayerPrefsWrapper.SetIntSecure("Stats_CloudEnabled", 1);
		}
	}

	/// <summary>
	/// Static and persisted immediately, so it can be called without an instance.
	/// </summary>
	public static void ShopTutorialLaunched()
	{
		if (m_bShopTutorialLaunched == false)
		{
			m_bShopTutorialLaunched = true;
			PlayerPrefsWrapper.SetIntSecure("Stats_ShopTutorialLaunched", 1);
		}
	}

	/// <summary>
	/// Tournament takes priority over co-op, and co-op over normal. Only tournament tracks the
	/// longest run: runs of 120 and 80 give a total of 200 and a longest of 120.
	/// </summary>
	private void SetStageDistance(float fDistance)
	{
		if (GameSettings.IsSelectedTournamentStage)
		{
			m_fTournamentTotalDistance += fDistance;
			m_fTournamentLongestDistance = Mathf.Max(m_fTournamentLongestDistance, fDistance);
		}
		else if (GameSettings.CooperativeMode)
		{
			m_fCoopTotalDistance += fDistance;
		}
		else
		{
			m_fNormalTotalDistance += fDistance;
		}
	}

	/// <summary>
	/// Reads and writes PlayerPrefs directly on every access, using the key "Stats_" + stage + "_"
	/// + difficulty + "_Completed" for the current selection.
	/// </summary>
	public static int StagesCompleted
	{
		get
		{
			string key = "Stats_" + GameSettings.SelectedStageName + "_" + GameSettings.SelectedDifficulty.ToString() + "_Completed";
			return PlayerPrefsWrapper.GetIntSecure(key, 0);
		}

		set
		{
			string key = GameSettings.SelectedStageName + "_" + GameSettings.SelectedDifficulty.ToString() + "_Completed";
			PlayerPrefsWrapper.SetIntSecure("Stats_" + key, value);
		}
	}

	public static int StagesFailed
	{
		get
		{
			string key = "Stats_" + GameSettings.SelectedStageName + "_" + GameSettings.SelectedDifficulty.ToString() + "_Failed";
			return PlayerPrefsWrapper.GetIntSecure(key, 0);
		}

		set
		{
			string key = GameSettings.SelectedStageName + "_" + GameSettings.SelectedDifficulty.ToString() + "_Failed";
			PlayerPrefsWrapper.SetIntSecure("Stats_" + key, value);
		}
	}

	/// <summary>
	/// Writes all counters and distances, then closes the current session slice. The milestone
	/// flags are not written here because their handlers persist them at once.
	/// </summary>
	public void Save()
	{
		PlayerPrefsWrapper.SetIntSecure("Stats_TotalStars", m_nStarsTotalCollected);
		PlayerPrefsWrapper.SetIntSecure("Stats_VipSaved", m_nVipSaved);

		PlayerPrefsWrapper.SetIntSecure("Stats_FriendsSaved", m_nFriendsSaved);
		PlayerPrefsWrapper.SetIntSecure("Stats_SurvivorsSaved", m_nSurvivorsSaved);
		PlayerPrefsWrapper.SetIntSecure("Stats_SurvivorsLost", m_nSurvivorsLost);
		PlayerPrefsWrapper.SetIntSecure("Stats_PlanesLost", m_nPlanesLost);
		PlayerPrefsWrapper.SetIntSecure("Stats_UnitsDestroyed", m_nUnitsDestroyed);
		PlayerPrefsWrapper.SetIntSecure("Stats_ChainMaxUnitsDestroyed", m_nChainMaxUnitsDestroyed);
		PlayerPrefsWrapper.SetIntSecure("Stats_UnitsTotal", m_nUnitsTotal);
		PlayerPrefsWrapper.SetIntSecure("Stats_BulletsFired", m_nBulletsFired);

		PlayerPrefsWrapper.SetFloat("Stats_NormalTotalDistance", m_fNormalTotalDistance);
		PlayerPrefsWrapper.SetFloat("Stats_CoopTotalDistance", m_fCoopTotalDistance);
		PlayerPrefsWrapper.SetFloat("Stats_TournamentTotalDistance", m_fTournamentTotalDistance);
		PlayerPrefsWrapper.SetFloat("Stats_TournamentLongestDistance", m_fTournamentLongestDistance);

		// For example, a total of 100, a start of 40 and now 70 give a total of 130 and move the
		// start to 70, so a second Save adds nothing.
		float fTotal = Time.realtimeSinceStartup;
		m_fTotalGameTime += fTotal - m_fSessionStartTime;
		m_fSessionStartTime = fTotal;
		PlayerPrefsWrapper.SetFloatSecure("Stats_TotalGameTime", m_fTotalGameTime);
	}

	private void EvStageSummaryBtnNextPressed()
	{
		Save();
	}

	/// <summary>
	/// Clears only stars, VIPs and play time in memory; the stored values change only when the next
	/// Save runs.
	/// </summary>
	public void Reset()
	{
		m_nStarsTotalCollected = 0;
		m_nVipSaved = 0;

		m_fTotalGameTime = 0;
		m_fSessionStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Goes through the intro-gated setter, so stars collected before the intro finishes are
	/// ignored.
	/// </summary>
	protected void EvCollectedStar(BonusStar coStar, int nCollectedStars, int nTotalNumStars)
	{
		StarsTotalCollected += nCollectedStars;
	}

	private void EvFriendSaved()
	{
		++m_nFriendsSaved;
    }

	/// <summary>
	/// Ends a kill chain by keeping the larger count: a record of 12 and a chain of 15 give 15, and
	/// then the chain resets to 0.
	/// </summary>
	private void EvResetPornoPoints()
	{
		m_nChainMaxUnitsDestroyed = Mathf.Max(m_nChainMaxUnitsDestroyed, m_nCurrentChainUnitsDestroyed);
		m_nCurrentChainUnitsDestroyed = 0;
	}

	private void EvOnFireBullet(Bullet coBullet)
	{
		++m_nBulletsFired;
	}

	private void EvEnemyDestroyed(Enemy coEnemy)
	{
		// W ten sposob nie doliczymy powerupow i HomingClose wyzwalaczy
		if (coEnemy && !coEnemy.ignoreStats)
		{
			// Only the chain counts here; m_nUnitsDestroyed comes from Stage's own counter at
			// stage end.
			++m_nCurrentChainUnitsDestroyed;
		}
	}

	protected void EventCollectedVip(Human pVip)
	{
		++m_nVipSaved;
	}

	/// <summary>
	/// Unregistering first stops a repeated start from attaching every handler twice. Before the
	/// intro finishes nothing is attached, so the intro adds no stage statistics.
	/// </summary>
	private void EvStartGame()
	{
		m_vStageCameraStartPos = GameCamera.singleton.Position;

		UnregisterEvents();

		if (m_bIntroFinished == true) {
			RegisterEvents();
        }
	}

	/// <summary>
	/// Game over and stage completion each get two handlers here; UnregisterEvents removes the same
	/// set.
	/// </summary>
	private void RegisterEvents()
	{
		Stage.EventStageCompleted += EvStageCompleted;
		Stage.EventGameOver += EvStageFailed;
		FriendWreck.EventCollected += EvFriendSaved;
		Player.EventStarCollected += EvCollectedStar;
		Human.EventCollectedVip += EventCollectedVip;
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvStageCompeted;
		Stage.EventResetPornoPoints += EvResetPornoPoints;
		DialogConsolePauseMenu.EventQuitStage += EvQuitStage;
		Weapon_TripleShot.EventOnFireBullet += EvOnFireBullet;
		Enemy.onKilledEvent += EvEnemyDestroyed;
	}

	private void UnregisterEvents()
	{
		Stage.EventStageCompleted -= EvStageCompleted;
		Stage.EventGameOver -= EvStageFailed;
		FriendWreck.EventCollected -= EvFriendSaved;
		Player.EventStarCollected -= EvCollectedStar;
		Human.EventCollectedVip -= EventCollectedVip;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvStageCompeted;
		Stage.EventResetPornoPoints -= EvResetPornoPoints;
		DialogConsolePauseMenu.EventQuitStage -= EvQuitStage;
		Weapon_TripleShot.EventOnFireBullet -= EvOnFireBullet;
		Enemy.onKilledEvent -= EvEnemyDestroyed;
	}

	/// <summary>
	/// Adds the stage's counters and one lost plane. Max(0, …) stops the survivors-lost count from
	/// dropping: 10 humans with 7 rescued adds 3, while 12 rescued adds 0.
	/// </summary>
	private void EvGameOver()
	{
		m_nSurvivorsSaved += Stage.singleton._Stats_HumanRescued;
		m_nSurvivorsLost += Mathf.Max(0, Stage.singleton._Stats_HumansTotal - Stage.singleton._Stats_HumanRescued);
		m_nPlanesLost += 1;
		m_nUnitsTotal += Stage.singleton._Stats_UnitsTotal;
		m_nUnitsDestroyed += Stage.singleton._Stats_UnitsDestroyed;
		EvResetPornoPoints();

		// Distance is the camera's z travel since EvStartGame.
		SetStageDistance(GameCamera.singleton.Position.z - m_vStageCameraStartPos.z);

		// Detaching the handlers stops the rest of this stage from changing counters that have
		// already been added to the totals.
		UnregisterEvents();
	}

	/// <summary>
	/// Uses the same accounting as EvGameOver, so quitting from the pause menu also counts as a
	/// lost plane.
	/// </summary>
	private void EvQuitStage()
	{
		m_nSurvivorsSaved += Stage.singleton._Stats_HumanRescued;
		m_nSurvivorsLost += Mathf.Max(0, Stage.singleton._Stats_HumansTotal - Stage.singleton._Stats_HumanRescued);
		m_nPlanesLost += 1;
		m_nUnitsTotal += Stage.singleton._Stats_UnitsTotal;
		m_nUnitsDestroyed += Stage.singleton._Stats_UnitsDestroyed;
		EvResetPornoPoints();

		SetStageDistance(GameCamera.singleton.Position.z - m_vStageCameraStartPos.z);

		UnregisterEvents();
	}

	/// <summary>
	/// Works like EvGameOver but counts no lost plane and leaves unregistering to EvStageCompleted.
	/// </summary>
	private void EvStageCompeted()
	{
		m_nSurvivorsSaved += Stage.singleton._Stats_HumanRescued;
		m_nSurvivorsLost += Mathf.Max(0, Stage.singleton._Stats_HumansTotal - Stage.singleton._Stats_HumanRescued);
		m_nUnitsTotal += Stage.singleton._Stats_UnitsTotal;
		m_nUnitsDestroyed += Stage.singleton._Stats_UnitsDestroyed;
		EvResetPornoPoints();

		SetStageDistance(GameCamera.singleton.Position.z - m_vStageCameraStartPos.z);
	}

	/// <summary>
	/// Logs play time, stars, VIPs, sessions and the milestone flags to the Unity console.
	/// </summary>
	private void PrintData()
	{
		Debug.Log("m_fTotalGameTime: " + m_fTotalGameTime);
		Debug.Log("m_nStarsTotalCollected: " + m_nStarsTotalCollected);
		Debug.Log("m_nVipSaved: " + m_nVipSaved);

		Debug.Log("m_nGameSessions: " + m_nGameSessions);
		Debug.Log("m_bIntroLaunched: " + m_bIntroLaunched);
		Debug.Log("m_bIntroFinished: " + m_bIntroFinished);
		Debug.Log("m_bShopVisited: " + m_bShopVisited);
		Debug.Log("m_bShopTutorialLaunched: " + m_bShopTutorialLaunched);
		Debug.Log("m_bAllShipsLost: " + m_bAllShipsLost);
	}
}
