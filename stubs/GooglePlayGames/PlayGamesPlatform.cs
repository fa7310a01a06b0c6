// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform, client API before v11): a
// fixed local player signs in at once; the server auth code is derived from that player; achievement
// progress and scores are recorded in memory and printed; SavedGame is the in-memory saved-games client.
// All of it is cleared on engine reset. No network.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly SavedGameClient savedGames = new SavedGameClient();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		static PlayGamesPlatform()
		{
			EngineHost.Resetting += () => instance = null;
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Debug.Log("[PlayGames] initialize" + (configuration.savedGames ? " with saved games" : ""));
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public ISavedGameClient SavedGame
		{
			get
			{
				savedGames.signedIn = user.authenticated;
				return savedGames;
			}
		}

		public string GetServerAuthCode()
		{
			return user.authenticated ? "authcode-" + user.id : null;
		}

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("[PlayGames] signed out");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				double old;
				this.progress.TryGetValue(achievementID, out old);
				this.progress[achievementID] = Math.Max(old, progress);
			}
			Debug.Log("[PlayGames] achievement " + achievementID + " progress " + progress + (ok ? "" : ": not signed in"));
			if (callback != null)
				callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				long old;
				if (!scores.TryGetValue(board, out old) || score > old)
					scores[board] = score;
			}
			Debug.Log("[PlayGames] leaderboard " + board + " score " + score + (ok ? "" : ": not signed in"));
			if (callback != null)
				callback(ok);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[PlayGames] achievements: " + progress.Count + " reported");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[PlayGames] leaderboards: " + scores.Count + " reported");
		}
	}

	/// <summary>The one local player of this machine; Authenticate always succeeds.</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }

		public string userName
		{
			get { return "Local Player"; }
		}

		public string id
		{
			get { return "local-player"; }
		}

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Debug.Log("[PlayGames] signed in as " + userName + " (" + id + ")");
			if (callback != null)
				callback(true);
		}
	}
}
