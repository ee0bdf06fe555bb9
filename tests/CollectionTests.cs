using System;
using UnityEngine;
using Xunit;

// Cards and radar, ship skins, technicians, music, sound and radio voice. Where a job hangs on the
// stage (its start, end or game over), the test raises the Stage's own events in its place: no level exists here.
public class CollectionTests
{
	// On a stage a box drops a card, the ship takes it, and at the stage's end the card is shown and kept. After
	// a skin part the next card is a timed one, which works until its time runs out; a permanent card works for good.
	[Fact]
	public void CardsTakenOnStagesAreKeptAndATimedOneRunsOut()
	{
		World.Start();
		StageWorld();
		PlayerPrefsWrapper.SetInt("ForceSpawnTimedCard", 1);		// as after a skin part on the last stage
		PlayStage(CardBox, Bonus<BonusCard>());
		Assert.True(CardsManager.singleton.IsTimedMaxFirerate);

		PlayStage(CardBox, Bonus<BonusCard>());
		Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("CCard21"));
		Assert.Equal(1, CardsManager.singleton.NumExtraLasers);
		Assert.True(CardsManager.singleton.IsTimedMaxFirerate);
		World.Run(1.5f);
		Assert.False(CardsManager.singleton.IsTimedMaxFirerate);
	}

	// In the bestiary the radar spends stars on a search, refused while they don't pay for it; Back from its
	// options leaves the search's price alone. Stopped at once it finds nothing: "searching failed" comes up and a new
	// search can start; let it turn long enough and it finds where a card waits, and that stage and difficulty are
	// chosen for the next game (Normal: two medals just won don't open Hard).
	[Fact]
	public void RadarSearchFailsOrFindsTheStageWhereACardWaits()
	{
		World.Start();
		StageWorld(OnDemand("DialogConsoleBestiary", Bestiary));
		SaveGame.CurrentNumCollectedStars = 40;
		GameSettings.SelectedStage = 3;
		PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(1, 0, EGameDifficulty.Normal, GameSettings.EStageType.NORMAL), 2);
		PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(1, 1, EGameDifficulty.Normal, GameSettings.EStageType.NORMAL), 2);
		DialogManager.singleton.ShowDialog("DialogConsoleBestiary");
		World.Frame();
		RadarController radar = DialogManager.singleton["DialogConsoleBestiary"].GetComponentInChildren<RadarController>();
		Press(RewiredConsts.Action.Left);		// the radar
		Press(RewiredConsts.Action.Select);
		int nPrice = radar._ScanPrice;
		Press(RewiredConsts.Action.Back);		// back to the list, over to the overview and back to the radar, where Up leaves the search's price alone
		Press(RewiredConsts.Action.Right);
		Press(RewiredConsts.Action.Left);
		Press(RewiredConsts.Action.Up);
		Assert.Equal(nPrice, radar._ScanPrice);
		Press(RewiredConsts.Action.Down);		// the radar again
		Press(RewiredConsts.Action.Select);
		Press(RewiredConsts.Action.Select);		// search: 100 stars at the narrowest
		Assert.Equal(40, SaveGame.CurrentNumCollectedStars);
		SaveGame.CurrentNumCollectedStars = 1000;
		Press(RewiredConsts.Action.Up);			// a wider search costs more
		Press(RewiredConsts.Action.Select);		// search
		Assert.Equal(860, SaveGame.CurrentNumCollectedStars);
		Press(RewiredConsts.Action.Select);		// stop
		World.Run(0.4f);
		DlgRadarMsgSearchingFailed failed = DialogManager.singleton["DialogConsoleBestiary"].GetComponentInChildren<DlgRadarMsgSearchingFailed>();
		Assert.True(failed.Visible);
		failed.EvEndAnimationMovingBraces();	// the event at the end of the braces' clip (the stand-in raises none)
		World.Run(0.4f);
		Assert.False(PlayerPrefsWrapper.HasKey("ForceCardOnStage"));

		Press(RewiredConsts.Action.Select);		// search again
		Assert.Equal(720, SaveGame.CurrentNumCollectedStars);
		World.Run(1.6f);
		Press(RewiredConsts.Action.Select);		// stop
		World.Run(0.2f);
		Assert.Equal(21, PlayerPrefsWrapper.GetIntSecure("ForceCardOnStage"));
		Assert.Equal(1, GameSettings.SelectedStage);
		Assert.Equal(EGameDifficulty.Normal, GameSettings.SelectedDifficulty);
		Assert.True(CardsManager.singleton.IsPlayingRadarStage());
	}

	// The last part of a ship is found on a stage: the ship is complete, then picked in the showroom; the ship
	// flies with it and the choice is kept.
	[Fact]
	public void ShipCompletedOnAStageIsPickedInTheShowroomAndKept()
	{
		World.Start();
		PlayerPrefsWrapper.SetIntSecure("Skin2Parts", 30);		// four of its five parts
		StageWorld(OnDemand("DialogConsoleSelectShip", dlg =>
		{
			DialogConsoleSelectShip coDialog = dlg.AddComponent<DialogConsoleSelectShip>();
			coDialog._ScrollButtons = Mover(dlg);
			coDialog._ScrollShips = Child(dlg, "Ships").AddComponent<StagesMover>();
			coDialog._Buttons = new[] { ShipButton(dlg, 1), ShipButton(dlg, 2) };
		}));
		Skin ship2 = SkinsManager.singleton.GetSkinByID("Skin2");
		Assert.False(ship2.IsCollected);

		PlayStage(() => SkinsManager.singleton.CheckIfCanSpawnSkin(1f, true) && SkinsManager.singleton.CreateRandomSkin(GameSettings.SelectedDifficulty, true), Bonus<BonusSkin>());
		Assert.True(ship2.IsCollected);
		Assert.Equal(2, PlayerPrefsWrapper.GetInt("NewSkinUnlocked"));

		DialogManager.singleton.ShowDialog("DialogConsoleSelectShip");
		World.Frame();
		Press(RewiredConsts.Action.Right);
		Press(RewiredConsts.Action.Select);
		Assert.Same(ship2, SkinsManager.singleton.SelectedSkinMainPlayer);
		Assert.Same(ship2, Player.singleton.SelectedSkin);
		Assert.Equal(2, PlayerPrefsWrapper.GetIntSecure("SelectedSkin"));
	}

	// A technician unlocked by prestige is picked in the technicians' room; the choice is kept and his perk
	// works. One who wants more prestige is shown locked and can't be picked.
	[Fact]
	public void TechnicianPickedInHisRoomIsKeptAndHisPerkWorks()
	{
		World.Start();
		PlayerPrefsWrapper.SetIntSecure("CurrNumPrestige", 30);
		string strDialog = OnDemand("DialogConsoleSelectTechnicians", dlg =>
		{
			DialogConsoleSelectTechnician coDialog = dlg.AddComponent<DialogConsoleSelectTechnician>();
			coDialog._ScrollButtons = Mover(dlg);
			coDialog._Buttons = new[] { Button<ButtonConsoleSelectOption>(dlg, "Tech1"), Button<ButtonConsoleSelectOption>(dlg, "Tech2"), Button<ButtonConsoleSelectOption>(dlg, "Tech3") };
			coDialog._Name = Child(dlg, "Name").AddComponent<TextMesh>();
			coDialog._Description = Child(dlg, "Description").AddComponent<TextMesh>();
			coDialog._SelectedMark = Child(dlg, "Selected");
		});
		Managers(go =>
		{
			go.AddComponent<PrestigeManager>()._PrestigeMissions = new GameObject[0];
			go.AddComponent<StageParams>()._Stages = new StageParams.StageInfo[0];
			go.AddComponent<TechniciansManager>()._AllCopilots = new Copilot[] { Technician<Copilot>(go, 1, 0), Technician<Copilot_SlowBullets>(go, 2, 20), Technician<Copilot_Luck>(go, 3, 100) };
		}, new GameObject[0], strDialog);
		World.Frame();
		DialogManager.singleton.ShowDialog("DialogConsoleSelectTechnicians");
		World.Frame();
		Press(RewiredConsts.Action.Right);
		Press(RewiredConsts.Action.Select);
		DialogConsoleSelectTechnician dialog = (DialogConsoleSelectTechnician)DialogManager.singleton["DialogConsoleSelectTechnicians"];
		Assert.Equal("Text ID2", dialog._Name.text);
		Assert.True(dialog._SelectedMark.activeSelf);
		Assert.Equal(2, PlayerPrefsWrapper.GetIntSecure("SelectedCopilot"));
		Assert.Equal(0.5f, StageParams.singleton.BulletsSpeedMultipier);

		Press(RewiredConsts.Action.Right);
		Press(RewiredConsts.Action.Select);
		Assert.Equal("Text ID3", dialog._Name.text);
		Assert.False(dialog._Buttons[2].Enabled);
		Assert.False(dialog._SelectedMark.activeSelf);
		Assert.Equal(2, TechniciansManager.singleton.SelectedTechnician._CopilotNumber);
	}

	// The intro starts the stage song, a boss brings his theme on the other slot, the volume follows the
	// options; at game over the music stops and the jingle sounds.
	[Fact]
	public void StageMusicTurnsToTheBossThemeFollowsTheVolumeAndEndsWithTheJingle()
	{
		World.Start();
		GameSettings.MusicVolume = 0.5f;
		AudioClip song = new AudioClip("Stage", 100), bossSong = new AudioClip("Boss", 100);
		GameObject jingle = World.Prefab("SfxGameOver", go => go.AddComponent<AudioSource>().clip = new AudioClip("GameOver", 3));
		World.Spawn("SoundManager", go =>
		{
			go.AddComponent<StageMusicManager>()._Songs = new[] { song, bossSong };
			go.AddComponent<AudioSource>();		// the second slot
			SfxManager coSfx = Child(go, "Sfx").AddComponent<SfxManager>();
			coSfx._SfxPrefabs = new[] { new SfxManager.SfxData { _PrefabSfx = jingle } };
			coSfx._SfxGameOver = jingle;
		});
		AudioSource[] slots = StageMusicManager.singleton.GetComponents<AudioSource>();

		World.Spawn("Intro", go => go.AddComponent<Intro>());
		World.Run(1.1f);
		Assert.True(slots[0].isPlaying);
		Assert.Same(song, slots[0].clip);
		Assert.Equal(0.5f, StageMusicManager.singleton.Volume, 3);

		World.Spawn("Boss", go =>
		{
			Boss coBoss = go.AddComponent<Boss>();
			coBoss.towerSlots = new Boss.TowerSlot[0];
			coBoss.weaponSlots = new Enemy.WeaponSlot[0];
			coBoss.ignoreStats = true;
		});
		World.Run(1.5f);
		Assert.False(slots[0].isPlaying || slots[1].isPlaying);
		World.Run(1.6f);
		Assert.True(slots[1].isPlaying);
		Assert.Same(bossSong, slots[1].clip);

		GameSettings.MusicVolume = 0.2f;
		World.Frame();
		Assert.Equal(0.2f, StageMusicManager.singleton.Volume, 3);

		Stage.EventGameOver();
		Assert.False(slots[1].isPlaying);
		Assert.True(SfxManager.singleton.transform.GetChild(0).GetComponent<AudioSource>().isPlaying);
	}

	// At game over the girl's radio message comes up with her voice, types its text out and hides when the
	// voice ends; a show-once message is noted as shown.
	[Fact]
	public void RadioMessageSpeaksItsLineAndHidesWhenTheVoiceEnds()
	{
		World.Start();
		AudioClip voice = new AudioClip("Girl_GameOver", 2f);
		EngineLoop.RegisterResource("Speech/Girl_GameOver", voice);
		Managers(go => { }, new GameObject[0]);
		World.Spawn("RadioAvatars", go =>
		{
			RadioAvatarManager coRadio = go.AddComponent<RadioAvatarManager>();
			go.AddComponent<AudioSource>();
			RadioAvatarData coData = Child(go, "GameOver").AddComponent<RadioAvatarData>();
			coData._SpeechData = new[] { new RadioAvatarData.SpeechData { _TextID = "ID7", _ClipName = "Girl_GameOver" } };
			coData._ShowOnce = true;
			coData._SaveID = "RadioGameOver";
			coRadio._Avatars = new[] { coData };
			coRadio._ReferenceCamera = Child(go, "Camera").AddComponent<Camera>();
			coRadio._InterruptAudio = Child(go, "Interrupt").AddComponent<AudioSource>();
			coRadio._AnimationPivot = Child(go, "Pivot").AddComponent<Animator>();
			coRadio._FaceRenderer = Child(go, "Face").AddComponent<MeshRenderer>();
			coRadio._TextMeshes = new[] { Child(go, "TextGirl").AddComponent<TextMesh>(), Child(go, "TextBoss").AddComponent<TextMesh>() };
			coRadio._GirlBlink = coRadio._GirlLips = coRadio._BossBlink = coRadio._BossLips = Child(go, "Fx").AddComponent<ParticleSystem>();
			RadioAvatarTrigger coTrigger = go.AddComponent<RadioAvatarTrigger>();
			coTrigger._IntroAvatar = new RadioAvatarTrigger.AvatarTriggerData();
			coTrigger._GameOverAvatar = new RadioAvatarTrigger.AvatarTriggerData { _AvatarIndex = 0 };
			coTrigger._CommonAvatars = new RadioAvatarTrigger.AvatarTriggerData[0];
		});
		int nFinished = 0;
		Action ev = () => nFinished++;
		RadioAvatarManager.EventAvatarFinished += ev;
		World.Frame();
		Stage.EventGameOver();
		World.Run(0.6f);
		AudioSource speech = RadioAvatarManager.singleton.GetComponent<AudioSource>();
		Assert.True(RadioAvatarManager.singleton.IsShowing);
		Assert.Same(voice, speech.clip);
		Assert.True(speech.isPlaying);
		World.Run(1.8f);
		Assert.Equal("Text ID7", RadioAvatarManager.singleton._TextMeshes[0].text);
		Assert.Equal(0, nFinished);
		World.Run(0.3f);
		RadioAvatarManager.EventAvatarFinished -= ev;
		Assert.Equal(1, nFinished);
		Assert.False(RadioAvatarManager.singleton.IsShowing);
		World.Run(1f);
		Assert.False(RadioAvatarManager.singleton.enabled);
		Assert.Equal(1, PlayerPrefsWrapper.GetInt("RadioGameOver" + GameSettings.SelectedDifficulty));
	}

	// ---- the stage: the managers of cards and skins, the ship, a box and its bonus ----

	static bool CardBox()
	{
		return CardsManager.singleton.CheckIfCanSpawnCard(1f, true) && CardsManager.singleton.CreateRandomCard(GameSettings.SelectedDifficulty, true);
	}

	// A stage around one box: Start in the difficulty dialog, the box makes its drop (as EnemyBox does), the ship
	// flies into the bonus and the stage ends; the drop is shown after the stage.
	static void PlayStage(Func<bool> box, GameObject bonus)
	{
		Press(RewiredConsts.Action.Select);
		Assert.True(box());
		UnityEngine.Object.Instantiate(bonus, Player.singleton.transform.position, Quaternion.identity);
		World.Run(0.2f);
		Stage.EventStageCompleted();
		World.Run(1f);
	}

	internal static GameObject Bonus<T>() where T : Bonus
	{
		return World.Prefab(typeof(T).Name, go =>
		{
			go.AddComponent<T>().Spread = 0f;
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<Rigidbody>();
		});
	}

	// Stage 1 after stages 1 to 3 were completed and the laser bought: the ship, the cameras, the managers of cards,
	// skins and technicians, and the difficulty dialog whose Start begins the stage (no stage loads: no level here)
	static void StageWorld(params string[] onDemand)
	{
		for (int i = 1; i <= 3; i++)
			PlayerPrefsWrapper.SetInt("Stage" + i + "Status", 2);
		SaveGame.UpgradeLevelLaser = 0;
		GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
		GameSettings.SelectedStage = 1;
		GameSettings.SelectedDifficulty = EGameDifficulty.Normal;
		EngineLoop.RegisterResource("Prefabs/Collected", World.Prefab("Collected", ShowCollected));
		EngineLoop.RegisterResource("Models/Ship", World.Prefab("Ship", go => { }));
		GameObject difficulty = World.Prefab("DialogConsoleSelectDifficulty", dlg =>
		{
			DialogConsoleSelectDifficulty coDialog = dlg.AddComponent<DialogConsoleSelectDifficulty>();
			dlg.AddComponent<AudioSource>();
			coDialog._ButtonsMover = Mover(dlg);
			coDialog._Components = new TDialogComponent[] { Button<ButtonConsoleSelectOption>(dlg, "BtnNormal") };
		});
		Managers(go =>
		{
			go.AddComponent<PrestigeManager>()._PrestigeMissions = new GameObject[0];
			go.AddComponent<TechniciansManager>()._AllCopilots = new[] { Technician<Copilot>(go, 1, 0) };
			go.AddComponent<ConfigManager>().enabled = false;		// offline: the defaults
			go.AddComponent<GiftQueue>();
			go.AddComponent<CoroutineManager>();
			go.AddComponent<SfxManager>()._SfxPrefabs = new SfxManager.SfxData[0];
			go.AddComponent<GUICamera>()._GUICamera = Child(go, "GUICamera").AddComponent<Camera>();
			go.AddComponent<GameCamera>()._MainCamera = Child(go, "MainCamera").AddComponent<Camera>();
			CardsManager coCards = go.AddComponent<CardsManager>();
			coCards._PrefabMovingCollectedCard = coCards._PrefabMovingCollectedCardTimed = World.Prefab("Moving", g => { });
			coCards._PrefabShowingCollectedCardPath = coCards._PrefabShowingCollectedCardTimedPath = "Prefabs/Collected";
			coCards._AllCards = new TCard[38];
			for (int i = 1; i <= 38; i++)		// only the extra laser and the timed max fire rate drop
			{
				GameObject goCard = Child(go, "Card" + i);
				TCard coCard = i == 21 ? goCard.AddComponent<CardExtraLaser>() : i == 27 ? goCard.AddComponent<CardTimedMaxFirerate>() : i == 38 ? goCard.AddComponent<TTimedCard>() : goCard.AddComponent<TCard>();
				coCard._CardID = "CCard" + i;
				coCard._CardNumber = i;
				coCard._MaxNumber = 1;
				coCard._DescriptionID = "ID0";
				coCard._TextureResourcePath = "Cards";
				coCard._ProbNormal = (i == 21 || i == 27) ? 1f : 0f;
				coCard._AvailableAtStage = new[] { new TCard.Availability() };
				coCards._AllCards[i - 1] = coCard;
			}
			((TTimedCard)coCards._AllCards[26])._ActiveTime = 3f;
			SkinsManager coSkins = go.AddComponent<SkinsManager>();
			coSkins._PrefabMovingCollectedSkin = coCards._PrefabMovingCollectedCard;
			coSkins._PrefabShowingCollectedSkinPath = "Prefabs/Collected";
			coSkins._AllSkins = new[] { Ship(go, 1, 0f), Ship(go, 2, 1f) };
		}, new[] { difficulty }, onDemand);
		World.Spawn("Player", go => go.AddComponent<Player>());
		World.Frame();
	}

	static Skin Ship(GameObject parent, int nNumber, float fProb)
	{
		Skin co = Child(parent, "Skin" + nNumber).AddComponent<Skin>();
		co._SkinID = "Skin" + nNumber;
		co._SkinNumber = nNumber;
		co._ProbNormal = fProb;
		co._AvailableAtStage = new[] { true };
		co._ModelPath = "Models/Ship";
		co.damageMaterials = new[] { Resources.Load<Material>("Materials/Ship") };
		return co;
	}

	// What shows a collected card or skin part after the stage
	static void ShowCollected(GameObject go)
	{
		CollectedCardIntro coIntro = go.AddComponent<CollectedCardIntro>();
		coIntro._Camera = Child(go, "Camera").AddComponent<Camera>();
		coIntro._MovingObject = Child(go, "Moving").transform;
		CollectedCardRotator coCard = Child(go, "Card").AddComponent<CollectedCardRotator>();
		coCard._RotatedObject = coCard.transform;
		coCard._Camera = coIntro._Camera;
		coCard._Card = coCard._Rewers = coCard._Frame = Textured(go, "Face");
		coCard._Trails = new[] { coCard._Card.GetComponent<Renderer>() };
		coCard._Number = Textured(go, "Number").AddComponent<TextMesh>();
		GameObject goLabel = Textured(go, "Label");
		goLabel.AddComponent<LocalizationTextMeshManualResize>()._TextID = "ID0";
		coCard._Label = goLabel.GetComponent<TextMesh>();
		CollectedShipDisplay coShip = Child(go, "Ship").AddComponent<CollectedShipDisplay>();
		coShip.shipRenderer = new Renderer[5];
		for (int i = 0; i < 5; i++)
			coShip.shipRenderer[i] = Textured(go, "Part" + i).GetComponent<Renderer>();
		coShip.fullRenderer = Textured(go, "Full").GetComponent<Renderer>();
		coShip.FullShip = Child(go, "FullShip");
		coShip.ShipParts = Child(go, "ShipParts");
		coShip.ParticleEffect = coShip.WholeSkinEffect = Child(go, "Fx").AddComponent<ParticleSystem>();
	}

	static GameObject Textured(GameObject parent, string strName)
	{
		GameObject go = Child(parent, strName);
		go.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		return go;
	}

	// ---- the dialogs ----

	// The bestiary with its radar (a search turns it at 100 degrees a second; it stops at once)
	static void Bestiary(GameObject dlg)
	{
		DialogConsoleBestiary coDialog = dlg.AddComponent<DialogConsoleBestiary>();
		coDialog._Animator = dlg.AddComponent<Animator>();
		coDialog._ScrollButtons = Mover(dlg);
		coDialog._ScrollRadarOptions = Mover(dlg, "RadarOptions");
		coDialog._ScrollRadarStop = Mover(dlg, "RadarStop");
		coDialog._ScrollCards = Child(dlg, "Cards").AddComponent<StagesMover>();
		coDialog._ButtonRadar = Button<ButtonConsoleSelectRadar>(dlg, "Radar");
		coDialog._Buttons = new[] { Button<ButtonConsoleSelectOption>(dlg, "Overview") };
		ButtonConsoleRadarSearch search = Button<ButtonConsoleRadarSearch>(dlg, "Search");
		GameObject goFocus = Child(search.gameObject, "Focus");		// Back hides it
		goFocus.AddComponent<MeshRenderer>();
		search._Focus = World.Wire(goFocus.AddComponent<FocusOnButton>());
		coDialog._ButtonsRadarOptions = new ButtonConsoleSelectOption[] { search };
		coDialog._ButtonsRadarStop = new ButtonConsoleSelectOption[] { Button<ButtonConsoleRadarStop>(dlg, "Stop") };
		Child(dlg, "Slider").AddComponent<PanelConsoleRadarSearchSlider>();

		RadarController coRadar = Child(dlg, "Radar").AddComponent<RadarController>();
		coRadar._BasePriceRange = new[] { 100, 500 };
		coRadar._PriceCurve = coRadar._RadarLevelCurve = AnimationCurve.Linear(0, 0, 1, 1);
		coRadar._RotationStartCurve = AnimationCurve.Linear(0, 1, 1, 1);
		coRadar._RotationStopCurve = AnimationCurve.Linear(0, 0, 1, 0);
		coRadar._RotationMaxSpeed = new Vector2(100, 100);
		coRadar._RotationStartTime = coRadar._RotationStopTime = 0.05f;
		coRadar._RadarLevels = new RadarController.RadarLevels[2];
		coRadar._RadarRotator = Child(coRadar.gameObject, "Rotator").transform;
		coRadar._RangeRenderers = coRadar._DisablableRenderers = new Renderer[0];
		coRadar._RangeTransforms = new Transform[0];
		coRadar._RangeColorEnabled = coRadar._RangeColorDisabled = new SOColor();
		GameObject goCard = Child(coRadar.gameObject, "Card");
		goCard.AddComponent<RadarCard>();
		coRadar._CardAnimator = goCard.AddComponent<Animator>();
		coRadar._CardTransform = goCard.transform;
		coRadar._CardRing = goCard.AddComponent<ParticleSystem>();
		coRadar._AudioSourceCard = coRadar._AudioSource = coRadar._AudioSourceSlider = coRadar._AudioSourceLoop = coRadar.gameObject.AddComponent<AudioSource>();

		DlgRadarMsgSearchingFailed coFailed = Child(dlg, "SearchingFailed").AddComponent<DlgRadarMsgSearchingFailed>();
		coFailed._LocalizationID = "ID0";
		coFailed._DelayToHide = 1f;
		coFailed._BracesFadeInOut = Fader(coFailed.gameObject, "Braces");
		coFailed._FaderCenter = Fader(coFailed.gameObject, "Center");
		coFailed._AnimBracesMoving = coFailed.gameObject.AddComponent<Animation>();
		coFailed._AnimBracesMoving.clip = new AnimationClip("Braces", 0.5f);
		coFailed._TextMeshes = new[] { Child(coFailed.gameObject, "Text").AddComponent<TextMesh>() };
	}

	static DialogFadeInOut Fader(GameObject parent, string strName)
	{
		DialogFadeInOut co = Child(parent, strName).AddComponent<DialogFadeInOut>();
		co._Renderers = new Renderer[0];
		co._TextRenderers = new TextMesh[0];
		co._SpriteRenderers = new SpriteRenderer[0];
		co._ImageRenderers = new UnityEngine.UI.Image[0];
		co._HideOnAction = DialogInOut.EHideType.ON_AWAKE;
		return co;
	}

	static ButtonConsoleSelectShip ShipButton(GameObject dlg, int nSkin)
	{
		ButtonConsoleSelectShip co = Button<ButtonConsoleSelectShip>(dlg, "Ship" + nSkin);
		co._SkinID = "Skin" + nSkin;
		co._SelectedSkinIndicator = Child(co.gameObject, "Selected");
		co._PartsInfoMover = Child(co.gameObject, "Parts").AddComponent<DialogMoveFromTo>();
		return co;
	}

	static T Technician<T>(GameObject parent, int nNumber, int nPrestige) where T : Copilot
	{
		T co = Child(parent, "Technician" + nNumber).AddComponent<T>();
		co._CopilotNumber = nNumber;
		co._PrestigeRequired = nPrestige;
		co._NameID = co._DescriptionID = "ID" + nNumber;
		co._ModifierValue = 0.5f;
		return co;
	}

	// A dialog prefab that DialogManager makes when it is first shown; its Resources path
	static string OnDemand(string strName, Action<GameObject> setup)
	{
		EngineLoop.RegisterResource("Prefabs/GUI/Console/" + strName, World.Prefab(strName, setup));
		return "Prefabs/GUI/Console/" + strName;
	}

	// The persistent managers: localized texts, the dialog manager with its dialogs, and those the test sets up
	static void Managers(Action<GameObject> setup, GameObject[] dialogs, params string[] onDemand)
	{
		World.Spawn("System", go =>
		{
			LocalizationManager coLoc = go.AddComponent<LocalizationManager>();
			coLoc._LanguagesData = new LocalizationManager.LanguageData[0];
			coLoc._TextureText = new LocalizationManager.TextureRow[0];
			string[] vIDs = { "ID0", "ID1", "ID2", "ID3", "ID7", "ID_SHIP_NAME_1", "ID_SHIP_NAME_2" };
			coLoc._Text = Array.ConvertAll(vIDs, id => new LocalizationManager.Row { _Columns = new[] { id, "", "Text " + id } });
			DialogManager coDm = go.AddComponent<DialogManager>();
			coDm._DialogPrefab = dialogs;
			coDm._DialogPrefabOnDemand = onDemand;
			coDm._DefaultAudioSource = go.AddComponent<AudioSource>();
			setup(go);
		});
	}

	static GameObject Child(GameObject parent, string strName)
	{
		GameObject go = new GameObject(strName);
		go.transform.parent = parent.transform;
		return go;
	}

	static TButtonsMover Mover(GameObject parent, string strName = "Scroll")
	{
		TButtonsMover co = Child(parent, strName).AddComponent<TButtonsMover>();
		co._AnimMoveButton = AnimationCurve.Linear(0, 0, 1, 1);
		return co;
	}

	static T Button<T>(GameObject parent, string strName) where T : ButtonConsoleSelectOption
	{
		GameObject go = Child(parent, strName);
		T co = go.AddComponent<T>();
		co._Name = go.AddComponent<TextMesh>();
		co._BorderGUI = go.AddComponent<BorderedGUI>();
		SOColor color = new SOColor();
		co._ColorNotSelected = co._ColorSelected = co._ColorNameNotSelected = co._ColorNameSelected = color;
		co._ColorLockedSelected = co._ColorLockedNotSelected = co._ColorNameLockedSelected = co._ColorNameLockedNotSelected = color;
		return co;
	}

	// A press and release of a Rewired action by the first player
	static void Press(int nAction)
	{
		Rewired.ReInput.players.GetPlayer(0).SetButton(nAction, true);
		World.Frame();
		Rewired.ReInput.players.GetPlayer(0).SetButton(nAction, false);
		World.Frame();
	}
}
