/*
 * Runs the ad SDK as one scene-surviving instance and shows banner, interstitial, video and
 * rewarded ads for launch, pause and end-of-game tags. Start starts the SDK and then runs a
 * coroutine. It registers display listeners, tries a launch interstitial, shows the banner unless
 * ads are switched off, and prefetches the end-of-game rewarded ad. Most show methods require the
 * ad to be available and the shared cooldown to have passed. Every show method stamps
 * lastAdShownTime, resets nextAdCounter and fetches the next ad. The listeners mute background
 * music while an ad is up, record analytics events and forward rewarded results through
 * EventManager.
 */
using UnityEngine;
using System.Collections;
using Heyzap;
using DeltaDNA;


public class HeyzapHandler : MonoBehaviour
{

    const string locationPause = "gf_pause";

    const string locationLaunch = "gf_launch";

    const string locationEndOfGame = "gf_end_of_game";

	bool startedHeyZap = false;

	public static HeyzapHandler instance;

	// Use this for initialization
	void Awake()
	{
		// A later copy destroys itself and returns before taking over instance. This keeps the
		// first handler, and its SDK state, alive across scene loads.
		if (instance)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
    {
		StartHeyZap();
		StartCoroutine(Initialize());
    }

	IEnumerator Initialize()
	{
		// A zero-second wait still yields, so the remaining setup runs at least one frame after
		// Start.
		yield return new WaitForSeconds(0.0f);

		InitializeListener();

		// The launch interstitial and banner are skipped when either the saved no-ads flag or the
		// forced flag is set. The rewarded fetch below happens either way.
		if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
		{
			StartCoroutine(CrossPromoChecker());
			ShowBannerAd();
		}

		HZIncentivizedAd.Fetch(locationEndOfGame);
	}


    /// <summary>
    /// With a 5-second timeout and a 0.25-second step, the checker polls at most 20 times.
    /// </summary>
    float crossPromoTimeout = 5f;
    float crossPromoCheckLoopTime = 0.25f;

    IEnumerator CrossPromoChecker()
    {
        float totalTime = 0;

        // Polling stops when the timeout is reached or the game menu or tutorial scene is loaded.
        // The launch interstitial therefore never appears over those scenes. Elapsed time is
        // summed from the step size rather than read from a clock.
        while (totalTime < crossPromoTimeout && (Application.loadedLevelName != "Scene_GameMenu" && Application.loadedLevelName != "Scene_Tutorial"))
        {
            if (HZInterstitialAd.IsAvailable(locationLaunch))
            {
                HZShowOptions showOptions = new HZShowOptions();
                showOptions.Tag =   locationLaunch;
                HZInterstitialAd.ShowWithOptions(showOptions);
                yield break;
            }

            totalTime += crossPromoCheckLoopTime;
            yield return new WaitForSeconds(crossPromoCheckLoopTime);
        }
    }

    /// <summary>
    /// IncreaseAdCounter forces an end-of-game interstitial once the counter reaches adsFrequency.
    /// adsCooldown is the number of seconds since the last ad that the video and interstitial show
    /// methods require.
    /// </summary>
    public static int adsFrequency = 2;
    public static float adsCooldown =  30f;



	void InitializeListener()
	{
		//default callback for all Heyzap Ads, this can be useful for basic SDK events like attribution and impression
		HeyzapAds.NetworkCallbackListener networkListener = (network, callback) => {
			if (callback.Equals(HeyzapAds.NetworkCallback.SHOW))
			{
				// The network from the latest SHOW callback is stored so that interstitial
				// analytics can report which network served the ad.
				previousShownNetwork = network;
			}
		};
		HeyzapAds.SetNetworkCallbackListener(networkListener);

		//callback for Interstitial ads, this is required for separate ad money reporting
		HZInterstitialAd.AdDisplayListener interstitialListener = (adState, adTag) => {
			if (adState.Equals("show"))
			{
				// The show and click events carry the same attribution and user fields, differing
				// only in event name.
				EventBuilder interstitialAdShown = new EventBuilder().AddParam("afAttrMediaSource",AnalyticsManager.instance.afAttrMediaSource).AddParam("afAttrCampaign",AnalyticsManager.instance.afAttrCampaign).AddParam("thumbUserDaysInGame",PlayerPrefs.GetInt("DaysSinceStart")).AddParam("thumbAdvID",AnalyticsManager.instance.thumbAdvID).AddParam("adNetwork",previousShownNetwork);
				DDNA.Instance.RecordEvent("interstitialAdShown", interstitialAdShown);

				interstitialShowing = true;

				// Background music is only toggled when the player has not muted it. Hiding an ad
				// therefore never unmutes music the player turned off.
				if (!SaveManager.instance.gameSaveData.musicMute)
				{
					AudioManager.instance.ToggleMuteBGMAudio(true);
				}

			}
			if (adState.Equals("hide"))
			{
				interstitialShowing = false;

				if (!SaveManager.instance.gameSaveData.musicMute)
				{
					AudioManager.instance.ToggleMuteBGMAudio(false);
				}
			}
			if (adState.Equals("click"))
			{
				EventBuilder interstitialAdClicked = new EventBuilder().AddParam("afAttrMediaSource",AnalyticsManager.instance.afAttrMediaSource).AddParam("afAttrCampaign",AnalyticsManager.instance.afAttrCampaign).AddParam("thumbUserDaysInGame",PlayerPrefs.GetInt("DaysSinceStart")).AddParam("thumbAdvID",AnalyticsManager.instance.thumbAdvID).AddParam("adNetwork",previousShownNetwork);
				DDNA.Instance.RecordEvent("interstitialAdClicked", interstitialAdClicked);


			}
			if (adState.Equals("failed"))
			{
			}
			if (adState.Equals("available"))
			{
			}
			if (adState.Equals("fetch_failed"))
			{
			}
			if (adState.Equals("audio_starting"))
			{
			}
			if (adState.Equals("audio_finished"))
			{
			}
		};
		HZInterstitialAd.SetDisplayListener(interstitialListener);

		//callback for Video ads, this is required for separate ad money reporting
		if (incentivizedListener == null)
		{
			incentivizedListener = (adState, adTag) =>
			{
				if (adState.Equals("show"))
				{
					if (!SaveManager.instance.gameSaveData.musicMute)
					{
						AudioManager.instance.ToggleMuteBGMAudio(true);
					}

					EventManager.TriggerIncentivizedShown(new EventData());
				}

				if (adState.Equals("hide"))
				{
					if (!SaveManager.instance.gameSaveData.musicMute)
					{
						AudioManager.instance.ToggleMuteBGMAudio(false);
					}
				}

				// Rewarded results reach listeners as EventData.value: 1 for a completed view, 0
				// for a failure and -1 for an incomplete view.
				if (adState.Equals("incentivized_result_complete"))
				{
					EventManager.TriggerIncentivizedComplete(new EventData(1));
				}
				if (adState.Equals("failed"))
				{
					EventManager.TriggerIncentivizedComplete(new EventData(0));
				}

				if (adState.Equals("incentivized_result_incomplete"))
				{
					EventManager.TriggerIncentivizedComplete(new EventData(-1));
				}
			};
		}

		HZIncentivizedAd.SetDisplayListener(incentivizedListener);

		//callback for Banner ads, this is required for separate ad money reporting
		HZBannerAd.AdDisplayListener bannerListener = (adState, adTag) => {
			if (adState.Equals("loaded"))
			{

				// A banner that finishes loading in the game menu or tutorial scene is hidden at
				// once. This matches the scenes where the launch check stops.
				if (Application.loadedLevelName == "Scene_GameMenu" || Application.loadedLevelName == "Scene_Tutorial")
				{
					HideBannerAd();
				}
			}
		};
		HZBannerAd.SetDisplayListener(bannerListener);
	}

	public void StartHeyZap()
	{
		// The flag stops the SDK from being started twice by this handler.
		if (!startedHeyZap)
		{
			HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
			startedHeyZap = true;
		}	
	}

	public void ShowMovieAd_Launch()
	{
		// Cooldown example: with the last ad at 100 s and a cooldown of 30, this shows only once
		// Time.time exceeds 130. lastAdShownTime starts at 0, so the first such ad needs more than
		// 30 s since startup.
		if (HZVideoAd.IsAvailable(locationLaunch) && Time.time - lastAdShownTime > adsCooldown)
		{
			HZShowOptions showOptions = new HZShowOptions();
			showOptions.Tag = locationLaunch;
			HZVideoAd.ShowWithOptions(showOptions);
			// The next ad for the same tag is fetched right after showing, so it can be available
			// for the next call.
			HZVideoAd.Fetch(locationLaunch);

            nextAdCounter = 0;
			lastAdShownTime = Time.time;
		}
	}
	
	public void ShowMovieAd_Pause()
	{
		if (HZVideoAd.IsAvailable(locationPause) && Time.time - lastAdShownTime > adsCooldown)
		{
			HZShowOptions showOptions = new HZShowOptions();
			showOptions.Tag = locationPause;
			HZVideoAd.ShowWithOptions(showOptions);
			HZVideoAd.Fetch(locationPause);


            nextAdCounter = 0;
            lastAdShownTime = Time.time;
        }
    }
	
	public void ShowMovieAd_EndOfGame()
	{
		if (HZVideoAd.IsAvailable(locationEndOfGame) && Time.time - lastAdShownTime > adsCooldown)
		{
			HZShowOptions showOptions = new HZShowOptions();
			showOptions.Tag = locationEndOfGame;
			HZVideoAd.ShowWithOptions(showOptions);
			HZVideoAd.Fetch(locationEndOfGame);

            nextAdCounter = 0;
            lastAdShownTime = Time.time;
        }
    }

    public void ShowIncentivizedAd_Launch()
    {
        // Rewarded ads skip the cooldown check. They still reset the counter and timestamp, which
        // pushes back the next cooldown-gated ad.
        if (HZIncentivizedAd.IsAvailable(locationLaunch))
        {
            HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions();
            showOptions.Tag = locationLaunch;
            HZIncentivizedAd.ShowWithOptions(showOptions);
            HZIncentivizedAd.Fetch(locationLaunch);

            nextAdCounter = 0;
			lastAdShownTime = Time.time;
		}
	}
	
	public void ShowIncentivizedAd_Pause()
	{
        if (HZIncentivizedAd.IsAvailable(locationPause))
		{
			HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions();
			showOptions.Tag = locationPause;
			HZIncentivizedAd.ShowWithOptions(showOptions);
			HZIncentivizedAd.Fetch(locationPause);

            nextAdCounter = 0;
            lastAdShownTime = Time.time;
        }
    }
	
	public void ShowIncentivizedAd_EndOfGame()
	{
        if (HZIncentivizedAd.IsAvailable(locationEndOfGame))
		{
			HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions();
			showOptions.Tag = locationEndOfGame;
			HZIncentivizedAd.ShowWithOptions(showOptions);
			HZIncentivizedAd.Fetch(locationEndOfGame);

            nextAdCounter = 0;
            lastAdShownTime = Time.time;
        }
    }

    public void ShowBannerAd()
	{
        // The no-ads check is repeated here because other code can call this public method
        // directly.
        if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
        {
            HZBannerShowOptions showOptions = new HZBannerShowOptions();
            showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
            HZBannerAd.ShowWithOptions(showOptions);
        }

    }
	
	public void HideBannerAd()
	{
		HZBannerAd.Hide();
	}
	
	public void DestroyBannerAd()
	{
		HZBannerAd.Destroy();
	}
	
	public void ShowInterstitial_Launch ()
	{
		if(HZInterstitialAd.IsAvailable(locationLaunch) && Time.time - lastAdShownTime > adsCooldown)
		{
			HZShowOptions showOptions = new HZShowOptions();
			showOptions.Tag = locationLaunch;
			HZInterstitialAd.ShowWithOptions(showOptions);
			HZInterstitialAd.Fetch(locationLaunch);

            nextAdCounter = 0;
            lastAdShownTime = Time.time;
        }
    }
	
	public void ShowInterstitial_Pause ()
	{
		if(HZInterstitialAd.IsAvailable(locationPause) && Time.time - lastAdShownTime > adsCooldown)
		{
			// In the game menu scene the pause interstitial shows only before the game has
			// started. In every other scene it shows whenever it is available and off cooldown.
			if(Application.loadedLevelName == "Scene_GameMenu")
			{
				if(!GameController.instance.gameStarted)
				{

				HZShowOptions showOptions = new HZShowOptions();
				showOptions.Tag = locationPause;
				HZInterstitialAd.ShowWithOptions(showOptions);
				HZInterstitialAd.Fetch(locationPause);


                nextAdCounter = 0;
                lastAdShownTime = Time.time;
				}
			}
			else
			{
				HZShowOptions showOptions = new HZShowOptions();
				showOptions.Tag = locationPause;
				HZInterstitialAd.ShowWithOptions(showOptions);
				HZInterstitialAd.Fetch(locationPause);


                nextAdCounter = 0;
                lastAdShownTime = Time.time;
			}
		}
	}
	
	public void ShowInterstitial_EndOfGame(bool _forcePlay = false)
	{
		if(HZInterstitialAd.IsAvailable(locationEndOfGame) && Time.time - lastAdShownTime > adsCooldown)
		{
			if(Application.loadedLevelName == "Scene_GameMenu")
			{
                // _forcePlay bypasses only the game-started check. Availability and cooldown still
                // apply.
                if (_forcePlay || !GameController.instance.gameStarted)
                {
                    Debug.Log("showing end of game ad!");
                    HZShowOptions showOptions = new HZShowOptions();
                    showOptions.Tag = locationEndOfGame;
                    HZInterstitialAd.ShowWithOptions(showOptions);
                    HZInterstitialAd.Fetch(locationEndOfGame);

                    nextAdCounter = 0;
                    lastAdShownTime = Time.time;
                }
            }
			else
			{
                Debug.Log("showing end of game ad!");
				HZShowOptions showOptions = new HZShowOptions();
				showOptions.Tag = locationEndOfGame;
				HZInterstitialAd.ShowWithOptions(showOptions);
				HZInterstitialAd.Fetch(locationEndOfGame);

                nextAdCounter = 0;
                lastAdShownTime = Time.time;
            }

        }
    }

    public bool interstitialShowing;
	
	public void CloseInterstitial()
	{
		if(interstitialShowing)
		{
		}
	}
	
	public void ShowMediationSuite()
	{
		HeyzapAds.ShowMediationTestSuite();
	}

    int nextAdCounter = 0;
	float lastAdShownTime;
	string previousShownNetwork;
    public void IncreaseAdCounter()
    {


		// Counter example with adsFrequency 2: the first two calls raise the counter to 1 and 2.
		// The third call tries a forced end-of-game ad. If the ad shows, the counter resets to 0.
		// If it is unavailable or on cooldown, the counter stays at 2 and each later call tries
		// again.
		if (nextAdCounter >= adsFrequency)
        {
            ShowInterstitial_EndOfGame(true);
        }

        else
        {
            nextAdCounter++;
        }

        Debug.Log("CD Timer: " + (Time.time - lastAdShownTime) + " Counter: " + nextAdCounter);
    }

    /// <summary>
    /// Static so the rewarded listener persists with the class and is shared by every instance.
    /// </summary>
    static HZIncentivizedAd.AdDisplayListener incentivizedListener;
}
