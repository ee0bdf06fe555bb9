using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The end of a stage, missions and medals, prestige missions, boss trophies, statistics.
// A stage is built as its scene holds it (managers, dialogs, the game panel, a plain ship), loaded through the loading
// screen, started with the equip-ship dialog's Start and played through the pad; World.Wire fills the prefabs' fields.
public class EndOfStageTests
{
	// The ship lost, the game is over: counted as failed, nothing completed; the summary scores the points
	// (the medals won raise them) and sends the stage's hi-score to Steam; the friends to beat list the player among
	// his Steam friends in rank order and give the stars harvested from a friend, then the stage selector loads
	[Fact]
	public void GameOverShowsTheSummaryThenLoadsTheStageSelector()
	{
		// The level ender is put at z 1000, far ahead, so this stage can end only by losing the
		// ship.
		Stage stage = LoadStage(3, EGameDifficulty.Hard, 1000f, () =>
		{
			World.Singleton<GameStatistics>();
			SteamSocial.SignIn("me", "Me");		// signed in to Steam from launch
			SteamSocial.AddFriend("f1", "Alice", "SFR_GlobalHS", 9000);
			SteamSocial.AddFriend("f2", "Bob", "SFR_GlobalHS", 100);
		}, Mission<MissionSaveAllHumans>(), Mission<MissionSaveAllHumans>());
		// Keys run MIS_<stage>_<mission>_<difficulty>, with Normal as 0 and Hard as 1. This is
		// mission 0 at Hard, the one medal counted in the total below.
		PlayerPrefsWrapper.SetInt("MIS_3_0_1", (int)MissionsManager.EMissionStatus.COMPLETED);	// its medal, won before
		PlayerPrefsWrapper.SetInt("harvest_f1", 8);		// stars Alice left to harvest
		TutorialManager.Status = TutorialManager.EStatus.COMPLETED;
		StartStage();
		World.Run(5f);
		stage.AddPoints(1000);
		stage._Stats_StarsTotal = 100;		// none collected
		// 1000 damage destroys the ship. The other tests deal 10, which leaves it alive.
		Player.singleton.TakeDamage(1000f, Vector3.zero, 0f, false, false);
		World.Run(0.5f);

		DialogConsoleStageSummary summary = LeaveThroughTheSummary();
		// the rows from the top, once the player has risen past Bob: Alice above the player's 7000, Bob below
		World.Run(1f);
		HiScoreEntryStageFriendToBeat[] rows = UnityEngine.Object.FindObjectsOfType<HiScoreEntryStageFriendToBeat>();
		// Sorts by local y, highest first, so index 0 is the top row.
		Array.Sort(rows, (a, b) => b.LocalPosition.y.CompareTo(a.LocalPosition.y));
		// The player's 7000 falls between Alice's 9000 and Bob's 100. FriendIndex is zero-padded
		// to two digits.
		Assert.Equal(new[] { "01 Alice", "02 Me", "03 Bob" }, Array.ConvertAll(rows, r => r.FriendIndex + " " + r.FriendName));
		// the friends to beat: Alice's mark shows the stars she left, Select harvests them, Select again goes on to the stage selector
		Assert.True(rows[0]._HarvestRoot.activeSelf);
		int nStars = SaveGame.CurrentNumCollectedStars;
		Press(RewiredConsts.Action.Select);
		World.Run(1f);
		// Harvesting adds Alice's 8 stars to the count read before the press.
		Assert.Equal(nStars + 8, SaveGame.CurrentNumCollectedStars);
		Assert.False(rows[0]._HarvestRoot.activeSelf);
		Press(RewiredConsts.Action.Select);
		World.Run(3f);
		// 1000 points x (6 for Hard + 1 medal)
		Assert.Equal("7000", summary._TotalPointsCounter._TextMesh.text);
		Assert.Equal(7000, PlayerPrefsWrapper.GetIntSecure("Stage_3_HiS", 0));
		long lScore;
		// The Steam leaderboard name carries the stage zero-padded to two digits: stage 3 is
		// "SFR_HS_03".
		Assert.True(SteamSocial.GetScore("SFR_HS_03", "me", out lScore) && lScore == 7000);	// the stage's hi-score on Steam
		// Mission 1 at Hard was never set, so 0 means the failed stage wrote no medal.
		Assert.Equal(0, PlayerPrefsWrapper.GetInt("MIS_3_1_1", 0));	// no medal for a stage not completed
		Assert.Equal(0, PlayerPrefsWrapper.GetInt("Stage3Status", 0));
		Assert.Equal(1, GameStatistics.StagesFailed);
		// LoadedScenes lists every scene loaded, in order. The stage stays first, and the selector
		// follows it.
		Assert.Equal(new[] { "Stage_3", "StageSelector" }, World.LoadedScenes);
	}

