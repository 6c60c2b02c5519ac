using UnityEngine;
using UnityCustom.InAppPurchase;
using UnityCustom.Localization;
using System;

/// <summary>
/// Menu-scene controller of the game: opens the options, shop, stats, missions and gallery panels,
/// runs shop purchases, shows the popups, and plays the demo run and the animated title logo behind home.
/// </summary>
public class ARMenuManager : REMenuManager
{
	/// <summary>
	/// Values are passed on as the panel display type: 1 plays the panels' second animation.
	/// </summary>
	public enum OptionsDisplayTypes
	{
		DEFAULT = 0,
		FROM_CREDITS_PANEL
	}

	public enum ShopPanelDisplayState
	{
		DEFAULT = 0,
		DISPLAY_STATS
	}

	public enum ConfirmationPopupType
	{
		DEFAULT = 0,
		SLOW_INTERNET
	}

	#region Serialized

	[Header("Menu Panels")]
	[SerializeField] private ARCommonMenuPanel m_commonMenuPanel = null;
	[SerializeField] private REPanel m_optionsPanel = null;
	[SerializeField] private REPanel m_shopPanel = null;
	[SerializeField] private ARStatsPanel m_statsPanel = null;
	[SerializeField] private ARAchievementsPanel m_achievementsPanel = null;
	[SerializeField] private ARCloudSavePopup m_cloudSavePopup = null;
	[SerializeField] private ARGalleryPanel m_galleryPanel = null;

	[Header("Menu Tutorial")]
	[SerializeField] private REMenuTutorialPanel m_menuTutorialPanel = null;
	[SerializeField] private int m_menuTutorialId = 0;

	[Header("Shop")]
	[SerializeField] private Sprite m_buyItemButtonSprite = null;
	[SerializeField] private Sprite m_boughtItemButtonSprite = null;
	[SerializeField] [StringID] private int m_boughtItemTextId = 0;

	[Header("Demo")]
	[SerializeField] private ARGameDemoManager m_gameDemoManager = null;
	[SerializeField] private ARAnimatedLogo m_animatedLogo = null;

	#endregion

	private bool m_werePanelsInit = false;
	private bool m_isDemoRunning = false;
	private bool m_isLogoDisplayed = false;
	/// <summary>
	/// Shop row whose in-app purchase waits for the store's answer.
	/// </summary>
	private ARShopMenuItem m_purchasingMenuItem = null;

	void OnDestroy()
	{
		OnDestroyCommon();

		m_commonMenuPanel = null;
		m_optionsPanel = null;
		m_shopPanel = null;
		m_statsPanel = null;
		m_achievementsPanel = null;
		m_cloudSavePopup = null;
		m_galleryPanel = null;
		m_menuTutorialPanel = null;
		m_gameDemoManager = null;
		m_animatedLogo = null;
		m_purchasingMenuItem = null;

		StopAllCoroutines();
	}

	#region Init

	/// <summary>
	/// The menu may be told twice that its scene was loaded; panels, tutorial and demo start once.
	/// </summary>
	public override void Init()
	{
		base.Init();

		if (!m_werePanelsInit)
		{
			m_werePanelsInit = true;
			InitPanels();
		}
	}

	/// <summary>
	/// The walkthrough is launched before the base shows home, so the daily rewards and rating
	/// popups stay closed while it is displayed.
	/// </summary>
	protected override void InitPanels()
	{
		m_commonMenuPanel.Init();
		m_optionsPanel.Init();
		m_optionsPanel.GetComponentInChildren<ARLanguageMenuItem>(true).Init(REPlayerSettingsManager.Instance.GetLanguage());
		m_shopPanel.Init();
		m_statsPanel.Init();
		m_achievementsPanel.Init();
		m_cloudSavePopup.Init();
		m_galleryPanel.Init();

		if (m_menuTutorialPanel != null)
		{
			m_menuTutorialPanel.Init();
			REMenuTutorialManager.Instance.TryLaunchMenuTutorial(m_menuTutorialId);
		}

		base.InitPanels();

		if (m_gameDemoManager != null)
		{
			m_gameDemoManager.Init();
			m_isDemoRunning = true;
		}
	}

	#endregion

	#region Update

	/// <summary>
	/// Runs the demo behind the menu; the title logo shows while home is on screen.
	/// </summary>
	public override void UpdateManager(float deltaTime)
	{
		base.UpdateManager(deltaTime);

		if (m_isDemoRunning)
		{
			m_gameDemoManager.UpdateManager(deltaTime);
		}

		if (m_animatedLogo != null && m_isLogoDisplayed != m_homePanel.IsDisplayed)
		{
			m_isLogoDisplayed = m_homePanel.IsDisplayed;
			m_animatedLogo.Display(m_isLogoDisplayed);
		}
	}

