// Stand-in for the AppsFlyer attribution SDK: trackAppLaunch sends this install's conversion data to the named GameObject's method.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class AppsFlyer
{
	static string conversionObject, conversionMethod;
	static string clickMediaSource, clickCampaign, clickTime;

	// Test hook: the install came from an ad click of this media source and campaign (non-organic).
	public static void RecordAdClick(string mediaSource, string campaign)
	{
		clickMediaSource = mediaSource;
		clickCampaign = campaign;
		clickTime = Now();
	}

	public static void Reset() { conversionObject = conversionMethod = clickMediaSource = clickCampaign = clickTime = null; }

	/// <summary>
	/// Key, app ID, debug flag and validation listener are dropped; the SDK keeps and uses them.
	/// </summary>
	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appID) { }
	public static void setIsDebug(bool debug) { }
	public static void createValidateInAppListener(string objectName, string successMethod, string failureMethod) { }

	/// <summary>
	/// failureMethod is ignored, so no failure callback comes, unlike the SDK when conversion data
	/// can't be fetched.
	/// </summary>
	public static void loadConversionData(string objectName, string successMethod, string failureMethod)
	{
		conversionObject = objectName;
		conversionMethod = successMethod;
	}

	public static void trackAppLaunch()
	{
		Debug.Log("[AppsFlyer] app launch tracked");
		if (conversionObject == null) return;
		var data = new Dictionary<string, object>();
		if (clickMediaSource == null)
		{
			data["af_status"] = "Organic";
			data["af_message"] = "organic install";
		}
		else
		{
			data["af_status"] = "Non-organic";
			data["media_source"] = clickMediaSource;
			data["campaign"] = clickCampaign;
			data["click_time"] = clickTime;
		}
		data["install_time"] = Now();
		string json = JsonSerializer.Serialize(data);
		GameObject target = GameObject.Find(conversionObject);
		if (target == null)
		{
			Debug.Log("[AppsFlyer] no GameObject " + conversionObject + " for the conversion data");
			return;
		}
		Debug.Log("[AppsFlyer] conversion data to " + conversionObject + "." + conversionMethod + ": " + json);
		target.SendMessage(conversionMethod, json);
	}

	static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff");
}