	// A mission failed on the way is told; at the stage's end the medals won are saved as just completed
	[Fact]
	public void CompletedStageSavesTheMedalsWonAndTellsTheFailedOnes()
	{
		// With the level ender at z 0, the stage completes without its camera flying anywhere.
		LoadStage(3, EGameDifficulty.Normal, 0f, null, Mission<MissionTakeNoDamage>(), Mission<MissionSaveAllHumans>());
		TMission failed = null;
		Action<TMission> ev = m => failed = m;
		// The handler is attached before the damage, since the event is raised during TakeDamage.
		TMission.EventMissionFailed += ev;
		StartStage();
		World.Run(3f);
		Player.singleton.TakeDamage(10f, Vector3.zero, 0f, false, false);	// no more untouched
		// The static handler is detached before any assert, so a failing assert can't leave it
		// attached to later tests.
		TMission.EventMissionFailed -= ev;
		Assert.IsType<MissionTakeNoDamage>(failed);
		World.Run(5f);		// past the level ender

		// Mission 0 (take no damage) failed, so it is saved as not completed.
		Assert.Equal((int)MissionsManager.EMissionStatus.NOT_COMPLETED, PlayerPrefsWrapper.GetInt("MIS_3_0_0", 0));
		// Mission 1 (save all humans) was kept, so it is saved as just completed.
		Assert.Equal((int)MissionsManager.EMissionStatus.JUST_COMPLETED, PlayerPrefsWrapper.GetInt("MIS_3_1_0", 0));
	}

	// A stage's statistics are counted when it is completed, kept, and shown on the options' statistics page
	[Fact]
	public void StatisticsAreCountedSavedAndShown()
	{
		Stage stage = LoadStage(2, EGameDifficulty.Normal, 0f, () =>
		{
			// Set before the stage's singletons are built, which happens in the same scene build.
			PlayerPrefsWrapper.SetIntSecure("Stats_IntroFinished", 1);	// as the intro left it
			World.Singleton<IDAnalyticsManager>();
			World.Singleton<GameStatistics>();
		});
		StartStage();
		World.Run(3f);
		stage._Stats_StarsTotal = 100;		// none collected
		stage._Stats_UnitsTotal = 10;
		// 4 of 10 units destroyed gives the 40.00% efficiency read on the page.
		stage._Stats_UnitsDestroyed = 4;
		// 10 damage leaves the ship alive, so the page shows 0 planes lost.
		Player.singleton.TakeDamage(10f, Vector3.zero, 0f, false, false);
		World.Run(3f);		// past the level ender
		LeaveThroughTheSummary();
		Assert.Equal("StageSelector", World.LoadedScenes[1]);
		Assert.Equal(1, GameStatistics.StagesCompleted);
		Assert.Equal(0, GameStatistics.StagesFailed);

		// Options, the statistics read back: selecting their row shows them
		World.Singleton<GameStatistics>();
		DialogConsoleStatistics page = World.Singleton<DialogConsoleStatistics>();
		TButtonsMover mover = World.Singleton<TButtonsMover>();
		ButtonConsoleStatistics row = World.Singleton<ButtonConsoleStatistics>();
		// One frame lets the new objects initialise before the mover is set up.
		World.Frame();
		mover.Init();
		mover.AddButton(row.transform);
		// Focusing the statistics row is what shows the page.
		mover.SetFocus(row.name);
		World.Run(1f);
		Assert.True(page._Fader.Visible);
		Assert.Equal("4", page._UnitsDestroyed.text);
		Assert.Equal("40.00%", page._Efficiency.text);
		Assert.Equal("0", page._PlanesLost.text);
	}

