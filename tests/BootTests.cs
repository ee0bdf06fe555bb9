using UnityEngine;
using Xunit;

// The boot scene's DebugSceneLoad takes a first run into the intro stage, a later one to the title screen.
public class BootTests
{
	[Fact]
	public void FirstRunLoadsTheIntroStageThenTheTitleScreen()
	{
		World.Start();
		World.Spawn("DebugSceneLoad", go => go.AddComponent<DebugSceneLoad>());
		World.Run(0.4f);
		Assert.Empty(World.LoadedScenes);
		World.Run(0.2f);
		Assert.Equal(new[] { "Stage_0" }, World.LoadedScenes);

		// Set only after the first load, so the first DebugSceneLoad took the intro stage and the
		// new one, the second entry, goes to the title screen.
		SaveGame.IsIntroPlayed = true;
		World.Spawn("DebugSceneLoad", go => go.AddComponent<DebugSceneLoad>());
		World.Run(0.6f);
		Assert.Equal("TitleScreen", World.LoadedScenes[1]);
	}
}
