using System;
using UnityEngine;
using Xunit;

// A stage played with the player's ship, its HUD and powerups, co-op and wingmen, the pause menu
// and the in-game tutorial. Each test builds stage 1 as its scene and prefabs would hold it.
public class PlayTests
{
	static Rewired.Player Pad(int id)
	{
		return Rewired.ReInput.players.GetPlayer(id);
	}

	// The ship flies into the stage, moves on the stick, shoots an enemy down, takes the star it drops and
	// reaches the level ender: the stage is saved as completed
	[Fact]
	public void PlayingAStageShootsCollectsAndCompletesIt()
	{
		Enemy enemy = LoadStage(null, null);
		StartStage();
		Pad(0).SetButton(RewiredConsts.Action.Fire, true);
		World.Run(2.6f);
		Assert.Equal(Player.EState.FLYING, Player.singleton.FlyingState);

		Stick(0, 1f, 0.5f);
		World.Run(1.5f);
		Assert.True(Player.singleton.transform.localPosition.x > 2.5f);
		Assert.True(enemy == null);
		Assert.Equal(1, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(150, Stage.singleton.Points);
		Assert.Equal(0, PlayerPrefsWrapper.GetInt("Stage1Status", 0));

		World.Run(7f);
		Assert.Equal((int)EGameProgress.COMPLETED, PlayerPrefsWrapper.GetInt("Stage1Status", 0));
		Assert.Equal(Player.EState.FLAYING_OUT, Player.singleton.FlyingState);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// An enemy shot down that leaves a wreck effect (and no other) counts as destroyed: its points are scored
	[Fact]
	public void EnemyWithAWreckEffectShotDownIsScored()
	{
		Enemy enemy = LoadStage(e => e.onWreckedFx = World.Prefab("WreckFx", go => { }),
			() => World.Spawn("FXManager", go => World.Wire(go.AddComponent<FXManager>())));
		StartStage();
		Pad(0).SetButton(RewiredConsts.Action.Fire, true);
		World.Run(2.6f);
		Stick(0, 1f, 0.5f);
		World.Run(1.5f);
		Assert.True(enemy == null);
		Assert.Equal(150, Stage.singleton.Points);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Flying into a heavy enemy breaks the ship; with no life left the game is over
	[Fact]
	public void ShipDestroyedByAnEnemyEndsTheGame()
	{
		LoadStage(e => { e.transform.localPosition = new Vector3(0f, 0f, 14f); e.health = e.damage = 1e6f; }, null);
		StartStage();
		World.Run(2.6f);
		Assert.Equal(100f, Player.singleton.Shield);
		World.Run(3f);
		Assert.True(Player.singleton.IsDestroyed && Stage.singleton._Stats_ShipTookDamage);
		Assert.True(Stage.singleton.isGameOver());
	}

	// Powerups bought or won before the stage show in the HUD slots; their buttons fire them and use them up:
	// the megabomb's wave destroys the enemy, the energy shield comes on
	[Fact]
	public void PowerupButtonsUseCollectedPowerupsShownInTheHud()
	{
		GamePanelPowerupSlots hud = null;
		LoadStage(null, () => hud = World.Spawn("GamePanelPowerupSlots", BuildPowerupSlots).GetComponent<GamePanelPowerupSlots>());
		SaveGame.CollectedNumMegaBomb = 2;
		SaveGame.UpgradeLevelEnergyShield = 0;
		SaveGame.CollectedNumEnergyShield = 1;
		StartStage();
		World.Run(2.6f);
		Assert.Equal(new[] { hud._MegabombActive, hud._MegabombActive, hud._MegabombNotActive }, Array.ConvertAll(hud._MegabombSlots, r => r.sharedMaterial));

		Press(RewiredConsts.Action.Megabomb);
		World.Run(1f);
		Assert.Equal(1, SaveGame.CollectedNumMegaBomb);
		Assert.Equal(new[] { hud._MegabombActive, hud._MegabombNotActive, hud._MegabombNotActive }, Array.ConvertAll(hud._MegabombSlots, r => r.sharedMaterial));
		Assert.Equal(1, Stage.singleton._Stats_UnitsDestroyed);

		Pad(0).SetButton(RewiredConsts.Action.Shield, true);
		World.Run(0.2f);
		Assert.Equal(0, SaveGame.CollectedNumEnergyShield);
		Assert.True(Player.singleton.GetComponentInChildren<ShipEquipment_EnergyShield>().IsActive);
		Assert.Equal(hud._EnergyShieldNotActive, hud._EnergyShieldSlots[0].sharedMaterial);
	}

	static void BuildPowerupSlots(GameObject go)
	{
		GamePanelPowerupSlots hud = go.AddComponent<GamePanelPowerupSlots>();
		hud._Fader = Fade(go.AddComponent<DialogFadeInOut>());
		hud._LaserRoot = hud._EnergyShieldRoot = hud._MegabombRoot = go;
		hud._LaserSlots = new Renderer[0];
		hud._MegabombSlots = new Renderer[] { Child<MeshRenderer>(go, "Bomb1"), Child<MeshRenderer>(go, "Bomb2"), Child<MeshRenderer>(go, "Bomb3") };
		hud._EnergyShieldSlots = new Renderer[] { Child<MeshRenderer>(go, "Shield1") };
		hud._MegabombActive = hud._EnergyShieldActive = new Material((Shader)null) { name = "Active" };
		hud._MegabombNotActive = hud._EnergyShieldNotActive = new Material((Shader)null) { name = "NotActive" };
	}

	// Pause during play stops the game under the pause menu; Resume gives it back; Exit, Yes quits the stage
	// and loads the stage selector
	[Fact]
	public void PauseMenuPausesResumesAndExitsToTheStageSelector()
	{
		LoadStage(null, null);
		StartStage();
		World.Run(2.6f);
		Press(RewiredConsts.Action.Pause);
		float fCameraZ = Camera.main.transform.position.z;
		World.Run(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(fCameraZ, Camera.main.transform.position.z);
		Assert.True(DialogManager.singleton.IsDialogVisible("DialogConsolePauseMenu"));

		Press(RewiredConsts.Action.Select);
		World.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogConsolePauseMenu"));
		Assert.True(Camera.main.transform.position.z > fCameraZ);

		Press(RewiredConsts.Action.Pause);
		World.Run(1f);
		Press(RewiredConsts.Action.Right);
		Press(RewiredConsts.Action.Select);
		World.Run(0.5f);
		Assert.DoesNotContain("StageSelector", World.LoadedScenes);
		Press(RewiredConsts.Action.Select);
		World.Run(3f);
		Assert.Equal("StageSelector", World.LoadedScenes[World.LoadedScenes.Count - 1]);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// A laser held when the game is paused and let go in the pause is off after Resume: the charges left are kept
	[Fact]
	public void LaserLetGoInThePauseStopsFiringAfterResume()
	{
		LoadStageWithLaser();
		StartStage();
		World.Run(2.6f);
		Pad(0).SetButton(RewiredConsts.Action.Laser, true);
		World.Run(0.5f);
		Assert.Equal(2, SaveGame.CollectedNumLaser);

		Press(RewiredConsts.Action.Pause);
		Pad(0).SetButton(RewiredConsts.Action.Laser, false);
		World.Run(0.5f);
		Press(RewiredConsts.Action.Select);
		World.Run(5f);
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogConsolePauseMenu"));
		Assert.Equal(2, SaveGame.CollectedNumLaser);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// A skin whose model has its own laser mount carries the laser there, and a laser bonus fills the laser up to the
	// charges of its level
	[Fact]
	public void LaserSitsOnTheSkinsMountAndFillsUpToItsLevelsCharges()
	{
		LoadStageWithLaser();
		StartStage();
		World.Run(2.6f);
		Assert.Equal("laserOverride", Player.singleton.GetWeaponOfType(eWeaponType.Laser).transform.parent.name);

		UnityEngine.Object.Instantiate(CollectionTests.Bonus<BonusLaser>(), Player.singleton.transform.position, Quaternion.identity);
		World.Run(0.2f);
		Assert.Equal(4, SaveGame.CollectedNumLaser);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The wingman of a collected card flies beside the ship; a second pad pressing Fire in the first seconds
	// of the stage brings in the co-op ship with one more life, and that pad's stick flies it
	[Fact]
	public void SecondPadJoinsInCoopAndTheWingmanFollows()
	{
		LoadStage(null, () =>
		{
			PlayerPrefsWrapper.SetIntSecure("CCard6", 1);
			EngineLoop.RegisterResource("PlayerShips/PlayerShipCoop", PlayerShip<PlayerCoop>("PlayerShipCoop"));
			EngineLoop.RegisterResource("PlayerShips/PlayerWingman_L", Wingman());
			World.Spawn("SfxManager", go => go.AddComponent<SfxManager>()._SfxPrefabs = new SfxManager.SfxData[0]);
		});
		StartStage();
		World.Run(1f);
		Press(RewiredConsts.Action.Fire, 1);
		Assert.Equal(1, Player.secondPlayer.RewiredPlayerID);
		Assert.Equal(2, Stage.singleton.Lifes);
		Assert.True(GameSettings.CooperativeMode);

		World.Run(2.5f);
		Vector3 vMain = Player.singleton.transform.position, vCoop = Player.secondPlayer.transform.position;
		Stick(1, -1f, 0.3f);
		World.Run(0.5f);
		Assert.True(Player.secondPlayer.transform.position.x < vCoop.x - 1f);
		Assert.Equal(vMain.x, Player.singleton.transform.position.x, 2);
		Vector3 vWing = Player.singleton.ShipModel.position + new Vector3(-0.38f, 0f, -0.23f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayerWingman>(), w => (w.transform.position - vWing).magnitude < 0.3f);
	}

	// With autofire off, until Fire is first pressed the gamepad tutorial shows the Fire key of the controller
	// last used once the ship has flown in; Fire takes it away, and it is not shown again on the next stage
	[Fact]
	public void GamepadTutorialShowsUntilFireIsPressed()
	{
		GamePanelTutorialGamepad.HasPlayedTutorial = false;
		Action tutorial = () =>
		{
			GameInput.P1Autofire = false;
			Rewired.ControllerMap keys = Pad(0).controllers.maps.GetMap(Rewired.ControllerType.Keyboard, 0, RewiredConsts.Category.InGame, 0);
			keys.AddElementMap(RewiredConsts.Action.Fire, Rewired.Pole.Positive, "Space");
			keys.AddElementMap(RewiredConsts.Action.Move_Horizontal, Rewired.Pole.Positive, "D");
			Rewired.Joystick pad = Rewired.ReInput.AddJoystick(0);
			Pad(0).controllers.maps.GetMap(Rewired.ControllerType.Joystick, pad.id, RewiredConsts.Category.InGame, 0).AddElementMap(RewiredConsts.Action.Fire, Rewired.Pole.Positive, "Button A");
			EngineLoop.RegisterResource("Prefabs/GUI/Tutorials/TutorialGamepad", World.Prefab("TutorialGamepad", go =>
			{
				GamePanelTutorialGamepad t = go.AddComponent<GamePanelTutorialGamepad>();
				t._Fader = Fade(Child<DialogFadeInOut>(go, "Fader"));
				t._ButtonPad = t._ButtonKbd = Child<BorderedGUI>(go, "Button");
				t._ButtonKbd.gameObject.AddComponent<MeshFilter>();
				t._TextPad = t._TextKbd = Child<TextMesh>(go, "Text");
				t._DescriptionPivot = go.transform;
			}));
			World.Spawn("CoroutineManager", go => go.AddComponent<CoroutineManager>());
			World.Spawn("GamePanelTutorialManager", go => go.AddComponent<GamePanelTutorialManager>()._PrefabTutorialGamepad = "Prefabs/GUI/Tutorials/TutorialGamepad");
		};
		LoadStage(null, tutorial);
		StartStage();
		World.Run(3f);
		GamePanelTutorialGamepad shown = UnityEngine.Object.FindObjectOfType<GamePanelTutorialGamepad>();
		Assert.True(shown._Fader.Visible);
		Assert.Equal("Space", shown._TextKbd.text);
		Stick(0, 1f, 0.2f, Pad(0).controllers.Joysticks[0]);		// the pad's stick, then a key
		Assert.Equal("Button A", shown._TextPad.text);
		Input.SetKey(KeyCode.D, true);
		World.Run(0.2f);
		Input.SetKey(KeyCode.D, false);
		Assert.Equal("Space", shown._TextKbd.text);

		Press(RewiredConsts.Action.Fire);
		World.Run(0.5f);
		Assert.False(shown._Fader.Visible);

		LoadStage(null, tutorial);
		StartStage();
		World.Run(3f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<GamePanelTutorialGamepad>());
	}

	static void Stick(int nPad, float fX, float fSeconds, Rewired.Controller controller = null)
	{
		Pad(nPad).SetAxis(RewiredConsts.Action.Move_Horizontal, fX, controller);
		World.Run(fSeconds);
		Pad(nPad).SetAxis(RewiredConsts.Action.Move_Horizontal, 0f, controller);
	}

	static void Press(int nAction, int nPad = 0)
	{
		Pad(nPad).SetButton(nAction, true);
		World.Run(0.1f);
		Pad(nPad).SetButton(nAction, false);
		World.Run(0.1f);
	}

	// The persistent fade, texts and loading screen (one hint), made before the stage loads through it
	static void Persistent()
	{
		World.Spawn("FadeScreen", go => { go.AddComponent<MeshRenderer>(); go.AddComponent<FadeScreen>(); });
		World.Singleton<LocalizationManager>(l => l._Text = new[] { new LocalizationManager.Row { _Columns = new[] { "ID_HINT", "", "A hint" } } });
		World.Singleton<LevelLoadingScreen>(l => l.gameObject.AddComponent<AudioSource>())._Hints._PozostaleHintsy = new[] { "ID_HINT" };
	}

	// The in-game dialogs (equip-ship, game panel, pause menu) under the DialogManager
	static void BuildMenus()
	{
		World.Spawn("GUICamera", go => { go.AddComponent<AudioListener>(); go.AddComponent<GUICamera>()._GUICamera = go.AddComponent<Camera>(); });
		GameObject panel = World.Prefab("DialogConsoleGamePanel", go =>
		{
			DialogConsoleGamePanel d = go.AddComponent<DialogConsoleGamePanel>();
			d._PressAToJoin = d._BtnPause = Fade(Child<DialogFadeInOut>(go, "BtnPause"));
			d._LostContrtollerRoot = Fade(Child<DialogFadeInOut>(go, "LostController"));
		});
		GameObject pause = World.Prefab("DialogConsolePauseMenu", go =>
		{
			DialogConsolePauseMenu d = go.AddComponent<DialogConsolePauseMenu>();
			Fade(go.GetComponent<DialogFadeInOut>());
			d._ScrollButtonsOptions = Child<TButtonsMover>(go, "Options");
			d._ScrollButtonsExit = Child<TButtonsMover>(go, "Exit");
			d._ScrollButtonsOptions._AnimMoveButton = d._ScrollButtonsExit._AnimMoveButton = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			d._ButtonsOptions = new ButtonConsoleSelectOption[] { Button<ButtonPauseMenuMusic>(d._ScrollButtonsOptions), Button<ButtonPauseMenuSfx>(d._ScrollButtonsOptions),
				Button<ButtonPauseMenuResume>(d._ScrollButtonsOptions), Button<ButtonPauseMenuExit>(d._ScrollButtonsOptions) };
			d._ButtonsExit = new ButtonConsoleSelectOption[] { Button<ButtonPauseMenuExitYes>(d._ScrollButtonsExit), Button<ButtonPauseMenuExitNo>(d._ScrollButtonsExit) };
		});
		World.Spawn("DialogManager", go => go.AddComponent<DialogManager>()._DialogPrefab = new[] { World.EquipShipDialog(), panel, pause });
	}

	// A menu button: its name text, its border, one colour (and a volume slider where it has one)
	static T Button<T>(TButtonsMover mover) where T : ButtonConsoleSelectOption
	{
		T b = Child<T>(mover.gameObject, typeof(T).Name);
		b._Name = b.gameObject.AddComponent<TextMesh>();
		b.gameObject.AddComponent<MeshFilter>();
		b._BorderGUI = b.gameObject.AddComponent<BorderedGUI>();
		b._ColorSelected = b._ColorNotSelected = b._ColorNameSelected = b._ColorNameNotSelected = new SOColor();
		VerticalSliderConsole slider = b is ButtonPauseMenuMusic || b is ButtonPauseMenuSfx ? Child<VerticalSliderConsole>(b.gameObject, "Slider") : null;
		if (slider != null)
		{
			slider._Indicator = slider.transform;
			slider._RendererValueBar = slider.gameObject.AddComponent<MeshRenderer>();
			if (b is ButtonPauseMenuMusic)
				((ButtonPauseMenuMusic)(object)b)._VolumeSlider = slider;
			else
				((ButtonPauseMenuSfx)(object)b)._VolumeSlider = slider;
		}
		return b;
	}

	// As Unity serializes a DialogFadeInOut with nothing to fade
	static DialogFadeInOut Fade(DialogFadeInOut f)
	{
		f._Renderers = new Renderer[0];
		f._TextRenderers = new TextMesh[0];
		f._SpriteRenderers = new SpriteRenderer[0];
		f._ImageRenderers = new UnityEngine.UI.Image[0];
		return f;
	}

	static Enemy LoadStage(Action<Enemy> enemySetup, Action extras)
	{
		World.Start();
		Persistent();
		return EnterStage(enemySetup, extras);
	}

	// Stage 1 with the laser bought and three of its charges collected; the ship's skin model has a mount for it
	static void LoadStageWithLaser()
	{
		LoadStage(null, () =>
		{
			GameObject ship = PlayerShip<Player>("PlayerShip1");
			Player p = ship.GetComponent<Player>();
			p.WeaponSlots = new[] { p.WeaponSlots[0], p.WeaponSlots[1], new Player.PlayerWeaponSlot { _WeaponPrefab = Laser(), _Pivot = ship.transform } };
			EngineLoop.RegisterResource("PlayerShips/PlayerShip1", ship);
			EngineLoop.RegisterResource("Models/Ship1", World.Prefab("Ship1", go => Child<Transform>(go, "laserOverride")));
			SaveGame.UpgradeLevelLaser = 0;
			SaveGame.CollectedNumLaser = 3;
		});
	}

	// Stage 1 selected and loaded through the loading screen as a confirmed difficulty loads it (Select to go on), from
	// where the game is: its scene holds the managers, the in-game dialogs, the scrolling camera, a wave with an enemy,
	// the level ender and the Stage, which makes the player's ship from its prefab; extras adds what a test needs besides
	internal static Enemy EnterStage(Action<Enemy> enemySetup, Action extras)
	{
		GameSettings.SelectedStage = 1;
		GameSettings.SelectedDifficulty = EGameDifficulty.Normal;
		EngineLoop.RegisterResource("PlayerShips/PlayerShip1", PlayerShip<Player>("PlayerShip1"));
		Enemy enemy = null;
		World.SceneContents["Stage_1"] = () =>
		{
			if (extras != null)
				extras();
			BuildManagers();
			BuildMenus();
			enemy = BuildLevel(enemySetup);
		};
		World.LoadStage("Stage_1");
		return enemy;
	}

	static void BuildManagers()
	{
		World.Spawn("GlobalGameData", go => go.AddComponent<GlobalGameData>().difficultyNormal = new DifficultyLevel());
		World.Spawn("StageParams", go => go.AddComponent<StageParams>()._Stages = new[] { new StageParams.StageInfo { _Name = "Stage_1" } });
		World.Spawn("UpgradeManager", go => go.AddComponent<UpgradeManager>()._ShipEquipmentsData = new UpgradeManager.ShipEquipmentData[0]);
		World.Spawn("CardsManager", go => go.AddComponent<CardsManager>()._AllCards = World.Cards(go, 40));
		World.Spawn("SkinsManager", go =>
		{
			Skin skin = go.AddComponent<Skin>();
			skin._SkinID = "Skin1";
			skin._SkinNumber = 1;
			skin.DamageMultiplier = 1f;
			skin._ModelPath = "Models/Ship1";
			skin._DroneModelPath = "Ships/Drone";
			go.AddComponent<SkinsManager>()._AllSkins = new[] { skin };
		});
		World.Spawn("TechniciansManager", go => go.AddComponent<TechniciansManager>()._AllCopilots = new[] { go.AddComponent<Copilot>() });
		World.Spawn("PrestigeManager", go => go.AddComponent<PrestigeManager>()._PrestigeMissions = new GameObject[0]);
		World.Spawn("PoolManager", go => go.AddComponent<PoolManager>()._PoolObjects = new PoolNode[0]);
		World.Spawn("IDGameCenterWrapper", go => go.AddComponent<IDGameCenterWrapperSteam>());
		World.Spawn("MissionsManager", go => go.AddComponent<MissionsManager>()._GameMissions = new[] { new MissionsManager.LevelMissionsContainer { _Missions = new TMission[0] } });
		World.Spawn("WrecksManager", go => go.AddComponent<WrecksManager>());
		World.Spawn("RadioAvatarManager", go =>
		{
			RadioAvatarManager r = go.AddComponent<RadioAvatarManager>();
			r._Avatars = new RadioAvatarData[0];
			r._TextMeshes = new[] { go.AddComponent<TextMesh>() };
			r._AnimationPivot = go.AddComponent<Animator>();
			go.AddComponent<AudioSource>();
		});
		GameObject star = World.Prefab("Star", go =>
		{
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<SphereCollider>().isTrigger = true;
			BonusStar bs = go.AddComponent<BonusStar>();
			bs.Type = eBonusType.Star;
			bs.Points = 50;
			bs.Spread = 0f;
		});
		GameObject popup = World.Prefab("PointsPopup", go =>
		{
			Popup pp = go.AddComponent<Popup>();
			pp.Text = Child<CubeText>(go, "Text");
			pp.SimpleText = new TextMesh[0];
		});
		World.Spawn("BonusManager", go => { BonusManager b = go.AddComponent<BonusManager>(); b.StarPrefab = star; b.PointsPopupPrefab = popup; });
	}

	// The scrolling camera looking down on the ships' plane (its pivot), a wave with one enemy that leaves a star, the
	// level ender and the Stage
	static Enemy BuildLevel(Action<Enemy> enemySetup)
	{
		GameObject cam = World.Spawn("GameCamera", go =>
		{
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 20f, 0f);
			go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Camera camera = go.AddComponent<Camera>();
			go.AddComponent<AudioListener>();
			GameCamera_Scrolling gc = go.AddComponent<GameCamera_Scrolling>();
			gc._MainCamera = camera;
			gc._Pivot = Child<Transform>(go, "Pivot");
			gc._Pivot.rotation = Quaternion.identity;
			gc._Pivot.position = Vector3.zero;
			gc.Speed = 4f;
			gc._ScrollSpeedChange = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		});
		GameObject wave = World.Spawn("Wave", go =>
		{
			Enemy e = Child<Enemy>(go, "Enemy");
			e.gameObject.layer = GameSettings.EnemyLayer;
			e.transform.localPosition = new Vector3(3f, 0f, 16f);
			e.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			e.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			e.points = 100;
			e.bonusStarsNo = 1;
			e.bonusStarsSpread = 0f;
			e.colliderTransform = e.transform;
			e.weaponSlots = new Enemy.WeaponSlot[0];
			if (enemySetup != null)
				enemySetup(e);
		});
		GameObject ender = World.Spawn("LevelEnder", go => go.transform.position = new Vector3(0f, 0f, 40f));
		World.Spawn("Stage", go =>
		{
			Stage st = go.AddComponent<Stage>();
			st._GameCamera = cam.transform;
			st.LevelEnder = ender;
			st.LevelEnderMinMaxDelay = new Vector2(0.5f, 0.5f);
			st.PixelStageCompleted = new GameObject("PixelStageCompleted");
			st.PixelGameOver = new GameObject("PixelGameOver");
		});
		return wave.GetComponentInChildren<Enemy>();
	}

	// A ship prefab as Resources "PlayerShips/*" holds it: the ship (T) with its main gun, its megabomb and its
	// energy shield
	static GameObject PlayerShip<T>(string name) where T : Player
	{
		WeaponPlayer gun = MainGun(), bomb = MegaBomb();
		GameObject shield = EnergyShield();
		return World.Prefab(name, go =>
		{
			go.AddComponent<SphereCollider>().isTrigger = true;
			T p = go.AddComponent<T>();
			p.ShipModel = Child<Transform>(go, "ShipModel");
			p.WeaponSlots = new[] { new Player.PlayerWeaponSlot { _WeaponPrefab = gun, _Pivot = go.transform }, new Player.PlayerWeaponSlot { _WeaponPrefab = bomb, _Pivot = go.transform } };
			p._EnergyShieldPrefab = shield;
		});
	}

	// The drone of the left wingman card: its gun, its shadow, its model from the skin's drone model path
	static GameObject Wingman()
	{
		EngineLoop.RegisterResource("Ships/Drone", World.Prefab("Drone", go =>
		{
			PlayerSkinMaterialSetup m = go.AddComponent<PlayerSkinMaterialSetup>();
			m._Daytime = m._Night = new PlayerSkinMaterialSetup.PlayerMaterialContainer { _PlayerMaterials = new[] { new Material((Shader)null) } };
		}));
		WeaponPlayer gun = World.Prefab("DroneGun", go => go.AddComponent<WeaponPlayerMain>().type = eWeaponType.SingleShot).GetComponent<WeaponPlayer>();
		return World.Prefab("PlayerWingman_L", go =>
		{
			PlayerWingman w = go.AddComponent<PlayerWingman>();
			w._ShipCollider = go.AddComponent<SphereCollider>();
			w.ShipModel = Child<Transform>(go, "ShipModel");
			w.WeaponSlots = new[] { new Player.PlayerWeaponSlot { _WeaponPrefab = gun, _Pivot = go.transform } };
			w._WingmanShadow = w._WingmanShadowRotator = Child<Transform>(go, "Shadow");
			w._ShadowMaster = w._WingmanShadow.gameObject.AddComponent<ShadowMaster>();
		});
	}

	static WeaponPlayer MegaBomb()
	{
		GameObject wave = World.Prefab("MegaBombWave", go =>
		{
			SphereCollider c = go.AddComponent<SphereCollider>();
			c.isTrigger = true;
			c.radius = 1f;
			go.AddComponent<BulletWave>();
		});
		return World.Prefab("MegaBomb", go =>
		{
			Weapon_MegaBomb w = go.AddComponent<Weapon_MegaBomb>();
			w.type = eWeaponType.MegaBomb;
			w._WeaponLevels = new[] { new Weapon_MegaBomb.WeaponLevel_MegaBomb { _Prefab = wave.GetComponent<Bullet>(), _Damage = 50f, _Range = 10f, _Speed = 15f } };
			w._Vibrations = go.AddComponent<GamepadVibrations>();
			w._Vibrations._BigMotorCurve = w._Vibrations._SmallMotorCurve = AnimationCurve.Linear(0f, 1f, 0.5f, 0f);
		}).GetComponent<WeaponPlayer>();
	}

	// The laser and its beam, with the beam's sound and animation; its level holds four charges
	static WeaponPlayer Laser()
	{
		GameObject beam = World.Prefab("LaserBeam", go =>
		{
			go.AddComponent<AudioSource>();
			go.AddComponent<SfxStage>();
			go.AddComponent<Animation>();
			World.Wire(go.AddComponent<BulletLaser>());
		});
		return World.Prefab("Laser", go =>
		{
			Weapon_Laser w = go.AddComponent<Weapon_Laser>();
			w.type = eWeaponType.Laser;
			w._WeaponLevels = new[] { new Weapon_Laser.WeaponLevel_Laser { _Prefab = beam.GetComponent<Bullet>(), _Damage = 10f, _MaxEnergy = 4f } };
		}).GetComponent<WeaponPlayer>();
	}

	static GameObject EnergyShield()
	{
		GameObject mesh = World.Prefab("EnergyMesh", go =>
		{
			EnergyMesh m = go.AddComponent<EnergyMesh>();
			m._FxActive = go.AddComponent<ParticleSystem>();
			m._EnergyLeftRenderer = go.AddComponent<MeshRenderer>();
			m._FadeInOut = Fade(go.AddComponent<DialogFadeInOut>());
		});
		return World.Prefab("EnergyShield", go =>
		{
			ShipEquipment_EnergyShield e = go.AddComponent<ShipEquipment_EnergyShield>();
			e._AudioSource = go.AddComponent<AudioSource>();
			e._ShieldLevels = new[] { new ShipEquipment_EnergyShield.EnergyShieldLevel { _ShieldPrefab = mesh.GetComponent<EnergyMesh>(), _ActiveTime = 3f } };
		});
	}

	static WeaponPlayer MainGun()
	{
		GameObject bullet = World.Prefab("Bullet", go =>
		{
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<BulletSimple>().ttl = 3f;
		});
		return World.Prefab("MainGun", go =>
		{
			Weapon_TripleShot w = go.AddComponent<Weapon_TripleShot>();
			w.type = eWeaponType.SingleShot;
			w._WeaponPivots = new[] { new Weapon_TripleShot.WeaponPivot_TripleShot { _Type = Weapon_TripleShot.eWeaponSlot.FrontCenter, _Pivot = Child<Transform>(go, "FrontCenter") } };
			w._WeaponLevels = new[] { new Weapon_TripleShot.WeaponLevel_TripleShot { _PivotsLevel1 = new[] { Weapon_TripleShot.eWeaponSlot.FrontCenter }, _PivotsUpgradeTo1 = new Weapon_TripleShot.eWeaponSlot[0] } };
			w._WeaponSlotParams = new Weapon_TripleShot.WeaponSlotLevel_TripleShot
			{
				_Prefabs = new[] { bullet.GetComponent<Bullet>() }, _Prefabs_Coop = new[] { bullet.GetComponent<Bullet>() },
				_MinMaxDamage = new Vector2(5f, 5f), _MinMaxFireRate = new Vector2(0.1f, 0.1f), _MinMaxScale = Vector2.one, _MinMaxSpeed = new Vector2(20f, 20f)
			};
			w._UpgradeProbabilityCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			w._SfxFireBase = w._SfxFireUpgrade = go.AddComponent<SfxStage>();
		}).GetComponent<WeaponPlayer>();
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// Start pressed in the equip-ship dialog, where its focus is once the stage has loaded
	static void StartStage()
	{
		Press(RewiredConsts.Action.Select);
	}
}
