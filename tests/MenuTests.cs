/*
 * Drives the level menu and main menu with clicks, swipes and raw touches. It checks which shop
 * pages, play buttons and labels show, the loading screen with its tip, the options and credits
 * panels, and the quality cycle. Each test boots through the base class, finds components by type
 * and reads label texts and active flags. An assert placed right after a click and one placed
 * after a "wait" move separate what changes at once from what settles over time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Xunit;

public class MenuTests : JobTest
{
	/// <summary>
	/// These are the colours an option icon takes when its setting is on and when it is muted; the
	/// muted colour is darker and partly transparent.
	/// </summary>
	static readonly Color on = new Color(1f, 0.53f, 0.53f), off = new Color(0.4f, 0.2f, 0.2f, 0.7f);

	/// <summary>A finger that moves _dx at once, rests _hold frames, then lifts.</summary>
	static void Drag(float _dx, int _hold)
	{
		// The finger starts at a fixed point and jumps straight to q, so the whole horizontal
		// distance lands in the first Moved frame.
		Vector2 p = new Vector2(540, 960), q = p + new Vector2(_dx, 0);
		Host.AddTouch(new Touch { phase = TouchPhase.Began, position = p });
		Host.Frame();
		// The loop runs _hold + 1 times: one Moved frame at q, then _hold Stationary frames, so a
		// larger _hold makes the same distance a slower drag when it lifts.
		for (int i = 0; i <= _hold; i++)
		{
			Host.AddTouch(new Touch { phase = i == 0 ? TouchPhase.Moved : TouchPhase.Stationary, position = q });
			Host.Frame();
		}
		Host.AddTouch(new Touch { phase = TouchPhase.Ended, position = q });
		// The wait lets the snap settle after the lift, before the caller reads the shop name.
		Player.Move("wait 1");
	}

	[Fact]
	public void LevelMenu()
	{
		// The third argument shows up as the best text on the selected shop, formatted with
		// thousands separators as "12,345".
		BootWith(4, 12, 12345);
		MainMenu menu = Find<MainMenu>();
		HorizontalScrollSnap snap = Find<HorizontalScrollSnap>();
		// There are seven level groups. The first four are visible: three are open to play, and
		// the fourth shows its purchase overlay with its button disabled.
		Assert.Equal(new[] { true, true, true, true, false, false, false }, Active(menu.levelGroups.Select(l => l.gameObject).ToArray()));
		Assert.All(menu.levelGroups.Take(3), l => Assert.True(l.levelButton.interactable && l.purchaseGroup.alpha == 0));
		Assert.True(menu.levelGroups[3].purchaseGroup.alpha == 1 && !menu.levelGroups[3].levelButton.interactable);
		Assert.Equal(("11", "Parlor", "12,345"), (Text("LevelNumber"), Text("LevelName"), Text("LevelBestText")));
		Player.Move("wait 1");
		// The same play-button expectation returns after coming back to level 11 below, which ties
		// this state to that shop once the snap has settled.
		Assert.Equal(Only(2, 7), Active(snap.playButtons));

		Player.Move("click NextButton");
		Player.Move("wait 1");
		// Moving past the last open shop shows a locked page with its number, a masked name and no
		// play button.
		Assert.Equal(("16", "?????"), (Text("LevelNumber"), Text("LevelName")));
		Assert.DoesNotContain(true, Active(snap.playButtons));
		// A second Next at the far end leaves the number at 16, so the list does not run past its
		// last page.
		Player.Move("click NextButton");
		Assert.Equal("16", Text("LevelNumber"));
		// Clearing the log lets the later check see only the sound raised by returning to the
		// parlour shop.
		log.Clear();
		Player.Move("click PrevButton");
		Player.Move("wait 1");
		Assert.Equal(("11", "Parlor"), (Text("LevelNumber"), Text("LevelName")));
		Assert.Equal(Only(2, 7), Active(snap.playButtons));
		Assert.Contains("sound shopparlor", log);

		// Starting the level loads the game scene and records week 2 in the save; the status then
		// reads Day 11.
		Player.Move("click NewLevelButton");
		Player.Move("wait 1");
		Assert.Equal("Scene_GameMenu", Scene);
		Assert.Equal(2, SaveManager.instance.gameSaveData.lastWeek);
		Player.Move("wait 1");
		Assert.Equal("Day 11", Text("Status"));
	}

	[Fact]
	public void LevelListStopsAtItsEndsWithOrWithoutItsButtonsAndShowsTheTruckLiveOnlyOnItsShop()
	{
		// With these arguments the menu opens on level 6, the truck shop, as the asserts below
		// show.
		BootWith(4, 6);
		HorizontalScrollSnap snap = Find<HorizontalScrollSnap>();
		Player.Move("wait 1");
		// While the truck's shop is selected, the live truck object is active and its parent image
		// is disabled. Leaving the page swaps the two at once, before any wait.
		Assert.True(snap.truck.activeSelf && !snap.truckParent.enabled);
		Player.Move("click PrevButton");
		Assert.True(!snap.truck.activeSelf && snap.truckParent.enabled);
		Player.Move("wait 1");
		Assert.Equal("Stand", Text("LevelName"));
		// Prev at the first shop keeps that shop selected.
		Player.Move("click PrevButton");
		Assert.Equal("Stand", Text("LevelName"));
		Player.Move("click NextButton");
		Player.Move("click NextButton");
		Player.Move("click NextButton");
		Player.Move("wait 1");
		Assert.Equal(("11", "?????"), (Text("LevelNumber"), Text("LevelName")));
		// With both button references cleared, the Prev click still pages from 11 back to 6.
		snap.PrevButton = snap.NextButton = null;
		Player.Move("click PrevButton");
		Player.Move("wait 1");
		Assert.Equal(("6", "Truck"), (Text("LevelNumber"), Text("LevelName")));
	}

	[Fact]
	public void AQuickDragMovesOneShopOrSnapsBackAtAnEndAndASlowOneSnapsToTheNearest()
	{
		BootWith(4, 12);
		HorizontalScrollSnap snap = Find<HorizontalScrollSnap>();
		// Drags shorter than this threshold are not treated as drags, so the drags below use
		// distances well above 40 pixels.
		Assert.Equal(40, Find<EventSystem>().pixelDragThreshold);
		// A slow 1700-pixel drag right ends on the first shop, Stand. A slow 300-pixel drag left
		// from there snaps back to it rather than moving a page.
		Drag(1700, 40);
		Assert.Equal("Stand", Text("LevelName"));
		Drag(-300, 40);
		Assert.Equal("Stand", Text("LevelName"));
		// A quick swipe right at the first shop stays there and shows its play button; a quick
		// swipe left moves one shop, to the truck.
		Player.Move("swipe right");
		Player.Move("wait 1");
		Assert.Equal(Only(0, 7), Active(snap.playButtons));
		Player.Move("swipe left");
		Player.Move("wait 1");
		Assert.Equal("Truck", Text("LevelName"));
	}

	[Fact]
	public void LoadingScreen()
	{
		// Booting with one argument lands on the main menu, where no loading text appears in the
		// screen dump.
		Boot(4);
		LoadingTips tips = Find<MainMenu>().loadingGroup.GetComponent<LoadingTips>();
		Assert.DoesNotContain("Loading", Screen("look"));
		Player.Move("click OptionsButton");
		// The string Screen returns holds the loading text, tip and tip image while the level menu
		// scene is still current, before the tutorial loads.
		string screen = Screen("click TutorialButton");
		Assert.Equal("Scene_LevelMenu", Scene);
		Assert.Contains("Loading/LoadingText: \"Loading.", screen);
		Assert.Contains("Loading/TipText: \"" + tips.tipText.text + "\"", screen);
		Assert.Contains("Loading/TipImage: [" + tips.tipImage.sprite.name + "]", screen);
		// The tip and the image are matched by their index in the two arrays, not by name.
		Assert.Equal(Array.IndexOf(tips.tips, tips.tipText.text), Array.IndexOf(tips.images, tips.tipImage.sprite));
		Assert.Contains("== Scene_Tutorial ==", Screen("wait 1"));
	}

	[Fact]
	public void Options()
	{
		Boot(4);
		MainMenu menu = Find<MainMenu>();
		SaveData save = SaveManager.instance.gameSaveData;
		// These local functions read the panels' positions at call time, so each assert sees the
		// latest tween state.
		Vector3 Options() => menu.optionsGroup.transform.localPosition;
		Vector3 Credits() => menu.creditsGroup.transform.localPosition;
		Player.Move("click OptionsButton");
		Assert.Equal(Vector3.zero, Options());
		// Opening options greys out the level select and turns off both its input and its
		// scrolling.
		Assert.Equal(.7f, menu.greyoutImage.color.a, 3);
		Assert.False(menu.levelSelectGroup.interactable || menu.levelSelectScrollRect.enabled);
		Assert.Contains("music: bgm_menu", Screen("look"));

		// The log is cleared so that exactly one sound entry is expected across the two sound
		// toggles.
		log.Clear();
		Player.Move("click ToggleSound");
		Assert.True(save.soundMute && AudioManager.instance.isSFXAudioMuted);
		Assert.Equal(off, menu.soundsEffectsImage.color);
		Player.Move("click ToggleSound");
		Assert.False(save.soundMute);
		Assert.Equal(on, menu.soundsEffectsImage.color);
		Assert.Single(log, "sound woo");
		Player.Move("click ToggleMusic");
		Assert.True(save.musicMute && AudioManager.instance.isBGMAudioMuted);
		Assert.Equal(off, menu.musicImage.color);
		Assert.DoesNotContain("music:", Screen("look"));
		// Vibration starts muted on this boot, so the first toggle turns it on and the second
		// mutes it again; one 100 ms vibration is logged across the pair.
		Player.Move("click ToggleVibration");
		Assert.False(save.vibrationMute);
		Assert.Equal(on, menu.vibrationImage.color);
		Player.Move("click ToggleVibration");
		Assert.True(save.vibrationMute);
		Assert.Single(log, "vibrate 100 ms");

		// Each click advances the quality setting one step. Low gives 45 fps at level 0, Med gives
		// 60 fps at level 1 and High gives 60 fps at level 2, so three clicks step through all
		// three.
		foreach (var (label, rate, level) in new[] { ("Low", 45, 0), ("Med", 60, 1), ("High", 60, 2) })
		{
			Player.Move("click QualitySettingsButton");
			Assert.Equal((label, rate, level), (menu.qualitySetting.text, Application.targetFrameRate, QualitySettings.GetQualityLevel()));
		}

		// Credits slide in to the centre while options move off to -1300. Back reverses this after
		// the short wait, with options at the centre and credits at +1300.
		Player.Move("click CreditsButton");
		Assert.Equal((new Vector3(-1300, 0, 0), Vector3.zero), (Options(), Credits()));
		Player.Move("back");
		Player.Move("wait 0.1");
		Assert.Equal((Vector3.zero, new Vector3(1300, 0, 0)), (Options(), Credits()));
		Player.Move("click CreditsButton");
		// Options clicked right after Credits, with no wait, ends in the same layout as the back
		// move.
		Player.Move("click OptionsButton");
		Assert.Equal((Vector3.zero, new Vector3(1300, 0, 0)), (Options(), Credits()));
		// Back from options moves the panel to +1300 and clears the grey-out, which gives input
		// back to the level select. One more back asks the app to quit.
		Player.Move("back");
		Player.Move("wait 0.1");
		Assert.Equal(new Vector3(1300, 0, 0), Options());
		Assert.Equal(0, menu.greyoutImage.color.a);
		Assert.True(menu.levelSelectGroup.interactable && menu.levelSelectScrollRect.enabled);
		Player.Move("back");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void QualityOnABadPhoneSkipsHigh()
	{
		// 512 MB marks a weak phone. The value is restored in finally so that later tests boot
		// with 4096.
		Host.SystemMemorySize = 512;
		try { Boot(4); }
		finally { Host.SystemMemorySize = 4096; }
		MainMenu menu = Find<MainMenu>();
		Assert.Equal("Low", menu.qualitySetting.text);
		// Two clicks from Low come back to Low, so High is left out of the cycle on this phone.
		Player.Move("click QualitySettingsButton");
		Player.Move("click QualitySettingsButton");
		Assert.Equal("Low", menu.qualitySetting.text);
	}
}
