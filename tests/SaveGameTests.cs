using UnityEngine;
using Xunit;

// Progress is kept in the save file (on a scene load, and when the game quits) and read back; what was not
// saved is lost.
public class SaveGameTests
{
	[Fact]
	public void ProgressSurvivesSaveAndReload()
	{
		World.Start();
		World.Spawn("System", go => go.AddComponent<SystemManager>());
		SaveGame.Init();
		// A fresh world starts with no laser upgrade, so -1 shows nothing was carried over from an
		// earlier run.
		Assert.Equal(-1, SaveGame.UpgradeLevelLaser);
		SaveGame.CurrentNumCollectedStars = 120;
		SaveGame.UpgradeLevelLaser = 2;
		SaveGame.IsIntroPlayed = true;
		Application.Quit();
		// Quitting saves on the next frame, so one frame has to pass before the file holds the
		// progress.
		World.Frame();

		// A different value here proves the later read comes from the file and not from memory.
		SaveGame.CurrentNumCollectedStars = 5;
		PlayerPrefsWrapper.LoadRepository(PlayerPrefsWrapper.SAVE_GAME_FILE_NAME);

		Assert.Equal(120, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(2, SaveGame.UpgradeLevelLaser);
		Assert.True(SaveGame.IsIntroPlayed);
		// The laser level lives in the save file, not in the prefs.
		Assert.False(PlayerPrefsWrapper.HasKey("ULaser"));
	}
}
