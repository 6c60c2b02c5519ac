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
			HostCommands.Start();

			// Missions validated before signing in reach the Google account
			Assert.Contains("[GPGS] Achievement CgkIfruit1 unlocked", Run("wait 5", "click CloseRewardButton"));

			string bought = Run("click ShopButton", "click BuyWorldButton", "show");
			Assert.Contains("AchievementPopup(Clone)/AchievementTitle: Explorer", bought);
			Assert.Contains("AchievementPopup(Clone)/AchievementReward: + 50", bought);
			Assert.Contains("Canvas/Common/Money: 50 t", bought);
			Assert.Contains("[GPGS] Achievement CgkIexplorer unlocked", bought);

			Assert.DoesNotContain("AchievementPopup", Run("wait 5", "show"));
		}

		[Fact]
		public void CloudSaveWrittenOnResumeIsLoadedBackAfterTheConflictPopup()
		{
			PlayerPrefs.SetInt("Stats-Time", 120);
			PlayerPrefs.SetInt("Stats-BestScore", 4200);
			StartToHome();
			// Back from the background in the menu, past the 30 s between saves
			Run("wait 30");
			EngineHost.SetPause(true);
			EngineHost.SetPause(false);
			Assert.Contains("[GPGS] Saved game mainSave committed", Run("wait 6"));

			// On a new phone, that save could not be merged with an older one in the cloud
			string saves = Path.Combine(m_root, "saves");
			Directory.CreateDirectory(Path.Combine(saves, "unmerged"));
			File.Move(Path.Combine(saves, "mainSave.bin"), Path.Combine(saves, "unmerged", "mainSave.bin"));
			File.Move(Path.Combine(saves, "mainSave.meta"), Path.Combine(saves, "unmerged", "mainSave.meta"));
			File.WriteAllText(Path.Combine(saves, "mainSave.bin"), "<!stats>\nStats-BestScore\n10\n</Stats>\n");
			File.WriteAllText(Path.Combine(saves, "mainSave.meta"), "60\nolder phone");
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, "new-prefs.json"));
			EngineHost.Reset();
			StartToHome();

			string popup = Run("wait 5", "show");
			Assert.Contains("Canvas/CloudSave/CloudGameTime: 00:01:00", popup);
			Assert.Contains("Canvas/CloudSave/LocalGameTime: 00:02:", popup);
			string stats = Run("click LocalSaveButton", "click StatsButton", "show");
			Assert.DoesNotContain("Canvas/CloudSave", stats);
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
			int score = game.LastGameStatsData.m_lastGameFood;
			Assert.True(score > 0);

			string menu = Run("click HomeButton", "wait 3", "click LeaderboardButton");
			Assert.Matches(@"Leaderboard CgkIbestscore: Local Player [\d, ]*\b" + score + @"\b", menu);
			Assert.DoesNotContain("[GPGS] Saved game mainSave committed", menu);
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
