/*
 * Tests cover ads, Google cloud saves, localization and the debug text area. Each test loads only
 * the small world it needs from a shared set of JSON resources. The constructor writes every world
 * to a temporary directory and points PlayerPrefs and saves there, but instantiates nothing.
 * Private and static members are read or changed through reflection where the public surface gives
 * no access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityCustom;
using UnityCustom.Ads;
using UnityCustom.Localization;
using UnityCustom.Social;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Services: rewarded videos, Google cloud saves, localization and the debug text area, each on a small world
	/// of its own.
	/// </summary>
	public class ServicesTests : IDisposable
	{
		/// <summary>
		/// The id is filled in with string.Replace. string.Format would throw a FormatException on
		/// the JSON's literal braces.
		/// </summary>
		private const string Heyzap = @"{ ""type"": ""HeyzapAdsSettings"", ""id"": ""{0}"", ""m_androidSettings"": { ""m_usePlugin"": true, ""m_useForVideoAds"": true } }";

		/// <summary>
		/// Each key becomes "&lt;key&gt;.json" and is loaded under that name. "English" and
		/// "French" are the text containers named by textContainerPath, which is why the resource
		/// path is empty. A "#Name:Component" reference points at a component on the same object.
		/// </summary>
		private static readonly Dictionary<string, string> s_worlds = new Dictionary<string, string>
		{
			{ "Ad", @"{ ""components"": [ { ""type"": ""AdsManager"", ""m_adPluginsSettings"": [""#first""] } ], ""subAssets"": [ " + Heyzap.Replace("{0}", "first") + " ] }" },
			{ "Ads", @"{ ""components"": [ { ""type"": ""AdsManager"", ""m_adPluginsSettings"": [""#first"", ""#second""] } ], ""subAssets"": [ "
				+ Heyzap.Replace("{0}", "first") + ", " + Heyzap.Replace("{0}", "second") + " ] }" },
			{ "Social", @"{ ""components"": [ { ""type"": ""SocialNetworksManager"",
				""m_googlePlayServicesInfos"": { ""m_androidSettings"": { ""m_useSocialNetwork"": true, ""m_useCloudSave"": true }, ""m_leaderboardsIds"": [""best""] } } ] }" },
			{ "Texts", @"{ ""components"": [ { ""type"": ""ARPlayerSettingsManager"" }, { ""type"": ""LocalizationManager"", ""m_textsContainersResourcePath"": """", ""m_idsValues"": [1],
				""m_textContainers"": [ { ""textContainerPath"": ""English"", ""mainLanguage"": ""English"", ""supportedLanguages"": [] },
				{ ""textContainerPath"": ""French"", ""mainLanguage"": ""French"", ""supportedLanguages"": [] } ] } ] }" },
			{ "English", @"{ ""type"": ""LocalizedTextsContainer"", ""m_strings"": [ { ""m_id"": 1, ""m_string"": ""Play"" } ] }" },
			{ "French", @"{ ""type"": ""LocalizedTextsContainer"", ""m_strings"": [ { ""m_id"": 1, ""m_string"": ""Jouer"" } ] }" },
			{ "Label", @"{ ""name"": ""Label"", ""components"": [ { ""type"": ""Text"", ""enabled"": false }, { ""type"": ""LocalizedUIText"", ""m_text"": ""#Label:Text"", ""m_stringID"": -1 } ] }" },
			{ "Debug", @"{ ""name"": ""Debug"", ""components"": [ { ""type"": ""CanvasGroup"" }, { ""type"": ""DebugLogTextArea"", ""m_canvasGroup"": ""#Debug:CanvasGroup"", ""m_displayAtStart"": false } ] }" }
		};

		private readonly string m_root = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N"));

		public ServicesTests()
		{
			Directory.CreateDirectory(m_root);
			foreach (KeyValuePair<string, string> world in s_worlds)
			{
				File.WriteAllText(Path.Combine(m_root, world.Key + ".json"), world.Value);
			}
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, "prefs.json"));
			Environment.SetEnvironmentVariable("GPGS_SAVES_PATH", Path.Combine(m_root, "saves"));
			EngineHost.Reset();
			// Unlike SdkTests, no world is created here, so each test starts with an empty engine
			// until it calls Load.
			EngineHost.ResourcesRoot = m_root;
		}

		public void Dispose()
		{
			EngineHost.Reset();
			EngineHost.ResourcesRoot = null;
			Directory.Delete(m_root, true);
		}

		private static GameObject Load(string world)
		{
			return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(world));
		}

		private static T Field<T>(Type type, string name, object owner)
		{
			// The flags cover both instance and static fields, and owner is null for a static one.
			// A wrong T throws InvalidCastException.
			return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).GetValue(owner);
		}

		[Fact]
		public void EvenlySpreadVideosGoToEachPluginFlaggedForVideoInTurn()
		{
			Load("Ads");
			// Init is called explicitly after the world is loaded, before any display.
			AdsManager.Instance.Init();

			Assert.True(AdsManager.Instance.TryDisplayVideoAd(result => {}));
			Assert.True(AdsManager.Instance.TryDisplayVideoAd(result => {}));

			AdsPluginSettings[] plugins = Field<AdsPluginSettings[]>(typeof(AdsManager), "m_adPluginsSettings", AdsManager.Instance);
			// Two plays give a count of 1 each, not 2 and 0. This shows the plays alternate
			// between the two plugins.
			Assert.Equal(1, plugins[0].VideoAdsShownCnt);
			Assert.Equal(1, plugins[1].VideoAdsShownCnt);
		}

		[Fact]
		public void FetchFailingAfterAWatchedVideoGivesTheGameNoSecondResult()
		{
			Load("Ad");
			AdsManager.Instance.Init();
			List<AdShowResult> results = new List<AdShowResult>();
			Assert.True(AdsManager.Instance.TryDisplayVideoAd(results.Add));

			// The next video's fetch fails, as when the SDK cannot be reached.
			FieldInfo started = typeof(HeyzapAds).GetField("s_isStarted", BindingFlags.Static | BindingFlags.NonPublic);
			// Flipping this static to false makes the next availability check fail its fetch. It
			// is set back right away because the static outlives this test instance and would
			// otherwise affect later tests.
			started.SetValue(null, false);
			AdsManager.Instance.IsVideoAdAvailable(true);
			started.SetValue(null, true);

			// Only the FINISHED result from the watched video is expected. The failed fetch must
			// not add a second one.
			Assert.Equal(new[] { AdShowResult.FINISHED }, results);
		}

		[Fact]
		public void CloudReadOfTheSaveThisPhoneWroteReturnsItsData()
		{
			Load("Social");
			GooglePlayGamesServicesInfos google = Field<GooglePlayGamesServicesInfos>(typeof(SocialNetworksManager), "m_googlePlayServicesInfos", SocialNetworksManager.Instance);
			bool written = false;
			google.SaveGame("mainSave", null, (success, data, metadata) => written = success, new byte[] { 4, 2 }, TimeSpan.FromSeconds(120), "today");
			EngineHost.Wait(6f);
			Assert.True(written);
			// As the game records once its save is written
			google.LastSaveGameTime = 120;

			bool? read = null;
			byte[] readData = null;
			google.ReadSavedGame("mainSave", null, (success, data, metadata) => { read = success; readData = data; });
			// Like the write, the read waits 6 s for its delayed callback.
			EngineHost.Wait(6f);

			Assert.True(read);
			Assert.Equal(new byte[] { 4, 2 }, readData);
		}

		[Fact]
		public void LanguageChangedWhileNoTextIsShownGivesTheNewLanguagesTexts()
		{
			Load("Texts");
			// With no language set, GetString(1) reads the English container.
			Assert.Equal("Play", LocalizationManager.Instance.GetString(1));

			(REPlayerSettingsManager.Instance as ARPlayerSettingsManager).SetLanguage(SystemLanguage.French);
			// ChangeLanguage runs after SetLanguage, so the French container is used on the next
			// GetString.
			LocalizationManager.Instance.ChangeLanguage();

			Assert.Equal("Jouer", LocalizationManager.Instance.GetString(1));
		}

		[Fact]
		public void HiddenLabelGivenATextToForceDisplayIsShown()
		{
			LocalizedUIText label = Load("Label").GetComponent<LocalizedUIText>();

			// The Text starts disabled in the Label world and m_stringID is -1. Passing true is
			// what enables it here.
			label.RefreshText("42 s", true);

			Text text = label.GetComponent<Text>();
			Assert.True(text.enabled);
			Assert.Equal("42 s", text.text);
		}

		[Fact]
		public void DebugTextAreaHiddenAtStartIsFoundAndTheToggleShowsIt()
		{
			Load("Debug");
			DebugLogTextArea area = DebugLogTextArea.Instance;
			Assert.NotNull(area);
			CanvasGroup group = area.GetComponent<CanvasGroup>();
			// An alpha of 0 shows that m_displayAtStart false hid the area, even though Instance
			// still found it.
			Assert.Equal(0f, group.alpha);

			area.ToggleDisplay();

			Assert.Equal(1f, group.alpha);
		}
	}
}
