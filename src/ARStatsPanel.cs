/*
 * Stats menu panel. On first display it builds one menu item for each displayed stat and groups
 * the items under category containers that are created on demand and ordered by category order.
 * Later displays refresh only items that report NeedsRefresh, and a language change refreshes
 * every item. Each item's text is formatted by its stat type. While the panel exists, a coroutine
 * updates the game time item once per second. The arrows open the options and shop panels, and a
 * button opens the Google leaderboard.
 */
using UnityCustom.Localization;
using UnityEngine;

using System;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityCustom.Social;

public class ARStatsPanel : ARBaseMenuPanel
{

	// Helper class to group stats per category
	[Serializable]
	public class StatsCategory
	{
		/// <summary>
		/// Matched against a stat's m_subCategoryId.
		/// </summary>
		public int m_id;
		/// <summary>
		/// Categories with a lower order are placed above those with a higher one.
		/// </summary>
		public int order;
		
		[StringID]
		public int m_textId;
		
		public Color m_backgroundColor;
	}

	[SerializeField, Header("Categories")]
	private StatsCategory[] m_categories;

	[Header("Prefabs Ids"), SerializeField]
	private int m_statsMenuItemPrefabId = 1;
	[SerializeField]
	private int m_statsCategoryContainerPrefabId = 10;

	/// <summary>
	/// Null until the first display, which is how OnDisplay knows whether to build the items or
	/// only refresh them.
	/// </summary>
	private FixedSizeArray<ARStatsMenuItem> m_statsItem;
	/// <summary>
	/// Holds containers only for categories that have at least one displayed stat.
	/// </summary>
	private Dictionary<int, ARStatsMenuCategory> m_statsCategoriesById;

	#region Gameplay Time

	private ARStatsMenuItem m_gameTimeItem;

	#endregion

	#region MonoBehaviour Callbacks

