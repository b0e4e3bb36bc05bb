/*
 * Boots the game against scripted ad, store, sign-in, analytics and attribution services, then
 * checks what those services log and how the game reacts: muted music, the banner room taken out
 * of the canvas, the no-ads flag in the save, PlayerPrefs counters and share intents. Most tests
 * drive the game through Player.Move and read the shared log with Count and Last, so a check only
 * sees lines written since the last Boot or Relaunch. Service setup, such as a store purchase, an
 * engagement or an ad click, is arranged before the call that needs it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Matches any line containing _text anywhere, so a short fragment also counts longer lines.
	/// </summary>
	int Count(string _text) => log.Count(l => l.Contains(_text));
	/// <summary>
	/// Null when no line matches, which lets tests assert that something never happened.
	/// </summary>
	string Last(params string[] _texts) => log.LastOrDefault(l => _texts.Any(l.Contains));
	static RectTransform Room() => GameObject.Find("Canvas").GetComponent<RectTransform>();
	/// <summary>
	/// A property, so each use reads the save SaveManager holds at that moment.
	/// </summary>
	static SaveData Save => SaveManager.instance.gameSaveData;

	/// <summary>A second launch on the same phone: the services forget this run, the save and PlayerPrefs stay.</summary>
	void Relaunch(int _scene = 0)
	{
		Heyzap.HeyzapAds.Reset();
		GooglePlayGames.PlayGamesPlatform.Reset();
		// Clearing the log means later Count and Last calls see only the second launch.
		log.Clear();
		Boot(_scene);
	}

	[Fact]
	public void Ads()
	{
		// The launch interstitial plays at boot and keeps the music muted until it closes.
		Boot();
		Assert.Contains("[Heyzap] showing interstitial ad (gf_launch)", log);
		Assert.Contains("\"adNetwork\":\"stand-in network\"", Last("event interstitialAdShown"));
		Assert.True(AudioManager.instance.isBGMAudioMuted);
		Heyzap.HZInterstitialAd.Click("gf_launch");
		Assert.Contains("\"adNetwork\":\"stand-in network\"", Last("event interstitialAdClicked"));
		Assert.Equal("[Heyzap] showing banner at bottom", Last("banner"));
		Assert.True(Heyzap.HZIncentivizedAd.IsAvailable("gf_end_of_game"));
		// After five seconds the ad has closed, and the canvas makes room for the banner by
		// shrinking 144 units and moving up half that, 72.
		Player.Move("wait 5");
		Assert.False(AudioManager.instance.isBGMAudioMuted);
		Assert.Equal(new Vector2(0, -144), Room().sizeDelta);
		Assert.Equal(new Vector2(0, 72), Room().anchoredPosition);
		// Starting play hides the banner, pausing shows it again and resuming hides it.
		Player.Move("swipe left");
		Player.Move("wait 1");
		Assert.Equal("[Heyzap] hiding banner", Last("banner"));
		Player.Move("click PauseButton");
		Assert.Equal("[Heyzap] showing banner at bottom", Last("banner"));
		Player.Move("click ResumeButton");
		Assert.Equal("[Heyzap] hiding banner", Last("banner"));
		// Walking from pause through the menu to the options screen opens the mediation suite with
		// the banner showing, and the final count proves none of these screens started the ad SDK
		// twice.
		foreach (string move in new[] { "click PauseButton", "click MenuButton", "wait 1", "click OptionsButton", "click HeyZapMediationTestButton" })
			Player.Move(move);
		Assert.Equal("[Heyzap] showing banner at bottom", Last("banner"));
		Assert.Equal(new Vector2(0, -144), Room().sizeDelta);
		Assert.Contains("[Heyzap] mediation test suite opens", log);
		Assert.Equal(1, Count("[Heyzap] started"));
	}

	[Fact]
	public void BannerRoomFollowsScreenHeightAndForceNoAdsGivesItBack()
	{
		// The room follows screen height: 300 gives a shrink of 56 and 720 gives 80, the offset
		// always half the shrink.
		Host.ScreenHeight = 300;
		// The finally restores the default height of 1920 even if an assertion fails, so later
		// tests get the usual screen.
		try
		{
			Boot(2);
			Assert.Equal((new Vector2(0, -56), new Vector2(0, 28)), (Room().sizeDelta, Room().anchoredPosition));
			Host.ScreenHeight = 720;
			// ScaleWithBanner is called directly to recompute the room for the new height.
			GameObject.Find("Canvas").GetComponent<GenericMenu>().ScaleWithBanner();
			Assert.Equal((new Vector2(0, -80), new Vector2(0, 40)), (Room().sizeDelta, Room().anchoredPosition));
		}
		finally { Host.ScreenHeight = 1920; }
		// With forceNoAds set, recomputing gives back the whole canvas and the NoAdsButton is
		// gone.
		SaveManager.instance.forceNoAds = true;
		GameObject.Find("Canvas").GetComponent<GenericMenu>().ScaleWithBanner();
		Assert.Equal((Vector2.zero, Vector2.zero), (Room().sizeDelta, Room().anchoredPosition));
		Assert.Null(GameObject.Find("NoAdsButton"));
	}

	[Fact]
	public void AnInterstitialLeavesMusicThePlayerMutedMuted()
	{
		Boot();
		Save.ChangeSaveData(_musicMute: true);
		Relaunch();
		Assert.Contains("[Heyzap] showing interstitial ad (gf_launch)", log);
		Player.Move("wait 1.5");
		Assert.Contains("[Heyzap] hiding interstitial ad (gf_launch)", log);
		// Closing the interstitial returns the music to the saved choice, which stays muted here.
		Assert.True(AudioManager.instance.isBGMAudioMuted);
	}

	[Fact]
	public void NoAdsPurchase()
	{
		Boot(4);
		Player.Move("click OptionsButton");
		// With nothing in the store the purchase fails but is still reported with the day count,
		// and the banner room stays.
		Player.Move("click NoAdsButton");
		Assert.Contains("\"thumbUserDaysInGame\":1,", Last("event thumbPurchaseAttempt"));
		Assert.Contains("[OpenIAB] purchase gelato_noads failed: not paid", log);
		Assert.False(Save.noAds);
		Assert.NotNull(GameObject.Find("NoAdsButton"));
		Assert.Equal(new Vector2(0, -144), Room().sizeDelta);

		// Once the product is in the store, the next click destroys the banner, reports the
		// transaction and restores the full canvas.
		OnePF.OpenIAB.AddPurchase("gelato_noads");
		Player.Move("click NoAdsButton");
		Assert.Contains("[Heyzap] destroying banner", log);
		Assert.Contains("\"transactionID\":\"order.gelato_noads\"", Last("event transaction "));
		Assert.Null(GameObject.Find("NoAdsButton"));
		Assert.Equal(Vector2.zero, Room().sizeDelta);

		// After relaunch the flag comes from the save, and the fresh log holds no banner or
		// interstitial line.
		Relaunch();
		Player.Move("wait 5");
		Assert.True(Save.noAds);
		Assert.Null(Last("showing banner", "showing interstitial"));
		Assert.Null(GameObject.Find("NoAdsButton"));
		Assert.Equal(Vector2.zero, Room().sizeDelta);
	}

	[Fact]
	public void RestoreSetsNoAdsOnlyFromTheStoresInventory()
	{
		Boot(2);
		// Restore sets noAds only after the product is in the store's inventory.
		Player.Move("click RestorePurchaseButton");
		Assert.False(Save.noAds);
		OnePF.OpenIAB.AddPurchase("gelato_noads");
		Player.Move("click RestorePurchaseButton");
		Assert.True(Save.noAds);
	}

	[Fact]
	public void SignInLeaderboardAndAchievements()
	{
		Boot();
		Player.Move("wait 5");
		Image icon = GameObject.Find("GoogleServicesButton").GetComponent<Image>();
		Assert.True(Save.autoLogin);
		Assert.Equal(1, icon.color.a);
		// Each click flips autoLogin in the save and sets the icon alpha to 0.5 while off.
		Player.Move("click GoogleServicesButton");
		Assert.False(Save.autoLogin);
		Assert.Equal(.5f, icon.color.a);
		Player.Move("click GoogleServicesButton");
		Assert.True(Save.autoLogin);
		Assert.Equal(1, icon.color.a);

		// With this best run, game count and achievement slot 2, the achievements screen reports
		// five unlocks; the two characters after "HOLDER_" give their numbers.
		Save.ChangeSaveData(_mostInOneRun: 300, _gamesPlayed: 120);
		Save.achievements[2] = 1;
		Player.Move("click LeaderboardButton");
		Assert.Contains("[PlayGames] leaderboard LEADERBOARD_ID_PLACEHOLDER screen: best 300", log);
		Player.Move("click AchievementsButton");
		string[] unlocked = log.Where(l => l.StartsWith("[PlayGames] achievement ")).ToArray();
		Assert.Equal(new[] { "02", "09", "10", "13", "14" }, unlocked.Select(l => l.Substring(l.IndexOf("HOLDER_") + 7, 2)));
	}

	[Fact]
	public void ComingBackSignedOutSavesAutoLoginOff()
	{
		Boot(4);
		Assert.True(Save.autoLogin);
		Player.Move("pause");
		Player.Move("resume");
		Assert.False(Save.autoLogin);
	}

	[Fact]
	public void Analytics()
	{
		// Registered before Boot so it is ready when analytics starts; its values land in
		// HeyzapHandler's static settings.
		DeltaDNA.DDNA.SetEngagement("onGameStart", new Dictionary<string, object> { { "adsFrequency", 4 }, { "adsCooldown", 12 } });
		Boot();
		Assert.Equal((4, 12f), (HeyzapHandler.adsFrequency, HeyzapHandler.adsCooldown));
		Assert.Contains("[DeltaDNA] event adsFreqSet {\"adsFrequency\":4,\"adsCooldown\":12}", log);
		Assert.Contains("YOUR_LIVE_ENVIRONMENT_KEY", Last("[DeltaDNA] started"));
		Assert.Equal(1, PlayerPrefs.GetInt("DaysSinceStart"));
		Relaunch();
		// The same day keeps DaysSinceStart at 1; moving CurrentDay and FirstDay back makes the
		// next launch add exactly one day, not the calendar gap.
		Assert.Equal(1, PlayerPrefs.GetInt("DaysSinceStart"));
		PlayerPrefs.SetInt("CurrentDay", 0);
		PlayerPrefs.SetString("FirstDay", "2000-01-01");
		Relaunch();
		Assert.Equal(2, PlayerPrefs.GetInt("DaysSinceStart"));
	}

	[Fact]
	public void AnalyticsStartsWithTheDevKeyWhenIsDevIsSet()
	{
		GameObject go = new GameObject("Analytics");
		// Kept inactive until isDev is set, so the component sees the flag when it wakes; the
		// frame lets it start.
		go.SetActive(false);
		go.AddComponent<AnalyticsManager>().isDev = true;
		go.SetActive(true);
		Host.Frame();
		Assert.Contains("YOUR_DEV_ENVIRONMENT_KEY", Last("[DeltaDNA] started"));
	}

	[Fact]
	public void Attribution()
	{
		// Recorded before the first launch, so the install is attributed non-organic and its
		// source is stored in PlayerPrefs.
		AppsFlyer.RecordAdClick("adnet", "spring");
		Boot();
		string sent = Last("event appsFlyerAttribution");
		foreach (string field in new[] { "\"afAttrStatus\":\"NON-ORGANIC\"", "\"afAttrMediaSource\":\"adnet\"", "\"afAttrCampaign\":\"spring\"", "afAttrClickTime", "afAttrInstallTime" })
			Assert.Contains(field, sent);
		Assert.Equal("adnet", PlayerPrefs.GetString("AppsFlyerMediaSource"));
		Assert.Equal(1, PlayerPrefs.GetInt("FirstUse"));
		void RateCarriesTheInstallsSource()
		{
			Player.Move("wait 5");
			Player.Move("click RateButton");
			Assert.Contains("{\"afAttrMediaSource\":\"adnet\",\"afAttrCampaign\":\"spring\"}", Last("event rateUs"));
		}
		RateCarriesTheInstallsSource();

		// A later click is ignored on relaunch: no attribution line is logged and rating still
		// carries the first source.
		AppsFlyer.RecordAdClick("other", "autumn");
		Relaunch();
		Assert.Null(Last("[AppsFlyer]"));
		RateCarriesTheInstallsSource();
	}

	[Fact]
	public void Sharing()
	{
		Boot();
		Player.Move("wait 5");
		Player.Move("swipe left");
		Player.Move("wait 1");
		Player.Move("click PauseButton");
		Save.mostInOneRun = 75;
		// While the screenshot is taken the pause menu, grey-out and banner room are gone; 0.1
		// seconds later they return.
		GameObject.Find("ShareButton").GetComponent<Button>().onClick.Invoke();
		Assert.Null(GameObject.Find("PauseMenu"));
		Assert.Null(GameObject.Find("GreyOut"));
		Assert.Equal(Vector2.zero, Room().sizeDelta);
		Player.Move("wait 0.1");
		Assert.NotNull(GameObject.Find("PauseMenu"));
		Assert.NotNull(GameObject.Find("GreyOut"));
		Assert.Equal(new Vector2(0, -144), Room().sizeDelta);
		// Single requires exactly one image in the data folder; its path goes into the share
		// intent.
		string shot = Directory.GetFiles(dataPath, "*.png").Single();
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
		string intent = Last("startActivity");
		Assert.Contains("android.intent.action.SEND", intent);
		Assert.Contains("android.intent.extra.STREAM=file://" + shot, intent);
		Assert.Contains("My top score’s 75", intent);
		Assert.Contains("[PlayGames] progress 100 on YOUR_ACHIEVEMENT_ID", log);
		Assert.NotNull(Last("event share "));
	}

	[Fact]
	public void Rating()
	{
		Boot(2);
		Player.Move("click RateButton");
		Assert.Contains("OpenURL market://details?id=com.ixrizo.gelato", log);
		Assert.NotNull(Last("event rateUs "));
	}

	[Fact]
	public void APlayedGameReportsItsUnlocksEventsAndRewardedAd()
	{
		Boot();
		// Starting from 24 games played, the run reports the 25-scoopings achievement, and the
		// moves start two games, hence two gamePlay events.
		Save.gamesPlayed = 24;
		foreach (string move in new[] { "wait 5", "swipe left", "wait 1", "click PauseButton", "click MenuButton", "wait 2", "click NewLevelButton", "wait 2", "left", "wait 1", "up", "wait 2", "click SecondChanceNo" })
			Player.Move(move);
		Assert.Contains("[PlayGames] progress 100 on ACHIEVEMENT_ID_25_SCOOPINGS", log);
		Assert.Contains("\"dayReached\":0", Last("event gameResult "));
		Assert.Equal(2, Count("event gamePlay "));
		// The rewarded ad mutes music while playing; afterwards the reward is reported and the
		// mascot thanks the player.
		Player.Move("click WatchAdButton");
		Assert.Contains("[Heyzap] showing rewarded ad (gf_end_of_game)", log);
		Assert.True(AudioManager.instance.isBGMAudioMuted);
		Player.Move("wait 1");
		Assert.False(AudioManager.instance.isBGMAudioMuted);
		Assert.Contains("\"virtualCurrencyName\":\"coins\"", Last("event videoRewardAwarded "));
		Assert.Equal("Thanks for watching", GameObject.Find("MascotBubbleText").GetComponent<Text>().text);
	}
}