	// A completed stage scores the whole of its distance bonus, though its camera has not flown the distance
	[Fact]
	public void CompletedStageScoresItsWholeDistanceBonus()
	{
		// the stage's distance bonus, as the params have it once the stage is loaded
		Stage stage = LoadStage(2, EGameDifficulty.Normal, 0f, () => typeof(StageParams)
			.GetField("m_nDistanceBonusScore", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(StageParams.singleton, 500));
		StartStage();
		World.Run(12f);
		Assert.True(stage.isGameCompleted());
		// Exactly 500 points, the whole bonus and nothing else, since no points were added.
		Assert.Equal(500, stage.Points);
	}

	// A prestige mission progresses with the humans rescued; once done, its star is collected for prestige in
	// the main menu
	[Fact]
	public void PrestigeMissionProgressesAndItsStarIsCollectedForPrestige()
	{
		World.Start();
		PrestigeMission prefab = World.Prefab("SaveHumans", go =>
		{
			PrestigeMission m = go.AddComponent<PrestigeMissionSaveHumans>();
			m._MissionID = 7;
			// Two levels: 2 humans completes the first (100 prestige), 5 the second (200).
			m._MissionsData = new[] { new PrestigeMission.MissionData { _MaxVal = 2, _PrestigeVal = 100 }, new PrestigeMission.MissionData { _MaxVal = 5, _PrestigeVal = 200 } };
		}).GetComponent<PrestigeMission>();
		World.Singleton<PrestigeManager>(m => m._PrestigeMissions = new[] { prefab.gameObject });
		PrestigeMission completed = null;
		Action<PrestigeMission> ev = m => completed = m;
		PrestigeManager.EventMissionCompleted += ev;
		// The static event is raised directly, as a rescue in a stage would raise it.
		Human.EventCollected(null);		// humans rescued in stages
		// One rescue of the first level's 2 is not enough.
		Assert.Null(completed);
		Human.EventCollected(null);
		PrestigeManager.EventMissionCompleted -= ev;
		Assert.Equal(7, completed._MissionID);

		// main menu, prestige: Select on the mission's row collects its star
		DialogManager dialogs = Menu(Dialog<DialogConsolePrestigeAchievements>(d =>
		{
			ButtonConsolePrestigeAchievement row = Child(d.gameObject, "Mission7").AddComponent<ButtonConsolePrestigeAchievement>();
			row._PrestigeMission = prefab;
			d._Buttons = new ButtonConsoleSelectOption[] { World.Wire(row) };
		}));
		World.Frame();
		dialogs.ShowDialog("DialogConsolePrestigeAchievements");
		World.Run(1f);
		Press(RewiredConsts.Action.Select);
		World.Run(1f);
		// 100 is the first level's _PrestigeVal.
		Assert.Equal(100, PlayerPrefsWrapper.GetIntSecure("CurrNumPrestige", 0));
		// The star's key carries the mission's ID, 7.
		Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("PrestigeMissionStars7", 0));
	}

	// The main boss killed, his trophy shows before the summary, and it joins the trophies in the main menu
	[Fact]
	public void KilledBossShowsItsTrophyThenTheSummaryAndJoinsTheTrophies()
	{
		Stage stage = LoadStage(1, EGameDifficulty.Normal, 0f, () => World.Spawn("Boss", go =>
		{
			Boss boss = go.AddComponent<Boss>();
			boss.IsMainBoss = true;
			// Health 1, so the 10 damage below kills the boss in one hit.
			boss.health = 1f;
			// Wire returns the boss it filled. These four fields are then set back to null.
			World.Wire(boss).onDestroyFx = boss.onWreckedFx = boss.wreckObject = boss._OnTrajectoryFinished = null;
		}));
		StartStage();
		World.Run(1f);
		stage._Stats_StarsTotal = 100;		// none collected
		UnityEngine.Object.FindObjectOfType<Boss>().TakeDamage(10f);
		World.Run(6f);
		// The kill is saved before the collect press and the trophy dialog.
		Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("BossKills_1_0", 0));