	void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable means a hidden, inactive panel never
		// reformats its texts.
		LocalizationManager.OnLanguageChanged += OnLanguageChanged;
	}

	void OnDisable()
	{
		LocalizationManager.OnLanguageChanged -= OnLanguageChanged;
	}

	void OnDestroy()
	{
		OnDestroyCommon();

		m_gameTimeItem = null;

		if (m_statsCategoriesById != null)
		{
			m_statsCategoriesById.Clear();
			m_statsCategoriesById = null;
		}

		m_categories = null;

		// Stops the game time ticker started in CreateStatsItems.
		StopAllCoroutines();
	}

	#endregion

	public override void Init()
	{
		base.Init();

		// These managers are set up here so their stats and achievement counts are ready when
		// items are built on display.
		REAchievementsManager.Instance.Init();
		REStatsManager.Instance.Init();
	}

	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);

		if (m_statsItem == null)
		{
			CreateStatsItems();
		}
		else
		{
			UpdateStatMenuItems();
		}
	}

	private void OnLanguageChanged(LocalizedTextsContainer newStrings, Font newFont)
	{
		UpdateStatMenuItems(true);
	}

	#region Stats Items

	private void CreateStatsItems()
	{
		m_wasPanelInit = true;

		ARStatsManager statsManager = REStatsManager.Instance as ARStatsManager;
		REStatsItem[] currentStats = statsManager.StatsItems;
		int count = currentStats.Length;
		ARUiItemsFactoryCenter uiFactory = REResourcesManager.Instance.m_uiItemsFactoryCenter as ARUiItemsFactoryCenter;
		// Sized for all stats, although only displayed ones are added.
		m_statsItem = new FixedSizeArray<ARStatsMenuItem>(count);

		m_statsCategoriesById = new Dictionary<int, ARStatsMenuCategory>(m_categories.Length);

		List<ARStatsMenuCategory> createdCategories = new List<ARStatsMenuCategory>(m_categories.Length);

		// The layout group is off while items are added, so it is not recalculated for each new
		// child; it is turned back on after the loop.
		LayoutGroup layout = m_scrollRect.content.GetComponent<LayoutGroup>();
		layout.enabled = false;

		for (int i = 0; i < count; i++)
		{
			if (currentStats[i].IsDisplayed)
			{
				CreateStatsMenuItem(uiFactory, currentStats[i], i, createdCategories);

				// GetLast returns the item CreateStatsMenuItem just added.
				if (currentStats[i].m_id == statsManager.GetGameTimeStatsId())
				{
					m_gameTimeItem = m_statsItem.GetLast();
				}
			}
		}

		// The list only serves to order categories while they are created.
		createdCategories.Clear();

		layout.enabled = true;

		// Call categories to finish setup
		for (int i = m_categories.Length - 1; i > -1; --i)
		{
			// A category with no displayed stat has no container.
			ARStatsMenuCategory category;
			if (m_statsCategoriesById.TryGetValue(m_categories[i].m_id, out category))
			{
				category.OnItemsCreationEnd();
			}
		}

		// Starts a coroutine that scrolls the list back to the top after the layout rebuild.
		StartCoroutine(RebuildCanvas());

		// The ticker runs only if the game time stat is displayed.
		if (m_gameTimeItem != null)
		{
			StartCoroutine(UpdateGameTimeItem());
		}
	}

	private System.Collections.IEnumerator RebuildCanvas()
	{
		LayoutRebuilder.MarkLayoutForRebuild(m_scrollRect.content);
		// Waiting one frame lets the rebuild happen before the scroll is set; 1 is the top.
		yield return null;
		m_scrollRect.verticalNormalizedPosition = 1.0f;
	}

	private void CreateStatsMenuItem(ARUiItemsFactoryCenter factoryCenter, REStatsItem statsItem, int idx, List<ARStatsMenuCategory> currentCategories)
	{
		// Create stat item
		GameObject prefab = factoryCenter.GetUiItemPrefab(m_statsMenuItemPrefabId);
		GameObject menuItemObject = Instantiate(prefab);
		ARStatsMenuItem menuItem = menuItemObject.GetComponent<ARStatsMenuItem>();

		// Initialize it
		string itemText = RefreshStatsMenuItemText(statsItem);
		menuItem.InitStatsItem(factoryCenter.GetSprite(statsItem.IconId), statsItem, itemText);

		// Get (and create the category if this is the first time)
		ARStatsMenuCategory category = GetMenuCategory(factoryCenter, statsItem, currentCategories);
		// Passing false keeps the item's local layout under the category's container.
		menuItem.transform.SetParent(category.ItemsParent, false);

		m_statsItem.Add(menuItem);
	}

	private void UpdateStatMenuItems(bool forceRefresh = false)
	{
		if (m_statsItem != null)
		{
			for (int i = m_statsItem.Count - 1; i > -1; --i)
			{
				// Forced refreshes ignore NeedsRefresh, because every text has to change to the
				// new language.
				if (forceRefresh || m_statsItem[i].StatsItem.NeedsRefresh)
				{
					m_statsItem[i].RefreshSubtitle(RefreshStatsMenuItemText(m_statsItem[i].StatsItem));
				}
			}
		}
	}

	private string RefreshStatsMenuItemText(REStatsItem statsItem)
	{
		// Retreive value as per type
		string value;
		switch (statsItem.StatsType)
		{
			case REStatsItem.StatValueType.DISTANCE:
				value = LocalizationManager.Instance.FormatMetersToDistance(statsItem.GetStatsValue(), REGameManager.GetStringBuilder());
				break;

			case REStatsItem.StatValueType.TIME:
				value = LocalizationManager.Instance.FormatSecondsToTime(statsItem.GetStatsValue(), REGameManager.GetStringBuilder());
				break;

			case REStatsItem.StatValueType.PERCENT:
				// The value is stored in hundredths, so 4550 is shown as "45.5 %".
				value = (statsItem.GetStatsValue() * 0.01f).ToString() + " %";
				break;

			case REStatsItem.StatValueType.NUMBER:
				value = statsItem.GetStatsValue().ToString();
				break;

			// Shown as a count over the total, for example "12 / 40", not as a percentage.
			case REStatsItem.StatValueType.ACHIEVEMENTS_PERCENT:
				System.Text.StringBuilder builder = REGameManager.GetStringBuilder();
				builder.Append(statsItem.GetStatsValue()).Append(" / ").Append(REAchievementsManager.Instance.AchievementsCnt);
				value = builder.ToString();
				break;

			case REStatsItem.StatValueType.UNLOCKED_WORLDS:
				ARShopManager shopManager = REShopManager.Instance as ARShopManager;
				builder = REGameManager.GetStringBuilder();
				builder.Append(statsItem.GetStatsValue()).Append(" / ").Append(shopManager.GetUnlockableWorldsCnt());
				value = builder.ToString();
				break;

			case REStatsItem.StatValueType.UNLOCKED_POWERS:
				shopManager = REShopManager.Instance as ARShopManager;
				builder = REGameManager.GetStringBuilder();
				builder.Append(statsItem.GetStatsValue()).Append(" / ").Append(shopManager.GetTotalPowersCnt());
				value = builder.ToString();
				break;

			// Any other type shows the raw value.
			default:
				value = statsItem.GetStatsValue().ToString();
				break;
		}
		return value;
	}

	/// <summary>
	/// Retreives the category the stats belongs to, based on its defined category ID and current created categories.
	/// If the category has not been created yet, instanciates it (at the right position, thus the need of the list parameter)
	/// </summary>
	/// <returns>The menu category.</returns>
	/// <param name="factoryCenter">UI factory.</param>
	/// <param name="statsItem">Stats item.</param>
	/// <param name="currentCategories">Current created categories.</param>
	private ARStatsMenuCategory GetMenuCategory(ARUiItemsFactoryCenter factoryCenter, REStatsItem statsItem, List<ARStatsMenuCategory> currentCategories)
	{
		// A new container is created only the first time a category ID is seen; later stats reuse
		// it.
		if (!m_statsCategoriesById.ContainsKey(statsItem.m_subCategoryId))
		{
			// Create category
			StatsCategory statsCategory = GetStatsCategory(statsItem.m_subCategoryId);
			// An ID missing from m_categories gives null, and no container is created.
			if (statsCategory == null)
			{
				return null;
			}

			GameObject prefab = factoryCenter.GetUiItemPrefab(m_statsCategoryContainerPrefabId);
			GameObject categoryObject = Instantiate(prefab);
			ARStatsMenuCategory menuCategory = categoryObject.GetComponent<ARStatsMenuCategory>();

			// Retreive position in hierarchy
			int preferedIdx = int.MaxValue;
			// Finds the smallest index among existing categories with a higher order. For example,
			// with orders [1, 5, 9] and a new order of 4, indices 1 and 2 qualify, so the new
			// category goes in at 1. A category with an equal order goes after the existing one.
			for (int i = currentCategories.Count - 1; i > -1; --i)
			{
				if (currentCategories[i].m_category.order > statsCategory.order)
				{
					preferedIdx = Mathf.Min(i, preferedIdx);
				}
			}

			// int.MaxValue means no existing category sorts after this one, so it is appended.
			if (preferedIdx != int.MaxValue)
			{
				currentCategories.Insert(preferedIdx, menuCategory);
			}
			else
			{
				currentCategories.Add(menuCategory);
			}

			// Init receives the same index, which is int.MaxValue when the category was appended.
			menuCategory.Init(m_scrollRect.content, preferedIdx, statsCategory);
			m_statsCategoriesById.Add(statsItem.m_subCategoryId, menuCategory);
			return menuCategory;
		}
		else
		{
			// Return existing category
			return m_statsCategoriesById[statsItem.m_subCategoryId];
		}		
	}

	private StatsCategory GetStatsCategory(int id)
	{
		// The search starts from the end, so if two categories share an ID the last one wins.
		for (int i = m_categories.Length - 1; i > -1; --i)
		{
			if (m_categories[i].m_id == id)
			{
				return m_categories[i];
			}
		}

		return null;
	}
	#endregion

	#region Gameplay Time

	private System.Collections.IEnumerator UpdateGameTimeItem()
	{
		// The played time, the running session included, is read once here and then one second
		// is added per tick.
		int gameTime = REStatsManager.Instance.GetGameTime();

		LocalizationManager localizationManager = LocalizationManager.Instance;

		// One wait object is reused for every tick.
		WaitForSeconds uiUpdateTimer = new WaitForSeconds(1.0f);

		// The loop ends only when coroutines stop, for example through StopAllCoroutines in
		// OnDestroy or when the object is deactivated.
		while (true)
		{
			m_gameTimeItem.RefreshSubtitle(localizationManager.FormatSecondsToTime(gameTime, REGameManager.GetStringBuilder()));
			yield return uiUpdateTimer;
			// The increment comes after the wait, so the first text shows the value that was read.
			gameTime++;
		}
	}
	#endregion

	#region Actions

	public override void OnLeftArrowClicked()
	{
		// The click sound plays only when the menu manager accepted the switch to options.
		if ((REMenuManager.Instance as ARMenuManager).DisplayOptions(ARMenuManager.OptionsDisplayTypes.FROM_CREDITS_PANEL))
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	public override void OnRightArrowClicked()
	{
		if ((REMenuManager.Instance as ARMenuManager).DisplayShopPanel((int)ARMenuManager.ShopPanelDisplayState.DISPLAY_STATS, REShopManager.ShopItemFamilyCategory.ALL))
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	public void OnDisplayGoogleLeaderboardClicked()
	{
		// The click sound plays at once, whatever the outcome.
		SocialNetworksManager.Instance.TryDisplayGoogleLeaderboard((int)ARSocialNetworkManager.Leaderboards.BEST_SCORE, OnGoogleLeaderboardDisplayed);
		REUISoundsManager.Instance.PlayClickOkSound();
	}

	private void OnGoogleLeaderboardDisplayed(bool success)
	{
		// Show popup if google play is not installed
		if (!success)
		{
			(REMenuManager.Instance as ARMenuManager).DisplayConfirmationPopup(ARMenuManager.ConfirmationPopupType.SLOW_INTERNET, (int)ARConfirmationPopup.Configurations.GOOGLE_LOGIN_ERROR, OnDisplayGoogleLeaderboardClicked, null);
		}
		else
		{
			// On success, the user's consent to Google Play services is recorded; on failure, the
			// popup offers a retry that calls this handler again.
			SocialNetworksManager.Instance.SetUserAllowedGooglePlayServices(true);
		}
	}
	#endregion
}
