// The scenes the host builds, by name, as the game loads them. The boot scene holds one root object, the game's
// DebugSceneLoad; the game's other scenes and prefabs are scene data that is not here, so they load empty (the log
// says so).
using System;
using UnityEngine;

static class Scenes
{
	public static bool Build(string name)
	{
		if (name == "Boot")
		{
			Type debugSceneLoad = Type.GetType("DebugSceneLoad, Game");
			new GameObject("DebugSceneLoad", debugSceneLoad);
			return true;
		}
		Debug.Log("Scene '" + name + "' loaded: its objects are scene data, which is not here.");
		return true;
	}
}
