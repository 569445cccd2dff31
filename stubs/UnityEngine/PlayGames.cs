// Stand-in for Google Play Games (GooglePlayGames) and Unity's Social behind it: sign-in succeeds,
// what is reported is kept, and the leaderboard and achievements screens print it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	// Only for the namespace that Game names.
	internal static class Namespace { }
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		/// <summary>
		/// Does nothing here; the real Activate makes Play Games the active platform behind Social.
		/// </summary>
		public static void Activate() { }

		public void ShowLeaderboardUI(string leaderboardId)
		{
			long score;
			Social.scores.TryGetValue(leaderboardId, out score);
			Debug.Log("Leaderboard " + leaderboardId + ": " + score);
		}
	}
}

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds here, while the real sign-in can report failure.
			authenticated = true;
			callback(authenticated);
		}
	}

	public static class Social
	{
		internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		private static readonly List<string> achievements = new List<string>();

		public static readonly LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = score;
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (progress >= 100.0 && !achievements.Contains(achievementId)) achievements.Add(achievementId);
			callback(localUser.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Achievements: " + string.Join(", ", achievements));
		}
	}
}
