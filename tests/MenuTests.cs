using System;
using System.IO;
using Rewired;
using UnityEngine;
using Xunit;

// The title screen, the main menu, the cloud-progress prompt, the options, the controls
// and the localization, driven as the player does (Rewired -> GameInput -> DialogManager, or the mouse), with the
// menus' dialogs and managers built as their scenes and prefabs hold them.
public class MenuTests
{
	const int UP = RewiredConsts.Action.Up, DOWN = RewiredConsts.Action.Down, LEFT = RewiredConsts.Action.Left;
	const int RIGHT = RewiredConsts.Action.Right, SELECT = RewiredConsts.Action.Select, BACK = RewiredConsts.Action.Back;

	// On the title screen (mouse clicks) Options fades to the options dialog, and Back there fades back to the
	// title; More games opens the game's URL; Back, like Exit, fades out and quits; Start loads the main menu through
	// the loading screen
	[Fact]
	public void TitleScreenOpensOptionsAndMoreGamesQuitsAndStarts()
	{
		Camera cam = TitleScreen();
		Click(cam, "BtnOptions");
		World.Run(1.5f);
		Assert.False(Dm.IsDialogVisible("DialogStartMenu"));
		Assert.True(Dm.IsDialogVisible("DialogConsoleOptions"));
		Assert.False(FadeScreen.singleton.Visible);
		Press(BACK);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogStartMenu"));
		Assert.False(Dm.IsDialogVisible("DialogConsoleOptions"));
		Assert.False(FadeScreen.singleton.Visible);

		// Console output is captured to see the OpenURL line. The console is restored before
		// asserting, so later output goes back to it.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Click(cam, "BtnMoreGames");
		Console.SetOut(console);
		Assert.Contains("OpenURL: www.moregames.example", log.ToString());
		Assert.False(EngineLoop.QuitRequested);
		Press(BACK);
		World.Run(1f);
		Assert.True(EngineLoop.QuitRequested);

		// Quitting ends the world above, so the title scene is built again from the start.
		cam = TitleScreen();
		Click(cam, "BtnStartGame");
		World.Run(3f);
		Assert.Equal(new[] { "MainMenu" }, World.LoadedScenes);
	}

	// The main menu's Options fades to the options (the listener shows them, see Options), Back comes back,
	// Start loads the stage selector
	[Fact]
	public void MainMenuOpensTheOptionsAndStartLoadsTheStageSelector()
	{
		Options(null);
		Assert.False(Dm.IsDialogVisible("DialogConsoleMainMenu"));
		Press(BACK);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogConsoleMainMenu"));
		Assert.False(Dm.IsDialogVisible("DialogConsoleOptions"));

		// From the menu's first focus, Right reaches Start, while Left reaches Options (see
		// Options).
		Press(RIGHT, SELECT);
		World.Run(3f);
		Assert.Equal(new[] { "MainMenu", "StageSelector" }, World.LoadedScenes);
	}

	// The buttons follow the progress (tutorial done, a card collected; no boss beaten, no skin part);
	// Exit asks first, and Yes fades out and quits
	[Fact]
	public void MainMenuButtonsFollowProgressAndExitAsksFirst()
	{
		MainMenu(true, () =>
		{
			TutorialManager.Status = TutorialManager.EStatus.COMPLETED;
			PlayerPrefsWrapper.SetIntSecure("CCard1", 1);
		});
		Assert.True(Find("Btn_MainMenu_Leaderboard").activeSelf);
		Assert.True(Find("Btn_MainMenu_Cards").activeSelf);
		Assert.False(Find("Btn_MainMenu_Trophies").activeSelf);
		Assert.False(Find("Btn_MainMenu_Ships").activeSelf);

		// Back only opens the Exit confirmation. No comes first there, so Right then Select picks
		// Yes.
		Press(BACK);
		Assert.False(EngineLoop.QuitRequested);
		Press(RIGHT, SELECT);
		World.Run(1f);
		Assert.True(EngineLoop.QuitRequested);
	}

