/*
 * Base class for the game's menu screens. It ties in-app purchase events to the no-ads flow, sizes
 * panels around the banner ad, sends button presses to the Google Play, store, audio and analytics
 * singletons, and loads scenes. OnEnable subscribes to the purchase events and OnDisable removes
 * them, so only an enabled menu reacts to a purchase. Start sets the sign-in tint and the banner
 * layout, and NoAdsComplete runs it again. Scene loads go through the AdvanceLevel coroutine,
 * whose isLoading flag lets only the first request start a load.
 */
using UnityEngine;
using System.Collections;

public class GenericMenu : MonoBehaviour
{
    #region Internal Use Menu Data
    //keeps track of scene to load
    protected const string titleSceneString = "Scene_TitleMenu";
    protected const string tutorialSceneString = "Scene_Tutorial";
    protected const string levelSceneString = "Scene_LevelMenu";
    protected const string standSceneString = "Scene_Level_0_Stand";
    protected const string truckSceneString = "Scene_Level_1_Truck";
    protected const string parlorSceneString = "Scene_Level_2_Parlor";
    protected const string factorySceneString = "Scene_Level_3_Factory";
    protected const string citySceneString = "Scene_Level_4_City";
    protected const string spacestationSceneString = "Scene_Level_5_SpaceStation";
    protected const string planetSceneString = "Scene_Level_6_Planet";
    #endregion

    #region Menu UI References

    /// <summary>
    /// Panels resized by ScaleWithBanner and UnscaleWithBanner; with a centred pivot, a negative
    /// height delta plus an upward offset of half that amount raises the bottom edge while the top
    /// stays put.
    /// </summary>
    public RectTransform[] adsScaler;

    //Google UI References
    public UnityEngine.UI.Image[] googleServicesStatus;

    [Header("Loading References")]
    //Loading UI References
    public GameObject loadingGroup;

    //option group to slide in to view
    protected Vector3 offscreenLeftPosition = new Vector3(-1300, 0, 0);
    protected Vector3 offscreenRightPosition = new Vector3(1300, 0, 0);
    protected Vector3 centerScreenPosition = new Vector3(0, 0, 0);
    protected Vector3 offscreenUpPosition = new Vector3(0, 1800, 0);
    protected Vector3 offscreenDownPosition = new Vector3(0, -1800, 0);
    protected Vector3 multiplierPosition = new Vector3(-350, 425, 0);


    [Header("NoAd References")]
    public GameObject[] noAdsButton;

    #endregion

    #region Internal Use Variables

    //Keep a persistent object to assign scene loading information to
    protected AsyncOperation async;

    //since were loading two scenes simultaneously, we need a flag to know if were currently loading scene
    protected bool isLoading = false;

    [Header("Volume References")]
    public float buttonVolume = 1;
    #endregion



    #region Monobehaviour Cycle
    protected virtual void OnEnable()
    {
        // Paired with the removals in OnDisable so a disabled or destroyed menu stops getting
        // purchase callbacks.
        OpenIABEventManager.purchaseSucceededEvent += onPurchaseSucceededEvent;
        OpenIABEventManager.transactionRestoredEvent += onTransactionRestoredEvent;

        // Only the saved flag is checked here; ScaleWithBanner, called from Start, also honours
        // forceNoAds and hides the same buttons.
        if(SaveManager.instance.gameSaveData.noAds)
        {
            for(int i = 0; i < noAdsButton.Length; i++)
            {
                noAdsButton[i].SetActive(false);
            }
        }
    }
    protected virtual void OnDisable()
    {
        OpenIABEventManager.purchaseSucceededEvent -= onPurchaseSucceededEvent;
        OpenIABEventManager.transactionRestoredEvent -= onTransactionRestoredEvent;
    }

    /// <summary>
    /// Filters the shared success event down to the no-ads SKU, so purchases of other items are
    /// ignored; the order id is passed on for analytics and the receipt argument is left empty.
    /// </summary>
    private void onPurchaseSucceededEvent(OnePF.Purchase _purchase){
		if(_purchase.Sku == "gelato_noads"){
            this.NoAdsComplete(false, _purchase.Sku, string.Empty, _purchase.OrderId);
        }
    }

    /// <summary>
    /// A restore still marks ads as removed but passes restore=true, so no second revenue event is
    /// logged.
    /// </summary>
    private void onTransactionRestoredEvent(string sku){
        if(sku == "gelato_noads"){
            this.NoAdsComplete(true);
        }
    }

    //UI Event
    public virtual void BackButton() { }

    //Use this for initialization
    protected virtual void Start()
    {
        CheckGoogleLogin();
        ScaleWithBanner();
    }

    /// <summary>
    /// Returns every panel to full size, the same layout ScaleWithBanner uses once ads are removed.
    /// </summary>
    public void UnscaleWithBanner()
    {
        for(int i = 0; i < adsScaler.Length; i++)
        {
            adsScaler[i].sizeDelta = new Vector2(0, 0);
            adsScaler[i].anchoredPosition = new Vector2(0, 0);
        }
    }

