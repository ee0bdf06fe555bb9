// The game's outside services. The game's HTTP server and its config servers are a
// small stand-in here on 127.0.0.1 (the game reads their URLs from GAME_SERVER_URL, GAME_CONFIG_URL and
// GAME_CONFIG_SERVER_URL); the platform is the Steam build's IDGameCenterWrapperSteam over the Steam stand-in, where
// no one is signed in unless the test signs a player in, with his friends and their scores.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	// A server: answers each request (path, its "data" field) with the text the test gives, 404 for null, and keeps
	// the paths asked; the game finds it through the URL setting strEnvVar while it runs
	sealed class LocalServer : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		readonly Func<string, string, string> m_Answer;
		readonly string m_strEnvVar, m_strOldValue;
		public readonly List<string> Requests = new List<string>();

		public LocalServer(Func<string, string, string> answer, string strEnvVar = "GAME_SERVER_URL", string strPath = "")
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string strUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			m_Answer = answer;
			m_Listener.Prefixes.Add(strUrl);
			m_Listener.Start();
			m_Listener.BeginGetContext(OnRequest, null);
			m_strEnvVar = strEnvVar;
			m_strOldValue = Environment.GetEnvironmentVariable(strEnvVar);
			Environment.SetEnvironmentVariable(strEnvVar, strUrl + strPath);
		}

		void OnRequest(IAsyncResult ar)
		{
			HttpListenerContext ctx;
			try { ctx = m_Listener.EndGetContext(ar); m_Listener.BeginGetContext(OnRequest, null); }
			catch (Exception) { return; }
			string strPath = ctx.Request.Url.AbsolutePath.Trim('/'), strData = string.Empty;
			foreach (string strField in new StreamReader(ctx.Request.InputStream).ReadToEnd().Split('&'))
			{
				if (strField.StartsWith("data="))
					strData = WebUtility.UrlDecode(strField.Substring(5));
			}
			lock (Requests) Requests.Add(strPath);
			string strReply = m_Answer(strPath, strData);
			byte[] abReply = Encoding.UTF8.GetBytes(strReply ?? "not here");
			ctx.Response.StatusCode = strReply != null ? 200 : 404;
			ctx.Response.OutputStream.Write(abReply, 0, abReply.Length);
			ctx.Response.Close();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(m_strEnvVar, m_strOldValue);
			m_Listener.Close();
		}
	}

	// The player signed in to Steam, with friends who play the game (a score on the global hi-score leaderboard)
	static void SignIn(params string[] tFriends)
	{
		SteamSocial.SignIn("me", "Me");
		for (int i = 0; i < tFriends.Length; i++)
			SteamSocial.AddFriend("f" + (i + 1), tFriends[i], "SFR_GlobalHS", 1000 * (i + 1));
	}

	// Runs frames until done: requests complete on other threads
	static void RunUntil(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(sw.Elapsed.TotalSeconds < 10, "timed out");
			World.Frame();
			Thread.Sleep(2);
		}
	}

	static T Spawn<T>(string strName, Action<T> setup = null) where T : Component
	{
		return World.Spawn(strName, go => { T co = go.AddComponent<T>(); if (setup != null) setup(co); }).GetComponent<T>();
	}

	static T Child<T>(GameObject goParent, string strName) where T : Component
	{
		GameObject go = new GameObject(strName);
		go.transform.SetParent(goParent.transform, false);
		return go.AddComponent<T>();
	}

	static DialogFadeInOut Fader(GameObject goParent, string strName)
	{
		DialogFadeInOut co = Child<DialogFadeInOut>(goParent, strName);
		co._Renderers = new Renderer[0];
		co._TextRenderers = new TextMesh[0];
		co._SpriteRenderers = new SpriteRenderer[0];
		co._ImageRenderers = new UnityEngine.UI.Image[0];
		co._HideOnAction = DialogInOut.EHideType.ON_AWAKE;
		return co;
	}

	// Signed in to Steam at launch, the tournament timers come from the game's server and the app friends from
	// Steam: the running tournament opens on the map with the time left to its end and the five friends it needs (one
	// the server hides stays locked), with the friends' scores; a leaderboards answer that is no JSON object fails
	// the request, and the next one is sent
	[Fact]
	public void TournamentTimersFromTheServerOpenTheTournamentWithItsTimeLeft()
	{
		World.Start();
		DateTime now = new DateTime(2024, 5, 1, 12, 0, 0);
		Func<DateTime, string> stamp = t => t.ToString("yyyy-MM-dd HH:mm:ss");
		string strNormal = "{\"start\":\"" + stamp(now.AddHours(-1)) + "\",\"end\":\"" + stamp(now.AddHours(2)) + "\",\"now\":\"" + stamp(now)
			+ "\",\"endprev\":\"" + stamp(now.AddDays(-1)) + "\",\"startnext\":\"" + stamp(now.AddDays(1)) + "\",\"config\":\"3\"}";
		string strTimers = "[" + strNormal + "," + strNormal.Replace("\"config\":\"3\"", "\"visible\":\"false\"") + "]";
		using (LocalServer server = new LocalServer((strPath, strData) => strPath == "get_tournament_timers" ? strTimers
			: strPath == "get_highscores" && strData.Contains("steam:3:GLOB") ? "[{\"id\":\"f1\",\"val\":\"900\"}]"
			: strPath == "get_highallscores" ? "[]" : null))
		{
			GameSettings.SelectedTournamentType = Tournament.ETourtnamentType.NORMAL;
			SignIn("Alice", "Bob", "Carol", "Dave", "Eve");
			Spawn<SystemManager>("System");
			Spawn<IDGameCenterWrapperSteam>("GameCenter");
			Tournament tournament = Spawn<Tournament>("TournamentManager");
			TournamentTimer timer = Spawn<TournamentTimer>("Timer", co => co._TextMeshTimer = co.gameObject.AddComponent<TextMesh>());
			TournamentStageData normal = new GameObject("Tournament").AddComponent<TournamentStageData>();
			TournamentStageData christmas = new GameObject("Christmas").AddComponent<TournamentStageData>();
			christmas._TournamentType = Tournament.ETourtnamentType.CHRISTMAS;
			RunUntil(() => tournament.IsReady);
			World.Run(1.1f);
			normal.Init(1, null, GameSettings.EStageType.TOURNAMENT);
			christmas.Init(2, null, GameSettings.EStageType.TOURNAMENT);

			Assert.Equal(new[] { "get_tournament_timers" }, server.Requests);
			Assert.True(normal.Unlocked && normal.IsTournamentActive && normal.CanStartStage && normal.HasRequiredNumFriends);
			Assert.False(christmas.Unlocked);
			Assert.Equal("tournament:leaderboard:steam:3", tournament.LeaderboardID(Tournament.ETourtnamentType.NORMAL));
			Assert.Matches("^0(2:00:00|1:59:5[0-9])$", timer._TextMeshTimer.text);

			// the friends' scores in it
			List<IDSocialUserData> vScores = null;
			Action<string, List<IDSocialUserData>> evScores = (strId, v) => vScores = v;
			IDTournamentLeaderboards.EventRetrievePlayersScoreSuccess += evScores;
			Spawn<IDTournamentLeaderboards>("TournamentLeaderboards").RetrievePlayersScore(tournament.LeaderboardID(Tournament.ETourtnamentType.NORMAL) + ":GLOB", new[] { "f1" });
			RunUntil(() => vScores != null);
			IDTournamentLeaderboards.EventRetrievePlayersScoreSuccess -= evScores;
			Assert.Equal("Alice 900", vScores[0].Alias + " " + vScores[0]._Value);
			Assert.Equal(0, EngineLoop.ErrorCount);

			int nFailed = 0;
			Action evFailed = () => nFailed++;
			Tournament.EventRetrieveTournamentLeaderboardFailed += evFailed;
			tournament.RetrieveTournamentLeaderboards();
			RunUntil(() => nFailed == 1);
			tournament.RetrieveTournamentLeaderboards();
			RunUntil(() => nFailed == 2);
			Tournament.EventRetrieveTournamentLeaderboardFailed -= evFailed;
		}
	}

	// Without sign-in the game does not ask the server for the tournament; a server that fails leaves it
	// closed too
	[Fact]
	public void TournamentStaysClosedWithoutSignInOrServer()
	{
		World.Start();
		using (LocalServer server = new LocalServer((strPath, strData) => null))
		{
			Spawn<SystemManager>("System");
			Spawn<IDGameCenterWrapperSteam>("GameCenter");
			Tournament tournament = Spawn<Tournament>("TournamentManager");
			TournamentStageData normal = new GameObject("Tournament").AddComponent<TournamentStageData>();
			World.Frame();
			tournament.RefreshServerData();
			World.Run(0.5f);
			Assert.Empty(server.Requests);

			SignIn();
			tournament.RefreshServerData();
			RunUntil(() => !tournament.IsDownloading);
			normal.Init(1, null, GameSettings.EStageType.TOURNAMENT);
			Assert.Single(server.Requests);
			Assert.False(tournament.IsReady || normal.Unlocked || normal.CanStartStage);
		}
	}

	// The leaderboards dialog as its prefab holds it: the row of tabs (the hi-score tab here) and the tab's panel
	static GameObject LeaderboardsPrefab()
	{
		return World.Prefab("DialogConsoleLeaderboards", go =>
		{
			DialogConsoleLeaderboards dialog = go.AddComponent<DialogConsoleLeaderboards>();
			dialog._ScrollButtons = Child<TButtonsMover>(go, "Buttons");
			dialog._ScrollButtons._AnimMoveButton = AnimationCurve.Linear(0, 0, 1, 1);
			dialog._Components = new TDialogComponent[] { dialog._ScrollButtons };
			ButtonConsoleLeaderboardHiScore button = Child<ButtonConsoleLeaderboardHiScore>(go, "BtnHiScore");
			button._Name = button.gameObject.AddComponent<TextMesh>();
			button._BtnConfirm = Child<Transform>(button.gameObject, "Confirm").gameObject;
			button._BorderGUI = Child<BorderedGUI>(button.gameObject, "Border");
			button._ColorNotSelected = button._ColorSelected = button._ColorNameNotSelected = button._ColorNameSelected = new SOColor();
			dialog._Buttons = new ButtonConsoleSelectOption[] { button };
			dialog._NotLoggedIn = Child<Transform>(go, "NotLoggedIn").gameObject;
			dialog._NotLoggedInTVOptions = Child<Transform>(go, "NotLoggedInTV").gameObject;
			PanelLeaderboardsLeaderboardHiScore panel = Child<PanelLeaderboardsLeaderboardHiScore>(go, "PanelHiScore");
			panel._Scroll = Child<IDScrollableListVerticalSlots>(panel.gameObject, "Scroll");
			panel._FaderLeaderboard = Fader(panel.gameObject, "Leaderboard");
			panel._FaderStateError = Fader(panel.gameObject, "Error");
			panel._FaderStateUpdating = Fader(panel.gameObject, "Updating");
			panel._FaderStateNoInternet = Fader(panel.gameObject, "NoInternet");
			panel._FaderStateNotLoggedIn = Fader(panel.gameObject, "NotLoggedIn");
		});
	}

	// With no one signed in to the platform the leaderboards open on the hi-score tab saying so; Select on
	// the tab asks the platform to sign in, which fails with its error, and the tab stays on "not logged in"
	[Fact]
	public void LeaderboardsWithoutSignInShowNotLoggedInAndSignInFails()
	{
		World.Start();
		Spawn<SystemManager>("System");
		Spawn<IDGameCenterWrapperSteam>("GameCenter");
		Spawn<DialogManager>("DialogManager", co => co._DialogPrefab = new[] { LeaderboardsPrefab() });
		string strError = null;
		Action<string> evFailed = e => strError = e;
		IDGameCenterWrapper.EventLogInFailed += evFailed;
		World.Frame();
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleLeaderboards");
		World.Run(0.5f);
		PanelLeaderboardsLeaderboardHiScore panel = UnityEngine.Object.FindObjectOfType<PanelLeaderboardsLeaderboardHiScore>();
		Assert.Equal(PanelLeaderboardsLeaderboardHiScore.EState.NOT_LOGGED_IN, panel.State);
		Assert.True(panel._FaderStateNotLoggedIn.Visible);

		Rewired.ReInput.players.GetPlayer(0).SetButton(RewiredConsts.Action.Select, true);
		World.Frame();
		Rewired.ReInput.players.GetPlayer(0).SetButton(RewiredConsts.Action.Select, false);
		World.Run(0.5f);
		IDGameCenterWrapper.EventLogInFailed -= evFailed;

		Assert.Equal("NOT_LOGGED_IN", strError);
		Assert.Equal(PanelLeaderboardsLeaderboardHiScore.EState.NOT_LOGGED_IN, panel.State);
		Assert.True(panel._FaderStateNotLoggedIn.Visible && !panel._FaderStateUpdating.Visible && !panel._FaderLeaderboard.Visible);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Collecting the last card earns the platform achievement "all cards", set in Steam through the platform
	// wrapper
	[Fact]
	public void CollectingTheLastCardSetsTheAllCardsAchievementInSteam()
	{
		World.Start();
		// the ship parts' achievement completed before: no skins here
		PlayerPrefsWrapper.SetStringSecure("CompletedAchievements", Json.encode(new Dictionary<string, float> { { "SFRA_06", 100f } }));
		SignIn();
		Spawn<IDGameCenterWrapperSteam>("GameCenter");
		CardsManager cards = Spawn<CardsManager>("Cards", co =>
		{
			co._AllCards = new TCard[] { Child<TCard>(co.gameObject, "Card1"), Child<TCard>(co.gameObject, "Card2") };
			co._AllCards[0]._CardID = "CCard1";
			co._AllCards[1]._CardID = "CCard2";
		});
		Spawn<MissionsManager>("Missions", co => co._GameMissions = new MissionsManager.LevelMissionsContainer[0]);
		Spawn<AchievementsManager>("Achievements");
		World.Frame();

		cards.AwardCard("CCard1", false);
		Assert.False(SteamSocial.GetAchievement("SFRA_07"));
		cards.AwardCard("CCard2", false);

		Assert.True(SteamSocial.GetAchievement("SFRA_07"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The refundator asks the game's server when it starts; the refund is applied to the save: upgrades,
	// cards and stages only where better, stars added
	[Fact]
	public void RefundFromTheServerIsAppliedToTheSave()
	{
		World.Start();
		SaveGame.Init();
		SaveGame.CurrentNumCollectedStars = 100;
		SaveGame.UpgradeLevelShield = 4;
		PlayerPrefsWrapper.SetInt("Stage3Status", 2);
		Dictionary<string, string> refund = new Dictionary<string, string>
		{
			{ SecurePrefs.Encrypt("ULaser"), SecurePrefs.Encrypt("3") }, { SecurePrefs.Encrypt("UShield"), SecurePrefs.Encrypt("2") },
			{ SecurePrefs.Encrypt("CCard5"), SecurePrefs.Encrypt("1") }, { SecurePrefs.Encrypt("ExtraStars"), SecurePrefs.Encrypt("500") },
			{ "Stage2Status", "2" }, { "Stage3Status", "1" }
		};
		using (LocalServer server = new LocalServer((strPath, strData) => strPath == "get_refund" && strData.Contains("uid") ? Json.encode(refund) : null))
		{
			Spawn<IDRefundator>("Refundator");
			RunUntil(() => SaveGame.CurrentNumCollectedStars != 100);
		}
		Assert.Equal(600, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(new[] { 3, 4, 1 }, new[] { SaveGame.UpgradeLevelLaser, SaveGame.UpgradeLevelShield, PlayerPrefsWrapper.GetIntSecure("CCard5") });
		Assert.Equal(new[] { 2, 2 }, new[] { PlayerPrefsWrapper.GetInt("Stage2Status"), PlayerPrefsWrapper.GetInt("Stage3Status") });
	}

	// Signed in to Steam at launch, the game enables its cloud and writes the progress (secure keys encrypted)
	// to Steam's cloud file when the equip-ship dialog shows; a fresh save signed in with that file takes its better
	// values, and keeps its own better ones, the next time
	[Fact]
	public void SteamCloudCarriesTheBetterProgressToAFreshSave()
	{
		string strHiScore = GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + "1_HiS";
		Func<string> cloudFile = () => Path.Combine(Application.persistentDataPath, "SteamCloud", "CloudData.dat");
		StartWithCloud(() =>
		{
			PlayerPrefsWrapper.SetInt("Stage3Status", 1);
			PlayerPrefsWrapper.SetInt("Stage4Status", 2);
			PlayerPrefsWrapper.SetIntSecure(strHiScore, 9000);
			PlayerPrefsWrapper.SetIntSecure("CCard3", 1);
		});
		byte[] abCloud = File.ReadAllBytes(cloudFile());
		Assert.DoesNotContain("9000", Encoding.Unicode.GetString(abCloud));

		StartWithCloud(() =>
		{
			Directory.CreateDirectory(Path.GetDirectoryName(cloudFile()));
			File.WriteAllBytes(cloudFile(), abCloud);
			PlayerPrefsWrapper.SetInt("Stage3Status", 2);
			PlayerPrefsWrapper.SetIntSecure(strHiScore, 5000);
		});
		Assert.Equal(new[] { 2, 2, 9000, 1 }, new[] { PlayerPrefsWrapper.GetInt("Stage3Status"), PlayerPrefsWrapper.GetInt("Stage4Status"),
			PlayerPrefsWrapper.GetIntSecure(strHiScore), PlayerPrefsWrapper.GetIntSecure("CCard3") });
	}

	// A new world with a save (past the intro) and the player signed in to Steam: the persistent objects start, then
	// the equip-ship dialog shows
	static void StartWithCloud(Action save)
	{
		World.Start();
		SaveGame.IsIntroPlayed = true;
		save();
		SignIn();
		Spawn<SystemManager>("System");
		Spawn<IDGameCenterWrapperSteam>("GameCenter");
		Spawn<PrestigeManager>("Prestige", co => co._PrestigeMissions = new GameObject[0]);
		Spawn<IDCloudManagerSteam>("Cloud");
		Spawn<DialogManager>("DialogManager", co => co._DialogPrefab = new[] { World.EquipShipDialog() });
		World.Frame();
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleEquipShip");
		World.Run(0.5f);
	}

	// The game's config comes from the config server and is kept: when the server fails the kept one is
	// used; the remote config's properties come from the config server's default config
	[Fact]
	public void ConfigFromTheConfigServersIsUsedAndKept()
	{
		World.Start();
		bool bServerUp = true;
		string strDefaults = "{\"gameID\":\"SFRel\",\"GameName\":\"SFR\",\"DefaultConfig\":\"weekend\",\"propertyCount\":\"1\",\"property0\":\"{\\\"propertyID\\\":"
			+ "\\\"MaxShipsForWeekend\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\",\"configCount\":\"1\",\"configID0\":\"weekend\"}";
		using (LocalServer server = new LocalServer((strPath, strData) => bServerUp ? "{\"_TimeToGetGift\":42.0}" : null, "GAME_CONFIG_URL", "conf.json"))
		using (LocalServer remote = new LocalServer((strPath, strData) => strPath != "get_key" ? null
			: strData.Contains(":defaults") ? strDefaults : "{\"configID\":\"weekend\",\"MaxShipsForWeekend\":\"12\"}", "GAME_CONFIG_SERVER_URL"))
		{
			Func<SimpleConfigManager> spawn = () => Spawn<SimpleConfigManager>("SimpleConfigManager", co => co._Container = new SimpleConfigManager.ConfigContainer { _TimeToGetGift = 10f });
			SimpleConfigManager simple = spawn();
			RunUntil(() => SimpleConfigManager.Container.TimeToGetGift == 42f);
			Assert.Equal(new[] { "conf.json" }, server.Requests);
			bServerUp = false;
			UnityEngine.Object.Destroy(simple.gameObject);
			World.Frame();
			spawn();
			RunUntil(() => server.Requests.Count == 2);
			World.Frame();
			Assert.Equal(42f, SimpleConfigManager.Container.TimeToGetGift);

			ConfigManager config = Spawn<ConfigManager>("ConfigManager");
			World.Frame();
			Assert.Equal(0, config.getProperty<int>("MaxShipsForWeekend"));
			config.ReloadData();
			RunUntil(() => !config.IsLoadingData);
			Assert.Equal(12, config.getProperty<int>("MaxShipsForWeekend"));
			Assert.Equal(2, remote.Requests.Count);
		}
	}

	// A promotion saved for later becomes the current one inside its time window: a discount on its own
	// upgrade (the laser's here), eaten by buying that upgrade
	[Fact]
	public void PromotionInItsTimeWindowGivesItsDiscountOnce()
	{
		World.Start();
		DateTime start = DateTime.Now.AddHours(-1), end = DateTime.Now.AddHours(1);
		SecurePrefs.SetString("Promocja2", Json.encode(new Promocje.cPromocja { typ = (int)Promocje.eTypPromocji.LaserPolCeny,
			start_time = start.ToShortDateString() + " " + start.ToShortTimeString(), end_time = end.ToShortDateString() + " " + end.ToShortTimeString() }));
		Promocje promo = Spawn<Promocje>("Promocje");

		Assert.True(promo.IsDiscountAvailable(UpgradeManager.EShipEquipmentType.Laser));
		Assert.False(promo.IsDiscountAvailable(UpgradeManager.EShipEquipmentType.EnergyShield) || promo.isVipAvailable());
		promo.EatPromocja(UpgradeManager.EShipEquipmentType.Laser);
		Assert.False(promo.IsDiscountAvailable(UpgradeManager.EShipEquipmentType.Laser));
	}

	// Signed in to Steam at launch, the wrecks of the player's friends on this stage come from the game's server
	// and appear in the stage with the friend's name; a stranger's wreck or one from another stage does not
	[Fact]
	public void FriendsWrecksFromTheServerAppearInTheStage()
	{
		World.Start();
		GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
		GameSettings.SelectedStage = 3;
		Func<string, int, string> wreck = (id, stage) => Json.encode("{\"s\":" + stage + ",\"ss\":0,\"d\":20,\"guid\":\"g" + id + "\",\"id\":\"" + id + "\"}");
		using (LocalServer server = new LocalServer((strPath, strData) => strPath == "get_wrecks" && strData.Contains("f1")
			? "[" + wreck("f1", 3) + "," + wreck("f2", 2) + "," + wreck("x", 3) + "]" : null))
		{
			SignIn("Alice", "Bob");
			IDGameCenterWrapper platform = Spawn<IDGameCenterWrapperSteam>("GameCenter");
			RunUntil(() => platform.NumAppFriends == 2);
			GameObject prefab = World.Prefab("Wreck", go =>
			{
				FriendWreck co = go.AddComponent<FriendWreck>();
				go.AddComponent<AudioSource>();
				co._Ring = Child<Transform>(go, "Ring").gameObject;
				co._AvatarToCollectRoot = Child<Transform>(go, "Collect");
				co._AvatarToPushRoot = Child<Transform>(go, "Push");
				co.Label = Child<TextMesh>(go, "Label");
			});
			Spawn<WrecksManager>("Wrecks", co => co.WreckPrefab = prefab);
			RunUntil(() => UnityEngine.Object.FindObjectsOfType<FriendWreck>().Length > 0);

			FriendWreck[] wrecks = UnityEngine.Object.FindObjectsOfType<FriendWreck>();
			Assert.Single(wrecks);
			Assert.Equal("ALICE", wrecks[0].Label.text);
			Assert.Equal("f1", wrecks[0].wreck.ID);
		}
	}

	// Signed in to Steam at launch, the friends' stats come from the game's server and are kept; starting a
	// stage picks a friend of the day to compare with the player on a stat both have
	[Fact]
	public void FriendsStatsFromTheServerGiveTheFriendOfTheDay()
	{
		World.Start();
		string strStats = "[{\"user\":\"me\",\"value\":\"{\\\"SC\\\":100}\"},{\"user\":\"f1\",\"value\":\"{\\\"SC\\\":300,\\\"HR\\\":7}\"}]";
		using (LocalServer server = new LocalServer((strPath, strData) => strPath == "get_stats" && strData.Contains("f1") ? strStats : null))
		{
			SignIn("Alice");
			Spawn<IDGameCenterWrapperSteam>("GameCenter");
			HerokuStatistics stats = Spawn<HerokuStatistics>("Heroku");
			RunUntil(() => stats.GetFriendStat("f1", "SC") == 300);
			stats.PrepareNextStatistics();

			Assert.Equal("Alice", HerokuStatistics.selected_friend.Alias);
			Assert.Equal(HerokuStatistics.eStatsType.stars, stats._StatType);
			Assert.Equal(new[] { 300f, 100f }, new[] { stats.FriendValue, stats.PlayerValue });
			Assert.Equal(300, PlayerPrefsWrapper.GetInt("SaveStarsCollected_f1"));
		}
	}
}