	// Once the main menu has loaded, the cloud prompt asks: Cancel turns the cloud off and leaves the menu;
	// Confirm reloads the main menu (consuming the cloud's data on the way), where it asks no more
	[Fact]
	public void CloudPromptCancelTurnsTheCloudOffConfirmReloadsTheMainMenu()
	{
		// The finally turns the cloud back on even if an assert fails, so the Confirm half below
		// and later tests start with it enabled.
		try
		{
			MainMenu(false, null);
			Assert.True(Dm.IsDialogVisible("DialogMainMenuCloudProgress"));
			// Select here lands on Cancel.
			Press(SELECT);
			World.Run(1f);
			Assert.False(IDCloudWrapper.CloudEnabled);
			Assert.False(Dm.IsDialogVisible("DialogMainMenuCloudProgress"));
			Assert.Equal(new[] { "MainMenu" }, World.LoadedScenes);
		}
		finally
		{
			IDCloudWrapper.CloudEnabled = true;
		}

		MainMenu(false, null);
		Press(RIGHT, SELECT);
		World.Run(4f);
		// Confirm reloaded the scene, so MainMenu appears twice.
		Assert.Equal(new[] { "MainMenu", "MainMenu" }, World.LoadedScenes);
		Assert.False(Dm.IsDialogVisible("DialogMainMenuCloudProgress"));
		Assert.True(Dm.IsDialogVisible("DialogConsoleMainMenu"));
		Assert.True(IDCloudWrapper.CloudEnabled);
	}

	// In the options, Up/Down on the volume rows and the quality row change and keep the settings; the
	// resolution row marks the size kept from an earlier run (applied at start), and Down then Select there sets the
	// screen to the next mode and keeps it
	[Fact]
	public void OptionsChangeAndKeepVolumesQualityAndResolution()
	{
		Options(() =>
		{
			GameSettings.SfxVolume = 0.5f;
			GameSettings.MusicVolume = 0.5f;
			PlayerPrefsWrapper.SetString("cfg_ScreenResolution", "1280x720");
		});
		// Focus starts on Stats, and Right steps to the next row. Right goes to Sfx, Down lowers
		// it from 0.5 to 0.4, Right goes to Music, Up raises it from 0.5 to 0.6, and Right ends on
		// Resolution.
		Press(RIGHT, DOWN, RIGHT, UP, RIGHT);
		World.Run(0.5f);
		// On Resolution, Down then Select sets the next mode, 1280x720 to 1600x900. Right then
		// moves to Quality.
		Press(DOWN, SELECT, RIGHT);
		World.Run(0.5f);
		// One Down on Quality selects level 1.
		Press(DOWN);
		Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
		Assert.Equal("1600x900", PlayerPrefsWrapper.GetString("cfg_ScreenResolution"));
		Assert.Equal(0.4f, PlayerPrefsWrapper.GetFloat("SfxVolume"), 3);
		Assert.Equal(0.6f, PlayerPrefsWrapper.GetFloat("MusicVolume"), 3);
		Assert.Equal(0.6f, GameSettings.MusicVolume, 3);
		Assert.Equal(1, PlayerPrefsWrapper.GetInt("cfg_GraphicsQuality"));
		Assert.Same(QualityManager.singleton._QualityLevels[1], QualityManager._Selected);
	}

	// Texts show in the system's language on the first run; the options' language row switches them and
	// keeps the choice
	[Fact]
	public void LanguageRowSwitchesTheTextsAndKeepsTheLanguage()
	{
		Options(null);
		// The text is spawned after the options are up, and one frame applies it. "Play" is the
		// English column.
		TextMesh text = World.Spawn("Title", go => go.AddComponent<LocalizationTextMesh>()._TextID = "ID_PLAY").GetComponent<TextMesh>();
		World.Frame();
		Assert.Equal("Play", text.text);

		// Five Rights from Stats pass Sfx, Music, Resolution and Quality and land on Language.
		// Down then picks French.
		Press(RIGHT, RIGHT, RIGHT, RIGHT, RIGHT);
		World.Run(0.5f);
		Press(DOWN);
		Assert.Equal("Jouer", text.text);
		Assert.Equal((int)LocalizationManager.ELanguageID.FRENCH, PlayerPrefsWrapper.GetInt("SelectedLanguage"));
	}

