/*
 * Starts AppsFlyer tracking on a device's first use only, and turns the conversion data it returns
 * into a DeltaDNA event and an install report. Awake reads a PlayerPrefs flag, and Start calls
 * StartAppsFlyer only while that flag is unset. StartAppsFlyer hands AppsFlyer the name
 * "AppsFlyerTrackerCallbacks" together with method names, which identify where results are
 * delivered. didReceiveConversionData records the attribution event, reports the install, then
 * stores the flag so later launches skip tracking. The remaining callbacks only log what they
 * receive.
 */
using UnityEngine;
using System.Collections.Generic;
using DeltaDNA;

public class AppsFlyerTrackerCallbacks : MonoBehaviour {

    /// <summary>
    /// Starts true and is cleared in Awake once didReceiveConversionData has stored FirstUse as 1
    /// on an earlier run.
    /// </summary>
    bool firstUse = true;

    void Awake() {
        // Keeps this object alive across scene loads so callbacks that arrive after a scene change
        // still have a receiver.
        DontDestroyOnLoad (gameObject);
        // GetInt returns 0 for a missing key, so a fresh install keeps firstUse true.
        if(PlayerPrefs.GetInt("FirstUse") == 1){
            firstUse = false;
        }
    }

    void Start() {
        if (firstUse) {
            MonoBehaviour.print ( "AppsFlyerTrackerCallbacks on Start");
            // If only the error callback ever arrives, FirstUse is never stored and this runs
            // again on the next launch.
            StartAppsFlyer();
        }
	}

	public void StartAppsFlyer() {
        AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID ("YOUR_APP_ID");
		AppsFlyer.setIsDebug (true);
		// The first argument names this object and the others name the methods to receive
		// validation and conversion results.
		AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
		AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
		AppsFlyer.trackAppLaunch ();
	}

