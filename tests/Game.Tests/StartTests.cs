/*
 * Starts the game through HostCommands.Start or StartToHome and drives the menu with text
 * commands. The tests check the screen dump, where each line is a hierarchy path, a colon and the
 * shown text, and the state that manager singletons report. PlayerPrefs set before a start act as
 * saved progress. EngineHost.Reset restarts the game while the saved settings persist.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game as host/ starts it: the splash scene and Assets/Resources up to the menu, then the menu
	/// jobs through the host's commands.
	/// </summary>
	public class StartTests : HostTest
	{
		[Fact]
		public void StartShowsHomePanelWithMoneyAndDailyRewardsAndRemovesSplash()
		{
			PlayerPrefs.SetInt("Settings-Money", 120);
			// Waiting 5 s lets the splash scene finish and hand over to the menu.
			HostCommands.Start();
			string screen = Run("wait 5", "show");

			Assert.Contains("Canvas/Home/PlayButton/PlayLabel: Play", screen);
			Assert.Contains("Canvas/Common/Money: 120 t", screen);
			Assert.Contains("DailyRewardPopup(Clone)/Day1/Day1Reward: 50 t", screen);
			// The splash manager object is destroyed, not just hidden.
			Assert.Null(UnityEngine.Object.FindObjectOfType<RESplashScreenManager>());
			Assert.DoesNotContain("Splash", screen);

			Assert.DoesNotContain("DailyRewardPopup", Run("click CloseRewardButton", "show"));
		}

		[Fact]
		public void MenuButtonsOpenPanelsAndBackOnHomeAsksToQuit()
		{
			StartToHome();

			// The panel a run's pause or result screen asks for
			(REMenuManager.Instance as ARMenuManager).TryDisplayPanelOnSceneLoaded((int)REMenuManager.MenuPanels.SHOP);
			Assert.Contains("Canvas/Shop/ShopTitle", Run("show"));
			Assert.DoesNotContain("Canvas/Shop", Run("back", "show"));

			Assert.Contains("StatTitle: Games played", Run("click StatsButton", "show"));
			string missions = Run("click MissionsButton", "show");
			Assert.Contains("Canvas/Missions/MissionsScroll/MissionsContent/MissionItem(Clone)/MissionTitle: Fruit picker", missions);
			// A fresh save starts the mission's progress at 0 out of 50.
			Assert.Contains("MissionItem(Clone)/MissionProgress: 0 / 50", missions);
			Assert.DoesNotContain("Canvas/Stats", missions);
			// "back" from missions returns to stats, not home, so panels stack in the order they
			// were opened.
			Assert.Contains("Canvas/Stats/StatsTitle", Run("back", "show"));
			Assert.Contains("Canvas/Home/PlayButton", Run("back", "show"));

			// On the home panel, "back" opens a quit confirmation, and confirming asks the engine
			// to quit.
			Assert.Contains("Canvas/Confirmation/ConfirmationTitle: Quit the game?", Run("back", "show"));
			Run("click ConfirmButton");
			Assert.True(EngineHost.QuitRequested);
		}

		[Fact]
		public void LanguageButtonChangesTheTexts()
		{
			StartToHome();

			string screen = Run("click OptionsButton", "click FrenchButton", "show");
			Assert.Contains("Canvas/Common/ShopButton/ShopLabel: Boutique", screen);
			Assert.Contains("Canvas/Options/Languages/LanguagesTitle: Langues", screen);
			Assert.Equal(SystemLanguage.French, REPlayerSettingsManager.Instance.GetLanguage());

			// After a restart the highlight sits behind the saved language
			EngineHost.Reset();
			HostCommands.Start();
			Run("wait 5", "click OptionsButton");
			// The highlight is placed at the same local position as the saved language's button.
			Assert.Equal(GameObject.Find("FrenchButton").transform.localPosition, GameObject.Find("ChosenLanguage").transform.localPosition);
		}

		[Fact]
		public void StatsArrowsOpenOptionsAndShop()
		{
			StartToHome();

			string options = Run("click StatsButton", "click StatsLeftArrowButton", "show");
			Assert.Contains("Canvas/Options/OptionsTitle", options);
			Assert.DoesNotContain("Canvas/Stats", options);
			// "back" leaves options before stats is reopened for the right arrow.
			Assert.Contains("Canvas/Shop/ShopTitle", Run("back", "click StatsRightArrowButton", "show"));
		}

		[Fact]
		public void StoreButtonOpensTheStoreLink()
		{
			StartToHome();

			Assert.Contains("OpenURL: market://details?id=com.animoys", Run("click OptionsButton", "click StoreLinkButton", "wait 0.1"));
		}

		[Fact]
		public void ShopBuysWithEnoughCoinsRefusesTooFewAndInAppIsUnpaid()
		{
			PlayerPrefs.SetInt("Settings-Money", 250);
			StartToHome();

			string bought = Run("click ShopButton", "click BuyShieldButton", "show");
			// Buying the shield took 100 of the 250.
			Assert.Contains("Canvas/Common/Money: 150 t", bought);
			Assert.Contains("Canvas/Shop/ShieldRow/BuyShieldButton/ShieldBuyLabel: Owned", bought);

			// The next level costs 300
			string refused = Run("back", "click ShopButton", "click BuyShieldButton", "show");
			// The next level costs 300, more than the 150 left, so the purchase is refused and the
			// money stays at 150.
			Assert.Contains("Canvas/Shop/ShieldRow/BuyShieldButton/ShieldPrice: 300", refused);
			Assert.Contains("Canvas/Common/Money: 150 t", refused);

			// The in-app purchase fails, so the player's money stays at 150 and item family 1
			// keeps purchase status 0.
			string unpaid = Run("click BuyCoinsButton", "wait 0.5", "show");
			Assert.Contains("not paid", unpaid);
			Assert.Contains("Canvas/Confirmation/ConfirmationSubtitle: The purchase failed. You were not charged.", unpaid);
			Assert.Equal(150, REPlayerSettingsManager.Instance.GetMoney());
			Assert.Equal(0, REShopManager.Instance.GetItemFamilyPurchaseStatusById(1));
		}

		[Fact]
		public void LeaderboardButtonsShowTheGoogleScores()
		{
			StartToHome();

			Assert.Contains("[GPGS] Leaderboard CgkIbestscore", Run("click LeaderboardButton"));
			// The stats panel's leaderboard button opens the same leaderboard as the home one.
			Assert.Contains("[GPGS] Leaderboard CgkIbestscore", Run("click StatsButton", "click StatsLeaderboardButton"));
		}

		[Fact]
		public void RatingPopupAfterTenGamesAndNoThanksStopsIt()
		{
			PlayerPrefs.SetInt("Stats-Games", 12);
			// Marks the daily reward as already shown now, so only the rating popup opens.
			PlayerPrefs.SetString("Settings-LastRewardsDisplay", DateTime.Now.ToString());
			HostCommands.Start();

			string screen = Run("wait 5", "show");
			// 12 games played is past the ten-game threshold that triggers the rating popup.
			Assert.Contains("RatingPopup(Clone)/RatingTitle: Do you like the game?", screen);
			Assert.DoesNotContain("DailyRewardPopup", screen);

			Assert.DoesNotContain("RatingPopup", Run("click NoRateButton", "show"));
			// Declining the rating also clears the flag, so the popup will not come back.
			Assert.False(REPlayerSettingsManager.Instance.MustDisplayRatingPopup());
		}
	}
}