	// Options -> Controls; the keyboard panel shows the bindings, Fire takes the next key pressed (shown), its
	// autofire row toggles and keeps the setting, its Invert X row inverts the move's binding, Reset puts Rewired's maps
	// and the autofire back to their defaults, Back returns to the options
	[Fact]
	public void ControlsToggleAutofireAndResetToDefaults()
	{
		ActionElementMap fire = null, move = null;
		Options(() =>
		{
			Rewired.Player player = ReInput.players.GetPlayer(0);
			ControllerMap map = player.controllers.maps.GetMap(ControllerType.Keyboard, player.controllers.Keyboard.id, RewiredConsts.Category.InGame, 0);
			fire = map.AddElementMap(RewiredConsts.Action.Fire, Pole.Positive, "Space");
			move = map.AddElementMap(RewiredConsts.Action.Move_Horizontal, Pole.Positive, "D");
			// The name is changed after the map was added with Space, standing for a rebind. Reset
			// is expected to bring Space back.
			fire.elementIdentifierName = "X";		// rebound in an earlier session
		});
		// From Stats, two Lefts reach Controls.
		Press(LEFT, LEFT, SELECT);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogConsoleControls"));
		Assert.Equal("X", Find("Fire").GetComponent<ControlsActionBindingEntryKeyboard>()._Value.text);

		// The first Select opens the player 1 keyboard panel. The second puts Fire into waiting
		// for a key.
		Press(SELECT, SELECT);
		World.Run(0.1f);
		// The key is held across the run so the waiting entry sees it, and released only after the
		// check.
		Input.SetKey(KeyCode.F, true);
		World.Run(0.1f);
		Assert.Equal("F", Find("Fire").GetComponent<ControlsActionBindingEntryKeyboard>()._Value.text);
		Input.SetKey(KeyCode.F, false);

		Press(DOWN, SELECT);
		// Autofire starts on, as the check after Reset shows, so one Select turns it off.
		Assert.False(GameInput.P1Autofire);
		Assert.Equal("Off", Find("Autofire").GetComponent<ControlsActionBindingEntryAutofire>()._Value.text);
		Press(DOWN, SELECT);
		Assert.True(move.invert);
		Assert.Equal("On", Find("InvertX").GetComponent<ControlsActionBindingEntryInvertX>()._Value.text);

		// Back leaves the panel, Right reaches Reset, and Select resets.
		Press(BACK, RIGHT, SELECT);
		Assert.Equal("Space", fire.elementIdentifierName);
		Assert.False(move.invert);
		Assert.True(GameInput.P1Autofire);
		Assert.Equal("Space", Find("Fire").GetComponent<ControlsActionBindingEntryKeyboard>()._Value.text);

		Press(BACK);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogConsoleOptions"));
		Assert.False(Dm.IsDialogVisible("DialogConsoleControls"));
	}

	// Invert X in the controls turns the ship's move the other way: in the stage played next, the key bound to
	// move right moves it to the left
	[Fact]
	public void InvertXTurnsTheShipsMoveTheOtherWay()
	{
		Options(() =>
		{
			Rewired.Player player = ReInput.players.GetPlayer(0);
			player.controllers.maps.GetMap(ControllerType.Keyboard, player.controllers.Keyboard.id, RewiredConsts.Category.InGame, 0)
				.AddElementMap(RewiredConsts.Action.Move_Horizontal, Pole.Positive, "D");
		});
		Press(LEFT, LEFT, SELECT);
		World.Run(1.5f);
		// Select opens the keyboard panel. Two Downs skip Fire and Autofire to reach Invert X.
		Press(SELECT, DOWN, DOWN, SELECT);
		Assert.Equal("On", Find("InvertX").GetComponent<ControlsActionBindingEntryInvertX>()._Value.text);

		PlayTests.EnterStage(null, null);
		Press(SELECT);
		World.Run(2.6f);
		float fX = Player.singleton.transform.localPosition.x;
		Input.SetKey(KeyCode.D, true);
		World.Run(0.5f);
		Input.SetKey(KeyCode.D, false);
		// D is the positive pole of the horizontal move. With Invert X on, the ship ends more than
		// 1 unit left of where it started.
		Assert.True(Player.singleton.transform.localPosition.x < fX - 1f);
	}

