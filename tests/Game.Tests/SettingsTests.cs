/*
 * Player money, the cloud save bytes and end-of-run stats are tested on one world holding all the
 * managers that the save touches. Tests build worlds through NewWorld, sometimes twice. Reusing a
 * prefs file name reloads what was stored, while a new name starts empty. Dispose restores the
 * resources root and prefs path captured when the instance was built, not null.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Player settings, the cloud save file and the end-of-run stats, on a world holding the managers
	/// the game keeps together (settings, shop, missions, stats, tutorials).
	/// </summary>
	public class SettingsTests : IDisposable
	{
		/// <summary>
		/// Stat ids 0, 1, 2 and 102 are read back by GetBestScore, GetGamesCnt and
		/// GetStatsValue(102). Both tutorial managers have 2 tutorials, with indexes 0 and 1.
		/// </summary>
		private const string WorldJson = @"{
  ""components"": [
    { ""type"": ""ARPlayerSettingsManager"" },
    { ""type"": ""SocialNetworksManager"" },
    { ""type"": ""REPlayerPowersManager"", ""m_playerPowers"": [] },
    { ""type"": ""REShopManager"", ""m_shopFamiliesContainer"": ""#shop"" },
    { ""type"": ""REAchievementsManager"", ""m_achievementsFamiliesContainer"": ""#missions"" },
    { ""type"": ""ARStatsManager"", ""m_statsItem"": [""#best"", ""#games"", ""#time"", ""#normalDeaths""] },
    { ""type"": ""RETutorialManager"", ""m_tutorialStatusMainKey"": ""GameTuto-"", ""m_tutorialsCnt"": 2 },
    { ""type"": ""REMenuTutorialManager"", ""m_tutorialStatusMainKey"": ""MenuTuto-"", ""m_tutorialsCnt"": 2 }
  ],
  ""subAssets"": [
    { ""type"": ""REShopFamiliesContainer"", ""id"": ""shop"", ""m_shopItemFamilies"": [
      { ""familyId"": 1, ""itemFamilyCategory"": ""WORLD"", ""itemsInFamily"": [], ""saveKey"": ""ShopWorlds"" } ] },
    { ""type"": ""REAchievementsFamiliesContainer"", ""id"": ""missions"", ""m_achievementItemsFamilies"": [
      { ""familyId"": 1, ""m_statsLinkedId"": -1, ""itemsInFamily"": [], ""saveKey"": ""MissionsRuns"" },
      { ""familyId"": 2, ""m_statsLinkedId"": -1, ""itemsInFamily"": [], ""saveKey"": ""MissionsFood"" } ] },
    { ""type"": ""REStatsItem"", ""id"": ""best"", ""m_id"": 0, ""m_saveKey"": ""StatBest"" },
    { ""type"": ""REStatsItem"", ""id"": ""games"", ""m_id"": 1, ""m_saveKey"": ""StatGames"" },
    { ""type"": ""REStatsItem"", ""id"": ""time"", ""m_id"": 2, ""m_saveKey"": ""StatTime"" },
    { ""type"": ""REStatsItem"", ""id"": ""normalDeaths"", ""m_id"": 102, ""m_saveKey"": ""StatNormalDeaths"" }
  ]
}";

		private readonly string m_root = Path.Combine(Path.GetTempPath(), "i5-settings-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// These field initializers run before any NewWorld changes the values, so Dispose can put
		/// them back.
		/// </summary>
		private readonly string m_resourcesRoot = EngineHost.ResourcesRoot;
		private readonly string m_prefsPath = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");

		public void Dispose()
		{
			EngineHost.Reset();
			EngineHost.ResourcesRoot = m_resourcesRoot;
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", m_prefsPath);
			Directory.Delete(m_root, true);
		}

		/// <summary>
		/// A fresh engine reading PlayerPrefs from that file, and a new world.
		/// </summary>
		private void NewWorld(string prefsFile)
		{
			// CreateDirectory does nothing if the directory exists, so a second call reuses it and
			// rewrites World.json.
			Directory.CreateDirectory(m_root);
			File.WriteAllText(Path.Combine(m_root, "World.json"), WorldJson);
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, prefsFile));
			EngineHost.Reset();
			EngineHost.ResourcesRoot = m_root;
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("World"));
		}

		private static ARPlayerSettingsManager Settings
		{
			get { return REPlayerSettingsManager.Instance as ARPlayerSettingsManager; }
		}

		[Fact]
		public void MoneyAddedAndSpentSurvivesANewPlayerPrefsLoad()
		{
			NewWorld("prefs.json");
			Settings.AddMoney(120);
			Settings.AddMoney(-45);

			NewWorld("prefs.json");

			// After reloading the same prefs file, 120 - 45 = 75.
			Assert.Equal(75, Settings.GetMoney());
		}

		[Fact]
		public void CloudSaveRestoresShopMissionsStatsAndTutorials()
		{
			NewWorld("saved.json");
			PlayerPrefs.SetInt("ShopWorlds", 0);
			PlayerPrefs.SetInt("MissionsRuns", 2);
			// Stats are initialized before a value is set on them.
			REStatsManager.Instance.Init();
			REStatsManager.Instance.SetStatsNewValue(0, 420);
			RETutorialManager.Instance.OnTutorialCompleted(1);
			REMenuTutorialManager.Instance.OnTutorialCompleted(0);
			byte[] save = Settings.ReadSavesBytes();

			// restored.json is a new, empty prefs file. Every value checked below must therefore
			// come from the save bytes.
			NewWorld("restored.json");
			Settings.WriteSavesBytes(save);

			Assert.Equal(0, REShopManager.Instance.GetItemFamilyPurchaseStatusById(1));
			// The argument is the family index, not familyId. Index 0 is the family saved under
			// MissionsRuns, set to 2 above.
			Assert.Equal(2, REAchievementsManager.Instance.GetItemFamilyValidationStatus(0));
			// A mission family never validated stays so, not level 0.
			Assert.Equal(REAchievementsManager.NO_MISSIONS_VALIDATED, REAchievementsManager.Instance.GetItemFamilyValidationStatus(1));
			Assert.Equal(420, REStatsManager.Instance.GetBestScore());
			Assert.True(RETutorialManager.Instance.WasTutorialCompleted(1));
			Assert.False(RETutorialManager.Instance.WasTutorialCompleted(0));
			Assert.True(REMenuTutorialManager.Instance.WasTutorialCompleted(0));
		}

		[Fact]
		public void GameEndRaisesTheBestScoreOnlyWhenBeaten()
		{
			NewWorld("prefs.json");
			ARStatsManager stats = REStatsManager.Instance as ARStatsManager;

			// Food values of 300, 120 and 500 give a best of 300 and then 500. Money reaches 300 +
			// 120 + 500 = 920, deaths reach 2 + 1 + 0 = 3, and there are 3 games.
			EndRun(stats, 300, 2);
			EndRun(stats, 120, 1);
			Assert.Equal(300, stats.GetBestScore());

			EndRun(stats, 500, 0);
			Assert.Equal(500, stats.GetBestScore());
			Assert.Equal(3, stats.GetGamesCnt());
			Assert.Equal(3, stats.GetStatsValue(102));
			Assert.Equal(920, Settings.GetMoney());
		}

		private static void EndRun(ARStatsManager stats, int food, int normalDeaths)
		{
			// The object returned here is the run data that OnGameEnd reads, so it is filled in
			// between the two calls.
			ARStatsManager.InGameStatsData run = stats.ResetInGameData();
			run.m_lastGameFood = food;
			// Deaths are stored per gameplay type, indexed by the enum cast to int. Only NORMAL
			// feeds stat 102.
			run.m_worldStats[(int)ARInGameManager.GameplayTypes.NORMAL].deaths = normalDeaths;
			stats.OnGameEnd();
		}
	}
}
