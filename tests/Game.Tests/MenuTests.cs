using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menu built from Data/Menu/World.json: global managers and ARMenuManager with its panels.
	/// </summary>
	public class MenuTests : HostTest
	{
		public MenuTests() : base(TestData())
		{
		}

		/// <summary>
		/// As REGameManager does when the menu scene is loaded; today's daily rewards popup was
		/// already shown and rating is off, so no popup opens.
		/// </summary>
		private static ARMenuManager StartMenu()
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/World"));
			REPlayerSettingsManager.Instance.SetLastRewardsDisplayDatetime(DateTime.Now.ToString());
			REPlayerSettingsManager.Instance.SetMustDisplayRatingPopup(false);
			ARMenuManager menu = REMenuManager.Instance as ARMenuManager;
			menu.Init();
			EngineHost.Frame();
			return menu;
		}

		private static T Get<T>(string name) where T : Component
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), c => c.gameObject.name == name);
		}

		[Fact]
		public void MenuOpensRequestedAndClickedPanelsAndBackReturnsHome()
		{
			ARMenuManager menu = StartMenu();
			ARCommonMenuPanel common = Get<ARCommonMenuPanel>("Common");
			REPanel home = Get<REPanel>("Home");
			REPanel shop = Get<REPanel>("Shop");

			// The panel a run's result screen asks for
			menu.TryDisplayPanelOnSceneLoaded((int)REMenuManager.MenuPanels.SHOP);
			Assert.True(shop.IsDisplayed);
			Assert.False(home.IsDisplayed);
			Assert.False(menu.DisplayShopPanel(0, REShopManager.ShopItemFamilyCategory.ALL));

			common.OnStatsClicked();
			common.OnMissionsClicked();
			common.OnOptionsClicked();
			Assert.True(Get<REPanel>("Options").IsDisplayed);
			Assert.False(Get<REPanel>("Stats").IsDisplayed);

			menu.Back();
			Assert.True(Get<REPanel>("Missions").IsDisplayed);
			menu.Back();
			Assert.True(Get<REPanel>("Stats").IsDisplayed);
			menu.Back();
			menu.Back();
			Assert.True(home.IsDisplayed);
			Assert.False(shop.IsDisplayed);
		}

		[Fact]
		public void ShopItemIsBoughtWithEnoughCoinsAndRefusedWithTooFew()
		{
			StartMenu();
			REPlayerSettingsManager.Instance.AddMoney(150);
			ARShopMenuItem row = Get<ARShopMenuItem>("BonusRow");
			typeof(ARShopMenuItem).GetField("m_shopItem", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row, REShopManager.Instance.ShopItemFamilies[0].itemsInFamily[0]);

			row.OnClick();
			Assert.Equal(50, REPlayerSettingsManager.Instance.GetMoney());
			Assert.Equal(0, REShopManager.Instance.GetItemFamilyPurchaseStatusById(1));
			Assert.Equal("50 t", Get<Text>("Money").text);

			row.OnClick();
			Assert.Equal(50, REPlayerSettingsManager.Instance.GetMoney());
		}

		[Fact]
		public void ToggleButtonCyclesItsStatesAndCallsItsListener()
		{
			GameObject toggleObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/Toggle"));
			CustomToggleButton toggle = toggleObject.GetComponent<CustomToggleButton>();
			Button button = toggleObject.GetComponent<Button>();
			Image stateImage = toggleObject.transform.GetChild(0).GetComponent<Image>();
			int heardState = -1;
			toggle.AddListener((state, clicked) => heardState = clicked == toggle ? state : -2);

			button.onClick.Invoke();
			Assert.Equal(1, heardState);
			Assert.Equal("on", stateImage.sprite.name);

			button.onClick.Invoke();
			Assert.Equal(0, heardState);
			Assert.Equal("off", stateImage.sprite.name);

			// A disabled toggle ignores clicks
			toggle.enabled = false;
			button.onClick.Invoke();
			Assert.Equal("off", stateImage.sprite.name);
		}
	}
}