	// ---- The scenes ----

	static DialogManager Dm => DialogManager.singleton;

	// The TitleScreen scene: the title dialog with its touch buttons, and the options it opens
	static Camera TitleScreen()
	{
		World.Start();
		Camera cam = Persistent();
		// DONT_HIDE keeps the title shown at start. The options use ON_START and stay hidden until
		// opened.
		GameObject title = Dialog<DialogStartMenu>("DialogStartMenu", DialogInOut.EHideType.DONT_HIDE, d => d._Components =
			new[] { Touch(d, "BtnStartGame", -4), Touch(d, "BtnOptions", 0), Touch(d, "BtnMoreGames", 4), Touch(d, "BtnExit", 8) });
		// The title instance and the options prefab are handed to the manager together.
		World.Spawn("DialogManager", go => DialogManagerFor(go, cam, title, OptionsPrefab()));
		World.Run(0.5f);
		Assert.True(Dm.IsDialogVisible("DialogStartMenu"));
		return cam;
	}

	// The MainMenu scene, loaded as the game loads it (through the loading screen), after the progress so far
	static void MainMenu(bool bCloudAnswered, Action progress)
	{
		World.Start();
		// The status is reset before the progress callback runs, so the callback can override it.
		// All of this happens before the managers spawn and the scene loads, so they start from
		// this progress.
		TutorialManager.Status = TutorialManager.EStatus.FIRST_PLAY;
		if (bCloudAnswered)
		{
			// When bCloudAnswered is false the key is left unset, and the cloud prompt shows once
			// the menu has loaded.
			PlayerPrefsWrapper.SetInt("MMCheckCloudProgress", 0);
		}
		progress?.Invoke();
		Persistent();
		// Registered, not spawned: these objects appear only when the loading screen loads
		// "MainMenu", and again on each reload.
		World.SceneContents["MainMenu"] = () =>
		{
			Camera cam = World.Spawn("GUICamera", go => go.AddComponent<Camera>()).GetComponent<Camera>();
			World.Spawn("MainMenuMusic", go => go.AddComponent<MainMenuMusicManager>()._Songs = new AudioClip[1]);
			World.Spawn("DialogManager", go => DialogManagerFor(go, cam, MainMenuPrefab(), OptionsPrefab(), ControlsPrefab(), CloudPrefab()));
			World.Spawn("DialogManagerEventListener", go => go.AddComponent<DialogManagerEventListener>());
		};
		// One frame lets the persistent managers start before the load is requested through
		// LevelLoadingScreen.singleton.
		World.Frame();
		LevelLoadingScreen.singleton.LoadStage("MainMenu", true, true, true);
		World.Run(3f);
	}

	// The options, opened from the main menu (focus on Stats)
	static void Options(Action progress)
	{
		MainMenu(true, progress);
		Press(LEFT, SELECT);
		World.Run(1.5f);
		Assert.True(Dm.IsDialogVisible("DialogConsoleOptions"));
	}

	// The persistent managers ("Singletons/*"): fade, system (cloud, social, collections), loading, language, quality
	static Camera Persistent()
	{
		World.Spawn("FadeScreen", go => go.AddComponent<FadeScreen>());
		World.Spawn("System", go =>
		{
			go.AddComponent<SystemManager>();
			go.AddComponent<IDGameCenterWrapperSteam>();
			go.AddComponent<IDCloudManagerSteam>();
			go.AddComponent<PrestigeManager>()._PrestigeMissions = new GameObject[0];
			go.AddComponent<TechniciansManager>()._AllCopilots = new Copilot[0];
			go.AddComponent<CardsManager>()._AllCards = World.Cards(go, 40);
			Skin skin = Child(go, "Skin1").AddComponent<Skin>();
			skin._SkinID = "Skin1";
			go.AddComponent<SkinsManager>()._AllSkins = new[] { skin };
		});
		// One hint id gives the loading screen a hint to show.
		World.Singleton<LevelLoadingScreen>(l => l.gameObject.AddComponent<AudioSource>())._Hints._PozostaleHintsy = new[] { "ID_HINT" };
		// Kept across scene loads, so the texts and the chosen language survive the MainMenu load.
		UnityEngine.Object.DontDestroyOnLoad(World.Spawn("LocalizationManager", go =>
		{
			LocalizationManager lm = go.AddComponent<LocalizationManager>();
			lm._LanguagesData = new LocalizationManager.LanguageData[0];
			lm._TextureText = new LocalizationManager.TextureRow[0];
			lm._Text = new[] { Row("ID_GM_099", "On", "Oui"), Row("ID_GM_100", "Off", "Non"), Row("ID_PLAY", "Play", "Jouer") };
		}));
		World.Spawn("QualityManager", go => go.AddComponent<QualityManager>());
		return World.Spawn("GUICamera", go => go.AddComponent<Camera>()).GetComponent<Camera>();
	}

