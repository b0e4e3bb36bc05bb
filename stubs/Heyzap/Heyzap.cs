// Stand-in for the Heyzap ad network SDK. Interstitials are ready once started; video and rewarded ads once fetched for a tag.
// Showing an ad raises "show" at once; it plays for a second of real time, then raises (rewarded)
// "incentivized_result_complete" and "hide".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public const string NetworkName = "stand-in network";
		public static class NetworkCallback { public const string SHOW = "show"; }
		public delegate void NetworkCallbackListener(string network, string callback);

		internal static bool started;
		internal static NetworkCallbackListener networkListener;

		/// <summary>
		/// Only marks the SDK started; publisherId and flags are ignored, where Heyzap registers
		/// the publisher and begins fetching ads.
		/// </summary>
		public static void Start(string publisherId, int flags)
		{
			started = true;
			Debug.Log("[Heyzap] started; interstitials fetched");
		}
		public static void SetNetworkCallbackListener(NetworkCallbackListener listener) => networkListener = listener;
		/// <summary>
		/// Only logs; the SDK opens its mediation test screen.
		/// </summary>
		public static void ShowMediationTestSuite() => Debug.Log("[Heyzap] mediation test suite opens");

		// Forgets the start, every fetched ad and every listener.
		public static void Reset()
		{
			started = false;
			networkListener = null;
			HZInterstitialAd.ads.Reset();
			HZVideoAd.ads.Reset();
			HZIncentivizedAd.ads.Reset();
			HZBannerAd.listener = null;
			HZBannerAd.loaded = false;
		}
	}

	public class HZShowOptions { public string Tag = "default"; }
	public class HZIncentivizedShowOptions : HZShowOptions { }
	public class HZBannerShowOptions : HZShowOptions
	{
		public const string POSITION_TOP = "top";
		public const string POSITION_BOTTOM = "bottom";
		public string Position = POSITION_BOTTOM;
	}

	// One kind of full-screen ad: which tags are ready, and its display listener.
	class AdKind
	{
		readonly string name;
		readonly bool fetchedByStart;
		readonly HashSet<string> fetched = new HashSet<string>(), spent = new HashSet<string>();
		internal Action<string, string> listener;

		internal AdKind(string name, bool fetchedByStart) { this.name = name; this.fetchedByStart = fetchedByStart; }

		internal bool IsAvailable(string tag) => HeyzapAds.started && (fetchedByStart ? !spent.Contains(tag) : fetched.Contains(tag));

		internal void Fetch(string tag) { fetched.Add(tag); spent.Remove(tag); }

		internal void Show(string tag, bool rewarded)
		{
			if (!IsAvailable(tag))
			{
				Debug.Log("[Heyzap] no " + name + " ad ready for " + tag);
				listener?.Invoke("failed", tag);
				return;
			}
			fetched.Remove(tag);
			spent.Add(tag);
			Debug.Log("[Heyzap] showing " + name + " ad (" + tag + ")");
			// Every ad reports the same fixed NetworkName to the network listener, where Heyzap
			// names the network that served it.
			HeyzapAds.networkListener?.Invoke(HeyzapAds.NetworkName, HeyzapAds.NetworkCallback.SHOW);
			listener?.Invoke("show", tag);
			var screen = new GameObject("Heyzap " + name + " ad");
			UnityEngine.Object.DontDestroyOnLoad(screen);
			screen.AddComponent<AdScreen>().done = () =>
			{
				if (rewarded) listener?.Invoke("incentivized_result_complete", tag);
				Debug.Log("[Heyzap] hiding " + name + " ad (" + tag + ")");
				listener?.Invoke("hide", tag);
			};
		}

		internal void Reset() { fetched.Clear(); spent.Clear(); listener = null; }
	}

	// The ad on screen: it ends after a second of real time, whatever the game's time scale.
	class AdScreen : MonoBehaviour
	{
		internal Action done;
		readonly float end = Time.realtimeSinceStartup + 1;
		void Update()
		{
			if (Time.realtimeSinceStartup < end) return;
			Destroy(gameObject);
			done();
		}
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		internal static readonly AdKind ads = new AdKind("interstitial", true);
		public static bool IsAvailable(string tag) => ads.IsAvailable(tag);
		public static void Fetch(string tag) => ads.Fetch(tag);
		public static void ShowWithOptions(HZShowOptions options) => ads.Show(options.Tag, false);
		public static void SetDisplayListener(AdDisplayListener listener) => ads.listener = listener == null ? null : (s, t) => listener(s, t);
		// Test hook: the player taps the interstitial on screen.
		public static void Click(string tag)
		{
			Debug.Log("[Heyzap] interstitial ad clicked (" + tag + ")");
			ads.listener?.Invoke("click", tag);
		}
	}

	public static class HZVideoAd
	{
		internal static readonly AdKind ads = new AdKind("video", false);
		public static bool IsAvailable(string tag) => ads.IsAvailable(tag);
		public static void Fetch(string tag) => ads.Fetch(tag);
		public static void ShowWithOptions(HZShowOptions options) => ads.Show(options.Tag, false);
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		internal static readonly AdKind ads = new AdKind("rewarded", false);
		public static bool IsAvailable(string tag) => ads.IsAvailable(tag);
		public static void Fetch(string tag) => ads.Fetch(tag);
		public static void ShowWithOptions(HZIncentivizedShowOptions options) => ads.Show(options.Tag, true);
		public static void SetDisplayListener(AdDisplayListener listener) => ads.listener = listener == null ? null : (s, t) => listener(s, t);
	}

	public static class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		internal static AdDisplayListener listener;
		internal static bool loaded;
		// The banner loads once, on its first show; later shows reuse it.
		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			// Only logs; no banner is drawn, unlike the SDK, which places one at Position.
			Debug.Log("[Heyzap] showing banner at " + options.Position);
			if (!loaded) { loaded = true; listener?.Invoke("loaded", options.Tag); }
		}
		/// <summary>
		/// Hide and Destroy only log; the SDK removes the banner.
		/// </summary>
		public static void Hide() => Debug.Log("[Heyzap] hiding banner");
		public static void Destroy() => Debug.Log("[Heyzap] destroying banner");
		public static void SetDisplayListener(AdDisplayListener listener) => HZBannerAd.listener = listener;
	}
}
