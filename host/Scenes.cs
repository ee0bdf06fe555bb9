// The scenes the host can build, by name, as the game loads them: each is a short list of root objects. The game's
// scenes and prefabs are not here; a root is built from a prefab registered under its Resources path when there is
// one, else the scene loads without it (the log says so).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

static class Scenes
{
	// The persistent managers (src/zad_2015/.../_Generated/Resources.cs lists them); they keep themselves across scenes
	static readonly string[] s_BootPrefabs =
	{
		"Singletons/System", "Singletons/FadeScreen", "Singletons/Level Loading", "Singletons/GlobalGameData",
		"Singletons/LocalizationManager", "Singletons/QualityManager", "Singletons/StageParams", "Singletons/SimpleConfigManager",
		"Singletons/SoundManager", "Singletons/TournamentManager", "Singletons/DynamicBatchManager"
	};

	// The scenes the game loads by name; their content is scene data that is not here
	static readonly Regex s_GameScenes = new Regex(@"^(TitleScreen|MainMenu|StageSelector|Options|Stage_\d+|Stage_Tournament\w*|Stage_Bonus\d+)$");

	public static bool Build(string name)
	{
		if (name == "Boot")
		{
			BuildRoots(s_BootPrefabs);
			Type debugSceneLoad = Type.GetType("DebugSceneLoad, Game");
			new GameObject("DebugSceneLoad", debugSceneLoad);
			return true;
		}
		if (s_GameScenes.IsMatch(name))
		{
			Debug.Log("Scene '" + name + "' loaded: its objects are scene data, which is not here.");
			return true;
		}
		return false;
	}

	static void BuildRoots(IEnumerable<string> prefabs)
	{
		List<string> missing = new List<string>();
		foreach (string path in prefabs)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null)
			{
				missing.Add(path);
				continue;
			}
			UnityEngine.Object.Instantiate(prefab).name = prefab.name;
		}
		if (missing.Count > 0)
		{
			Debug.Log("Not here, left out of the scene: " + string.Join(", ", missing));
		}
	}
}
