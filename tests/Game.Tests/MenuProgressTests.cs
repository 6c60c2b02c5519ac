/*
 * Some tests build a small World prefab from inline JSON written into the temp folder. Others
 * start the full game to its home screen. The JSON world lets the shop and mission managers be
 * asked for their state right after creation or after a short wait. The full-game tests drive
 * menus through host commands and read the printed screen. Where no menu reaches a state, they set
 * private fields by reflection. The last two tests write their own scene or list JSON and call
 * engine helpers directly.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Menus and progress: walkthrough, stats panel, shop ownership, missions count and popups, scene and list helpers.
	/// </summary>
	public class MenuProgressTests : HostTest
	{
		/// <summary>
		/// Shop families of 1 and 3 items whose first ones are unlocked at start, and missions with no items.
		/// </summary>
		private const string WorldJson = @"{
  ""components"": [
    { ""type"": ""REPlayerPowersManager"", ""m_playerPowers"": [] },
    { ""type"": ""REShopManager"", ""m_shopFamiliesContainer"": ""#shop"" },
    { ""type"": ""REAchievementsManager"", ""m_achievementsFamiliesContainer"": ""#missions"" }
  ],
  ""subAssets"": [
    { ""type"": ""REShopFamiliesContainer"", ""id"": ""shop"", ""m_shopItemFamilies"": [
      { ""familyId"": 1, ""itemFamilyCategory"": ""WORLD"", ""itemsInFamily"": [""#world""], ""saveKey"": ""ShopWorlds"" },
      { ""familyId"": 2, ""itemFamilyCategory"": ""SKINS"", ""itemsInFamily"": [""#skin1"", ""#skin2"", ""#skin3""], ""saveKey"": ""ShopSkins"" } ] },
    { ""type"": ""REShopItem"", ""id"": ""world"", ""m_isUnlockedAtStart"": true },
    { ""type"": ""REShopItem"", ""id"": ""skin1"", ""m_isUnlockedAtStart"": true },
    { ""type"": ""REShopItem"", ""id"": ""skin2"", ""m_isUnlockedAtStart"": true },
    { ""type"": ""REShopItem"", ""id"": ""skin3"", ""m_price"": 100 },
    { ""type"": ""REAchievementsFamiliesContainer"", ""id"": ""missions"", ""m_achievementItemsFamilies"": [
      { ""familyId"": 1, ""m_statsLinkedId"": -1, ""itemsInFamily"": [], ""saveKey"": ""MissionsA"" },
      { ""familyId"": 2, ""m_statsLinkedId"": -1, ""itemsInFamily"": [], ""saveKey"": ""MissionsB"" },
      { ""familyId"": 3, ""m_statsLinkedId"": -1, ""itemsInFamily"": [], ""saveKey"": ""MissionsC"" } ] }
  ]
}";

		/// <summary>
		/// Creates the world; the shop and missions start checking their families one a frame.
		/// </summary>
		private void NewWorld()
		{
			// The JSON goes into m_root and ResourcesRoot points there, so the load below reads
			// this file rather than the game's data.
			File.WriteAllText(Path.Combine(m_root, "World.json"), WorldJson);
			EngineHost.ResourcesRoot = m_root;
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("World"));
		}

		/// <summary>
		/// Missions A, B and C with 2, 1 and 3 missions done.
		/// </summary>
		private static void SixMissionsDone()
		{
			// Each saved value is one below the number of missions done: 1, 0 and 2 give 2, 1 and
			// 3, six in all, as the tests below assert.
			PlayerPrefs.SetInt("MissionsA", 1);
			PlayerPrefs.SetInt("MissionsB", 0);
			PlayerPrefs.SetInt("MissionsC", 2);
		}

		[Fact]
		public void ShopFamilyAskedBeforeItsStartupCheckOwnsItsItemsUnlockedAtStart()
		{
			NewWorld();

			// There is no wait after creation, so the skins family is read before its startup
			// check. Skins 1 and 2 are unlocked at start and skin3 is not.
			Assert.Equal(1, REShopManager.Instance.GetItemFamilyPurchaseStatusById(2));
		}

		[Fact]
		public void SaveImportedWithNothingBoughtKeepsTheItemsUnlockedAtStart()
		{
			NewWorld();
			// A tenth of a second lets the startup checks run before the save is imported.
			EngineHost.Wait(0.1f);

			// The save holds a start tag, then key and value pairs with -1 for both families, then
			// an end tag.
			REShopManager.Instance.WriteSaves(new[] { "<!Shop>", "ShopWorlds", "-1", "ShopSkins", "-1", "</Shop>" });
			Assert.Equal(0, REShopManager.Instance.GetItemFamilyPurchaseStatusById(1));
			Assert.Equal(1, REShopManager.Instance.GetItemFamilyPurchaseStatusById(2));
		}

		[Fact]
		public void MissionsCheckedAtOnceDuringTheirStartupCheckCountThemAll()
		{
			SixMissionsDone();
			NewWorld();

			// Called right after creation, while the startup check is still pending, the check
			// must count all three families: 2 + 1 + 3 = 6.
			REAchievementsManager.Instance.CheckAchievementValidationStatus();
			Assert.Equal(6, REAchievementsManager.Instance.GetCompletedAchievementsCnt());
		}

		[Fact]
		public void MissionFamilyReadBeforeTheStartupCheckReachesItIsCounted()
		{
			SixMissionsDone();
			NewWorld();

			// Reading one family early must not stop the later startup check from counting it, so
			// the total after the wait is still six.
			Assert.Equal(2, REAchievementsManager.Instance.GetItemFamilyValidationStatus(2));
			EngineHost.Wait(0.1f);
			Assert.Equal(6, REAchievementsManager.Instance.GetCompletedAchievementsCnt());
		}

		[Fact]
		public void UnsortedMissionFamilyUnlocksOnlyTheMissionWhoseThresholdIsMet()
		{
			StartToHome();
			// 200 fruits first, then 50
			Array.Reverse(REAchievementsManager.Instance.AchievementItemsFamilies[0].itemsInFamily);
			// A value of 100 lies between the two thresholds, so only the 50 mission may unlock,
			// even with the 200 one checked first.
			REStatsManager.Instance.SetStatsNewValue(6, 100);

			// Capture keeps what validation prints, and each unlock shows there as a [GPGS] line.
			string validated = Capture(REAchievementsManager.Instance.TryValidateMissions);
			Assert.Contains("[GPGS] Achievement CgkIfruit1 unlocked", validated);
			Assert.DoesNotContain("CgkIfruit2", validated);
		}

		[Fact]
		public void ShopEntryResetThenShowingAnotherInAppItemShowsThatItemsPrice()
		{
			StartToHome();
			Run("click ShopButton");
			ARShopMenuItem entry = GameObject.Find("CoinsRow").GetComponent<ARShopMenuItem>();
			Text price = GameObject.Find("CoinsPrice").GetComponent<Text>();
			// A price text is set and the entry is reset, as when the row is reused, so the next
			// InitShopItem has to write its own price.
			entry.SetInAppItemPrice("0,99 EUR");
			entry.ResetObject();

			REShopItem other = UnityEngine.Object.Instantiate(entry.ShopItem);
			// m_price is non-public, so the copy gets 1.99 by reflection. Its price then differs
			// from the one set above.
			typeof(REShopItem).GetField("m_price", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(other, 1.99f);
			entry.InitShopItem(null, null, other, false, (int)ARTextsIDs.BUY, (int)ARTextsIDs.POWER_LEVEL, 0, REShopManager.ShopItemFamilyCategory.MONEY_PACK);
			// The expected text is the new item's 1.99, not the "0,99 EUR" set before the reset.
			Assert.Equal("1.99", price.text);
		}

		[Fact]
		public void WalkthroughOfClicksOnOnePageActionsGoesOnWithNext()
		{
			StartToHome();
			REMenuTutorialContent content = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/Walkthrough/Content")).GetComponent<REMenuTutorialContent>();
			// Open the shop twice, then the welcome pages
			REMenuTutorialContent.SequenceAction openShop = content.m_sequenceActions[1];
			// The sequence becomes three actions, so the step counter runs from 1/3 to 3/3.
			content.m_sequenceActions = new[] { openShop, openShop, content.m_sequenceActions[0] };
			REMenuManager.Instance.DisplayMenuTutorialPanel(null, content, null);

			string first = Run("show");
			Assert.Contains("Canvas/MenuTutorial/TutorialStep: 1/3", first);
			Assert.Contains("Canvas/MenuTutorial/NextButton/NextLabel: OK", first);
			string second = Run("click NextButton", "show");
			Assert.Contains("Canvas/MenuTutorial/TutorialStep: 2/3", second);
			// The second step has opened the shop, whose title is printed alongside the
			// walkthrough.
			Assert.Contains("Shop/ShopTitle: Shop", second);
			Assert.Contains("Canvas/MenuTutorial/TutorialStep: 3/3", Run("click NextButton", "show"));
		}

		[Fact]
		public void StatsPanelWithACategoryLeftWithoutStatsShowsTheOthersAndTicksThePlayTime()
		{
			StartToHome();
			// m_isDisplayed is non-public. Clearing it on every stat of subcategory 1 leaves that
			// category with nothing to show.
			FieldInfo displayed = typeof(REStatsItem).GetField("m_isDisplayed", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (REStatsItem item in (REStatsManager.Instance as ARStatsManager).StatsItems)
			{
				// The missions category
				if (item.m_subCategoryId == 1)
				{
					displayed.SetValue(item, false);
				}
			}

			string stats = Run("click StatsButton", "show");
			Assert.Contains("Time played", stats);
			// The panel stays open through the two seconds and then shows 7 s, so the play time is
			// refreshed while the panel is displayed.
			Assert.Contains("StatValue:  7 s", Run("wait 2", "show"));
		}

		[Fact]
		public void ClickOnTheLastSceneLoadsNoFurtherScene()
		{
			// The scene list below holds only "Last", whose one object, Clicker, carries
			// NextSceneOnClick.
			File.WriteAllText(Path.Combine(m_root, "Last.json"), "{ \"children\": [ { \"name\": \"Clicker\", \"components\": [ { \"type\": \"NextSceneOnClick\" } ] } ] }");
			EngineHost.ResourcesRoot = m_root;
			EngineHost.SetScenes("Last");
			Application.LoadLevel(0);
			// One frame lets the loaded scene's objects start before the tap.
			EngineHost.Frame();

			EngineHost.Tap();
			EngineHost.Wait(0.1f);
			// Clicker still exists after the tap, so no scene replaced this one.
			Assert.NotNull(GameObject.Find("Clicker"));
		}

		[Fact]
		public void CenteringAMiddleItemScrollsTheListHalfway()
		{
			// A 100-wide viewport over 500-wide content leaves 400 of scroll.
			File.WriteAllText(Path.Combine(m_root, "List.json"), "{ \"transform\": { \"type\": \"RectTransform\", \"sizeDelta\": [100, 50] }, \"components\": [ { \"type\": \"ScrollRect\", \"m_content\": \"#Content:RectTransform\" } ], "
				+ "\"children\": [ { \"name\": \"Content\", \"id\": \"Content\", \"transform\": { \"type\": \"RectTransform\", \"sizeDelta\": [500, 50] } } ] }");
			EngineHost.ResourcesRoot = m_root;
			ScrollRect list = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("List")).GetComponent<ScrollRect>();

			// Five items of 100: the third one's centre, 250, is half the list's scroll
			Utils.CenterScrollrectOnItemHorizontal(list, null, 2, 100f);
			// Centring 250 puts the view's left edge at 200, which is half of the 400 scroll
			// range. The value is compared to three decimals.
			Assert.Equal(0.5f, list.horizontalNormalizedPosition, 3);
		}
	}
}
