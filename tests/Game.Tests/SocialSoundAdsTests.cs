/*
 * Tests the social network manager, the sound mixer and rewarded video ads on a world built from
 * JSON, without the host's command loop. xUnit creates a new instance for each test, so each test
 * gets its own temporary folder holding World.json and a cloud save folder. NewDevice rebuilds the
 * engine on an empty PlayerPrefs file but keeps that cloud folder, so a save written by one
 * "device" can be read by the next. QueueProbe exposes the protected task queue of a social
 * network, and Volume reads mixer parameters through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityCustom.Ads;
using UnityCustom.Social;
using UnityCustom.Sounds;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Social networks (task queue, Google cloud save), the sound mixer and rewarded videos, on a world
	/// holding the managers the game keeps together.
	/// </summary>
	public class SocialSoundAdsTests : IDisposable
	{
		/// <summary>
		/// Components point at sub-assets by "#" plus their id. Stat ids 0, 1 and 2 are best score,
		/// games played and play time. Mixer 0 is sound effects, default -5, and mixer 1 is music,
		/// default -10, which the Volume indexes rely on.
		/// </summary>
		private const string WorldJson = @"{
  ""components"": [
    { ""type"": ""ARPlayerSettingsManager"" },
    { ""type"": ""ARSocialNetworkManager"", ""m_googlePlayServicesInfos"": {
      ""m_androidSettings"": { ""m_useSocialNetwork"": true, ""m_useCloudSave"": true }, ""m_leaderboardsIds"": [""best""] } },
    { ""type"": ""REPlayerPowersManager"", ""m_playerPowers"": [] },
    { ""type"": ""REShopManager"", ""m_shopFamiliesContainer"": ""#shop"" },
    { ""type"": ""REAchievementsManager"", ""m_achievementsFamiliesContainer"": ""#missions"" },
    { ""type"": ""ARStatsManager"", ""m_statsItem"": [""#best"", ""#games"", ""#time""] },
    { ""type"": ""RESoundMixingManager"", ""m_mainMusicMixerIdx"": 1, ""m_gameLinkedAudioMiwerGroupsIds"": [], ""m_audioMixersInfo"": [
      { ""audioMixer"": ""#sfx"", ""m_volumeParameterName"": ""FxVolume"", ""defaultVolume"": -5 },
      { ""audioMixer"": ""#music"", ""m_volumeParameterName"": ""MusicVolume"", ""defaultVolume"": -10 } ] },
    { ""type"": ""AdsManager"", ""m_adPluginsSettings"": [""#heyzap""] }
  ],
  ""subAssets"": [
    { ""type"": ""REShopFamiliesContainer"", ""id"": ""shop"", ""m_shopItemFamilies"": [] },
    { ""type"": ""REAchievementsFamiliesContainer"", ""id"": ""missions"", ""m_achievementItemsFamilies"": [] },
    { ""type"": ""REStatsItem"", ""id"": ""best"", ""m_id"": 0, ""m_saveKey"": ""StatBest"" },
    { ""type"": ""REStatsItem"", ""id"": ""games"", ""m_id"": 1, ""m_saveKey"": ""StatGames"" },
    { ""type"": ""REStatsItem"", ""id"": ""time"", ""m_id"": 2, ""m_saveKey"": ""StatTime"" },
    { ""type"": ""AudioMixer"", ""id"": ""sfx"" },
    { ""type"": ""AudioMixer"", ""id"": ""music"" },
    { ""type"": ""HeyzapAdsSettings"", ""id"": ""heyzap"", ""m_androidSettings"": { ""m_usePlugin"": true, ""m_useForVideoAds"": true } }
  ]
}";

		/// <summary>
		/// A fresh GUID keeps each test's folder apart from other runs.
		/// </summary>
		private readonly string m_root = Path.Combine(Path.GetTempPath(), "i6-social-" + Guid.NewGuid().ToString("N"));

		public SocialSoundAdsTests()
		{
			Directory.CreateDirectory(m_root);
			File.WriteAllText(Path.Combine(m_root, "World.json"), WorldJson);
			// Points cloud saves at a folder inside the test root, so they live as long as the
			// test and outlast NewDevice's resets.
			Environment.SetEnvironmentVariable("GPGS_SAVES_PATH", Path.Combine(m_root, "cloud"));
		}

		public void Dispose()
		{
			// Resets the engine before deleting the folder it loaded World.json from.
			EngineHost.Reset();
			EngineHost.ResourcesRoot = null;
			Environment.SetEnvironmentVariable("GPGS_SAVES_PATH", null);
			// Deletes recursively, including cloud saves and every PlayerPrefs file NewDevice
			// made.
			Directory.Delete(m_root, true);
		}

		/// <summary>
		/// A fresh engine on a new PlayerPrefs file: a device that never ran the game.
		/// </summary>
		private ARSocialNetworkManager NewDevice()
		{
			// A never-used file name means empty PlayerPrefs, while GPGS_SAVES_PATH still points
			// at the same cloud folder.
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, Guid.NewGuid().ToString("N") + ".json"));
			EngineHost.Reset();
			EngineHost.ResourcesRoot = m_root;
			// Loads World.json from ResourcesRoot, so the world's managers become the singletons
			// fetched below.
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("World"));
			ARSocialNetworkManager social = SocialNetworksManager.Instance as ARSocialNetworkManager;
			social.Init();
			// Only the social and sound managers are initialised here, so tests that need stats or
			// ads call Init on those managers themselves.
			SoundMixingManager.Instance.Init();
			return social;
		}

		/// <summary>
		/// Reaches the queue a network runs its waiting tasks from.
		/// </summary>
		private class QueueProbe : SocialNetworkInfos
		{
			/// <summary>
			/// Task types in the order TryLaunchPendingTask took them.
			/// </summary>
			public readonly List<int> m_launched = new List<int>();
			public override void Init() {}
			public override void Login(Action<bool> onLoginCompleted) {}
			public override void Logout() {}
			public override void SendScore(long score, int leaderboardIdx, Action<bool> onScoreSent) {}
			/// <summary>
			/// Drains the whole queue at once instead of running tasks, recording each type. The
			/// null check covers a queue that was never created.
			/// </summary>
			protected override void TryLaunchPendingTask()
			{
				while (m_tasksQueue != null && m_tasksQueue.Count > 0)
				{
					m_launched.Add(DequeueLastTask().m_taskType);
				}
			}
			public void Add(int type) { AddTask(new PendingSocialTaskInfo(type, null)); }
			public void Insert(int type) { InsertTaskAtStart(new PendingSocialTaskInfo(type, null)); }
			public void Remove(int type) { RemoveTask(type); }
			public void Launch() { TryLaunchPendingTask(); }
		}

		[Fact]
		public void CloudStepsInsertedAtStartRunBeforeOlderTasksAndFailureDropsThemAll()
		{
			const int LEADERBOARD = (int)GooglePlayGamesServicesInfos.GooglePendingOperation.DISPLAY_LEADERBOARD;
			const int OPEN = (int)GooglePlayGamesServicesInfos.GooglePendingOperation.OPEN_SAVED_GAMES;
			const int READ = (int)GooglePlayGamesServicesInfos.GooglePendingOperation.READ_SAVED_GAME;
			QueueProbe queue = new QueueProbe();

			// As ReadSavedGame while signed out: READ then OPEN at the front, behind older work.
			queue.Add(LEADERBOARD);
			queue.Insert(READ);
			queue.Insert(OPEN);
			queue.Launch();
			// Both front inserts run before the older leaderboard task, and the last one inserted
			// runs first.
			Assert.Equal(new[] { OPEN, READ, LEADERBOARD }, queue.m_launched);

			// As a failed open: every step of that type goes, the rest stays in order.
			queue.m_launched.Clear();
			queue.Add(READ);
			queue.Add(LEADERBOARD);
			queue.Add(READ);
			// Removing by type drops both READ entries and leaves the leaderboard task.
			queue.Remove(READ);
			queue.Launch();
			Assert.Equal(new[] { LEADERBOARD }, queue.m_launched);
		}

		[Fact]
		public void CloudSaveWrittenOnOneDeviceIsReadBackOnANewOne()
		{
			ARSocialNetworkManager social = NewDevice();
			REStatsManager.Instance.Init();
			REStatsManager.Instance.SetStatsNewValue(0, 420);
			REStatsManager.Instance.SetStatsNewValue(2, 3600);
			// Stat 0 is the best score (420) and stat 2 the play time (3600).
			Assert.True(social.TrySaveGameOnGoogleCloud());
			// The open waits 5 s before the saved game client is used.
			EngineHost.Wait(6f);

			social = NewDevice();
			bool? success = null, written = null;
			// The callback gets two flags, and both must be true after the wait.
			Assert.True(social.TryOpenGoogleCloudSave((s, w) => { success = s; written = w; }));
			EngineHost.Wait(6f);

			Assert.True(success);
			Assert.True(written);
			// The second device's empty prefs could only get 420 from the cloud save.
			Assert.Equal(420, REStatsManager.Instance.GetBestScore());
		}

		[Fact]
		public void CloudSaveIsRefusedOnceThePlayerTurnedGoogleDown()
		{
			ARSocialNetworkManager social = NewDevice();
			social.SetUserAllowedGooglePlayServices(false);

			bool? success = null;
			Assert.False(social.TryOpenGoogleCloudSave((s, w) => success = s));
			// Because success starts as null, this only passes if the refusal calls the callback
			// with false right away, without waiting.
			Assert.False(success);
			Assert.False(social.TrySaveGameOnGoogleCloud());
		}

		[Fact]
		public void MutedMusicIsKeptAndSetsTheMusicMixerVolume()
		{
			NewDevice();
			SoundMixingManager mixer = SoundMixingManager.Instance;

			mixer.OnMusicMute(true);

			Assert.True(mixer.IsMusicMute);
			Assert.False(mixer.IsSoundFxMute);
			// Only the music mixer is touched: the effects volume was never set, so Volume returns
			// null.
			Assert.Equal(SoundMixingManager.C_MUTED_VOLUME, Volume(1, "MusicVolume"));
			Assert.Null(Volume(0, "FxVolume"));

			mixer.OnMusicMute(false);
			// Unmuting restores the music default of -10 from the world JSON.
			Assert.Equal(-10f, Volume(1, "MusicVolume"));
		}

		[Fact]
		public void RewardedVideoReportsFinishedAndLeavesThePlayersMuteAsItWas()
		{
			NewDevice();
			SoundMixingManager mixer = SoundMixingManager.Instance;
			mixer.OnMusicMute(true);
			AdsManager.Instance.Init();

			AdShowResult? result = null;
			// With no wait between them, the callback has already reported FINISHED when the call
			// returns.
			Assert.True(AdsManager.Instance.TryDisplayVideoAd(r => result = r));

			Assert.Equal(AdShowResult.FINISHED, result);
			// The ad muted both for its show, then unmuted only what the player had not muted.
			Assert.True(mixer.IsMusicMute);
			Assert.False(mixer.IsSoundFxMute);
			// Unlike in the mute test, the effects volume is now set: after its show the ad put it
			// back to the default of -5.
			Assert.Equal(-5f, Volume(0, "FxVolume"));
			// The time scale is back to 1 after the ad.
			Assert.Equal(1f, Time.timeScale);
		}

		/// <summary>
		/// The volume parameter of the world's mixer 0 (sound effects) or 1 (music), null when never set.
		/// </summary>
		private static float? Volume(int mixerIdx, string parameter)
		{
			// The mixer array is private, so reflection reads it. Its order is that of
			// m_audioMixersInfo in the world JSON.
			AudioMixerInfo[] mixers = (AudioMixerInfo[])typeof(SoundMixingManager).GetField("m_audioMixersInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SoundMixingManager.Instance);
			float value;
			// GetFloat returns false for a parameter never set, which becomes null here.
			return mixers[mixerIdx].audioMixer.GetFloat(parameter, out value) ? value : (float?)null;
		}
	}
}