		// Fire collects, as in LeaveThroughTheSummary.
		Press(RewiredConsts.Action.Fire);
		World.Run(2f);
		DialogManager dialogs = TSingleton<DialogManager>.singleton;
		DialogConsoleBossTrophy trophy = (DialogConsoleBossTrophy)dialogs["DialogConsoleBossTrophy"];
		Assert.True(trophy.Visible);
		Assert.False(dialogs["DialogConsoleStageSummary"].Visible);
		// Called by hand, because the intro animation that calls these is not run here.
		trophy.ShowModel(0.25f);		// as its intro animation brings in the boss and the buttons
		trophy.ShowButtons();
		World.Run(1f);
		// Select closes the trophy, and the summary comes up in its place.
		Press(RewiredConsts.Action.Select);
		World.Run(2f);
		Assert.False(trophy.Visible);
		Assert.True(dialogs["DialogConsoleStageSummary"].Visible);

		// main menu, trophies: the first boss is there, the second is not beaten yet
		LoadScene("MainMenu", () => Menu(Dialog<DialogConsoleTrophies>(d =>
		{
			d._Buttons = new ButtonConsoleSelectOption[2];
			for (int i = 0; i < 2; i++)
			{
				ButtonConsoleSelectTrophy row = Child(d.gameObject, "Trophy" + (i + 1)).AddComponent<ButtonConsoleSelectTrophy>();
				// Boss IDs are strings, "1" and "2", matched against the saved kills.
				row._BossID = (i + 1).ToString();
				d._Buttons[i] = World.Wire(row);
			}
			DlgTrophiesMsgNotBeaten msg = Child(d.gameObject, "MsgNotBeaten").AddComponent<DlgTrophiesMsgNotBeaten>();
			msg._TextMeshes = new[] { Child(msg.gameObject, "Text").AddComponent<TextMesh>() };
			World.Wire(msg);
		})));
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleTrophies");
		World.Run(1f);
		ButtonConsoleSelectTrophy[] rows = UnityEngine.Object.FindObjectsOfType<ButtonConsoleSelectTrophy>();
		Assert.True(Array.Find(rows, r => r._BossID == "1").IsUnlocked);
		Assert.False(Array.Find(rows, r => r._BossID == "2").IsUnlocked);
		// Right moves the focus to the second, unbeaten trophy, whose message then shows.
		Press(RewiredConsts.Action.Right);
		World.Run(1f);
		Assert.True(UnityEngine.Object.FindObjectOfType<DlgTrophiesMsgNotBeaten>().Visible);
	}

	// ---- the game's scenes and prefabs as these jobs need them ----

	// The stage's scene (with its missions, its level ender at fLevelEnderZ and what extras adds), loaded through the
	// persistent loading screen as a confirmed difficulty loads it (Select to go on): the equip-ship dialog comes up
	static Stage LoadStage(int nStage, EGameDifficulty eDifficulty, float fLevelEnderZ, Action extras, params TMission[] tMissions)
	{
		World.Start();
		SaveGame.IsIntroPlayed = true;
		GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
		GameSettings.SelectedStage = nStage;
		GameSettings.SelectedDifficulty = eDifficulty;
		// Registered before loading, so the build runs as the scene loads. extras runs after
		// BuildStage and can use its singletons.
		World.SceneContents[GameSettings.SelectedStageName] = () =>
		{
			BuildStage(fLevelEnderZ, tMissions);
			if (extras != null)
				extras();
		};
		World.Singleton<FadeScreen>();
		World.Singleton<LocalizationManager>();
		// The loading screen is given an AudioSource and one hint.
		World.Singleton<LevelLoadingScreen>(l => l.gameObject.AddComponent<AudioSource>())._Hints._PozostaleHintsy = new[] { "ID_HINT" };
		World.LoadStage(GameSettings.SelectedStageName);
		// Read after the load, because Stage is created in the scene's build.
		return Stage.singleton;
	}

	static void LoadScene(string strScene, Action build)
	{
		World.SceneContents[strScene] = build;
		SceneManager.LoadScene(strScene);
		// A short run lets the new scene's objects start.
		World.Run(0.1f);
	}

	static void BuildStage(float fLevelEnderZ, TMission[] tMissions)
	{
		World.Singleton<GlobalGameData>();
		World.Singleton<IDGameCenterWrapperSteam>();
		World.Singleton<TechniciansManager>();
		World.Singleton<SfxManager>();
		World.Singleton<DialogManagerEventListener>();
		// Kept as a resource and listed in _DialogPrefabOnDemand below, so the friends dialog is
		// made when asked for, not with the others.
		EngineLoop.RegisterResource("Dialogs/DialogConsoleStageFriendsToBeat", Dialog<DialogConsoleStageFriendsToBeat>(d =>
		{
			d._Components = new[] { Child(d.gameObject, "BtnNext").AddComponent<TDialogComponent>() };
			d._FriendPrefab = World.Prefab("Friend", go => World.Wire(go.AddComponent<HiScoreEntryStageFriendToBeat>()));
			d._Scroll = World.Wire(Child(d.gameObject, "Scroll").AddComponent<DialogCOScrollerOpt>());
			d._Scroll._ItemExt = new Vector2(10f, 1f);		// the rows one under another
		}));
		Menu(Dialog<DialogGameOver>(), StageSummary(), BossTrophy(), World.EquipShipDialog())._DialogPrefabOnDemand = new[] { "Dialogs/DialogConsoleStageFriendsToBeat" };
		World.Singleton<ButtonGamePanelCollect>();
		// The one stage info carries the selected stage's name.
		World.Singleton<StageParams>(p => p._Stages = new[] { new StageParams.StageInfo { _Name = GameSettings.SelectedStageName } });
		World.Singleton<CardsManager>(m => m._AllCards = World.Cards(m.gameObject, 38));
		World.Singleton<SkinsManager>(m => (m._AllSkins = new[] { Child(m.gameObject, "Skin").AddComponent<Skin>() })[0]._SkinID = "Skin1");
		World.Singleton<RadioAvatarManager>(r => r._TextMeshes = new[] { Child(r.gameObject, "Text").AddComponent<TextMesh>() });
		World.Singleton<WrecksManager>();
		World.Singleton<MissionsManager>(m =>
		{
			m._GameMissions = new MissionsManager.LevelMissionsContainer[GlobalGameData.TOTAL_NUM_STAGES];
			for (int i = 0; i < m._GameMissions.Length; i++)
				m._GameMissions[i] = new MissionsManager.LevelMissionsContainer { _Missions = i == GameSettings.SelectedStage - 1 ? tMissions : new TMission[0] };
		});
		// Ship resource names count from 1, SelectedShip from 0.
		EngineLoop.RegisterResource("PlayerShips/PlayerShip" + (GameSettings.SelectedShip + 1), World.Prefab("PlayerShip", go => go.AddComponent<Player>()));
		World.Singleton<GUICamera>(c => c.gameObject.AddComponent<AudioListener>());
		GameCamera camera = World.Singleton<GameCamera>(c => (c._MainCamera = Child(c.gameObject, "MainCamera").AddComponent<Camera>()).gameObject.AddComponent<AudioListener>());
		World.Singleton<Stage>(s =>
		{
			s._GameCamera = camera.transform;
			s.LevelEnder = Child(s.gameObject, "LevelEnder");
			// The level ender stands at (0, 0, fLevelEnderZ).
			s.LevelEnder.transform.position = new Vector3(0f, 0f, fLevelEnderZ);
		});
	}

	// Start pressed in the equip-ship dialog, where its focus is once the stage has loaded
	static void StartStage()
	{
		Press(RewiredConsts.Action.Select);
	}

	// A button pressed on the first pad and let go
	static void Press(int nAction)
	{
		// Held for one frame and released for one, so the action reads as a single press.
		Rewired.ReInput.players.GetPlayer(0).SetButton(nAction, true);
		World.Frame();
		Rewired.ReInput.players.GetPlayer(0).SetButton(nAction, false);
		World.Frame();
	}

	// The way out of a stage that has ended: collect, the summary (its tally skipped), next
	static DialogConsoleStageSummary LeaveThroughTheSummary()
	{
		// Fire collects; the first Select skips the tally; the second goes on.
		Press(RewiredConsts.Action.Fire);
		World.Run(2f);
		DialogConsoleStageSummary summary = (DialogConsoleStageSummary)TSingleton<DialogManager>.singleton["DialogConsoleStageSummary"];
		Assert.True(summary.Visible);
		Press(RewiredConsts.Action.Select);
		World.Run(3f);
		Press(RewiredConsts.Action.Select);
		World.Run(3f);
		return summary;
	}

	// The dialogs of a scene, with the managers they use
	static DialogManager Menu(params GameObject[] tDialogs)
	{
		World.Singleton<FadeScreen>();
		World.Singleton<LocalizationManager>();
		World.Singleton<CoroutineManager>();
		return World.Singleton<DialogManager>(m => m._DialogPrefab = tDialogs);
	}

	// A dialog prefab: the dialog, its fade (hidden at start, but the game-over and friends-to-beat ones hide themselves) and its sound
	static GameObject Dialog<T>(Action<T> setup = null) where T : TDialog
	{
		return World.Prefab(typeof(T).Name, go =>
		{
			DialogFadeInOut fade = World.Wire(go.AddComponent<DialogFadeInOut>());
			// These two hide themselves, so their fade must not hide them at start as well.
			fade._HideOnAction = typeof(T) == typeof(DialogGameOver) || typeof(T) == typeof(DialogConsoleStageFriendsToBeat) ? DialogInOut.EHideType.DONT_HIDE : DialogInOut.EHideType.ON_START;
			go.AddComponent<AudioSource>();
			T dialog = go.AddComponent<T>();
			dialog._DialogInOut = fade;
			if (setup != null)
				setup(dialog);
			// Wire runs last, after setup has filled its fields.
			World.Wire(dialog);
		});
	}

	// The summary, with its four medals and difficulty icons
	static GameObject StageSummary()
	{
		return Dialog<DialogConsoleStageSummary>(d =>
		{
			d._DifficultyMaterials = new Material[4];
			d._MedalsDataAllMissionsCompleted = new DialogConsoleStageSummary.MedalData[4];
			for (int i = 0; i < 4; i++)
			{
				// One material per difficulty: Difficulty0 to Difficulty3.
				d._DifficultyMaterials[i] = Resources.Load<Material>("Materials/Difficulty" + i);
				d._MedalsDataAllMissionsCompleted[i] = new DialogConsoleStageSummary.MedalData { _Renderer = Child(d.gameObject, "Medal" + i).AddComponent<MeshRenderer>() };
			}
		});
	}

	// The trophy dialog, with the first boss's model
	static GameObject BossTrophy()
	{
		EngineLoop.RegisterResource("Trophies/Boss1", World.Prefab("Boss1", go =>
		{
			World.Wire(go.AddComponent<DialogFadeInOut>());
			Child(go, "Model").AddComponent<RotateLocalEuler>();
		}));
		// This path must match the one registered just above.
		return Dialog<DialogConsoleBossTrophy>(d => d._Boss1Prefabs = new BossPrefabs { BossNormal = "Trophies/Boss1" });
	}

	static T Mission<T>() where T : TMission
	{
		// Returns the component on the prefab, not on an instance.
		return World.Prefab(typeof(T).Name, go => World.Wire(go.AddComponent<T>())).GetComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// Setting transform.parent keeps the child's world position.
		go.transform.parent = parent.transform;
		return go;
	}
}
