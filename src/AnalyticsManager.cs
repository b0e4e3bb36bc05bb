/*
 * Starts the DeltaDNA analytics SDK with the dev or live key chosen by isDev. It counts distinct
 * play dates in PlayerPrefs, and asks for an onGameStart engagement whose parameters retune the
 * static ad frequency and cooldown fields. Attribution media source and campaign are kept both in
 * fields and in PlayerPrefs. GameInstalled writes them only when no value is stored yet, and Start
 * reloads them, so the first value that arrives stays across sessions.
 */
using UnityEngine;
using DeltaDNA;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// When true, Start passes the dev environment key to StartSDK instead of the live one.
    /// </summary>
    public bool isDev;
    public static AnalyticsManager instance;
    private string devString = "YOUR_DEV_ENVIRONMENT_KEY";
    private string liveString = "YOUR_LIVE_ENVIRONMENT_KEY";
	public int thumbUserDaysInGame = 0;
	public string thumbAdvID;
	public int currentDay;

    [System.NonSerialized]
    public string afAttrMediaSource = "none";
    [System.NonSerialized]
    public string afAttrCampaign = "none";

   	void Awake()
    {
        // Static handle; the first AnalyticsManager keeps it, so a copy on a duplicate manager
        // object (destroyed before its Start) does not replace it.
        if (instance) return;
        instance = gameObject.GetComponent<AnalyticsManager>();
		// The device identifier is the default ad id; GameInstalled replaces it with whatever id
		// it is given.
		thumbAdvID = SystemInfo.deviceUniqueIdentifier;
    }

    void Start()
    {
        // The client version and the push registration handler are set before StartSDK is called,
        // and GameOpened and GetAdsInfo run only after it.
        DDNA.Instance.ClientVersion = Application.version;
        DDNA.Instance.AndroidNotifications.OnDidRegisterForPushNotifications +=
			 (string n) => { Debug.Log("Got an Android registration id"); };
        DDNA.Instance.AndroidNotifications.RegisterForPushNotifications("YOUR_SENDER_ID");
        string SDKKey = liveString;
        if (isDev)
            SDKKey = devString;
        DDNA.Instance.StartSDK(
            SDKKey,
            "http://collect-YOUR-ENVIRONMENT-ID.deltadna.net/collect/api",
            "http://engage-YOUR-ENVIRONMENT-ID.deltadna.net",
            DDNA.AUTO_GENERATED_USER_ID);
        GameOpened();

        // Track ads engagement parameters
        GetAdsInfo();

        // Media source attribution stuff
        if (PlayerPrefs.HasKey("AppsFlyerMediaSource"))
        {
            // An empty stored value is deleted instead of loaded, which makes HasKey false again
            // so a later GameInstalled call can store a real one.
            if (PlayerPrefs.GetString("AppsFlyerMediaSource") != string.Empty)
                afAttrMediaSource = PlayerPrefs.GetString("AppsFlyerMediaSource");
            else
                PlayerPrefs.DeleteKey("AppsFlyerMediaSource");
        }
        if (PlayerPrefs.HasKey("AppsFlyerAttributionCampaign"))
        {
            if(PlayerPrefs.GetString("AppsFlyerAttributionCampaign") != string.Empty)
            afAttrCampaign = PlayerPrefs.GetString("AppsFlyerAttributionCampaign");
            else
                PlayerPrefs.DeleteKey("AppsFlyerAttributionCampaign");
        }
    }

	public void GameOpened()
	{
		// Only the day of the month is stored here; CalculateDifferenceDays compares whole dates, so
		// the same day number in a later month still counts as a new day.
		currentDay = System.DateTime.Today.Day;
		if(PlayerPrefs.GetInt("CurrentDay") != currentDay)
		{
			PlayerPrefs.SetInt("CurrentDay", currentDay);
		}
		CalculateDifferenceDays();
	}

	public void GameInstalled(string adID, string mediaSource = null, string campaign = null)
	{
        // Only the first non-null value is persisted; once the key exists, later calls leave both
        // the field and the stored value as they are.
        if (mediaSource != null && !PlayerPrefs.HasKey("AppsFlyerMediaSource"))
        {
            afAttrMediaSource = mediaSource;
            PlayerPrefs.SetString("AppsFlyerMediaSource", afAttrMediaSource);
        }
        if (campaign != null && !PlayerPrefs.HasKey("AppsFlyerAttributionCampaign"))
        {
            afAttrCampaign = campaign;
            PlayerPrefs.SetString("AppsFlyerAttributionCampaign", afAttrCampaign);
        }
        thumbAdvID = adID;
	}

    private void CalculateDifferenceDays()
    {
        // FirstDay holds the last date counted, not the first. Each call on a calendar date that
        // differs from it adds one day and stores today. On a first launch both keys are missing,
        // so the count goes from 0 to 1, and further launches on that same date add nothing.
        int daysInGame = PlayerPrefs.GetInt("DaysSinceStart");
        if(PlayerPrefs.GetString("FirstDay") != System.DateTime.Now.ToString("yyyy-MM-dd"))
        {
            daysInGame++;
            PlayerPrefs.SetInt("DaysSinceStart", daysInGame);
            PlayerPrefs.SetString("FirstDay", System.DateTime.Now.ToString("yyyy-MM-dd"));
        }
    }

    void GetAdsInfo()
    {
        // The callback runs when the engagement answer comes back; a null answer or one without
        // "parameters" changes nothing and records no event.
        DDNA.Instance.RequestEngagement("onGameStart", null, (Dictionary<string, object> engagementResponse) =>
        {
            if (engagementResponse != null && engagementResponse.ContainsKey("parameters"))
            {
                var engagementParams = (Dictionary<string, object>)engagementResponse["parameters"];

                if (engagementParams.ContainsKey("adsFrequency"))
                {
	                // Convert.ToInt32 accepts whichever boxed numeric type the parsed response
	                // holds, e.g. a long 3 or a double 3.0 both give 3.
	                int freqIncoming = System.Convert.ToInt32(engagementParams["adsFrequency"]);
	                if (HeyzapHandler.adsFrequency != freqIncoming)
	                {
	                    HeyzapHandler.adsFrequency = freqIncoming;
	                }
                }

                if (engagementParams.ContainsKey("adsCooldown"))
                {
	                int cooldownIncoming = System.Convert.ToInt32(engagementParams["adsCooldown"]);
	                if (HeyzapHandler.adsCooldown != cooldownIncoming)
	                {
	                    HeyzapHandler.adsCooldown = cooldownIncoming;
	                }
                }

                // Record an event for ads freq and cooldown
                var builder = new EventBuilder()
                    .AddParam("adsFrequency", HeyzapHandler.adsFrequency)
                    .AddParam("adsCooldown", HeyzapHandler.adsCooldown);
                // The event is recorded whenever parameters arrive and carries the values now in
                // effect, including any the response left unchanged.
                DDNA.Instance.RecordEvent("adsFreqSet", builder);
            }
        });
    }
}
