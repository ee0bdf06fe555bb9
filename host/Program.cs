// The program's start: plays Unity's part. It starts the engine stand-in, builds the boot scene (one object carrying
// the game's DebugSceneLoad), runs the player loop for the game seconds given on the command line, feeds the scripted
// input to the input stand-in and prints the log.
// Usage: dotnet run --project host [seconds] [time:Action ...]   e.g. 5 2.5:Select 3:Back (RewiredConsts.Action names)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const float FrameTime = 1f / 60f;

	static int Main(string[] args)
	{
		float fSeconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		List<KeyValuePair<float, int>> presses = ParsePresses(args);
		foreach (string strSetting in new[] { "GAME_SERVER_URL", "GAME_CONFIG_SERVER_URL", "GAME_CONFIG_URL" })
		{
			// the game's servers are not here: unless set, their addresses point at this machine (offline)
			if (Environment.GetEnvironmentVariable(strSetting) == null)
			{
				Environment.SetEnvironmentVariable(strSetting, "http://127.0.0.1:9/");
			}
		}
		EngineLoop.Reset(Path.Combine(Directory.GetCurrentDirectory(), "Save"));
		EngineLoop.SceneBuilder = Scenes.Build;
		SceneManager.LoadScene("Boot");
		EngineLoop.Step(0f);
		int nFrames = 0;
		Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
		for (float t = 0f; t < fSeconds - FrameTime * 0.5f && !EngineLoop.QuitRequested; t += FrameTime)
		{
			foreach (KeyValuePair<float, int> press in presses)
			{
				bool bDown = t >= press.Key && t < press.Key + 0.1f;
				if (bDown != pad.GetButton(press.Value))
				{
					pad.SetButton(press.Value, bDown);
				}
			}
			Rewired.ReInput.Tick();
			EngineLoop.Step(FrameTime);
			nFrames++;
		}
		Console.WriteLine("Ran " + nFrames + " frames, " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s of game time, scene '"
			+ SceneManager.GetActiveScene().name + "', " + EngineLoop.ErrorCount + " errors.");
		return 0;
	}

	// "time:Action" pairs: the first player presses the action at that game time, for a tenth of a second
	static List<KeyValuePair<float, int>> ParsePresses(string[] args)
	{
		List<KeyValuePair<float, int>> presses = new List<KeyValuePair<float, int>>();
		for (int i = 1; i < args.Length; i++)
		{
			string[] parts = args[i].Split(':');
			int nAction = (int)typeof(RewiredConsts.Action).GetField(parts[1]).GetValue(null);
			presses.Add(new KeyValuePair<float, int>(float.Parse(parts[0], CultureInfo.InvariantCulture), nAction));
		}
		return presses;
	}
}
