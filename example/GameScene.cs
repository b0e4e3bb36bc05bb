/*
 * Builds the shop scene, used both for the plain game and for the tutorial. Game starts from
 * Common and Menu. It then adds the scene-wide helpers, the world-space shop under GameArea wired
 * into GameController, and the canvas HUD and panels wired into GameMenu. Arrays of five share the
 * ways order: 0 is the stack and 1 to 4 are down, up, left and right, so cones, particles, order
 * bubbles and positions line up by index. The four-entry lose arrays start at ways[1]. Canvas
 * children are drawn in sibling order, so what Game makes later draws over what it made earlier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The cones by Direction 1 to 4; index 0 is the player's stack.
	static readonly string[] ways = { "stack", "down", "up", "left", "right" };
	/// <summary>
	/// Runs parallel to ways. The stack's zero vector keeps it at the origin however far it is
	/// scaled. For example, index 3 times 3.5 gives (-3.5, 0, 0).
	/// </summary>
	static readonly Vector3[] wayVectors = { Vector3.zero, Vector3.down, Vector3.up, Vector3.left, Vector3.right };

	/// <summary>
	/// Scene_GameMenu, or with _tutorial Scene_Tutorial: the same shop plus the tutorial's panels and hands.
	/// GameMenu is made first, so its Start (which hides the crowns) runs before GameController's first day.
	/// </summary>
	static void Game(bool _tutorial)
	{
		// Common comes first: it makes the camera and managers, and every canvas object below is
		// parented to the canvas it returns.
		GameObject canvas = Common();
		GameMenu menu = Menu<GameMenu>(canvas);
		menu.backgroundImage = Img("Background", canvas);
		// Gives seven sprites, "shop background 0" to "shop background 6".
		menu.backgroundSprites = Sprs("shop background", 7);

		// The tag is set to match the object's name.
		ScoopSprites sprites = Add<ScoopSprites>("DifficultyController");
		sprites.tag = "DifficultyController";
		sprites.scoopFlavors = Sprs("flavour", 5);
		// The power-ups go in the order rush, trendy, golden, the same order used for the power
		// trails and the particle colours below.
		sprites.scoopPowerUps = new[] { Spr("rush"), Spr("trendy"), Spr("golden") };
		// Gets its own five fresh holders, one per ways index.
		Add<WaveManager>("WaveManager").wave = Holders();
		Positions();
		// Assets that GelatoTrails and EndOfWeekMenu copy.
		GameObject prefabs = Host.Prefab(Go("Prefabs", null, false));
		GelatoTrails trails = Add<GelatoTrails>("GelatoTrails");
		// Five trails, "Trail flavour 0" to "Trail flavour 4", one for each of the five flavour
		// sprites by index.
		trails.trailPrefabs = Enumerable.Range(0, 5).Select(i => Go("Trail flavour " + i, prefabs)).ToArray();
		trails.powerTrailPrefabs = new[] { "rush", "trendy", "golden" }.Select(n => Go("Trail " + n, prefabs)).ToArray();

		// The shop stands in world units before the camera, off the canvas.
		GameObject area = Go("GameArea");
		GameController gc = Add<GameController>("GameController");
		gc.gelatoTrails = trails;
		gc.storedScoopParent = Go("StoredScoops", area);
		gc.currentScoopParent = Go("CurrentScoops", area);
		gc.loneCurrentScoop = Go("LoneCurrentScoop", area).transform;
		// One slot per ways index, with slot 0 being the stack's cone.
		gc.conePool = new GameObject[5];
		gc.coneParticles = new ParticleSystem[5];
		for (int i = 0; i < 5; i++)
		{
			// Each cone image has no sprite yet. Its wrist is a child, so the wrist moves and
			// hides with the cone.
			gc.conePool[i] = Img("Cone " + ways[i], area).gameObject;
			Img("Wrist " + ways[i], gc.conePool[i]);
			// Each cone's particles sit beside the cones under the area rather than inside a cone.
			gc.coneParticles[i] = Add<ParticleSystem>("ConeParticles " + ways[i], area);
		}
		// Three variants each: "cone 0" to "cone 2" and "wrist 0" to "wrist 2".
		gc.coneVariant = Sprs("cone", 3);
		gc.wristVariant = Sprs("wrist", 3);
		// Five flags, one per ways index, all false to begin with.
		gc.coneReady = new bool[5];
		gc.scoopSpot = Holders();
		// A full stack of 5 and four full cones of 3, with room to spare.
		gc.scoopPool = new GameObject[20];
		for (int i = 0; i < gc.scoopPool.Length; i++)
		{
			// Scoops 0 to 19 all start under StoredScoops, each an image with no sprite carrying a
			// Scoop component.
			gc.scoopPool[i] = Img("Scoop " + i, gc.storedScoopParent).gameObject;
			gc.scoopPool[i].AddComponent<Scoop>();
			// The particle child starts inactive.
			Add<ParticleSystem>("ScoopParticles", gc.scoopPool[i], false);
		}
		gc.loseAnimation = new GameObject[4];
		gc.bigLose = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// i + 1 skips the stack, so i = 0 makes "Lose down" and i = 3 makes "Lose right". Both
			// the mark and the big loss start hidden.
			gc.loseAnimation[i] = Img("Lose " + ways[i + 1], area, "lose", false).gameObject;
			Img("LoseMark", gc.loseAnimation[i], "lose mark");
			gc.bigLose[i] = Go("BigLose " + ways[i + 1], area, false);
			Img("AngryCustomer", gc.bigLose[i], "angry customer");
		}
		// The ring starts inactive. Its two sizes are 0.9 and 1.1 times unit scale.
		CurrentScoopIndicator indicator = Img("CurrentScoopIndicator", area, "current scoop ring", false).gameObject.AddComponent<CurrentScoopIndicator>();
		indicator.smallSize = Vector3.one * .9f;
		indicator.largeSize = Vector3.one * 1.1f;
		gc.currentScoopIndicator = indicator.gameObject;
		// Red for rush, purple (0.7, 0.3, 1) for trendy and yellow for golden, matching the
		// power-up order above.
		gc.powerUpParticleColors = new[] { Color.red, new Color(.7f, .3f, 1f), Color.yellow };
		gc.rushParticles = Add<ParticleSystem>("RushParticles", area);
		gc.trendParticles = Add<ParticleSystem>("TrendParticles", area);
		gc.goldenParticles = Add<ParticleSystem>("GoldenParticles", area);
		// Unlike the title scene, isTitle is left at its default here.
		Add<SwipeControls>("SwipeControls");

		// The HUD is made before the order bubbles, greyout and panels, so all of those draw over
		// it.
		Hud(menu, canvas);
		menu.orderIndicators = new CanvasGroup[5];
		for (int i = 0; i < 5; i++)
		{
			// Bubbles are named by way, from "Order stack" to "Order right", and indexed like the
			// cones.
			OrderUIGroup order = Img("Order " + ways[i], canvas, "order bubble").gameObject.AddComponent<OrderUIGroup>();
			order.gameObject.AddComponent<ThoughtBubbleAnimation>();
			menu.orderIndicators[i] = order.gameObject.AddComponent<CanvasGroup>();
			// Three order scoops per bubble, "OrderScoop 0" to "OrderScoop 2", the most a cone
			// holds.
			order.Scoops = Enumerable.Range(0, 3).Select(k => Img("OrderScoop " + k, order.gameObject)).ToArray();
			order.Cone = Img("OrderCone", order.gameObject);
		}
		// The stack has no customer, so its bubble's group is faded to 0. Player's Shown also
		// treats that as hidden.
		menu.orderIndicators[0].alpha = 0;
		// Tagged "GreyOut". Made after the bubbles so it covers them, and before the panels so
		// they stay above it.
		menu.greyoutImage = Greyout(canvas, "GreyOut").GetComponent<Image>();
		Pause(menu, canvas);
		EndOfWeek(menu, canvas, prefabs);
		GameOver(menu, canvas);
		SecondChance(menu, canvas);
		// Late among the canvas's children: each rush hour start and end moves it two siblings back.
		menu.rushHourIndicator = Go("RushHourIndicator", canvas);
		// Starts with empty text, so it prints nothing until the text is set.
		Txt("RushMultiplier", menu.rushHourIndicator);

		// The tutorial is built last, so its panels and continue canvas draw over everything else.
		if (_tutorial)
			Tutorial(menu, gc, canvas);
	}

	/// <summary>
	/// Each call makes a new array of new holders, so WaveManager.wave and GameController.scoopSpot
	/// never share one.
	/// </summary>
	static ScoopHolder[] Holders()
	{
		return Enumerable.Range(0, 5).Select(i => new ScoopHolder()).ToArray();
	}

	/// <summary>
	/// Cones 3.5 units out from the stack (in the camera's view), gone at 8; six spots each for the stack,
	/// the four cones (the sixth is a missed scoop's end) and the store off screen.
	/// </summary>
	static void Positions()
	{
		ScoopPositions pos = Add<ScoopPositions>("ScoopPositions");
		// Index 2 (up) gives (0, 3.5, 0) in and (0, 8, 0) out; the stack stays at zero in both.
		pos.conePosIn = wayVectors.Select(v => v * 3.5f).ToArray();
		pos.conePosOut = wayVectors.Select(v => v * 8f).ToArray();
		// Row d is 0 for the stack, 1 to 4 for the cones and 5 for the store. Each row has six
		// spots k.
		pos.scoopPosition = new DoubleVector3[6];
		pos.scoopEuler = new DoubleVector3[6];
		for (int d = 0; d < 6; d++)
		{
			// The angles are left at their defaults.
			pos.scoopEuler[d] = new DoubleVector3();
			pos.scoopPosition[d] = new DoubleVector3();
			// Worked values: d=0, k=2 gives (0, -1.35, 0), stacking downwards. Every spot in row 5
			// is (0, -10, 0). d=4, k=1 gives (3.5, 0.85, 0), rising above the right cone. k=5 of
			// any cone equals that cone's conePosOut.
			for (int k = 0; k < 6; k++)
				pos.scoopPosition[d].value[k] = d == 0 ? new Vector3(0, -.75f - .3f * k, 0)
					: d == 5 ? new Vector3(0, -10, 0)
					: k == 5 ? wayVectors[d] * 8f
					: wayVectors[d] * 3.5f + new Vector3(0, .5f + .35f * k, 0);
		}
	}

	/// <summary>
	/// Score, day progress, calendar, patience timer, status texts and the pause button.
	/// </summary>
	static void Hud(GameMenu _menu, GameObject _canvas)
	{
		GameObject hud = Go("Hud", _canvas);
		// The served count starts as "0", and the price as "x1".
		_menu.servedText = Txt("Served", hud, "0");
		_menu.servedIncrementText = Txt("ServedIncrement", hud);
		_menu.backProgressFill = Img("BackProgressFill", hud, "progress bar");
		_menu.dayProgressFill = Img("DayProgressFill", hud, "progress bar");
		// Five colours: red, yellow, green, cyan and magenta.
		_menu.progressColor = new[] { Color.red, Color.yellow, Color.green, new Color(0, 1, 1), new Color(1, 0, 1) };
		_menu.currentScoopPrice = Txt("ScoopPrice", hud, "x1");

		GameObject calendar = Go("Calendar", hud);
		// The unripped page shows from the start. The ripped page and both crowns start hidden.
		_menu.unrippedPage = Img("UnrippedPage", calendar, "calendar page").gameObject;
		_menu.currentDayText = Txt("CurrentDay", calendar);
		_menu.calendarCrown = Img("CalendarCrown", calendar, "crown", false).gameObject;
		_menu.rippedPage = Img("RippedPage", calendar, "calendar page", false).gameObject;
		_menu.rippedDayText = Txt("RippedDay", _menu.rippedPage);
		_menu.rippedCalendarCrown = Img("RippedCrown", _menu.rippedPage, "crown", false).gameObject;
		// The ripped page's end pose is 6 units down with a 40 degree tilt.
		_menu.endRippedPos = new Vector3(0, -6, 0);
		_menu.endRippedRot = new Vector3(0, 0, 40);

		_menu.timerFill = Img("TimerFill", hud, "timer fill");
		_menu.tallHand = Img("TallHand", hud, "timer hand").gameObject;
		_menu.circleFlash = Img("CircleFlash", hud);
		_menu.timerGreen = new Color(.3f, .85f, .3f);
		_menu.timerYellow = new Color(1f, .85f, .2f);
		_menu.timerRed = new Color(.9f, .2f, .2f);
		// The skull starts hidden.
		_menu.timerSkull = Img("TimerSkull", hud, "skull", false).gameObject;

		_menu.statusText = Txt("Status", hud);
		_menu.scoopStreakStatusText = Txt("StreakStatus", hud);
		// Like every Btn, it shows the "button" sprite and is found by its object name.
		Btn("PauseButton", hud, _menu.PauseButton);
	}

	/// <summary>
	/// The pause menu waits off screen to the right, tagged "PauseMenu" for the share's screenshot.
	/// </summary>
	static void Pause(GameMenu _menu, GameObject _canvas)
	{
		_menu.pauseGroup = Img("PauseMenu", _canvas, "pause panel").gameObject;
		_menu.pauseGroup.tag = "PauseMenu";
		_menu.pauseGroup.transform.localPosition = new Vector3(1500, -115, 0);
		Txt("PauseTitle", _menu.pauseGroup, "Paused");
		Btn("ResumeButton", _menu.pauseGroup, _menu.ResumeButton);
		Btn("RetryButton", _menu.pauseGroup, _menu.RetryButton);
		Btn("MenuButton", _menu.pauseGroup, _menu.MenuButton);
		// Icon returns the button's own image, so a toggle's sprite is shown on the button itself.
		_menu.soundsEffectsImage = Icon(Btn("ToggleSound", _menu.pauseGroup, _menu.ToggleSound));
		_menu.musicImage = Icon(Btn("ToggleMusic", _menu.pauseGroup, _menu.ToggleMusic));
		_menu.vibrationImage = Icon(Btn("ToggleVibration", _menu.pauseGroup, _menu.ToggleVibration));
		// Adds the shared menu buttons and replaces the empty noAdsButton and googleServicesStatus
		// arrays that Menu set.
		MenuButtons(_menu, _menu.pauseGroup);
	}

	/// <summary>
	/// The week's calendar: EndOfWeekMenu copies the cell prefab into the grid.
	/// </summary>
	static void EndOfWeek(GameMenu _menu, GameObject _canvas, GameObject _prefabs)
	{
		// The whole end-of-week group starts inactive.
		_menu.endWeekGroup = Go("EndOfWeek", _canvas, false);
		EndOfWeekMenu week = _menu.endWeekGroup.AddComponent<EndOfWeekMenu>();
		// The cell list starts empty.
		week.calendarCells = new List<GameObject>();
		week.calendarParent = Go("CalendarGrid", _menu.endWeekGroup);
		_menu.endWeekText = Txt("EndWeekTitle", _menu.endWeekGroup, "This week");
		_menu.endOfWeekMoneyEarnedText = Txt("WeekMoney", _menu.endWeekGroup);
		_menu.endOfWeekBestMoneyText = Txt("WeekBest", _menu.endWeekGroup);
		// Continue first, then exit.
		_menu.calendarButtons = new[] {
			Btn("ContinueButton", _menu.endWeekGroup, _menu.ContinueButton).gameObject,
			Btn("ExitCalendarButton", _menu.endWeekGroup, _menu.ExitCalendarButton).gameObject };

		// The cell is built under the inactive prefab holder, so the template itself is never
		// drawn.
		Image cell = Img("CalendarCell", _prefabs, "calendar cell");
		CalendarCell c = cell.gameObject.AddComponent<CalendarCell>();
		c.cellColor = cell;
		c.dayNumber = Txt("DayNumber", cell.gameObject);
		// No sprite is given, so the shop image starts blank.
		c.shopImage = Img("CellShop", cell.gameObject, null, false);
		c.shop = c.shopImage.gameObject;
		c.circleMark = Img("CircleMark", cell.gameObject, "circle", false).gameObject;
		c.xMark = Img("XMark", cell.gameObject, "x mark", false).gameObject;
		c.bestMark = Img("BestMark", cell.gameObject, "crown", false).gameObject;
		// Seven shop sprites, the same count as the shop backgrounds.
		c.shopSprites = Sprs("shop", 7);
		c.xVariations = Sprs("x mark", 3);
		c.altCellColor = new Color(.9f, .9f, 1f);
		c.silhouetteColor = Color.black;
		week.calendarCellPrefab = cell.gameObject;
	}

	static void GameOver(GameMenu _menu, GameObject _canvas)
	{
		GameObject over = _menu.gameOverGroup = Go("GameOver", _canvas, false);
		_menu.gameOverSign = Img("GameOverSign", over, "game over sign").gameObject;
		// The sign starts 1800 px above the centre, off the screen.
		_menu.gameOverSign.transform.localPosition = new Vector3(0, 1800, 0);
		_menu.gameOverMoneyEarnedText = Txt("MoneyEarned", over);
		_menu.gameOverBestMoneyText = Txt("BestMoney", over);
		_menu.highScoreMask = Go("HighScoreMask", over).GetComponent<RectTransform>();
		// 1700 wide and 0 high.
		_menu.highScoreMask.sizeDelta = new Vector2(1700, 0);
		_menu.actionLines = Img("ActionLines", over, "action lines", false).gameObject;
		_menu.highScoreParticles = Add<ParticleSystem>("HighScoreParticles", over);
		_menu.gameOverMascotGroup = Img("Mascot", over, "mascot").gameObject;
		_menu.gameOverMascotBubbleGroup = Img("MascotBubble", _menu.gameOverMascotGroup, "thought bubble").gameObject;
		_menu.gameOverMascotBubbleGroup.AddComponent<ThoughtBubbleAnimation>();
		_menu.gameOverThoughtBubbleText = Txt("MascotBubbleText", _menu.gameOverMascotBubbleGroup);
		_menu.gameOverTapFingerImage = Img("TapFinger", _menu.gameOverMascotBubbleGroup, "tap finger");
		Btn("DynamicBubbleButton", _menu.gameOverMascotBubbleGroup, _menu.DynamicBubbleButton);
		_menu.defaultThoughtBubbleResponses = new[] { "Thanks for playing!", "Come back soon!" };
		// These share names with the pause menu's buttons. A "click" move takes the first one that
		// is clickable.
		Btn("RetryButton", over, _menu.RetryButton);
		Btn("MenuButton", over, _menu.MenuButton);
		Btn("WatchAdButton", over, _menu.WatchAdButton);
		Btn("CalendarButton", over, _menu.CalendarButton);
		Btn("ShareButton", over, _menu.ShareButton);
		Btn("LeaderboardButton", over, _menu.LeaderboardButton);
	}

	static void SecondChance(GameMenu _menu, GameObject _canvas)
	{
		// Starts inactive. The mascot, bubble and sparkle inside it also start hidden.
		GameObject group = _menu.secondChanceGroup = Go("SecondChance", _canvas, false);
		_menu.secondChanceText = Txt("SecondChanceText", group);
		_menu.yesButton = Btn("SecondChanceYes", group, _menu.SecondChanceYes).gameObject;
		Txt("YesLabel", _menu.yesButton, "yes");
		_menu.noButton = Btn("SecondChanceNo", group, _menu.SecondChanceNo).gameObject;
		Txt("NoLabel", _menu.noButton, "no");
		_menu.secondChanceThoughtBubble = Img("SecondChanceBubble", group, "thought bubble", false).gameObject;
		_menu.secondChanceThoughtBubble.AddComponent<ThoughtBubbleAnimation>();
		_menu.secondChanceSparkle = Img("Sparkle", group, "sparkle", false).gameObject;
		_menu.secondChanceMascot = Img("SecondChanceMascot", group, "mascot", false).gameObject;
	}

	/// <summary>
	/// Nine panels (TutorialChange reaches 8); hands flick toward the cones of steps 0 to 2, the tapping hand
	/// on panel 3 turns the stack by itself; the continue canvas goes to the game.
	/// </summary>
	static void Tutorial(GameMenu _menu, GameController _gc, GameObject _canvas)
	{
		// The number of lines sets the number of panels.
		string[] lines = {
			"Swipe the scoop to the customer who wants it", "Each customer wants their own flavour",
			"Serve the scoops in the order shown", "Tap to turn your stack", "Well done!",
			"Customers get angry while they wait", "Serve them fast to calm them down", "Keep going!",
			"Time's up! Now for the real shop" };
		TutorialController tc = Add<TutorialController>("TutorialController");
		tc.tag = "TutorialController";
		tc.tutorialPanels = new GameObject[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			// Every panel starts inactive.
			tc.tutorialPanels[i] = Go("TutorialPanel " + i, _canvas, false);
			Txt("TutorialText", tc.tutorialPanels[i], lines[i]);
		}
		// Ways 1, 2 and 3 are down, up and left. Panel 1, for example, flicks from the top stack
		// spot to (0, 3.5, 0).
		int[] toward = { 1, 2, 3 };
		for (int i = 0; i < toward.Length; i++)
		{
			FlickAnimation hand = Img("SwipeHand", tc.tutorialPanels[i], "hand").gameObject.AddComponent<FlickAnimation>();
			hand.mascotHand = hand.GetComponent<Image>();
			hand.isAnimated = true;
			// This is the top stack spot, row 0 and spot 0 of Positions.
			hand.startPos = new Vector3(0, -.75f, 0);
			hand.endPos = wayVectors[toward[i]] * 3.5f;
			hand.time = .4f;
		}
		FlickAnimation tap = Img("TapHand", tc.tutorialPanels[3], "hand up").gameObject.AddComponent<FlickAnimation>();
		tap.mascotHand = tap.GetComponent<Image>();
		// Two frames: "hand up" first, then "hand down".
		tap.tapAnimation = new[] { tap.mascotHand.sprite, Spr("hand down") };
		tap.spriteAnimation = true;
		tap.time = .4f;
		_gc.tutorialFinger = tap.gameObject;

		// The continue canvas starts hidden.
		_gc.tutorialContinueCanvas = Go("ContinueCanvas", _canvas, false);
		Txt("ContinueText", _gc.tutorialContinueCanvas, "Continue");
		Btn("GoToGameButton", _gc.tutorialContinueCanvas, _menu.GoToGameButton);
	}
}
