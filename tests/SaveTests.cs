/*
 * Relaunches SaveManager on a reset host with the same data path to check what gameData.dat stores
 * and reads back. It covers first-launch defaults, quality chosen by memory size, unlocks,
 * achievements and records, and recovery from a save file of the wrong type or one that is cut
 * short. Each relaunch starts from a reset host, so any value seen afterwards comes from the file.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	SaveManager Launch()
	{
		Host.Reset();
		Host.PersistentDataPath = dataPath;
		return new GameObject("ManagerObject").AddComponent<SaveManager>();
	}

	[Fact]
	public void FirstLaunchWritesDefaultsAndAChangeSurvivesARelaunch()
	{
		SaveData save = Launch().gameSaveData;
		Assert.True(File.Exists(Path.Combine(dataPath, "gameData.dat")));
		Assert.Equal(30, save.currentCurrency);
		Assert.Equal(new bool[7], save.levelsUnlocked);
		Assert.All(save.achievements, a => Assert.Equal(-1, a));
		Assert.Equal(9, save.achievements.Length);
		Assert.Equal(3, PlayerPrefs.GetInt("QualitySetting"));
		// The stored preference is 3 while the engine's quality level reads 2.
		Assert.Equal(2, QualitySettings.GetQualityLevel());

		save.ChangeSaveData(_lastWeek: 2, _musicMute: true);
		save = Launch().gameSaveData;
		Assert.Equal(2, save.lastWeek);
		Assert.True(save.musicMute);
		Assert.False(save.soundMute);
	}

	[Theory]
	[InlineData(1024, 2, false)]
	[InlineData(512, 1, true)]
	public void QualityFollowsMemorySize(int megabytes, int quality, bool badPhone)
	{
		Host.SystemMemorySize = megabytes;
		try { Launch(); }
		finally { Host.SystemMemorySize = 4096; }
		Assert.Equal(quality, PlayerPrefs.GetInt("QualitySetting"));
		// A 1024 MB phone gets quality 2 with no BadPhone key; a 512 MB phone gets quality 1 and
		// the key.
		Assert.Equal(badPhone, PlayerPrefs.HasKey("BadPhone"));
	}

	[Fact]
	public void UnlocksAchievementsAndRecordsKeepTheirRules()
	{
		SaveManager saves = Launch();
		int highScores = 0;
		GameUIEvent count = data => highScores++;
		EventManager.NewHighScore += count;
		try
		{
			saves.UnlockLevel(3);
			// Achievement 1 is set to 0 before saving and keeps 0, while achievement 0, still at
			// its default of -1, is saved as 1.
			saves.gameSaveData.achievements[1] = 0;
			saves.SaveAchievements(0);
			saves.SaveAchievements(1);
			// Records only rise: 4 after 9 leaves 9. A repeated 120 and a lower 80 raise no new
			// high score, so exactly one event fires.
			saves.CheckFurthestDay(9);
			saves.CheckFurthestDay(4);
			saves.CheckMostInOneRun(120);
			saves.CheckMostInOneRun(120);
			saves.CheckMostInOneRun(80);
		}
		finally { EventManager.NewHighScore -= count; }
		Assert.Equal(1, highScores);

		SaveData save = Launch().gameSaveData;
		Assert.True(save.levelsUnlocked[3]);
		Assert.Equal(1, save.achievements[0]);
		Assert.Equal(0, save.achievements[1]);
		Assert.Equal(9, save.furthestDay);
		Assert.Equal(120, save.mostInOneRun);
	}

	[Fact]
	public void ASaveOfAnotherTypeOrACutOffOneIsReplacedWithDefaults()
	{
		SaveManager saves = Launch();
		saves.gameSaveData.ChangeSaveData(_lastWeek: 2);
		string path = Path.Combine(dataPath, "gameData.dat");
		byte[] whole = File.ReadAllBytes(path);
		using (FileStream file = File.Create(path))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "not a save" });
		// A file holding a different serialized type loads as defaults, which sets lastWeek back
		// to 0.
		saves.LoadGameData();
		Assert.Equal(0, saves.gameSaveData.lastWeek);

		// Half of a valid save cannot be deserialized, and the relaunch falls back to defaults
		// with nine achievements.
		File.WriteAllBytes(path, whole[..(whole.Length / 2)]);
		SaveData save = Launch().gameSaveData;
		Assert.Equal((0, 9), (save.lastWeek, save.achievements.Length));
	}
}