	// A text row as the LocalizationManager prefab serializes it: id, notes, then English and French
	static LocalizationManager.Row Row(string id, string english, string french) => new LocalizationManager.Row { _Columns = new[] { id, "", english, french } };

	static void DialogManagerFor(GameObject go, Camera cam, params GameObject[] dialogs)
	{
		DialogManager dm = go.AddComponent<DialogManager>();
		dm._Camera = cam;
		dm._DialogPrefab = dialogs;
		dm._DialogPrefabOnDemand = new string[0];
		dm._DefaultAudioSource = go.AddComponent<AudioSource>();
	}

	// ---- The dialogs' prefabs ----

	static GameObject MainMenuPrefab()
	{
		return Dialog<DialogConsoleMainMenu>("DialogConsoleMainMenu", DialogInOut.EHideType.DONT_HIDE, d =>
		{
			d._ButtonsMover = Mover(d);
			foreach (string s in new[] { "ExitGame", "Options", "Leaderboard", "Start", "Cards", "Technicians", "Ships", "Prestige", "Trophies" })
			{
				Btn<ButtonConsoleSelectOption>(d._ButtonsMover, "Btn_MainMenu_" + s);
			}
			d._ButtonsMoverConfirm = Mover(d);
			// The confirmation mover holds No first and Yes second, each with its own focus
			// marker.
			Btn<ButtonConsoleSelectOption>(d._ButtonsMoverConfirm, "Btn_MainMenu_No")._Focus = Focus(d);
			Btn<ButtonConsoleSelectOption>(d._ButtonsMoverConfirm, "Btn_MainMenu_Yes")._Focus = Focus(d);
			d._NewCardAvailable = Child(d, "NewCard");
			d._NewSkinAvaialable = Child(d, "NewSkin");
			d._NewCopilotAvaialable = Child(d, "NewCopilot");
			d._NewPrestigePointsToCollect = Child(d, "NewPrestige");
		});
	}

	// Options: the rows Controls, Help, Stats, Sfx, Music, Resolution, Quality, Language, Credits
	static GameObject OptionsPrefab()
	{
		return Dialog<DialogConsoleOptions>("DialogConsoleOptions", DialogInOut.EHideType.ON_START, d =>
		{
			d._ButtonsMover = Mover(d);
			Btn<ButtonConsoleControls>(d._ButtonsMover, "Btn_MainMenu_Controls");
			Btn<ButtonConsoleSelectOption>(d._ButtonsMover, "Btn_MainMenu_Help");
			Btn<ButtonConsoleSelectOption>(d._ButtonsMover, "Btn_MainMenu_Stats");
			Btn<BtnSelectOptionSfx>(d._ButtonsMover, "Btn_Options_Sfx")._VolumeSlider = Slider(d);
			Btn<BtnSelectOptionMusic>(d._ButtonsMover, "Btn_Options_Music")._VolumeSlider = Slider(d);
			d._BtnResolutions = Btn<BtnSelectOptionResolution>(d._ButtonsMover, "Btn_Options_Resolution");
			d._BtnResolutions._ItemSlider = Strings(d, 3);
			Btn<BtnSelectOptionQuality>(d._ButtonsMover, "Btn_Options_Quality")._ItemSlider = Strings(d, 3);
			Btn<BtnSelectOptionLanguage>(d._ButtonsMover, "Btn_Options_Language")._ItemSlider = Strings(d, 14);
			Btn<ButtonConsoleSelectOption>(d._ButtonsMover, "Btn_Options_Credits");
		});
	}