	public override bool PlayGame()
	{
		if (base.PlayGame())
		{
			if (m_isDemoRunning)
			{
				m_isDemoRunning = false;
				m_gameDemoManager.Stop();
			}
			return true;
		}

		return false;
	}

	#endregion

	#region Panels

	/// <summary>
	/// Opens the panel a run's pause or result screen asked for (REMenuManager.MenuPanels).
	/// </summary>
	public override void TryDisplayPanelOnSceneLoaded(int panelToDisplay)
	{
		switch ((MenuPanels)panelToDisplay)
		{
			case MenuPanels.SHOP:
				DisplayShopPanel((int)ShopPanelDisplayState.DEFAULT, REShopManager.ShopItemFamilyCategory.ALL);
				break;

			case MenuPanels.OPTIONS:
				DisplayOptions(OptionsDisplayTypes.DEFAULT);
				break;

			case MenuPanels.ACHIEVEMENTS:
				DisplayAchievementsPanel(0);
				break;

			case MenuPanels.STATS:
				DisplayStatsPanel(0);
				break;

			default:
				break;
		}
	}

	public bool DisplayOptions(OptionsDisplayTypes displayType)
	{
		return TryDisplayMenuPanel(m_optionsPanel, (int)displayType);
	}

	/// <summary>
	/// The shop panel lists every family, so the category (ALL from every caller) changes nothing.
	/// </summary>
	public bool DisplayShopPanel(int displayType, REShopManager.ShopItemFamilyCategory category)
	{
		if (!m_shopPanel.IsDisplayed)
		{
			InitShopMenuItems();
		}
		return TryDisplayMenuPanel(m_shopPanel, displayType);
	}

	/// <summary>
	/// Each shop row names its family by m_itemId and offers the family's next level, or its last
	/// once all are owned.
	/// </summary>
	private void InitShopMenuItems()
	{
		REShopManager shopManager = REShopManager.Instance;
		ARUiItemsFactoryCenter uiFactory = REResourcesManager.Instance.m_uiItemsFactoryCenter as ARUiItemsFactoryCenter;
		foreach (ARShopMenuItem menuItem in m_shopPanel.GetComponentsInChildren<ARShopMenuItem>(true))
		{
			REShopFamiliesContainer.ShopItemFamily family = shopManager.ShopItemFamilies[shopManager.GetFamilyIdx(menuItem.m_itemId)];
			int level = Mathf.Min(shopManager.GetItemFamilyPurchaseStatusById(menuItem.m_itemId) + 1, family.itemsInFamily.Length - 1);
			REShopItem shopItem = family.itemsInFamily[level];
			bool wasBought = shopManager.WasItemPurchased(shopItem);
			menuItem.InitShopItem(wasBought ? m_boughtItemButtonSprite : m_buyItemButtonSprite, uiFactory.GetSprite(shopItem.IconId), shopItem, wasBought, wasBought ? m_boughtItemTextId : (int)ARTextsIDs.BUY, (int)ARTextsIDs.POWER_LEVEL, level, family.itemFamilyCategory);
		}
	}

	public bool DisplayStatsPanel(int displayType)
	{
		return TryDisplayMenuPanel(m_statsPanel, displayType);
	}

	public bool DisplayAchievementsPanel(int displayType)
	{
		return TryDisplayMenuPanel(m_achievementsPanel, displayType);
	}

