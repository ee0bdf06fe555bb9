// The scenes the host can build, by name: each is a short list of root objects, as the game's scenes hold them.
using System;
using UnityEngine;

static class Scenes
{
	public static bool Build(string name)
	{
		if (name == "Boot")
		{
			Type debugSceneLoad = Type.GetType("DebugSceneLoad, Game");
			if (debugSceneLoad == null)
			{
				Debug.Log("DebugSceneLoad is not in the build yet: the boot scene is empty.");
				return true;
			}
			new GameObject("DebugSceneLoad", debugSceneLoad);
			return true;
		}
		return false;
	}
}
