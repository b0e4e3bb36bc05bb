// Stand-in for the deltaDNA analytics SDK: events are logged as JSON; engagements are answered from what a test set with SetEngagement.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace DeltaDNA
{
	public class DDNA : Singleton<DDNA>
	{
		public const string AUTO_GENERATED_USER_ID = null;

		static readonly Dictionary<string, Dictionary<string, object>> engagements = new Dictionary<string, Dictionary<string, object>>();
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// Test hook: the parameters the server answers for this decision point.
		public static void SetEngagement(string decisionPoint, Dictionary<string, object> parameters) => engagements[decisionPoint] = parameters;
		public static void Reset() => engagements.Clear();

		public string ClientVersion { get; set; }
		public AndroidNotifications AndroidNotifications { get; } = new AndroidNotifications();

		/// <summary>
		/// Only logs; the URLs and user ID are ignored, where the SDK opens a session against them.
		/// </summary>
		public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
		{
			Debug.Log("[DeltaDNA] started with key " + envKey + ", client version " + ClientVersion);
		}

		public void RecordEvent(string eventName, EventBuilder eventParams)
		{
			Debug.Log("[DeltaDNA] event " + eventName + " " + ToJson(eventParams.ToDictionary()));
		}

		/// <summary>
		/// Answered at once from SetEngagement's table, with engageParams ignored, instead of by a
		/// request to the engage server.
		/// </summary>
		public void RequestEngagement(string decisionPoint, Dictionary<string, object> engageParams, Action<Dictionary<string, object>> callback)
		{
			engagements.TryGetValue(decisionPoint, out Dictionary<string, object> parameters);
			var answer = new Dictionary<string, object> {
				{ "decisionPoint", decisionPoint },
				{ "parameters", parameters ?? new Dictionary<string, object>() }
			};
			string text = ToJson(answer);
			Debug.Log("[DeltaDNA] engagement " + decisionPoint + " answered " + text);
			callback(MiniJSON.Json.Deserialize(text) as Dictionary<string, object>);
		}

		internal static string ToJson(object value) => JsonSerializer.Serialize(value, json);
	}

	public class AndroidNotifications
	{
		public event Action<string> OnDidRegisterForPushNotifications;

		public void RegisterForPushNotifications(string senderId)
		{
			Debug.Log("[DeltaDNA] registered for push notifications");
			OnDidRegisterForPushNotifications?.Invoke("stand-in-registration-id");
		}
	}
}
