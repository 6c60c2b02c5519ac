/*
 * Drives the started game through the host's text commands and checks what they return: the screen
 * dump from "show" and the log lines of the Google Play Games and Facebook calls. Each test sets
 * PlayerPrefs before the game starts, so the game loads those values as saved progress.
 * SaveOnResume builds a cloud save that the next tests reopen, either on a fresh PlayerPrefs file
 * or beside a conflicting save.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Google, Facebook and missions jobs of the menu, through the host's commands.
	/// </summary>
	public class SocialJobsTests : HostTest
	{
		[Fact]
		public void MissionDoneByAPurchaseShowsItsPopupPaysAndUnlocksItOnGoogle()
		{
			PlayerPrefs.SetInt("Settings-Money", 500);
			PlayerPrefs.SetInt("Mission-Fruit", 0);
			// Started only after the prefs are set, so 500 coins and a fruit mission at 0 are what
			// the game loads.
			HostCommands.Start();

			// Missions validated before signing in reach the Google account
			Assert.Contains("[GPGS] Achievement CgkIfruit1 unlocked", Run("wait 5", "click CloseRewardButton"));

			string bought = Run("click ShopButton", "click BuyWorldButton", "show");
			Assert.Contains("AchievementPopup(Clone)/AchievementTitle: Explorer", bought);
			Assert.Contains("AchievementPopup(Clone)/AchievementReward: + 50", bought);
			// The player starts with 500 and the popup shows a reward of + 50, so 50 left means
			// the purchase took all 500 before the reward was added.
			Assert.Contains("Canvas/Common/Money: 50 t", bought);
			Assert.Contains("[GPGS] Achievement CgkIexplorer unlocked", bought);

			// Five seconds later the popup has closed on its own.
			Assert.DoesNotContain("AchievementPopup", Run("wait 5", "show"));
		}

		/// <summary>
		/// Plays 2 minutes to a best score of 4200 and 777 coins, then saves on the cloud when back from the
		/// background in the menu, past the 30 s between saves.
		/// </summary>
		private static void SaveOnResume()
		{
			PlayerPrefs.SetInt("Stats-Time", 120);
			PlayerPrefs.SetInt("Stats-BestScore", 4200);
			PlayerPrefs.SetInt("Settings-Money", 777);
			StartToHome();
			Run("wait 30");
			// Pausing then resuming is the return from the background that triggers the save.
			EngineHost.SetPause(true);
			EngineHost.SetPause(false);
			// The 6 s wait covers the 5 s delay before the saved game client is used.
			Assert.Contains("[GPGS] Saved game mainSave committed", Run("wait 6"));
		}

		[Fact]
		public void CloudSaveOpenedAtTheStartOfANewPhoneShowsItsBestScoreAndMoneyAfterTheRestart()
		{
			SaveOnResume();
			// A new PlayerPrefs file makes the restart a phone that never ran the game, so 4200
			// and 777 can only come from the cloud.
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, "new-prefs.json"));
			EngineHost.Reset();
			StartToHome();

			Assert.Contains("Canvas/Confirmation/ConfirmationTitle: Save loaded", Run("wait 2", "show"));
			string menu = Run("click ConfirmButton", "wait 3", "show");
			Assert.Contains("Canvas/Common/BestScore: 4200 t", menu);
			Assert.Contains("Canvas/Common/Money: 777 t", menu);
		}

		[Fact]
		public void CloudSaveConflictKeepsThisPhonesProgressWhenChosen()
		{
			SaveOnResume();
			// Another phone's older save reached the cloud and could not be merged with this one's
			string unmerged = Path.Combine(m_root, "saves", "unmerged");
			Directory.CreateDirectory(unmerged);
			File.WriteAllText(Path.Combine(unmerged, "mainSave.bin"), "<!stats>\nStats-BestScore\n10\n</Stats>\n");
			// 60 is the cloud save's play time in seconds, shown below as 00:01:00.
			File.WriteAllText(Path.Combine(unmerged, "mainSave.meta"), "60\nolder phone");
			EngineHost.Reset();
			StartToHome();

			string popup = Run("wait 2", "show");
			Assert.Contains("Canvas/CloudSave/CloudGameTime: 00:01:00", popup);
			// Only hours and minutes are checked, since the local 120 s may have grown by a few
			// seconds of play.
			Assert.Contains("Canvas/CloudSave/LocalGameTime: 00:02:", popup);
			string stats = Run("click LocalSaveButton", "click StatsButton", "show");
			Assert.DoesNotContain("Canvas/CloudSave", stats);
			Assert.DoesNotContain("Canvas/Confirmation", stats);
			// Choosing the local save keeps 4200 over the cloud's 10.
			Assert.Contains("StatValue: 4200", stats);
		}

		[Fact]
		public void GameEndedReachesTheLeaderboardAndTheCloudSaveBackInTheMenu()
		{
			PlayerPrefs.SetInt("Stats-Time", 120);
			StartToHome();
			Run("click PlayButton", "wait 3");
			ARInGameManager game = REIInGameManager.Instance as ARInGameManager;
			game.OnGameEnd();
			Run("wait 2", "click NoThanksButton");
			// The run's food count is the score sent to the leaderboard.
			int score = game.LastGameStatsData.m_lastGameFood;
			Assert.True(score > 0);

			string menu = Run("click HomeButton", "wait 3", "click LeaderboardButton");
			// The \b on each side matches the score as a whole number among the digits, commas and
			// spaces after the player name, so 42 does not match inside 4200.
			Assert.Matches(@"Leaderboard CgkIbestscore: Local Player [\d, ]*\b" + score + @"\b", menu);
			Assert.DoesNotContain("[GPGS] Saved game mainSave committed", menu);
			// The save comes only once the 30 s gap between saves has passed, hence 31 s.
			Assert.Contains("[GPGS] Saved game mainSave committed", Run("wait 31"));
		}

		[Fact]
		public void ShareButtonPostsOnFacebook()
		{
			StartToHome();

			Assert.Contains("[Facebook] Feed post: {\"to\":\"\",\"link\":\"https://play.google.com/store/apps/details?id=com.animoys\",\"name\":\"Join my group run!\"", Run("click ShareButton", "wait 0.1"));
		}
	}
}
