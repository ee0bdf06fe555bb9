// The world a test plays in: a fresh engine stand-in in its own folder (saves and prefs too), a recorder of the
// scenes the game asks for, and the loop run for game seconds. Tests run one at a time: the engine is static.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
	public static readonly List<string> LoadedScenes = new List<string>();

	// Scenes the test builds itself when the game loads them, by name, as the scene would hold its objects
	public static readonly Dictionary<string, Action> SceneContents = new Dictionary<string, Action>();

	public static string Folder { get; private set; }

	// The game's servers are not here: their settings point at this machine, where nothing answers (a test that
	// needs one starts its own and points the setting at it)
	static readonly string[] ServerSettings = { "GAME_SERVER_URL", "GAME_CONFIG_SERVER_URL", "GAME_CONFIG_URL" };
	const string NoServer = "http://127.0.0.1:9/";

	public static void Start()
	{
		Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Folder, "Save"));
		Directory.SetCurrentDirectory(Folder);
		EngineLoop.Reset(Folder);
		foreach (string strSetting in ServerSettings)
		{
			Environment.SetEnvironmentVariable(strSetting, NoServer);
		}
		Rewired.ReInput.Reset();
		SteamSocial.Reset();
		LoadedScenes.Clear();
		SceneContents.Clear();
		EngineLoop.SceneBuilder = name =>
		{
			LoadedScenes.Add(name);
			Action build;
			if (SceneContents.TryGetValue(name, out build))
			{
				build();
			}
			return true;
		};
		PlayerPrefsWrapper.DeleteAll();
	}

	public static void Run(float seconds)
	{
		EngineLoop.Run(seconds, 1f / 60f);
	}

	public static void Frame()
	{
		EngineLoop.Step(1f / 60f);
	}

	// An object built as a prefab is (fields set before Awake); Instantiate it to bring it into the scene
	public static GameObject Prefab(string name, Action<GameObject> setup)
	{
		using (EngineLoop.AssetScope())
		{
			GameObject go = new GameObject(name);
			setup(go);
			return go;
		}
	}

	public static GameObject Spawn(string name, Action<GameObject> setup)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Prefab(name, setup));
		go.name = name;
		return go;
	}
}
