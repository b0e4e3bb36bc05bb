/*
 * Plays days in the shop on the game scene and checks serving, stack rotation, mistakes and second
 * chances, patience and its timer colours, weeks and the calendar, power-ups, pause, game over and
 * ads. The static helpers read the live GameController and wave. Cone picks which of the cones 1
 * to 4 wants the top scoop, and Play sends swipes, space or waits until a condition holds. Paid
 * hooks the served event to record what each order paid per scoop. Tests set currentDay after
 * booting to jump to a given day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A day in the shop, played on Scene_GameMenu with the moves a player types.
/// </summary>
public class PlayTests : GameTest
{
	/// <summary>
	/// Index 0 pairs with Cone's "no cone" result, so cone indexes 1 to 4 map straight to their
	/// swipe directions; Play does not send index 0 as a move.
	/// </summary>
	static readonly string[] keys = { "", "down", "up", "left", "right" };
	static GameController gc => GameController.instance;
	static GameMenu menu => GameObject.Find("Canvas").GetComponent<GameMenu>();
	static ScoopHolder[] wave => WaveManager.waveController.wave;
	static string Text(string _name) => GameObject.Find(_name).GetComponent<Text>().text;
	/// <summary>
	/// This is the flavour of the scoop Peek returns, the one compared against the orders.
	/// </summary>
	static int Top => (int)gc.currentScoop.Peek().GetComponent<Scoop>().flavor;
	/// <summary>
	/// Sums the RGB differences and ignores alpha. For example, colours that differ by 0.02 in each
	/// channel sum to 0.06 and fail the check.
	/// </summary>
	static bool Near(Color _a, Color _b) => Mathf.Abs(_a.r - _b.r) + Mathf.Abs(_a.g - _b.g) + Mathf.Abs(_a.b - _b.b) < .05f;
	static int[][] Orders() => wave.Select(h => h.scoop.ToArray()).ToArray();
	/// <summary>
	/// Joins flavours with commas within a cone and cones with bars, giving a string that is
	/// compared across moves to detect a new wave.
	/// </summary>
	static string Wave() => string.Join("|", wave.Select(h => string.Join(",", h.scoop)));

	/// <summary>The ready cone whose order wants the stack's top scoop next (or, with _wrong, does not), else 0.</summary>
	static int Cone(bool _wrong = false)
	{
		// A cone qualifies if it is ready and its order still has scoops beyond those already on
		// it. The order entry at the position equal to that count is compared with Top; for
		// example, an order 3,1 with one scoop placed wants flavour 1 next. With _wrong the match
		// is inverted, and an empty stack returns 0.
		for (int i = 1; i < 5 && gc.currentScoop.Count > 0; i++)
			if (gc.coneReady[i] && wave[i].scoop.Count > gc.scoopSpot[i].scoop.Count && (wave[i].scoop.ElementAt(gc.scoopSpot[i].scoop.Count) == Top) != _wrong)
				return i;
		return 0;
	}

	/// <summary>Plays as a player would until _done: flicks the top scoop to the cone that wants it, else turns the stack.</summary>
	static void Play(Func<bool> _done, int _moves = 300)
	{
		// Cone is called again on each move, so a swipe goes where the current stack wants. With
		// no match and more than one scoop the stack rotates with space, otherwise it waits 0.2 s.
		// The closing assert fails the test if _moves runs out first.
		for (int n = 0; n < _moves && !_done(); n++)
			Player.Move(Cone() > 0 ? "swipe " + keys[Cone()] : gc.currentScoop.Count > 1 ? "space" : "wait 0.2");
		Assert.True(_done());
	}

	/// <summary>Day 1 on a fresh phone, the first wave's orders up.</summary>
	void Start(int _day = 0)
	{
		Boot(5);
		Player.Move("wait 2");
		// currentDay is zero-based: 0 shows as Day 1, and reaching 10 shows Day 11 in
		// DaysAndWeeks.
		gc.currentDay = _day;
	}

	[Fact]
	public void Serve()
	{
		// One more scoop arrives within 0.3 s of boot, before the day label appears.
		Boot(5, 2);
		int stack = gc.currentScoop.Count;
		Host.Run(0.3f);
		Assert.Equal(stack + 1, gc.currentScoop.Count);
		Assert.Contains("music: bgm_start", Screen("look"));
		Player.Move("wait 1.5");
		Assert.Equal("Day 1", Text("Status"));
		int[][] orders = Orders();
		string first = Wave();
		for (int i = 1; i < 5; i++)
		{
			// An order indicator is fully shown only for a cone that has an order, and its first
			// image is named after that order's first flavour.
			Assert.Equal(orders[i].Length > 0 ? 1 : 0, menu.orderIndicators[i].alpha);
			if (orders[i].Length > 0)
				Assert.Equal("flavour " + orders[i][0], menu.orderIndicators[i].GetComponent<OrderUIGroup>().Scoops[0].sprite.name);
		}
		Play(() => gc.score > 0);
		// After the first serve, exactly one cone that had an order has hidden its indicator. Its
		// order length equals the score, one point per scoop.
		int cone = Enumerable.Range(1, 4).Single(i => orders[i].Length > 0 && menu.orderIndicators[i].alpha == 0);
		Assert.Equal(orders[cone].Length, gc.score);
		Assert.Equal(gc.score.ToString(), Text("Served"));
		// The day bar fills by score over six; for example, a two-scoop order fills 2/6.
		Assert.Equal(gc.score / 6f, menu.dayProgressFill.fillAmount);
		Player.Move("wait 0.5");
		// Half a second after the serve, the served cone sits at its out position.
		Assert.Equal(ScoopPositions.instance.conePosOut[cone], gc.conePool[cone].transform.position);
		// Serving on until the wave string changes confirms that a new wave with orders arrives.
		// The screen dump then shows a cone under GameArea and no stored scoops.
		Play(() => Wave() != first);
		Assert.Contains(Orders(), o => o.Length > 0);
		string screen = Screen("look");
		Assert.Contains("music: bgm_play", screen);
		Assert.Contains("GameArea/Cone", screen);
		Assert.DoesNotContain("StoredScoops/", screen);
	}

	[Fact]
	public void Switch()
	{
		Boot(5, 2);
		Player.Move("wait 2");
		GameObject[] stack = gc.currentScoop.ToArray();
		// With Boot(5, 2), three scoops are on the stack after two seconds.
		Assert.Equal(3, stack.Length);
		Player.Move("space");
		// Space rotates by one, sending the front scoop to the back. A tap rotates again, and the
		// scoop then at the front is parented to loneCurrentScoop.
		Assert.Equal(stack.Skip(1).Append(stack[0]), gc.currentScoop);
		Player.Move("tap");
		Assert.Equal(stack.Skip(2).Concat(stack.Take(2)), gc.currentScoop);
		Assert.Equal(gc.loneCurrentScoop, stack[2].transform.parent);
	}

	[Fact]
	public void Mistakes()
	{
		Start();
		// Vibration is turned on so that the wrong-order buzz reaches the log.
		SaveManager.instance.gameSaveData.vibrationMute = false;
		Play(() => gc.score > 0 && Cone(true) > 0);
		// held counts scoops on the stack plus those still queued, so the check after the revival
		// can show none were lost.
		int cone = Cone(true), held = gc.currentScoop.Count + WaveManager.waveController.incomingScoops.Count;
		Player.Move(keys[cone]);
		Assert.Equal("Wrong Order", Text("Status"));
		Assert.Contains("vibrate 60 ms", log);
		Player.Move("wait 2");
		Assert.Equal("Watch a video\nto revive?", Text("SecondChanceText"));
		// Accepting the second chance logs a video reward for the secondChance placement, resets
		// anger to zero and keeps time at normal speed.
		Player.Move("click SecondChanceYes");
		Player.Move("wait 1.5");
		Assert.Contains(log, l => l.StartsWith("[DeltaDNA] event videoRewardAwarded") && l.Contains("\"secondChance\""));
		Assert.Equal(0, gc.customerAnger);
		Assert.Equal(1, Time.timeScale);
		// The first scoop sent to an unready cone after the revival does not end the game. The
		// wrongly filled cone is emptied and moved back in, with the scoop count unchanged. The
		// second such send ends the game and no second chance is offered.
		Player.Move(keys[Enumerable.Range(1, 4).First(i => !gc.coneReady[i])]);
		Player.Move("wait 2");
		Assert.False(gc.isGameOver);
		Assert.Empty(gc.scoopSpot[cone].scoop);
		Assert.Equal(held, gc.currentScoop.Count + WaveManager.waveController.incomingScoops.Count);
		Assert.Equal(ScoopPositions.instance.conePosIn[cone], gc.conePool[cone].transform.position);
		Player.Move(keys[Enumerable.Range(1, 4).First(i => !gc.coneReady[i])]);
		Player.Move("wait 2");
		Assert.True(gc.isGameOver);
		Assert.False(menu.secondChanceGroup.activeSelf);
	}

	[Fact]
	public void AFullStackLeavesTheNextScoopsWaiting()
	{
		Start();
		// Six scoops are added to the queue. After three seconds the stack holds five and the rest
		// are still queued, so the total is unchanged.
		for (int i = 0; i < 6; i++)
			WaveManager.waveController.incomingScoops.Enqueue(i % 3);
		int held = gc.currentScoop.Count + WaveManager.waveController.incomingScoops.Count;
		Player.Move("wait 3");
		Assert.Equal((5, held), (gc.currentScoop.Count, gc.currentScoop.Count + WaveManager.waveController.incomingScoops.Count));
	}

	[Fact]
	public void Patience()
	{
		Start();
		Image timer = menu.timerFill;
		Player.Move("wait 5");
		Assert.Equal(0, gc.customerAnger);
		Play(() => gc.score > 0);
		// About 6.5 s after a serve, anger is between 0.45 and 0.5 with the timer still green; 1.5
		// s more turns it yellow.
		Player.Move("wait 6.5");
		Assert.InRange(gc.customerAnger, .45f, .5f);
		Assert.True(Near(menu.timerGreen, timer.canvasRenderer.GetColor()));
		Player.Move("wait 1.5");
		Assert.True(Near(menu.timerYellow, timer.canvasRenderer.GetColor()));
		float anger;
		// Each pass plays until a cone wants the top scoop and reads anger just before the swipe.
		// The loop ends once the score reaches 2, and the assert after it shows the last serve
		// lowered anger.
		do
		{
			Play(() => Cone() > 0);
			anger = gc.customerAnger;
			Player.Move("swipe " + keys[Cone()]);
		} while (gc.score < 2);
		Assert.True(gc.customerAnger < anger);
		Player.Move("wait 5");
		Assert.True(gc.customerAnger > .75f);
		// Steps single frames, up to 60 of them, until the timer colour turns red.
		Assert.Contains(Enumerable.Range(0, 60), _ => { Host.Frame(); return Near(menu.timerRed, timer.canvasRenderer.GetColor()); });
		Player.Move("wait 5");
		// Full anger ends the day with the Time's Up status and the skull, and the second-chance
		// offer follows two seconds later.
		Assert.Equal("Time's Up!", Text("Status"));
		Assert.True(menu.timerSkull.activeSelf);
		Player.Move("wait 2");
		Assert.True(menu.secondChanceGroup.activeSelf);
	}

	[Fact]
	public void DaysAndWeeks()
	{
		// Day index 9 starts with a stored furthest day of 11 and a stored best of 500. Reaching
		// index 10 shows Day 11 and opens the end-of-week calendar with time stopped.
		Start(9);
		SaveData save = SaveManager.instance.gameSaveData;
		save.furthestDay = 11;
		save.mostInOneRun = 500;
		Play(() => gc.currentDay == 10);
		Assert.Equal("Day 11", Text("Status"));
		Assert.Equal("11", Text("CurrentDay"));
		Assert.True(menu.calendarCrown.activeSelf && menu.rippedPage.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(((int)gc.moneyEarned).ToString("n0"), Text("WeekMoney"));
		Assert.Equal("500", Text("WeekBest"));
		Assert.Equal(2, save.lastWeek);
		Assert.DoesNotContain(log, l => l.StartsWith("[DeltaDNA] event levelUp"));
		List<GameObject> cells = menu.endWeekGroup.GetComponent<EndOfWeekMenu>().calendarCells;
		CalendarCell Cell(int _i) => cells[_i].GetComponent<CalendarCell>();
		Assert.Equal(20, cells.Count);
		// Cells are indexed by day: the finished day 9 is crossed out, day 10 is circled and
		// marked best, and day 11 is untouched.
		Assert.True(Cell(9).xMark.activeSelf && Cell(10).circleMark.activeSelf && Cell(10).bestMark.activeSelf && !Cell(11).xMark.activeSelf);
		Assert.Equal(Color.white, Cell(10).shopImage.color);
		Assert.Equal(Color.black, Cell(15).shopImage.color);
		Player.Move("click ContinueButton");
		Assert.Equal(1, Time.timeScale);
		Assert.False(menu.endWeekGroup.activeSelf);
		// Continue restarts time and switches to the second shop background. The served label then
		// shows the money earned with thousands separators.
		Assert.Equal("shop background 2", menu.backgroundImage.sprite.name);
		Assert.Equal(gc.moneyEarned.ToString("n0"), Text("Served"));
		// Jumping to day index 14 and playing to 15 logs a level-up and grows the calendar from 20
		// to 25 cells.
		gc.currentDay = 14;
		Play(() => gc.currentDay == 15);
		Assert.Contains(log, l => l.StartsWith("[DeltaDNA] event levelUp"));
		Assert.Equal(25, cells.Count);
	}

	/// <summary>Each order served while _body plays: its flavours, what each scoop paid (price aside), rush hour on.</summary>
	static List<(int[] order, float pay, bool rush)> Paid(Action _body)
	{
		var paid = new List<(int[], float, bool)>();
		// Only events with a positive fvalue are counted. The value is divided by the day's scoop
		// price and by the order length, so a three-scoop order paying 3 × price records 1. The
		// order is read from the wave when the event fires, using the cone index in valuethree.
		GameUIEvent served = e => { if (e.fvalue > 0) paid.Add((wave[e.valuethree].scoop.ToArray(), e.fvalue / LevelValues.instance.GetScoopPrice(gc.currentDay) / wave[e.valuethree].scoop.Count, gc.rushHour)); };
		EventManager.IceCreamServed += served;
		try { _body(); }
		finally { EventManager.IceCreamServed -= served; }
		return paid;
	}

	[Fact]
	public void PowerUps()
	{
		Start(10);
		var paid = Paid(() => {
			Play(() => gc.rushHour);
			// Rush hour speeds time to 1.3 and shows the x6 multiplier, and rush music plays a
			// second later.
			Assert.Equal(1.3f, Time.timeScale);
			Assert.Equal("x6", Text("RushMultiplier"));
			Player.Move("wait 1");
			Assert.Contains("music: bgm_rush", Screen("look"));
			Play(() => !gc.rushHour);
		});
		Assert.Equal(1, Time.timeScale);
		// Each scoop pays double during rush or when its order holds flavour 100, and once
		// otherwise. At least one doubled payment must come from rush alone.
		Assert.All(paid, p => Assert.Equal(p.rush || p.order.Contains(100) ? 2 : 1, p.pay));
		Assert.Contains(paid, p => p.rush && !p.order.Contains(100));
		Play(() => Text("StreakStatus") == "25 Scoop Streak!");
	}

	[Fact]
	public void GoldenPaysFiveTimesAndTrendyMakesTheNextWavesTrendy()
	{
		Start(8);
		// Vibration is turned on so that the 30 ms buzz the first Play waits for can reach the
		// log.
		SaveManager.instance.gameSaveData.vibrationMute = false;
		string trendy = null;
		var paid = Paid(() => {
			Play(() => log.Contains("vibrate 30 ms"));
			// trendy captures the wave once flavour 101 appears in it alongside other flavours.
			// The next Play runs until the wave changes, after which every flavour is 101.
			Play(() => (trendy = Wave()).Contains("101") && Orders().SelectMany(o => o).Any(f => f != 101));
			Play(() => Wave() != trendy);
		});
		// An order with flavour 102 paid five times the price per scoop.
		Assert.Contains(paid, p => p.order.Contains(102) && p.pay == 5);
		Assert.All(Orders().SelectMany(o => o), f => Assert.Equal(101, f));
	}

	[Fact]
	public void Pause()
	{
		Start();
		Play(() => gc.score > 0);
		Player.Move("click MenuButton");
		// MenuButton is clicked before pausing, and the loading group stays hidden.
		Assert.False(menu.loadingGroup.activeSelf);
		Player.Move("click PauseButton");
		float anger = gc.customerAnger;
		Player.Move("wait 1");
		// While paused, a time scale of 0 freezes anger. The pause panel sits at y -115, the
		// grey-out is at 0.85 alpha and a bottom banner is shown.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(anger, gc.customerAnger);
		Assert.Equal(new Vector3(0, -115, 0), menu.pauseGroup.transform.localPosition);
		Assert.Equal(.85f, menu.greyoutImage.color.a, 2);
		Assert.Contains("[Heyzap] showing banner at bottom", log);
		Player.Move("click ToggleMusic");
		Player.Move("click ToggleSound");
		Player.Move("click ToggleVibration");
		Assert.True(AudioManager.instance.isBGMAudioMuted && AudioManager.instance.isSFXAudioMuted);
		Assert.Contains("vibrate 100 ms", log);
		// Reloading from disk shows that the three toggles were saved: music and sound muted,
		// vibration on.
		SaveManager.instance.LoadGameData();
		SaveData save = SaveManager.instance.gameSaveData;
		Assert.True(save.musicMute && save.soundMute && !save.vibrationMute);
		Player.Move("click ResumeButton");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new Vector3(1500, -115, 0), menu.pauseGroup.transform.localPosition);
		// Back during play pauses. An app pause and resume after resuming leaves the game paused
		// with the panel shown.
		Player.Move("back");
		Assert.Equal(0, Time.timeScale);
		Player.Move("click ResumeButton");
		Player.Move("pause");
		Player.Move("resume");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new Vector3(0, -115, 0), menu.pauseGroup.transform.localPosition);
		GameController old = gc;
		// Retry creates a new GameController with a score of zero, and an app pause right then
		// leaves time running.
		Player.Move("click RetryButton");
		Player.Move("wait 1");
		Assert.NotSame(old, gc);
		Assert.Equal(0, gc.score);
		Player.Move("pause");
		Assert.Equal(1, Time.timeScale);
		Player.Move("click PauseButton");
		Player.Move("click MenuButton");
		Player.Move("wait 1");
		Assert.Equal("Scene_LevelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void GameOver()
	{
		Start(20);
		Player.Move("click PauseButton");
		Player.Move("click GoogleServicesButton");
		Player.Move("click ResumeButton");
		Play(() => gc.score >= 10 && Cone(true) > 0);
		Player.Move(keys[Cone(true)]);
		Player.Move("wait 2");
		// Declining adds five money per point to what was already earned. For example, 10 points
		// with nothing earned gives 50, which is also the first best.
		int money = (int)gc.moneyEarned + gc.score * 5;
		Player.Move("click SecondChanceNo");
		Assert.Equal(money.ToString("n0"), Text("MoneyEarned"));
		Assert.Equal(money.ToString("n0"), Text("BestMoney"));
		Player.Move("wait 2");
		Assert.True(menu.highScoreParticles.isPlaying && menu.actionLines.activeSelf);
		Player.Move("wait 2");
		Assert.False(menu.actionLines.activeSelf);
		// The rookie achievement is logged once here, and the second game over below does not log
		// it again.
		Assert.Single(log, "[PlayGames] progress 100 on ACHIEVEMENT_ID_ROOKIE");
		SaveManager.instance.LoadGameData();
		// Saved after day index 20: furthest day 21, one game played, and a best run equal to this
		// run's money.
		Assert.Equal((21, 1, money), (SaveManager.instance.gameSaveData.furthestDay, SaveManager.instance.gameSaveData.gamesPlayed, SaveManager.instance.gameSaveData.mostInOneRun));
		string bubble = Text("MascotBubbleText");
		Player.Move("click DynamicBubbleButton");
		// The first bubble text invites sharing; clicking it logs SHARE and the text changes to
		// Awesome!
		Assert.Equal("Share your score with your friends!", bubble);
		Assert.Equal("Awesome!", Text("MascotBubbleText"));
		Assert.Contains("SHARE", log);
		Player.Move("click WatchAdButton");
		// Watch ad shows Loading first, then after a second a thanks message and a coins reward
		// event.
		Assert.Equal("Loading...", Text("MascotBubbleText"));
		Player.Move("wait 1");
		Assert.Equal("Thanks for watching", Text("MascotBubbleText"));
		Assert.Contains(log, l => l.StartsWith("[DeltaDNA] event videoRewardAwarded") && l.Contains("\"coins\""));
		Player.Move("click CalendarButton");
		Assert.True(menu.endWeekGroup.activeSelf && menu.calendarButtons[1].activeSelf);
		Assert.Equal(((int)gc.moneyEarned).ToString("n0"), Text("WeekMoney"));
		Player.Move("click ExitCalendarButton");
		Assert.False(menu.endWeekGroup.activeSelf);
		Player.Move("click RetryButton");
		Player.Move("wait 2");
		gc.currentDay = 20;
		Play(() => gc.score >= 10 && Cone(true) > 0);
		Player.Move(keys[Cone(true)]);
		Player.Move("wait 2");
		Player.Move("click SecondChanceNo");
		Player.Move("wait 1");
		Assert.Single(log, "[PlayGames] progress 100 on ACHIEVEMENT_ID_ROOKIE");
		Player.Move("click MenuButton");
		Player.Move("wait 1");
		Assert.Equal("Scene_LevelMenu", Application.loadedLevelName);
	}

	/// <summary>A game ended by a swipe at a cone with no order before any order is served: no second chance.</summary>
	void LoseAtOnce(string _wait = "wait 2", bool _retry = true)
	{
		// After the wait, an unready cone is picked. Sending a scoop there ends the game, and no
		// second-chance offer appears since nothing has been served.
		Player.Move(_wait);
		Player.Move(keys[Enumerable.Range(1, 4).First(i => !gc.coneReady[i])]);
		Player.Move("wait 2");
		Assert.True(gc.isGameOver);
		Assert.False(menu.secondChanceGroup.activeSelf);
		if (_retry)
			Player.Move("click RetryButton");
	}

	[Fact]
	public void EveryThirdGameOverShowsAnAdOutsideTheCooldown()
	{
		Boot(5);
		// Two quick game overs show no ad, and the third, after a 30 s wait, shows one. Three more
		// quick ones add none, and the next one after 30 s brings the count to two.
		LoseAtOnce();
		LoseAtOnce();
		int Ads() => log.Count(l => l == "[Heyzap] showing interstitial ad (gf_end_of_game)");
		Assert.Equal(0, Ads());
		LoseAtOnce("wait 30");
		Assert.Equal(1, Ads());
		LoseAtOnce();
		LoseAtOnce();
		LoseAtOnce();
		Assert.Equal(1, Ads());
		LoseAtOnce("wait 30");
		Assert.Equal(2, Ads());
	}

	/// <summary>
	/// A trendy wave of five and a missed scoop: six trendy scoops come onto the stack while the first
	/// waits on its cone; every scoop keeps its own trail, that order is served and the next wave comes.
	/// </summary>
	[Fact]
	public void AMissInATrendyWaveOfFiveKeepsEveryScoopsTrail()
	{
		Start(10);
		// Waits for a wave whose orders are all flavour 101, with five scoops queued.
		Play(() => WaveManager.waveController.incomingScoops.Count == 5 && wave.All(h => h.scoop.All(f => f == 101)));
		Player.Move("wait 2");
		// cone is the first order with more than one scoop, and done is one with at most one. One
		// scoop goes to cone. If done still wants a scoop it is served first, so the next scoop
		// sent to done is the miss.
		int cone = Enumerable.Range(1, 4).First(i => wave[i].scoop.Count > 1), done = Enumerable.Range(1, 4).First(i => wave[i].scoop.Count < 2);
		Player.Move(keys[cone]);
		if (wave[done].scoop.Count > 0)
			Player.Move(keys[done]);
		Player.Move(keys[done]);
		Assert.Equal("Missed!", Text("Status"));
		Player.Move("wait 2");
		Player.Move("click SecondChanceYes");
		Player.Move("wait 2");
		// The stack scoops and the scoop waiting on the cone, its child 1, each have two children.
		// Each one's child 1 is a distinct object.
		Transform[] scoops = gc.currentScoop.Select(s => s.transform).Append(gc.conePool[cone].transform.GetChild(1)).ToArray();
		Assert.All(scoops, s => Assert.Equal(2, s.childCount));
		Assert.Equal(scoops.Length, scoops.Select(s => s.GetChild(1)).Distinct().Count());
		string trendy = Wave();
		Play(() => gc.conePool[cone].transform.childCount == 1);
		Play(() => Wave() != trendy && Orders().Any(o => o.Length > 0));
		// No exception lines may be logged during the whole run.
		Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void WatchAdWithNoAdReadySaysItFailedAfterFiveSeconds()
	{
		Start();
		// A lost game with no retry leaves the game-over menu up, and the ad state is reset before
		// Watch ad is clicked.
		LoseAtOnce("wait 0", false);
		Heyzap.HeyzapAds.Reset();
		Player.Move("click WatchAdButton");
		Player.Move("wait 4");
		// Loading still shows after four seconds and has changed to the failure text by five.
		Assert.Equal("Loading...", Text("MascotBubbleText"));
		Player.Move("wait 1");
		Assert.Equal("Ad failed to load", Text("MascotBubbleText"));
	}
}