    public void ScaleWithBanner()
    {
        // Either the purchased flag or forceNoAds removes the ad buttons and gives the panels the
        // full screen.
        if(SaveManager.instance.gameSaveData.noAds || SaveManager.instance.forceNoAds)
        {
            for(int i = 0; i < noAdsButton.Length; i++)
            {
                noAdsButton[i].SetActive(false);
            }

            for(int i = 0; i < adsScaler.Length; i++)
            {
                adsScaler[i].sizeDelta = new Vector2(0, 0);
                adsScaler[i].anchoredPosition = new Vector2(0, 0);
            }
        }
        else
        {
            // The reserved strip grows with screen height: 56 units below 400 px, 80 up to and
            // including 720 px, and 144 above that. A 720 px screen takes the middle branch, so
            // its height shrinks by 80 and it moves up 40.
            if (Screen.height < 400)
            {
                for(int i = 0; i < adsScaler.Length; i++)
                {
                    adsScaler[i].sizeDelta = new Vector2(0f, -56f);
                    adsScaler[i].anchoredPosition = new Vector2(0, 28);
                }
            }
            else if (Screen.height <= 720)
            {
                for(int i = 0; i < adsScaler.Length; i++)
                {
                    adsScaler[i].sizeDelta = new Vector2(0, -80);
                    adsScaler[i].anchoredPosition = new Vector2(0, 40);
                }
            }
            else
            {
                for(int i = 0; i < adsScaler.Length; i++)
                {
                    adsScaler[i].sizeDelta = new Vector2(0, -144);
                    adsScaler[i].anchoredPosition = new Vector2(0, 72);
                }
            }
        }
    }

