using UnityEngine;
using Xunit;

// Job 28: progress is kept in the save file (on a scene load, and when the game quits) and read back; what was not
// saved is lost.
public class SaveGameTests
{
	[Fact]
	public void ProgressSurvivesSaveAndReload()
	{
		World.Start();
		World.Spawn("System", go => go.AddComponent<SystemManager>());
		SaveGame.Init();
		Assert.Equal(-1, SaveGame.UpgradeLevelLaser);
		SaveGame.CurrentNumCollectedStars = 120;
		SaveGame.UpgradeLevelLaser = 2;
		SaveGame.IsIntroPlayed = true;
		Application.Quit();
		World.Frame();

		SaveGame.CurrentNumCollectedStars = 5;
		PlayerPrefsWrapper.LoadRepository(PlayerPrefsWrapper.SAVE_GAME_FILE_NAME);

		Assert.Equal(120, SaveGame.CurrentNumCollectedStars);
		Assert.Equal(2, SaveGame.UpgradeLevelLaser);
		Assert.True(SaveGame.IsIntroPlayed);
		Assert.False(PlayerPrefsWrapper.HasKey("ULaser"));
	}

	[Fact]
	public void CollectingPowerupsRaisesTheirEventsOnlyOnChange()
	{
		World.Start();
		int nLast = -1, nCalls = 0;
		System.Action<int> ev = n => { nLast = n; nCalls++; };
		SaveGame.EventNumLaserChanged += ev;
		try
		{
			SaveGame.CollectedNumLaser = 3;
			SaveGame.CollectedNumLaser = 3;
			Assert.Equal(3, nLast);
			Assert.Equal(1, nCalls);
			Assert.True(SaveGame.HasAnyPowerup);
		}
		finally
		{
			SaveGame.EventNumLaserChanged -= ev;
		}
	}
}
