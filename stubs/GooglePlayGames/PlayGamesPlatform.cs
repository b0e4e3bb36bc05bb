// Stand-in for the Google Play Games sign-in service: signs this device's player in when asked and keeps
// the best score per leaderboard and the achievements' progress in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

		// Forgets the player, the scores and the achievements.
		public static void Reset() { instance = null; DebugLogEnabled = false; }

		/// <summary>
		/// Only logs and returns the instance; the plug-in also makes itself Social.Active.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			Debug.Log("[PlayGames] activated");
			return Instance;
		}

		bool authenticated;
		readonly List<Action> signOutHandlers = new List<Action>();
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public ILocalUser localUser { get; }

		PlayGamesPlatform() { localUser = new PlayGamesLocalUser(this); }

		public bool IsAuthenticated() => authenticated;

		public void RegisterForSignOut(Action handler) => signOutHandlers.Add(handler);

		public void SignOut()
		{
			Debug.Log("[PlayGames] signed out");
			authenticated = false;
			var handlers = signOutHandlers.ToArray();
			signOutHandlers.Clear();
			foreach (Action handler in handlers) handler();
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (authenticated && (!bestScores.TryGetValue(board, out long best) || score > best)) bestScores[board] = score;
			Debug.Log("[PlayGames] score " + score + " to " + board + (authenticated ? "" : " refused: not signed in"));
			callback?.Invoke(authenticated);
		}

		public void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			if (authenticated && (!achievements.TryGetValue(achievement, out double old) || progress > old)) achievements[achievement] = progress;
			Debug.Log("[PlayGames] progress " + progress + " on " + achievement + (authenticated ? "" : " refused: not signed in"));
			callback?.Invoke(authenticated);
		}

		/// <summary>
		/// Logs the kept scores instead of opening the Play Games leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			Debug.Log("[PlayGames] leaderboards screen");
			foreach (var pair in bestScores) Debug.Log("[PlayGames] leaderboard " + pair.Key + ": best " + pair.Value);
		}

		public void ShowLeaderboardUI(string board)
		{
			bestScores.TryGetValue(board, out long best);
			Debug.Log("[PlayGames] leaderboard " + board + " screen: " + (bestScores.ContainsKey(board) ? "best " + best : "no score"));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[PlayGames] achievements screen");
			foreach (var pair in achievements)
				Debug.Log("[PlayGames] achievement " + pair.Key + ": " + (pair.Value >= 100 ? "unlocked" : pair.Value > 0 ? pair.Value + "%" : "revealed"));
		}

		class PlayGamesLocalUser : ILocalUser
		{
			readonly PlayGamesPlatform platform;
			public PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

			/// <summary>
			/// Signs in at once, with no sign-in screen, and never fails, unlike the service.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				platform.authenticated = true;
				Debug.Log("[PlayGames] this device's player signed in");
				callback?.Invoke(true);
			}
		}
	}
}
