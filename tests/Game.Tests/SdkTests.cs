/*
 * Each test gets a fresh world holding the purchase and social managers, loaded from JSON written
 * into a temporary directory of its own. PlayerPrefs and Google saves are pointed at files under
 * that directory through environment variables before the engine is reset. Tests reach private
 * info objects through reflection and use EngineHost.Wait to run delayed callbacks. Dispose resets
 * the engine and deletes the directory.
 */
using System;
using System.IO;
using System.Reflection;
using OnePF;
using UnityCustom.InAppPurchase;
using UnityCustom.Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's purchase, cloud save and social classes over the SDK stand-ins.
	/// </summary>
	public class SdkTests : IDisposable
	{
		/// <summary>
		/// The item's m_itemId "coins_pack" is the id the purchase test grants and buys, and
		/// leaderboard index 0 in the sign-in test is "bestScore".
		/// </summary>
		private const string WorldJson = @"{
  ""components"": [
    { ""type"": ""InAppPurchaseManager"", ""m_inAppItems"": [""#coins""] },
    { ""type"": ""SocialNetworksManager"",
      ""m_googlePlayServicesInfos"": { ""m_androidSettings"": { ""m_useSocialNetwork"": true, ""m_useCloudSave"": true }, ""m_leaderboardsIds"": [""bestScore""] },
      ""m_facebookInfos"": { ""m_androidSettings"": { ""m_useSocialNetwork"": true } } }
  ],
  ""subAssets"": [
    { ""type"": ""InAppPurchaseItem"", ""id"": ""coins"", ""m_itemId"": ""coins_pack"", ""m_googlePlaySku"": ""com.game.coins_pack"" }
  ]
}";

		/// <summary>
		/// The Guid makes the directory unique. xUnit builds a new instance for each test, so no
		/// two tests share prefs or save files.
		/// </summary>
		private readonly string m_root = Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N"));
		private readonly string m_saves;

		public SdkTests()
		{
			m_saves = Path.Combine(m_root, "saves");
			Directory.CreateDirectory(m_root);
			File.WriteAllText(Path.Combine(m_root, "World.json"), WorldJson);
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, "prefs.json"));
			Environment.SetEnvironmentVariable("GPGS_SAVES_PATH", m_saves);
			EngineHost.Reset();
			EngineHost.ResourcesRoot = m_root;
			// Instantiate is given the prefab that Resources.Load finds as World.json under
			// ResourcesRoot.
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("World"));
			EngineHost.Frame();
		}

		public void Dispose()
		{
			EngineHost.Reset();
			EngineHost.ResourcesRoot = null;
			Directory.Delete(m_root, true);
		}

		private static GooglePlayGamesServicesInfos Google
		{
			// GetField returns null if the private field is renamed, and GetValue on that null
			// then throws NullReferenceException. The field is read on every access, so each call
			// sees the current singleton.
			get { return (GooglePlayGamesServicesInfos)typeof(SocialNetworksManager).GetField("m_googlePlayServicesInfos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SocialNetworksManager.Instance); }
		}

		/// <summary>
		/// Writes the main save as the game does (its open waits 5 s); true once written.
		/// </summary>
		private static bool SaveOnCloud(byte[] data, int playedSeconds)
		{
			bool written = false;
			// The conflict callback is null, so this save never asks about a conflict.
			Google.SaveGame("mainSave", null, (success, read, metadata) => written = success, data, TimeSpan.FromSeconds(playedSeconds), "today");
			// Waiting 6 s gives the 5 s open time to pass. If the callback never runs, written
			// stays false.
			EngineHost.Wait(6f);
			return written;
		}

		[Fact]
		public void PaidPurchaseIsConsumedThenCompleted()
		{
			// A nullable bool makes Assert.True fail when the callback never ran. No Wait follows,
			// so the callback must run before TryPruchaseItem returns.
			bool? completed = null;
			OpenIAB.TestGrantPurchase("coins_pack");
			InAppPurchaseManager.Instance.TryPruchaseItem("coins_pack", (success, item) => completed = success, null, null);
			Assert.True(completed);
		}

		[Fact]
		public void CloudSaveIsRefusedUnderTheMinimumPlayTime()
		{
			// The 120 s used in the other tests is accepted, while 59 s is refused both by the
			// callback and on disk.
			Assert.False(SaveOnCloud(new byte[] { 1 }, 59));
			Assert.False(File.Exists(Path.Combine(m_saves, "mainSave.bin")));
		}

		[Fact]
		public void CloudSaveConflictKeepsTheCopyThePlayerChose()
		{
			SaveOnCloud(new byte[] { 1 }, 120);
			Directory.CreateDirectory(Path.Combine(m_saves, "unmerged"));
			File.WriteAllBytes(Path.Combine(m_saves, "unmerged", "mainSave.bin"), new byte[] { 7, 7 });
			// The meta text gives 300 played seconds and a description for the unmerged copy.
			File.WriteAllText(Path.Combine(m_saves, "unmerged", "mainSave.meta"), "300\nother phone");
			GooglePlayGamesServicesInfos.ConflictData? conflict = null;
			byte[] read = null;
			Google.OpenGameSave("mainSave", data => conflict = data, (success, data, metadata) => read = data);
			EngineHost.Wait(6f);
			// The cloud holds the other phone's copy; this device's own is the unmerged one
			Assert.Equal(300, conflict.Value.original.TotalTimePlayed.TotalSeconds);
			Assert.Equal(120, conflict.Value.unmerged.TotalTimePlayed.TotalSeconds);
			// After false is passed, the read callback gets the bytes { 1 }, which are this
			// device's own 120 s save.
			Google.OnConflictChoiceConfirmed(false);
			Assert.Equal(new byte[] { 1 }, read);
		}

		[Fact]
		public void GoogleSignInThenLeaderboardIsDisplayed()
		{
			bool? signedIn = null;
			bool? shown = null;
			SocialNetworksManager.Instance.LoginToGooglePlayServices(success => signedIn = success);
			// Index 0 selects "bestScore". Both flags are checked with no Wait, so sign-in and
			// display have to finish inside these calls.
			SocialNetworksManager.Instance.TryDisplayGoogleLeaderboard(0, success => shown = success);
			Assert.True(signedIn);
			Assert.True(shown);
		}

		[Fact]
		public void FacebookFeedIsPostedAfterInitAndLogin()
		{
			// The Facebook info object is read by reflection, just as the Google property does it.
			FacebookInfos facebook = (FacebookInfos)typeof(SocialNetworksManager).GetField("m_facebookInfos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SocialNetworksManager.Instance);
			bool? posted = null;
			facebook.Feed(new FacebookFeedInteractionInfos { LinkName = "My run" }, success => posted = success);
			// Only 0.1 s is advanced, so the feed post must report within that time.
			EngineHost.Wait(0.1f);
			Assert.True(posted);
		}
	}
}