	// Controls: the player 1 keyboard button, the reset button, the keyboard panel with the Fire, autofire and Invert X
	// rows
	static GameObject ControlsPrefab()
	{
		return Dialog<DialogConsoleControls>("DialogConsoleControls", DialogInOut.EHideType.ON_START, d =>
		{
			d._ButtonsMover = Mover(d);
			// Only player 1's keyboard exists here, so the panel list holds one entry, matching
			// this one button.
			d._BtnsControlType = new[] { Btn<ButtonConsoleControlType>(d._ButtonsMover, "Btn_Keyboard_P1") };
			d._BtnResetControls = Btn<ButtonConsoleResetControls>(d._ButtonsMover, "Btn_ResetControls");
			PanelControlsBinding panel = Child(d, "Panel_Keyboard_P1").AddComponent<PanelControlsBinding>();
			ControlsActionBindingEntryKeyboard fire = Child(panel, "Fire").AddComponent<ControlsActionBindingEntryKeyboard>();
			fire._Name = Text(fire, "Name");
			fire._Value = Text(fire, "Value");
			fire._ColorNameSelected = fire._ColorNameNotSelected = s_Color;
			fire._BlinkingLine = Child(fire, "Blink");
			fire._RewiredAction = RewiredConsts.Action.Fire;
			fire._RewiredCategory = RewiredConsts.Category.InGame;
			ControlsActionBindingEntryAutofire autofire = Child(panel, "Autofire").AddComponent<ControlsActionBindingEntryAutofire>();
			autofire._Name = Text(autofire, "Name");
			autofire._Value = Text(autofire, "Value");
			autofire._ColorNameSelected = autofire._ColorNameNotSelected = autofire._ColorValueSelected = autofire._ColorValueNotSelected = s_Color;
			ControlsActionBindingEntryInvertX invertX = Child(panel, "InvertX").AddComponent<ControlsActionBindingEntryInvertX>();
			invertX._Name = Text(invertX, "Name");
			invertX._Value = Text(invertX, "Value");
			invertX._ColorNameSelected = invertX._ColorNameNotSelected = invertX._ColorValueSelected = invertX._ColorValueNotSelected = s_Color;
			invertX._RewiredAction = RewiredConsts.Action.Move_Horizontal;
			invertX._RewiredCategory = RewiredConsts.Category.InGame;
			// The order of the entries is the order Down walks: Fire, Autofire, Invert X.
			panel._Entries = new ControlsActionBindingEntry[] { fire, autofire, invertX };
			d._Panels = new[] { panel };
		});
	}

	static GameObject CloudPrefab()
	{
		return Dialog<DialogMainMenuCloudProgress>("DialogMainMenuCloudProgress", DialogInOut.EHideType.DONT_HIDE, d =>
		{
			d._ButtonsMover = Mover(d);
			d._BtnCancel = Btn<ButtonConsoleSelectOption>(d._ButtonsMover, "Btn_Cancel");
			d._BtnConfirm = Btn<ButtonConsoleSelectOption>(d._ButtonsMover, "Btn_Confirm");
		});
	}

	// ---- Prefab parts ----

	static readonly SOColor s_Color = new SOColor();

	// A dialog prefab (DialogManager instantiates it) that fades in and out
	static GameObject Dialog<T>(string name, DialogInOut.EHideType hide, Action<T> setup) where T : TDialog
	{
		// The fader is added before the dialog so the dialog can refer to it. The setup runs last
		// and builds the dialog's children on it.
		return World.Prefab(name, go =>
		{
			DialogFadeInOut fader = Fader(go);
			fader._HideOnAction = hide;
			T dialog = go.AddComponent<T>();
			dialog._DialogInOut = fader;
			setup(dialog);
		});
	}

	static DialogFadeInOut Fader(GameObject go)
	{
		DialogFadeInOut fader = go.AddComponent<DialogFadeInOut>();
		// Empty arrays leave the fader nothing to fade on these test objects.
		fader._Renderers = new Renderer[0];
		fader._TextRenderers = new TextMesh[0];
		fader._SpriteRenderers = new SpriteRenderer[0];
		fader._ImageRenderers = new UnityEngine.UI.Image[0];
		return fader;
	}