	// Mark: AppsFlyer Callbacks
	public void didReceiveConversionData(string conversionData) {
        print ("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
        // Keys below are looked up under their AppsFlyer names and each present one is copied
        // under an afAttr name.
        var data = MiniJSON.Json.Deserialize(conversionData) as Dictionary<string, object>;

        // The raw JSON string is always sent whole, and the status is upper-cased, so
        // "Non-organic" is sent as "NON-ORGANIC".
        var eventParams = new EventBuilder().AddParam("afAttrAll", conversionData);
        if (data.ContainsKey("af_status"))
            eventParams.AddParam("afAttrStatus", data["af_status"].ToString().ToUpper());
        if (data.ContainsKey("af_message"))
            eventParams.AddParam("afAttrMessage", data["af_message"].ToString());
        if (data.ContainsKey("media_source"))
            eventParams.AddParam("afAttrMediaSource", data["media_source"].ToString());
        if (data.ContainsKey("campaign"))
            eventParams.AddParam("afAttrCampaign", data["campaign"].ToString());
        if (data.ContainsKey("clickid"))
            eventParams.AddParam("afAttrClickID", data["clickid"].ToString());
        if (data.ContainsKey("af_siteid"))
            eventParams.AddParam("afAttrSiteID", data["af_siteid"].ToString());
        if (data.ContainsKey("af_sub1"))
            eventParams.AddParam("afAttrSub1", data["af_sub1"].ToString());
        if (data.ContainsKey("af_sub2"))
            eventParams.AddParam("afAttrSub2", data["af_sub2"].ToString());
        if (data.ContainsKey("af_sub3"))
            eventParams.AddParam("afAttrSub3", data["af_sub3"].ToString());
        if (data.ContainsKey("af_sub4"))
            eventParams.AddParam("afAttrSub4", data["af_sub4"].ToString());
        if (data.ContainsKey("af_sub5"))
            eventParams.AddParam("afAttrSub5", data["af_sub5"].ToString());
        if (data.ContainsKey("click_time"))
            eventParams.AddParam("afAttrClickTime", data["click_time"]);
        if (data.ContainsKey("install_time"))
            eventParams.AddParam("afAttrInstallTime", data["install_time"]);
        if (data.ContainsKey("agency"))
            eventParams.AddParam("afAttrAgency", data["agency"].ToString());
        if (data.ContainsKey("is_fb"))
            eventParams.AddParam("afAttrIsFacebook", (bool)data["is_fb"]);
        if (data.ContainsKey("adgroup"))
            eventParams.AddParam("afAttrAdgroupName", data["adgroup"].ToString());
        if (data.ContainsKey("adgroup_id"))
            eventParams.AddParam("afAttrAdgroupID", data["adgroup_id"].ToString());
        if (data.ContainsKey("campaign_id"))
            eventParams.AddParam("afAttrCampaignID", data["campaign_id"].ToString());
        if (data.ContainsKey("adset"))
            eventParams.AddParam("afAttrAdsetName", data["adset"].ToString());
        if (data.ContainsKey("adset_id"))
            eventParams.AddParam("afAttrAdsetID", data["adset_id"].ToString());
        if (data.ContainsKey("ad_id"))
            eventParams.AddParam("afAttrAdID", data["ad_id"].ToString());

        Singleton<DDNA>.Instance.RecordEvent("appsFlyerAttribution", eventParams);

        // The device identifier is the fallback id, replaced by advertising_id whenever the
        // payload includes it.
        string userId = SystemInfo.deviceUniqueIdentifier;
        if (data.ContainsKey("advertising_id"))
        {
            userId = data["advertising_id"].ToString();
        }

        // Source and campaign are reported only as a pair; if either key is absent both are passed
        // as null.
        if (data.ContainsKey("media_source") && data.ContainsKey("campaign"))
        {
            AnalyticsManager.instance.GameInstalled(userId, data["media_source"].ToString(), data["campaign"].ToString());
        }
        else
        {
            AnalyticsManager.instance.GameInstalled(userId, null, null);
        }

        // Stored only after the event and install are reported, which is what makes tracking
        // one-time.
        if (!PlayerPrefs.HasKey("FirstUse")){
            PlayerPrefs.SetInt("FirstUse", 1);
        }
	}

	public void didReceiveConversionDataWithError(string error) {
		print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
	}

	public void didFinishValidateReceipt(string validateResult) {
		print("AppsFlyerTrackerCallbacks:: got didFinishValidateReceipt  = " + validateResult);
	}

	public void didFinishValidateReceiptWithError(string error) {
		print("AppsFlyerTrackerCallbacks:: got idFinishValidateReceiptWithError error = " + error);
	}

	public void onAppOpenAttribution(string validateResult) {
		print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);
	}

	public void onAppOpenAttributionFailure(string error) {
		print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
	}

    /// <summary>
    /// Splits the raw string on quotes, commas and colons and scans the tokens for the first status
    /// value. For {"af_status":"Non-organic","media_source":"fb","campaign":"x"} the tokens are
    /// af_status, Non-organic, media_source, fb, campaign, x, giving ["fb","x"]; an Organic status
    /// gives ["Organic"], and no status gives an empty list.
    /// </summary>
    List<string> Parser(string conversionData) {
        string[] conversionDataParts = conversionData.Split(new char[] { '"', ',', ':' }, System.StringSplitOptions.RemoveEmptyEntries);

        var advertisingData = new List<string>();
        string status = null;
        foreach(var part in conversionDataParts)
        {
            if (part == "Organic")
            {
                status = part;
                break;
            }
            else if (part == "Non-organic")
            {
                status = part;
                break;
            }
        }

        if(status == "Organic")
        {
            advertisingData.Add("Organic");
        }else if (status == "Non-organic")
        {
            for (int i = 0; i < conversionDataParts.Length; i++)
            {
                switch (conversionDataParts[i])
                {
                    case "media_source":
                        // The token right after a key is taken as that key's value.
                        advertisingData.Add(conversionDataParts[i + 1]);
                        break;
                    case "campaign":
                        advertisingData.Add(conversionDataParts[i + 1]);
                        break;
                }
            }
        }
        return advertisingData;
    }
}
