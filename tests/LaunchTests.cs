/*
 * Plays the game from boot through splash, title menu and tutorial by feeding moves to
 * Player.Move, then checks the scene reached, which objects are active, the save data and the log.
 * JobTest holds the shared helpers: BootWith writes progress in one boot and then boots again, so
 * a scene can be tried with a given save, and Only builds the expected active pattern for a row of
 * objects. Each test relies on the reset engine and the save folder of its own that the GameTest
 * constructor provides.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers of the launch and menu tests: a save prepared by an earlier run, and what the screen shows.
/// </summary>
public abstract class JobTest : GameTest
{
	/// <summary>A run that reaches furthest day _day (and best run _best), then _scene booted afresh.</summary>
	protected void BootWith(int _scene, int _day, int _best = -1)
	{
		// The first boot is only there to make SaveManager.instance available for the change; the
		// second boot, which keeps the same dataPath, starts _scene with that progress.
		Boot(1);
		SaveManager.instance.gameSaveData.ChangeSaveData(_furthestDay: _day, _mostInOneRun: _best);
		Boot(_scene);
	}

	protected static string Scene => Application.loadedLevelName;
	protected static string Text(string _name) => GameObject.Find(_name).GetComponent<Text>().text;
	protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	protected static bool[] Active(GameObject[] _objects) => _objects.Select(o => o.activeSelf).ToArray();
	/// <summary>
	/// Builds the expected pattern for a row of exactly one active object; Only(2, 7) gives false,
	/// false, true, false, false, false, false.
	/// </summary>
	protected static bool[] Only(int _index, int _count) => Enumerable.Range(0, _count).Select(i => i == _index).ToArray();
}

public class LaunchTests : JobTest
{
	[Fact]
	public void Launch()
	{
		Boot();
		BelvovelSplash splash = Find<BelvovelSplash>();
		Assert.All(splash.backgrounds.Concat(splash.droplets).Concat(new[] { splash.title, splash.fullDroplet, splash.tagLine }), o => Assert.True(o.activeSelf));
		Player.Move("wait 2");
		Assert.Equal("Scene_Splash2", Scene);
		Player.Move("wait 3");
		Assert.Equal("Scene_TitleMenu", Scene);
		Assert.Equal(Only(0, 7), Active(Find<TitleMenu>().shops));
		Player.Move("swipe left");
		Assert.Equal("Scene_Tutorial", Scene);

		// A furthest day of 6 moves the shown shop from index 0 to 1, and Title's day 12 gives
		// index 2, so this reboot shows whether the title menu reads saved progress.
		SaveManager.instance.gameSaveData.ChangeSaveData(_furthestDay: 6);
		Boot();
		Player.Move("wait 5");
		Assert.Equal(Only(1, 7), Active(Find<TitleMenu>().shops));
		Player.Move("swipe up");
		Assert.Equal("Scene_GameMenu", Scene);
	}

	[Fact]
	public void Title()
	{
		BootWith(1, 12);
		Player.Move("wait 2");
		TitleMenu title = Find<TitleMenu>();
		Assert.Equal(Only(2, 7), Active(title.shops));
		Assert.Equal(2, SaveManager.instance.gameSaveData.lastWeek);
		Assert.Equal("title background 3", title.background.sprite.name);
		Assert.Equal(title.shadowColor[3], title.moreShadows[0].color);
		Assert.Equal(title.shadowColor[3], title.shadows[0].effectColor);
		Assert.Contains(title.flickScoop.sprite, title.flavors.Take(4));
		Assert.Contains("[PlayGames] this device's player signed in", log);
		Assert.Contains("[OpenIAB] init: billing supported", log);
		Assert.False(title.flickText.activeSelf);
		Player.Move("wait 1");
		Assert.True(title.flickText.activeSelf);
		Player.Move("wait 2.5");
		Assert.False(title.instruction.activeSelf);
		Player.Move("wait 1");
		Assert.True(title.instruction.activeSelf);
		Assert.Contains("music: bgm_menu", Screen("look"));
		// Holding the horizontal axis at -1 for three frames must give a single swish, so a held
		// stick counts as one flick rather than one per frame.
		for (int i = 0; i < 3; i++)
		{
			Host.SetAxis("Horizontal", -1);
			Host.Frame();
		}
		Assert.Single(log, "sound swish");
		Player.Move("back");
		Assert.True(Host.QuitRequested);
	}

	[Theory]
	[InlineData("up", 0, 1800)]
	[InlineData("swipe down", 0, -1800)]
	[InlineData("left", -1300, 0)]
	[InlineData("swipe right", 1300, 0)]
	public void TitleFlickSendsTheScoopOffThatSideThenStartsTheLoadedScene(string _move, float _x, float _y)
	{
		Boot(2);
		Transform scoop = Find<TitleMenu>().flickScoop.transform;
		Player.Move(_move);
		Player.Move("wait 0.1");
		Assert.Equal("Scene_Tutorial", Scene);
		// The exact position is checked after only 0.1 s, so the scoop must already sit at its
		// off-screen spot by then.
		Assert.Equal(new Vector3(_x, _y, 0), scoop.localPosition);
	}

	[Fact]
	public void Tutorial()
	{
		Boot(3);
		TutorialController tutorial = Find<TutorialController>();
		GameController game = GameController.instance;
		// Each entry is the moves for one tutorial panel, played after a 2 s wait once that panel
		// is the only active one.
		string[] steps = { "down", "up right", "left left" };
		for (int i = 0; i < steps.Length; i++)
		{
			Player.Move("wait 2");
			Assert.Equal(Only(i, 9), Active(tutorial.tutorialPanels));
			foreach (string move in steps[i].Split(' '))
				Player.Move(move);
		}
		Player.Move("wait 3");
		Assert.Equal(Only(3, 9), Active(tutorial.tutorialPanels));
		Assert.True(game.tutorialFinger.activeInHierarchy);
		GameObject top = game.currentScoop.Peek();
		Player.Move("wait 2");
		Assert.NotSame(top, game.currentScoop.Peek());
		Player.Move("up");
		Assert.Equal(3, game.currentScoop.Count);
		Player.Move("tap");
		Assert.False(game.tutorialFinger.activeInHierarchy);
		int[] order = WaveManager.waveController.wave[2].scoop.ToArray();
		Assert.Equal(new[] { 2, 1, 3 }, order);
		// Serves the three scoops of wave 2 in order: "up" when the top scoop's flavor is the next
		// one due, "tap" otherwise; the cap of 9 moves ends the loop if the right flavor never
		// comes up.
		for (int served = 0, i = 0; served < 3 && i < 9; i++)
		{
			bool next = (int)game.currentScoop.Peek().GetComponent<Scoop>().flavor == order[served];
			Player.Move(next ? "up" : "tap");
			served += next ? 1 : 0;
		}
		Player.Move("wait 2");
		Assert.Equal(Only(5, 9), Active(tutorial.tutorialPanels));
		// Panel 5 runs the game in slow motion at 0.3 of normal speed.
		Assert.Equal(0.3f, Time.timeScale);
		Player.Move("wait 5");
		Assert.Equal(Only(8, 9), Active(tutorial.tutorialPanels));
		Assert.True(Find<GameMenu>().timerSkull.activeSelf);
		Assert.Equal(0, game.currentDay);
		Player.Move("click GoToGameButton");
		Assert.Equal("Scene_GameMenu", Scene);
		// Finishing the tutorial must leave the furthest day at 0, so it counts as no progress.
		Assert.Equal(0, SaveManager.instance.gameSaveData.furthestDay);
	}
}
