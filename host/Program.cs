// The program's start: plays Unity's part. It starts the engine stand-in, builds the boot scene (one object carrying
// the game's DebugSceneLoad), runs the player loop for the game seconds given on the command line and prints the log.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
	const string BootScene = "Boot";

	static int Main(string[] args)
	{
		float fSeconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		EngineLoop.Reset(Path.Combine(Directory.GetCurrentDirectory(), "Save"));
		EngineLoop.SceneBuilder = Scenes.Build;
		SceneManagerBoot();
		int nFrames = EngineLoop.Run(fSeconds, 1f / 60f);
		Console.WriteLine("Ran " + nFrames + " frames, " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s of game time, scene '"
			+ UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "', " + EngineLoop.ErrorCount + " errors.");
		return 0;
	}

	static void SceneManagerBoot()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(BootScene);
		EngineLoop.Step(0f);
	}
}
