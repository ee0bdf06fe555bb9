using System;
using UnityEngine;
using Xunit;

// The stage map, the difficulties and the start of a stage, the hangar's ships, the upgrade shop and the
// equip-ship dialog, driven by the first pad (Rewired -> GameInput -> DialogManager) with the dialogs, managers and
// loading screen built as their scenes and prefabs hold them.
public class MapAndShopTests
{
	/// <summary>
	/// Short names for the first pad's actions used by these tests.
	/// </summary>
	const int LEFT = RewiredConsts.Action.Left, RIGHT = RewiredConsts.Action.Right, SELECT = RewiredConsts.Action.Select;
	const int BACK = RewiredConsts.Action.Back, HANGAR = RewiredConsts.Action.Hangar;

	// Stage 1 completed, the map's intro unlocks stage 2 (its status pref too) and awards stage 1's medal just won:
	// its icon shows the Normal medals won; locked stage 3 can't be started; stage 2 scrolls the map to its icon and,
	// pressed, fades to its difficulties (Back fades to the map again); Back on the map leaves for the main menu
	[Fact]
	public void MapUnlocksTheNextStagePicksItAndBackLeavesForTheMainMenu()
	{
		LoadMap(1, 0, () =>
		{
			// Missions 0 and 2 of stage 1 at Normal are saved as won, with the values 1 and 2.
			// Missions 1 and 3 stay at 0.
			PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(1, 0, EGameDifficulty.Normal, GameSettings.EStageType.NORMAL), 1);
			PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(1, 2, EGameDifficulty.Normal, GameSettings.EStageType.NORMAL), 2);
		});
		Assert.Equal(1, PlayerPrefsWrapper.GetInt("Stage2Status", 0));
		StageIconMedals medals = Dm["DialogSelectStageConsole"].transform.Find("Map/Stage1/Medals").GetComponent<StageIconMedals>();
		// Row 0 is Normal. Missions 0 and 2 won give won, not won, won, not won.
		Assert.Equal(new[] { s_Won, s_NotWon, s_Won, s_NotWon }, Array.ConvertAll(medals._Difficulties[0]._Medals, r => r.sharedMaterial));
		Assert.True(medals._Difficulties[0]._Root.activeSelf);
		// Only the Normal row is shown, since no other difficulty has a medal.
		Assert.False(medals._Difficulties[1]._Root.activeSelf);
		// From stage 1, two Rights reach locked stage 3, where Select opens nothing.
		Press(RIGHT, RIGHT, SELECT);
		World.Run(1.5f);
		Assert.False(Dm.IsDialogVisible("DialogConsoleSelectDifficulty"));

		Press(LEFT);
		// One Left from stage 3 selects stage 2 at once, before any scrolling.
		Assert.Equal(2, GameSettings.SelectedStage);
		World.Run(2f);
		// Stage 2's icon sits at x 20, so the root scrolls to -20 to bring it to 0, within its
		// [-200, 0] range. The last argument is the precision, 1 decimal place.
		Assert.Equal(-20f, Dm["DialogSelectStageConsole"].transform.Find("Map").localPosition.x, 1);
		Press(SELECT);
		World.Run(1.5f);
		Assert.False(Dm.IsDialogVisible("DialogSelectStageConsole"));
		Assert.True(Dm.IsDialogVisible("DialogConsoleSelectDifficulty"));

		Press(BACK);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogSelectStageConsole"));
		Assert.False(Dm.IsDialogVisible("DialogConsoleSelectDifficulty"));
		Press(BACK);
		World.Run(3f);
		// The last scene loaded is the main menu.
		Assert.Equal("MainMenu", World.LoadedScenes[World.LoadedScenes.Count - 1]);
	}

	// Confirming the difficulty takes a ship from the hangar (19 of 20 left) and loads the stage through the loading
	// screen, which waits for Select to go on
	[Fact]
	public void ConfirmedDifficultyTakesAShipAndLoadsTheStage()
	{
		LoadMap(2, 1);
		Press(SELECT);
		World.Run(1.5f);
		// Select on Normal confirms it. The event reports the ships left after one is taken: 20 -
		// 1 = 19.
		int nShipsLeft = Heard<int>(h => Hangar.EventBtnStartStagePressed += h, h => Hangar.EventBtnStartStagePressed -= h, SELECT);
		World.Run(4f);
		// Only the map is loaded, because the loading screen waits for Select before the stage.
		Assert.Single(World.LoadedScenes);
		Press(SELECT);
		World.Run(1f);
		Assert.Equal(19, nShipsLeft);
		// Index 1 is the stage, loaded after the map.
		Assert.Equal("Stage_2", World.LoadedScenes[1]);
		Assert.Equal(EGameDifficulty.Normal, GameSettings.SelectedDifficulty);
	}

	// Hard comes once the 4 Normal missions are done, Insane after Hard's; Nightmare also needs stage 13 completed
	[Fact]
	public void HarderDifficultiesOpenWithTheMissionsAndNightmareWithStage13()
	{
		LoadMap(2, 1);
		Assert.Equal(EGameDifficulty.Normal, HighestDifficulty());
		Assert.Equal(EGameDifficulty.Hard, HighestDifficulty(EGameDifficulty.Normal));
		// Insane's missions done still don't open Nightmare, which also needs stage 13.
		Assert.Equal(EGameDifficulty.Insane, HighestDifficulty(EGameDifficulty.Hard, EGameDifficulty.Insane));
		PlayerPrefsWrapper.SetInt("Stage13Status", 2);
		// No arguments, but the prefs set by the calls above remain, so Insane is still done.
		Assert.Equal(EGameDifficulty.Nightmare, HighestDifficulty());
	}

	// A ship missing from the hangar (a save from before) is rebuilt in its production time while the map is open,
	// and the map's ship panel counts it; a stage started then takes one again
	[Fact]
	public void HangarRebuildsAMissingShipInItsTimeAndAStartedStageTakesOne()
	{
		LoadMap(1, 1, () => PlayerPrefsWrapper.SetIntSecure("HangarNumPlanes", 19));
		TextMesh numShips = UnityEngine.Object.FindObjectOfType<PanelConsoleStageNumShips>()._NumShips;
		Assert.Equal("19/20", numShips.text);
		// After 100 s the ship is not yet rebuilt; after 130 s in all it is. Its production time
		// lies between the two.
		EngineLoop.Run(100f, 0.5f);
		Assert.Equal(19, Hangar.singleton.NumPlanesInHangar);
		EngineLoop.Run(30f, 0.5f);
		Assert.Equal(20, Hangar.singleton.NumPlanesInHangar);
		Assert.Equal("20/20", numShips.text);

		Press(SELECT);
		World.Run(1.5f);
		Press(SELECT);
		// The first Select opens the difficulties, the second confirms Normal and takes a ship.
		// The count is saved at once.
		Assert.Equal(19, Hangar.singleton.NumPlanesInHangar);
		Assert.Equal(19, PlayerPrefsWrapper.GetIntSecure("HangarNumPlanes", 0));
	}

	// The gamepad's Hangar button on the map fades to the upgrade shop; an item bought there costs its stars and,
	// on this build, is done at once: its level rises in the save. Back fades to the map again.
	[Fact]
	public void UpgradeShopBuysAnUpgradeWithStarsAndBackReturnsToTheMap()
	{
		LoadMap(1, 1, () => SaveGame.CurrentNumCollectedStars = 250);
		Press(HANGAR);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogConsoleUpgradeShop"));
		Assert.False(Dm.IsDialogVisible("DialogSelectStageConsole"));

		// The focus starts on the shield, so two Rights reach the third button, the double shot.
		// Its 100-star activation takes 250 to 150.
		Press(RIGHT, RIGHT, SELECT);
		Assert.Equal(150, SaveGame.CurrentNumCollectedStars);
		// Level 0 means active. Before buying, it is -1, as the missile shows below.
		Assert.Equal(0, SaveGame.UpgradeLevelDoubleShot);
		Assert.Equal("150", ((DialogConsoleUpgradeShop)Dm["DialogConsoleUpgradeShop"])._TextCurrentStars.text);

		Press(BACK);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogSelectStageConsole"));
		Assert.False(Dm.IsDialogVisible("DialogConsoleUpgradeShop"));
	}

	// An upgrade that costs more stars than the player has is refused; an upgrade still being made (a save from
	// before) is done when its time has passed
	[Fact]
	public void UpgradeWithoutEnoughStarsIsRefusedAndOneInTheMakingEndsInItsTime()
	{
		LoadMap(1, 1, () =>
		{
			SaveGame.CurrentNumCollectedStars = 150;
			PlayerPrefsWrapper.SetIntSecure("MissileCounterEnabled", 1);
			// The missile is saved as in production. It is still -1 after 50 s and active (0)
			// after 60.
			PlayerPrefsWrapper.SetFloatSecure("MissileCounterProduction", 60f);
		});
		Press(HANGAR);
		World.Run(1.5f);
		// Select on the focused first button, the shield, is refused. With the shield at level 0,
		// its next level's price in MapScene is 200, over the 150 held.
		BtnBuyUpgrade refused = Heard<BtnBuyUpgrade>(h => BtnBuyUpgrade.EventTriedToBuyUpgradeButNoStars += h, h => BtnBuyUpgrade.EventTriedToBuyUpgradeButNoStars -= h, SELECT);
		Assert.Equal(UpgradeManager.EShipEquipmentType.Shield, refused._UpgradeType);
		Assert.Equal(150, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(0, SaveGame.UpgradeLevelShield);

		EngineLoop.Run(50f, 0.5f);
		Assert.Equal(-1, SaveGame.UpgradeLevelMissile);
		EngineLoop.Run(10f, 0.5f);
		Assert.Equal(0, SaveGame.UpgradeLevelMissile);
	}

	// When the stage has loaded, the equip-ship dialog sells powerup charges for stars and puts the next collected
	// skin on the ship; Start hides it and starts the stage with what was bought
	[Fact]
	public void EquipShipBuysALaserChargeWithStarsAndStartsTheStage()
	{
		LoadStage(100);
		// Two Rights reach the laser button. At upgrade level 0 a charge costs 30: 100 - 30 = 70,
		// and 1 + 1 = 2 charges.
		Press(RIGHT, RIGHT, SELECT);
		Assert.Equal(70, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(2, SaveGame.CollectedNumLaser);
		// Three Lefts from the laser land on the ship button, and Select puts on skin 2.
		Press(LEFT, LEFT, LEFT, SELECT);
		Assert.Equal(2, Player.singleton.SelectedSkin._SkinNumber);
		Press(RIGHT);
		Assert.True(Heard(h => DialogConsoleEquipShip.EventStartStagePressed += h, h => DialogConsoleEquipShip.EventStartStagePressed -= h, SELECT));
		World.Run(1f);
		Assert.False(Dm.IsDialogVisible("DialogConsoleEquipShip"));
		// Starting keeps what was bought: the stars and the charge stay as they were.
		Assert.Equal(70, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(2, SaveGame.CollectedNumLaser);
	}

	// With the card of a random powerup at start, the equip-ship dialog's lottery draws from the powerups with room
	// left (here only the megabomb)
	[Fact]
	public void EquipShipLotteryDrawsAPowerupWithRoomLeft()
	{
		LoadStage(0, () =>
		{
			// Owning card 30 gives the lottery at start.
			PlayerPrefsWrapper.SetIntSecure("CCard30", 1);
			// 5 charges leave the laser and the energy shield no room.
			SaveGame.CollectedNumLaser = SaveGame.CollectedNumEnergyShield = 5;
			SaveGame.CollectedNumMegaBomb = 2;
		});
		// The megabomb is the only one with room, so the draw takes it from 2 to 3.
		Assert.Equal(3, SaveGame.CollectedNumMegaBomb);
		Assert.Equal(5, SaveGame.CollectedNumEnergyShield);
	}

	// A charge the stars don't pay for is refused; Back (pressed twice: first it goes to Start) gives back the
	// stars spent here, takes back the charges bought with them and loads the map
	[Fact]
	public void EquipShipRefusesWithoutStarsAndBackRefundsAndLoadsTheMap()
	{
		LoadStage(40);
		Press(RIGHT, RIGHT, SELECT);
		// After the first laser charge, 10 stars are left, below either charge price (30 or 40).
		// The second Select is refused.
		ButtonConsoleBuyPowerup refused = Heard<ButtonConsoleBuyPowerup>(h => ButtonConsoleBuyPowerup.EventTriedToBuyButCant += h, h => ButtonConsoleBuyPowerup.EventTriedToBuyButCant -= h, SELECT);
		Assert.IsType<ButtonConsoleBuyPowerupLaser>(refused);
		Assert.Equal(10, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(2, SaveGame.CollectedNumLaser);

		Press(BACK, BACK);
		World.Run(3f);
		// Back refunds the 30 spent here and takes the bought charge, leaving 40 stars and 1
		// charge.
		Assert.Equal(40, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(1, SaveGame.CollectedNumLaser);
		Assert.Equal("StageSelector", World.LoadedScenes[World.LoadedScenes.Count - 1]);
	}

	// With the 4 missions of stage 2 done at the difficulties given, the difficulties shown for it (as the map's
	// listener shows them), and the last one Right gets to
	static EGameDifficulty HighestDifficulty(params EGameDifficulty[] completed)
	{
		foreach (EGameDifficulty eDifficulty in completed)
		{
			for (int i = 0; i < 4; i++)
				PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(2, i, eDifficulty, GameSettings.EStageType.NORMAL), 1);
		}
		Dm.ShowDialog("DialogConsoleSelectDifficulty");
		World.Run(0.5f);
		// Three Rights go as far as the focus can, which is the highest open difficulty.
		Press(RIGHT, RIGHT, RIGHT);
		return GameSettings.SelectedDifficulty;
	}

	//-------------------------------- The scenes

	static DialogManager Dm
	{
		get { return DialogManager.singleton; }
	}

	// Stage 1 completed, stage 2 at the status given; the map loaded through the loading screen, its intro played
	static void LoadMap(int nSelectedStage, int nStage2Status, Action progress = null)
	{
		NewWorld(nSelectedStage, () =>
		{
			PlayerPrefsWrapper.SetInt("Stage1Status", 2);
			PlayerPrefsWrapper.SetInt("Stage2Status", nStage2Status);
			if (progress != null)
				progress();
		});
		// Registered before the load, so the map's scene is built as it loads.
		World.SceneContents["StageSelector"] = MapScene;
		// A frame lets the Singletons' components start before the loading screen is used.
		World.Frame();
		LevelLoadingScreen.singleton.LoadStage("StageSelector", true);
		// 6 s covers the load and the map's intro.
		World.Run(6f);
	}

	// Stage 2 loaded as a confirmed difficulty loads it (Select to go on), with the laser bought in the hangar and one
	// charge of it on board, and a second skin collected; the equip-ship dialog's buttons come up
	static void LoadStage(int nStars, Action progress = null)
	{
		NewWorld(2, () =>
		{
			SaveGame.CurrentNumCollectedStars = nStars;
			SaveGame.UpgradeLevelLaser = 0;
			SaveGame.CollectedNumLaser = 1;
			PlayerPrefsWrapper.SetIntSecure("Skin2Parts", 31);
			if (progress != null)
				progress();
		});
		World.SceneContents["Stage_2"] = StageScene;
		World.LoadStage("Stage_2");
	}

	// A new world: the progress (tutorial done, a stage selected, what the test adds) and the persistent managers of
	// "Singletons/*": the fade, the config, the system with the social back-end, texts and cards, the game data, the
	// stages' settings, the loading screen (one hint) and the hangar
	static void NewWorld(int nSelectedStage, Action progress)
	{
		World.Start();
		TutorialManager.Status = TutorialManager.EStatus.COMPLETED;
		SaveGame.IsIntroPlayed = true;
		GameSettings.SelectedStage = nSelectedStage;
		GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
		GameSettings.SelectedDifficulty = EGameDifficulty.Normal;
		// Progress is saved before the managers are added, so they find it in place.
		progress();
		World.Spawn("Singletons", go =>
		{
			foreach (Type t in new[] { typeof(FadeScreen), typeof(ConfigManager), typeof(SystemManager), typeof(IDGameCenterWrapperSteam), typeof(CoroutineManager), typeof(LocalizationManager) })
				World.Wire(go.AddComponent(t));
			TCard[] cards = new TCard[40];
			for (int i = 0; i < cards.Length; i++)
			{
				cards[i] = World.Wire(go.AddComponent<TCard>());
				cards[i]._CardID = "CCard" + (i + 1);
				cards[i]._CardNumber = i + 1;
			}
			go.AddComponent<CardsManager>()._AllCards = cards;
			GlobalGameData data = go.AddComponent<GlobalGameData>();
			// One DifficultyLevel instance is shared by all four difficulties.
			data.difficultyNormal = data.difficultyHard = data.difficultyInsane = data.difficultyNightmare = new DifficultyLevel();
			go.AddComponent<StageParams>()._Stages = new StageParams.StageInfo[0];
			go.AddComponent<AudioSource>();
			World.Wire(go.AddComponent<LevelLoadingScreen>())._Hints._PozostaleHintsy = new[] { "ID_HINT" };
			World.Wire(go.AddComponent<Hangar>())._UpgradeExtraTimeProduction = new[] { 600, 600, 600 };
		});
	}

	// StageSelector: the map, the difficulties and the upgrade shop under the dialog manager, the ships panel, and the
	// managers they read (4 missions for each stage; 8 upgrades, bought for 100 stars and made in 60 s)
	static void MapScene()
	{
		World.Spawn("GUI_3DCamera", go => go.AddComponent<Camera>());
		World.Singleton<PanelConsoleStageNumShips>();
		World.Singleton<MissionsManager>(m =>
		{
			TMission[] missions = new TMission[4];
			for (int i = 0; i < 4; i++)
				missions[i] = Child(m, "Mission" + i).AddComponent<MissionTakeNoDamage>();
			m._GameMissions = new MissionsManager.LevelMissionsContainer[GlobalGameData.TOTAL_NUM_STAGES];
			for (int i = 0; i < m._GameMissions.Length; i++)
				m._GameMissions[i] = new MissionsManager.LevelMissionsContainer { _Missions = missions };
		});
		World.Singleton<UpgradeManager>(m =>
		{
			m._ShipEquipmentsData = new UpgradeManager.ShipEquipmentData[8];
			for (int i = 0; i < 8; i++)
			{
				SOShipEquipmentPrice price = new SOShipEquipmentPrice { _ActivationPrice = 100, _LvlUpgradePrice = new[] { 200, 400 } };
				SOShipEquipmentUpgradeTime time = new SOShipEquipmentUpgradeTime { _ActivationTime = 60, _LvlUpgradeTime = new[] { 60, 120 } };
				// Types are assigned by index, 0 to 7. Activation costs 100 stars and takes 60 s;
				// the levels cost 200 and 400.
				m._ShipEquipmentsData[i] = new UpgradeManager.ShipEquipmentData { _Type = (UpgradeManager.EShipEquipmentType)i, _Price = price, _UpgradeTime = time, _MaxUpgradeLevel = 10 };
			}
		});
		World.Singleton<GiftsManager>();
		World.Singleton<DialogManagerEventListener>();
		World.Singleton<DialogManager>(m => m._DialogPrefab = new[] { MapPrefab(), DifficultyPrefab(), ShopPrefab() });
	}

	// A stage's scene as far as the equip-ship dialog reads it: the ship, two skins, the technicians (none unlocked), the
	// powerup lottery, the dialog with its buttons; a powerup's charge costs 30 stars at upgrade level 0
	static void StageScene()
	{
		World.Spawn("PlayerShip", go => go.AddComponent<Player>());
		World.Singleton<SkinsManager>(m =>
		{
			m._AllSkins = new Skin[2];
			for (int i = 0; i < 2; i++)
			{
				m._AllSkins[i] = m.gameObject.AddComponent<Skin>();
				m._AllSkins[i]._SkinID = "Skin" + (i + 1);
				m._AllSkins[i]._SkinNumber = i + 1;
				// An empty array, so no skin is tied to any stage.
				m._AllSkins[i]._AvailableAtStage = new bool[0];
			}
			m._CoopSkin = m._AllSkins[0];
		});
		World.Singleton<TechniciansManager>(m => m._AllCopilots = new[] { m.gameObject.AddComponent<Copilot>() });
		World.Spawn("PowerupLottery", go =>
		{
			DlgEquipShipPowerupLottery lottery = World.Wire(go.AddComponent<DlgEquipShipPowerupLottery>());
			lottery._Icons = new Texture[3];
			lottery._AnimLotteryCompleted = null;
		});
		World.Singleton<DialogManager>(m => m._DialogPrefab = new[] { Dialog<DialogConsoleEquipShip>("DialogConsoleEquipShip", DialogInOut.EHideType.DONT_HIDE, d =>
		{
			d._ButtonsMover = Mover(d);
			d._ButtonStart = Btn<ButtonConsoleEquipShipStartGame>(d, "BtnStart");
			d._ButtonBuyEnergyShield = Btn<ButtonConsoleBuyPowerupEnergyShield>(d, "BtnEnergyShield");
			d._ButtonBuyLaser = Btn<ButtonConsoleBuyPowerupLaser>(d, "BtnLaser");
			d._ButtonBuyMegabomb = Btn<ButtonConsoleBuyPowerupMegabomb>(d, "BtnMegabomb");
			foreach (ButtonConsoleBuyPowerup b in new[] { d._ButtonBuyEnergyShield, d._ButtonBuyLaser, d._ButtonBuyMegabomb })
				b._Price._LvlUpgradePrice = new[] { 30, 40 };
			d._ButtonSelectTechnician = Btn<ButtonConsoleEquipShipTechnicians>(d, "BtnTechnician");
			d._ButtonSelectShip = Btn<ButtonConsoleEquipShipSkins>(d, "BtnShip");
			d.gameObject.AddComponent<AudioSource>();
			World.Wire(d);
		}) });
	}

	// The map: 16 stage icons along x on a scrolled root, their buttons, the tournaments and the hangar
	static GameObject MapPrefab()
	{
		return Dialog<DialogConsoleSelectStage>("DialogSelectStageConsole", DialogInOut.EHideType.DONT_HIDE, d =>
		{
			GameObject map = Child(d, "Map");
			StagesMover scroll = Child(d, "StagesMover").AddComponent<StagesMover>();
			scroll._Root = map.transform;
			// The map's root x is clamped to [-200, 0].
			scroll._MinMaxPosX = new Vector2(-200f, 0f);
			d._StagesMover = scroll;
			d._ButtonsMover = Mover(d);
			d._Stages = new NormalStageData[GlobalGameData.TOTAL_NUM_STAGES];
			for (int i = 0; i < d._Stages.Length; i++)
			{
				GameObject icon = Child(map.transform, "Stage" + (i + 1));
				// Icons at x = 10 × stage number: stage 1 at 10, stage 2 at 20, and so on.
				icon.transform.localPosition = new Vector3(10f * (i + 1), 0f, 0f);
				d._Stages[i] = icon.AddComponent<NormalStageData>();
				d._Stages[i]._Root = icon.transform;
				if (i == 0)
					d._Stages[i]._StageIconMedals = Medals(icon.transform);
				World.Wire(d._Stages[i]);
				Btn<BtnSelectStageNormal>(d, "BtnStage" + (i + 1))._DialogSelectStage = d;
			}
			d._TournamentStages = new[] { World.Wire(Child(d, "Tournament").AddComponent<TournamentStageData>()), World.Wire(Child(d, "Christmas").AddComponent<TournamentStageData>()) };
			Btn<BtnSelectTournament>(d, "BtnTournament");
			Btn<BtnSelectTournament>(d, "BtnTournament_Christmas");
			d._BtnUpgradeShop = Btn<BtnSelectHomeBase>(d, "BtnHangar");
			World.Wire(d);
			// Set to null after Wire has filled them.
			d._FxStageJustUnlocked = d._FxMissionJustCompleted = null;
		});
	}

	// A stage icon's medals: a row of 4 for each difficulty; a medal won shows in its own material
	static readonly Material s_Won = new Material((Shader)null), s_NotWon = new Material((Shader)null);

	static StageIconMedals Medals(Component icon)
	{
		StageIconMedals medals = Child(icon, "Medals").AddComponent<StageIconMedals>();
		medals._Difficulties = Items<StageIconMedals.DifficultyMedals>(4, medals);
		foreach (StageIconMedals.DifficultyMedals row in medals._Difficulties)
		{
			row._Medals = new Renderer[4];
			for (int i = 0; i < 4; i++)
				row._Medals[i] = Child(row._Root.transform, "Medal" + i).AddComponent<MeshRenderer>();
		}
		// A won medal uses s_Won whether selected or not, which lets the test compare materials
		// directly.
		medals._MaterialCompleted = medals._MaterialCompletedNotSelected = s_Won;
		medals._MaterialNotCompleted = medals._MaterialNotCompletedNotSelected = s_NotWon;
		return medals;
	}

	// The difficulties: a button, an icon and a missions panel for each
	static GameObject DifficultyPrefab()
	{
		return Dialog<DialogConsoleSelectDifficulty>("DialogConsoleSelectDifficulty", DialogInOut.EHideType.ON_START, d =>
		{
			d._ButtonsMover = Mover(d);
			foreach (string name in new[] { "BtnNormal", "BtnHard", "BtnInsine", "BtnNightmare" })
				Btn<BtnSelectDifficulty>(d, name);
			d._DifficultyPanel = World.Wire(Child(d, "Panel").AddComponent<DialogDifficultyPanel>());
			d._DifficultyPanel._Missions = Items<DialogDifficultyPanel.MissionsData>(4, d._DifficultyPanel);
			foreach (DialogDifficultyPanel.MissionsData m in d._DifficultyPanel._Missions)
				m._Missions = Items<DialogDifficultyPanel.MissionSettings>(4, d._DifficultyPanel);
			d._IconMover = World.Wire(Child(d, "Icons").AddComponent<DialogConsoleDifficultyIconMover>());
			d._IconMover._Icons = Items<DialogConsoleDifficultyIconMover.DifficultyData>(4, d._IconMover);
			d.gameObject.AddComponent<AudioSource>();
			World.Wire(d);
		});
	}

	// The upgrade shop: a buy button for each of the 8 items, in the order of their types
	static GameObject ShopPrefab()
	{
		return Dialog<DialogConsoleUpgradeShop>("DialogConsoleUpgradeShop", DialogInOut.EHideType.DONT_HIDE, d =>
		{
			d._ButtonsMover = Mover(d);
			// The order must match the enum: index i is cast to the type, so i = 2 is
			// "3_double_shot".
			string[] names = { "1_shield", "2_single_shot", "3_double_shot", "4_magnet", "5_missile", "6_laser", "7_energy_shield", "8_mega_bomb" };
			for (int i = 0; i < 8; i++)
			{
				BtnBuyUpgrade button = Btn<BtnBuyUpgrade>(d, names[i]);
				button._UpgradeType = (UpgradeManager.EShipEquipmentType)i;
				button._UpgradeSlotsManager._Slots = new[] { World.Wire(Child(button, "Slot").AddComponent<ButtonConsoleBuyUpgradeSlot>()) };
				// The public field is found by name, "_BtnUpgrade" plus the type's enum name, so
				// each enum name needs a matching field.
				typeof(DialogConsoleUpgradeShop).GetField("_BtnUpgrade" + button._UpgradeType).SetValue(d, button);
			}
			World.Wire(d);
		});
	}

	//-------------------------------- Prefab parts

	// A dialog prefab (DialogManager instantiates it) that fades in and out
	static GameObject Dialog<T>(string name, DialogInOut.EHideType eHide, Action<T> setup) where T : TDialog
	{
		return World.Prefab(name, go =>
		{
			T dialog = go.AddComponent<T>();
			dialog._DialogInOut = World.Wire(go.AddComponent<DialogFadeInOut>());
			dialog._DialogInOut._HideOnAction = eHide;
			// The dialog itself is not wired here, so each setup calls World.Wire(d) itself.
			setup(dialog);
		});
	}

	static TButtonsMover Mover(Component parent)
	{
		return World.Wire(Child(parent, "Mover").AddComponent<TButtonsMover>());
	}

	static T Btn<T>(Component parent, string name) where T : MovingMenuButton
	{
		T button = Child(parent, name).AddComponent<T>();
		button._WidthTo = 10f;
		button.gameObject.AddComponent<AudioSource>();
		return World.Wire(button);
	}

	// A script's serialized array of classes, each filled as Wire does
	static T[] Items<T>(int n, Component owner) where T : new()
	{
		T[] items = new T[n];
		for (int i = 0; i < n; i++)
			items[i] = World.Wire(new T(), owner.gameObject);
		return items;
	}

	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		// worldPositionStays false keeps the new child at its parent's origin, so positions set
		// later are local.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	//-------------------------------- The player's input

	// Gamepad presses of player 1, through Rewired and GameInput
	static void Press(params int[] actions)
	{
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		foreach (int action in actions)
		{
			player.SetButton(action, true);
			World.Frame();
			player.SetButton(action, false);
			World.Frame();
		}
	}

	// The presses, with a listener on a static event of the game (taken off after): the last value it told
	static T Heard<T>(Action<Action<T>> add, Action<Action<T>> remove, params int[] actions)
	{
		T heard = default(T);
		Action<T> listener = v => heard = v;
		add(listener);
		// try/finally takes the listener off a static event even if a press throws, so it can't
		// leak into later tests.
		try
		{
			Press(actions);
		}
		finally
		{
			remove(listener);
		}
		// If nothing was raised, this is default(T): 0, null or false.
		return heard;
	}

	// The same for an event that tells nothing: whether it was raised
	static bool Heard(Action<Action> add, Action<Action> remove, params int[] actions)
	{
		Action listener = null;
		// The wrapping delegate is kept in a local so remove takes off the same instance that add
		// attached.
		return Heard<bool>(h => add(listener = () => h(true)), h => remove(listener), actions);
	}
}
