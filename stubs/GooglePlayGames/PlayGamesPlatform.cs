// Stand-in for the Google Play Games plug-in's PlayGamesPlatform: a local player signs in; scores and achievement
// progress are kept and printed; saved games go to files (FolderSavedGameClient).
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
	/// <summary>
	/// Entry point of Google Play Games services.
	/// </summary>
	public class PlayGamesPlatform
	{
		#region members
		private const string LOCAL_PLAYER_NAME = "Local Player";
		private static PlayGamesPlatform s_instance;
		private readonly PlayGamesClientConfiguration m_configuration;
		private readonly ISavedGameClient m_savedGameClient = new FolderSavedGameClient();
		private bool m_isAuthenticated;
		/// <summary>
		/// Scores reported, by leaderboard id; kept by the service, whatever the client.
		/// </summary>
		private static readonly Dictionary<string, List<long>> s_scores = new Dictionary<string, List<long>>();
		/// <summary>
		/// Progress of each achievement reported, in percent; 100 is unlocked.
		/// </summary>
		private static readonly Dictionary<string, double> s_achievements = new Dictionary<string, double>();
		#endregion

		#region functions
		private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			m_configuration = configuration;
		}

		/// <summary>
		/// The platform, made with the default configuration if none was given.
		/// </summary>
		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Makes the platform with this configuration; ignored when it already has it.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (s_instance == null || !s_instance.m_configuration.Equals(configuration))
			{
				s_instance = new PlayGamesPlatform(configuration);
				return;
			}
			Debug.LogWarning("[GPGS] PlayGamesPlatform already initialized. Ignoring this call.");
		}

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("[GPGS] Activating PlayGamesPlatform");
			return Instance;
		}

		/// <summary>
		/// The saved-game client, when the configuration enabled saved games.
		/// </summary>
		public ISavedGameClient SavedGame
		{
			get { return m_configuration.EnableSavedGames ? m_savedGameClient : null; }
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			m_isAuthenticated = true;
			Debug.Log("[GPGS] Signed in as " + LOCAL_PLAYER_NAME);
			callback(true);
		}

		public bool IsAuthenticated()
		{
			return m_isAuthenticated;
		}

		public void SignOut()
		{
			m_isAuthenticated = false;
			Debug.Log("[GPGS] Signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			List<long> scores;
			if (!s_scores.TryGetValue(board, out scores))
			{
				scores = new List<long>();
				s_scores[board] = scores;
			}
			scores.Add(score);
			Debug.Log("[GPGS] Score " + score + " reported to leaderboard " + board);
			callback(true);
		}

		/// <summary>
		/// Prints the leaderboard: the scores reported to it, best first.
		/// </summary>
		public void ShowLeaderboardUI(string leaderboardId)
		{
			List<long> scores;
			if (!s_scores.TryGetValue(leaderboardId, out scores))
			{
				scores = new List<long>();
			}
			scores.Sort((a, b) => b.CompareTo(a));
			Debug.Log("[GPGS] Leaderboard " + leaderboardId + ": " + (scores.Count == 0 ? "no score" : LOCAL_PLAYER_NAME + " " + string.Join(", ", scores)));
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			double formerProgress;
			s_achievements.TryGetValue(achievementID, out formerProgress);
			s_achievements[achievementID] = Math.Max(formerProgress, progress);
			Debug.Log("[GPGS] Achievement " + achievementID + (progress >= 100.0 ? " unlocked" : " at " + progress + "%"));
			callback(true);
		}

		/// <summary>
		/// Prints the achievements reported and their progress.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Debug.Log("[GPGS] Achievements:" + (s_achievements.Count == 0 ? " none" : string.Empty));
			foreach (KeyValuePair<string, double> achievement in s_achievements)
			{
				Debug.Log("[GPGS]   " + achievement.Key + (achievement.Value >= 100.0 ? " unlocked" : " " + achievement.Value + "%"));
			}
		}
		#endregion
	}
} // namespace GooglePlayGames