	// A touch button, at x along the camera's view
	static TDialogComponent Touch(Component dialog, string name, float x)
	{
		TDialogComponent button = Child(dialog, name).AddComponent<TDialogComponent>();
		// z = 10 places the button in front of the camera, so the click's screen point lands on
		// its collider. The buttons are 4 apart, which keeps the default unit-size box colliders
		// from overlapping.
		button.transform.localPosition = new Vector3(x, 0f, 10f);
		button._Collider = button.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	static TButtonsMover Mover(Component parent)
	{
		TButtonsMover mover = Child(parent, "Mover").AddComponent<TButtonsMover>();
		mover._AnimMoveButton = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		return mover;
	}

	// A gamepad button of a mover: name, border, confirm icon, colors
	static T Btn<T>(Component mover, string name) where T : ButtonConsoleSelectOption
	{
		T button = Child(mover, name).AddComponent<T>();
		button._Name = Text(button, "Name");
		button._BorderGUI = Child(button, "Border").AddComponent<BorderedGUI>();
		button._BtnConfirm = Child(button, "Confirm");
		button._WidthTo = 10f;
		button._ColorNotSelected = button._ColorSelected = button._ColorNameNotSelected = button._ColorNameSelected = s_Color;
		button._ColorLockedSelected = button._ColorLockedNotSelected = button._ColorNameLockedSelected = button._ColorNameLockedNotSelected = s_Color;
		return button;
	}

	static FocusOnButton Focus(Component parent)
	{
		GameObject go = Child(parent, "Focus");
		go.AddComponent<MeshRenderer>();
		FocusOnButton focus = go.AddComponent<FocusOnButton>();
		focus._Fade = Fader(go);
		return focus;
	}

	static VerticalSliderConsole Slider(Component parent)
	{
		VerticalSliderConsole slider = Child(parent, "Slider").AddComponent<VerticalSliderConsole>();
		slider._Indicator = Child(slider, "Indicator").transform;
		slider._RendererValueBar = Child(slider, "Bar").AddComponent<MeshRenderer>();
		return slider;
	}

	static VerticalSliderStringsConsole Strings(Component parent, int nItems)
	{
		// One text per item the slider can show. The language slider gets 14.
		GameObject go = Child(parent, "Strings");
		VerticalSliderStringsConsole slider = go.AddComponent<VerticalSliderStringsConsole>();
		slider._FadeInOut = Fader(go);
		slider._Root = Child(go, "Root").transform;
		slider._FadeCurve = slider._CharacterSizeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		slider._Items = new TextMesh[nItems];
		for (int i = 0; i < nItems; i++)
		{
			slider._Items[i] = Text(slider._Root, "Item" + i);
		}
		return slider;
	}

	static TextMesh Text(Component parent, string name) => Child(parent, name).AddComponent<TextMesh>();

	static GameObject Child(Component parent, string name) => Child(parent.gameObject, name);

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// With false, the child keeps local coordinates, so positions set later are relative to
		// the parent.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// An object of the dialogs, shown or not
	static GameObject Find(string name) => Array.Find(Dm.GetComponentsInChildren<Transform>(true), t => t.name == name).gameObject;

	// ---- The player's input ----

	// A mouse click on the named object, through GameInput and DialogManager
	static void Click(Camera cam, string name)
	{
		// The object's world position is mapped through the GUI camera to a screen point. The
		// button goes down for one frame and up on the next, so the click completes inside this
		// call.
		Input.SetMousePosition(cam.WorldToScreenPoint(Find(name).transform.position));
		Input.SetMouseButton(0, true);
		World.Frame();
		Input.SetMouseButton(0, false);
		World.Frame();
	}

	// Gamepad presses of player 1, one after the other, through Rewired and GameInput
	static void Press(params int[] actions)
	{
		// Each action is pressed on one frame and released on the next, so every entry is its own
		// button-down edge. Without the release frame, repeated actions such as RIGHT, RIGHT would
		// read as one held button.
		Rewired.Player player = ReInput.players.GetPlayer(0);
		foreach (int action in actions)
		{
			player.SetButton(action, true);
			World.Frame();
			player.SetButton(action, false);
			World.Frame();
		}
	}
}