    //Update
    protected virtual void Update()
    {
        // On Android the hardware back key arrives as Escape; the menu's own back handling runs
        // first, then any open interstitial is closed.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.BackButton();
            HeyzapHandler.instance.CloseInterstitial();
        }
    }
    #endregion

    #region Internal Use Functions

    public void ShareButton()
    {
        Debug.Log("SHARE");
        // Looks the object up by name on every press; without an object named ManagerObject that
        // holds a Sharing component, this throws before the analytics event is sent.
        GameObject.Find("ManagerObject").GetComponent<Sharing>().ShareButton();

        // Attribution, replay and day-count fields are read from the singletons and PlayerPrefs at
        // press time.
        DeltaDNA.EventBuilder eventParams = new DeltaDNA.EventBuilder().AddParam("afAttrMediaSource", AnalyticsManager.instance.afAttrMediaSource)
            .AddParam("afAttrCampaign", AnalyticsManager.instance.afAttrCampaign)
            .AddParam("isReplay", SaveManager.instance.scoopSelectRestart)
            .AddParam("thumbUserDaysInGame", PlayerPrefs.GetInt("DaysSinceStart"))
            .AddParam("thumbAdvID", AnalyticsManager.instance.thumbAdvID);
        DeltaDNA.DDNA.Instance.RecordEvent("share", eventParams);
    }

    public void RateButton()
    {
        // The market scheme asks Android to open the store app directly, not a browser.
        Application.OpenURL("market://details?id=com.ixrizo.gelato");

        DeltaDNA.EventBuilder eventParams = new DeltaDNA.EventBuilder().AddParam("afAttrMediaSource", AnalyticsManager.instance.afAttrMediaSource)
            .AddParam("afAttrCampaign", AnalyticsManager.instance.afAttrCampaign);
        DeltaDNA.DDNA.Instance.RecordEvent("rateUs", eventParams);
    }

    public void NoAdsButton()
    {
        // The attempt is recorded before the store is asked, so it is logged even when no store
        // manager exists; success comes back later through onPurchaseSucceededEvent.
        DeltaDNA.EventBuilder eventParams = new DeltaDNA.EventBuilder().AddParam("transactionType", "PURCHASE")
            .AddParam("transactionName", "NoAds")
            .AddParam("thumbUserDaysInGame", PlayerPrefs.GetInt("DaysSinceStart"))
            .AddParam("thumbAdvID", AnalyticsManager.instance.thumbAdvID)
            .AddParam("thumbIAPid", "gelato_noads");
        DeltaDNA.DDNA.Instance.RecordEvent("thumbPurchaseAttempt", eventParams);

        if (StoreManager.instance != null)
        {
            StoreManager.instance.PurchaseItem("gelato_noads");
        }
    }

    public void NoAdsComplete(bool _restore = false, string _productID = "", string _appleReceipt = "", string _orderID = "")
    {
        // The banner is removed before noAds is saved.
        HeyzapHandler.instance.DestroyBannerAd();
        SaveManager.instance.gameSaveData.ChangeSaveData(_noAds: true);
        // Re-running Start expands the panels and hides the no-ads buttons; because Start is
        // virtual, a subclass override such as the main menu's runs in full.
        Start();

        // Only fresh purchases are logged as revenue; the product name, currency and amount are
        // fixed values, not read from the store.
        if(!_restore)
        {
            DeltaDNA.EventBuilder eventParams = new DeltaDNA.EventBuilder().AddParam("transactionName", "Remove Ads")
                .AddParam("productID", _productID)
                .AddParam("transactionServer", "GOOGLE")
                .AddParam("transactionType", "PURCHASE")
                .AddParam("transactionID", _orderID)
                .AddParam("productsReceived", new DeltaDNA.ProductBuilder().AddItem("No Ads", "Misc", 1))
                .AddParam("productsSpent", new DeltaDNA.ProductBuilder().AddRealCurrency("USD", 199));
            DeltaDNA.DDNA.Instance.RecordEvent("transaction", eventParams);
        }
    }

    public void LeaderboardButton()
    {
        // Posts the saved best run first, so the board opened next includes it.
        GoogleServicesManager.instance.GSPostScore(SaveManager.instance.gameSaveData.mostInOneRun, "LEADERBOARD_ID_PLACEHOLDER");
        GoogleServicesManager.instance.GSShowLeaderboard("LEADERBOARD_ID_PLACEHOLDER");
    }

    public void AchievementsButton()
    {
        // Each press sends again every unlock whose condition holds and then opens the
        // achievements list; the flags are read by index and count as earned when equal to 1.
        if (SaveManager.instance.gameSaveData.achievements[1] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_01");
        }

        if (SaveManager.instance.gameSaveData.achievements[2] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_02");
        }

        if (SaveManager.instance.gameSaveData.achievements[3] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_03");
        }

        if (SaveManager.instance.gameSaveData.achievements[4] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_04");
        }

        if (SaveManager.instance.gameSaveData.achievements[6] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_05");
        }

        if (SaveManager.instance.gameSaveData.achievements[7] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_06");
        }

        if (SaveManager.instance.gameSaveData.achievements[8] == 1)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_07");
        }

        // Thresholds are checked on their own, so higher tiers add to lower ones: 500 games
        // unlocks all three game-count achievements, and a best run of 1200 unlocks the 1000, 250
        // and 50 ones but not the 2500 one.
        if (SaveManager.instance.gameSaveData.gamesPlayed >= 500)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_08");
        }

        if (SaveManager.instance.gameSaveData.gamesPlayed >= 100)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_09");
        }

        if (SaveManager.instance.gameSaveData.gamesPlayed >= 25)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_10");
        }

        if (SaveManager.instance.gameSaveData.mostInOneRun >= 2500)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_11");
        }
        if (SaveManager.instance.gameSaveData.mostInOneRun >= 1000)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_12");
        }
        if (SaveManager.instance.gameSaveData.mostInOneRun >= 250)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_13");
        }
        if (SaveManager.instance.gameSaveData.mostInOneRun >= 50)
        {
            GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_14");
        }
        GoogleServicesManager.instance.GSShowAchievements();
    }

    public void GoogleServicesButton()
    {
        GoogleServicesManager.instance.GSToggleLogin();
    }
    public void CheckGoogleLogin()
    {
        // Signed out, the status icons show at half alpha; signed in, they are fully opaque.
        if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            for (int i = 0; i < googleServicesStatus.Length; i++)
            {
                googleServicesStatus[i].color = new Color(1, 1, 1, .5f);
            }
        }
        else
        {
            for (int i = 0; i < googleServicesStatus.Length; i++)
            {
                googleServicesStatus[i].color = new Color(1, 1, 1, 1f);
            }
        }
    }

    public void RestorePurchaseButton()
    {
        StoreManager.instance.RestorePurchases();
    }

    public void ButtonClick()
    {
        AudioManager.instance.PlayAudioClip(SFXType.button);
    }

    //Coroutine for fading canvas groups
    protected IEnumerator Fade(CanvasGroup _group, float _rate = 0.12f)
    {
        // The direction depends on the starting value: only an alpha of exactly 0 fades in, and
        // any other value fades out. At the default rate, a fade-in takes nine frames, since eight
        // steps reach only 0.96.
        if (_group.alpha == 0f)
        {
            while (_group.alpha < 1f)
            {
                _group.alpha += _rate;
                yield return null;
            }
        }
        else
        {
            while (_group.alpha > 0f)
            {
                _group.alpha -= _rate;
                yield return null;
            }
        }
    }

    public void AdvanceLevelButton(string _sceneName)
    {
        // StartCoroutine is required because AdvanceLevel is an iterator; calling it directly
        // would run none of its body.
        StartCoroutine(AdvanceLevel(_sceneName));
    }
    protected virtual IEnumerator AdvanceLevel(string _sceneName)
    {
        // Nothing here resets isLoading, so once a load starts, every later request on this object
        // is ignored.
        if (!isLoading)
        {
            isLoading = true;

            ShowLoadingScreen();

            // Time.timeScale is global and carries into the next scene, so a paused or slowed
            // value is set back to 1 before loading.
            Time.timeScale = 1;
            AsyncOperation async = Application.LoadLevelAsync(_sceneName);

            // Yielding the operation suspends the coroutine until the scene has finished loading.
            yield return async;
        }
    }

    protected void ShowLoadingScreen()
    {
        // Menus with no loading group skip the overlay and still load.
        if (loadingGroup)
        {
            loadingGroup.SetActive(true);
        }
    }
    #endregion
}