	/// <summary>
	/// Called by the gallery button, which plays the click sound only on a change.
	/// </summary>
	public void DisplayGalleryPanel(int displayType)
	{
		if (TryDisplayMenuPanel(m_galleryPanel, displayType))
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// Returns false when the panel is already on screen, so callers play the click sound only on
	/// a change.
	/// </summary>
	private bool TryDisplayMenuPanel(REPanel panel, int displayType)
	{
		if (panel.IsDisplayed)
		{
			return false;
		}

		DisplayPanel(panel, displayType);
		return true;
	}

	/// <summary>
	/// Mission rewards were just added to the money the common panel shows.
	/// </summary>
	public void TryRefreshAchiementsPanel()
	{
		if (m_commonMenuPanel.IsDisplayed)
		{
			m_commonMenuPanel.UpdateMoneyUI();
		}
	}

	#endregion

	#region Popups

	/// <summary>
	/// configurationIdx is an ARConfirmationPopup.Configurations value.
	/// </summary>
	public void DisplayConfirmationPopup(ConfirmationPopupType popupType, int configurationIdx, REConfirmationPopup.OnButtonClickedDelegate onValidateClicked, REConfirmationPopup.OnButtonClickedDelegate onCancelClicked)
	{
		m_confirmationPopup.Display((int)popupType, configurationIdx, onValidateClicked, onCancelClicked);
	}

	/// <summary>
	/// onChoiceConfirmed receives true when the cloud save is kept.
	/// </summary>
	public void DisplayCloudSavePopup(string cloudGameTime, string cloudSaveDate, string localGameTime, string localSaveDate, Action<bool> onChoiceConfirmed)
	{
		m_cloudSavePopup.Display(cloudGameTime, cloudSaveDate, localGameTime, localSaveDate, onChoiceConfirmed);
	}

	/// <summary>
	/// Back on home alone asks before leaving the game.
	/// </summary>
	public override void TryQuitGame()
	{
		DisplayConfirmationPopup(ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.QUIT_GAME, QuitGame, null);
	}

	#endregion

	#region Menu Tutorial

	public override void DisplayMenuTutorialPanel(RETutorialPanelInfo tutorialInfo, REMenuTutorialContent content, REPanel parent)
	{
		// The content lives under the panel until it hides (REMenuTutorialContent.OnHide)
		content.transform.SetParent(m_menuTutorialPanel.transform, false);
		m_menuTutorialPanel.Display(content, parent);
	}

	public override void HideMenuTutorialPanel()
	{
		m_menuTutorialPanel.Hide();
	}

	public override bool IsMenuTutorialDisplayed()
	{
		return m_menuTutorialPanel != null && m_menuTutorialPanel.IsDisplayed;
	}

	#endregion

	#region Shop

	/// <summary>
	/// Coins are spent at once; an in-app item waits behind the loading panel for the store.
	/// </summary>
	public void TryBuyShopItem(ARShopMenuItem menuItem)
	{
		REShopItem shopItem = menuItem.ShopItem;
		REShopManager shopManager = REShopManager.Instance;
		REShopManager.ShopItemFamilyCategory category = shopManager.ShopItemFamilies[shopItem.m_familyIdx].itemFamilyCategory;

		// The store may answer before TryBuyShopItem returns, so the wait is set up first
		if (shopItem.NeedsRealMoney && !shopManager.WasItemPurchased(shopItem))
		{
			m_purchasingMenuItem = menuItem;
			DisplayLoadingPanel();
		}

		if (shopManager.TryBuyShopItem(shopItem, category, OnInAppPurchaseCompleted, OnInAppPurchaseError))
		{
			OnShopItemBought(menuItem);
			REUISoundsManager.Instance.PlayClickOkSound();
		}
		else if (!shopItem.NeedsRealMoney)
		{
			// Not enough coins, or already owned
			REUISoundsManager.Instance.PlayClickErrorSound();
		}
	}

	/// <summary>
	/// Also called after a failed purchase, with success false.
	/// </summary>
	private void OnInAppPurchaseCompleted(bool success, InAppPurchaseItem inAppItem)
	{
		REShopManager.Instance.OnInAppPurchaseCompleted(success, inAppItem);
		HideLoadingPanel();

		if (success)
		{
			OnShopItemBought(m_purchasingMenuItem);
			DisplayInAppPurchaseCompletePopup(m_purchasingMenuItem.ShopItem);
		}

		m_purchasingMenuItem = null;
	}

	private void OnInAppPurchaseError(bool hasCharged, object data)
	{
		if (!hasCharged)
		{
			DisplayConfirmationPopup(ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.IN_APP_ERROR_NO_CHARGE, null, null);
		}
	}

	/// <summary>
	/// Consumables can be bought again, so their row keeps its buy look.
	/// </summary>
	private void OnShopItemBought(ARShopMenuItem menuItem)
	{
		if (!menuItem.ShopItem.IsConsummable)
		{
			menuItem.OnItemBought(m_boughtItemButtonSprite, m_boughtItemTextId);
		}

		m_commonMenuPanel.UpdateMoneyUI();
	}

	/// <summary>
	/// The bought skin's choice button shows in the gallery.
	/// </summary>
	public override void OnSkinPurchased()
	{
		m_galleryPanel.RefreshSkinChoiceButtons();
	}

	#endregion
}
