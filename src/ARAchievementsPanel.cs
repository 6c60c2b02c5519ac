using UnityCustom.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Missions menu panel: one row per mission family, showing the family's current mission (the one
/// after the last validated, or the last once all are done) with its progress and reward.
/// </summary>
public class ARAchievementsPanel : ARBaseMenuPanel
{
	/// <summary>
	/// The LocalizedUIText parts of a mission row prefab, in its hierarchy order.
	/// </summary>
	private enum MissionItemTexts
	{
		ICON_TEXT = 0,
		TITLE,
		SUBTITLE,
		PROGRESS,
		REWARD
	}

	[Header("Prefabs Ids"), SerializeField]
	private int m_missionMenuItemPrefabId = 2;

	/// <summary>
	/// One row per family, in the families' order.
	/// </summary>
	private GameObject[] m_missionItems;

	#region MonoBehaviour Callbacks

	void OnDestroy()
	{
		OnDestroyCommon();

		m_missionItems = null;
	}

	#endregion

	public override void Init()
	{
		base.Init();

		REAchievementsManager.Instance.Init();
		REStatsManager.Instance.Init();
	}

	/// <summary>
	/// Rows are built on first display; every display shows the families' current missions, which
	/// a run or a purchase may have moved on.
	/// </summary>
	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);

		if (m_missionItems == null)
		{
			CreateMissionItems();
		}

		RefreshMissionItems();
	}

	#region Mission Items

	private void CreateMissionItems()
	{
		m_wasPanelInit = true;

		ARUiItemsFactoryCenter uiFactory = REResourcesManager.Instance.m_uiItemsFactoryCenter as ARUiItemsFactoryCenter;
		int count = REAchievementsManager.Instance.AchievementItemsFamilies.Length;
		m_missionItems = new GameObject[count];

		for (int i = 0; i < count; i++)
		{
			m_missionItems[i] = Instantiate(uiFactory.GetUiItemPrefab(m_missionMenuItemPrefabId));
			m_missionItems[i].transform.SetParent(m_scrollRect.content, false);
		}
	}

	private void RefreshMissionItems()
	{
		REAchievementsManager achievementsManager = REAchievementsManager.Instance;
		REAchievementsFamiliesContainer.AchievementItemFamily[] families = achievementsManager.AchievementItemsFamilies;
		ARUiItemsFactoryCenter uiFactory = REResourcesManager.Instance.m_uiItemsFactoryCenter as ARUiItemsFactoryCenter;
		LocalizationManager localizationManager = LocalizationManager.Instance;

		for (int i = m_missionItems.Length - 1; i > -1; --i)
		{
			REAchievementsFamiliesContainer.AchievementItemFamily family = families[i];
			int lastIdx = family.itemsInFamily.Length - 1;
			int validationStatus = achievementsManager.GetItemFamilyValidationStatus(i);
			REAchievementItem item = family.itemsInFamily[Mathf.Min(validationStatus + 1, lastIdx)];

			LocalizedUIText[] texts = m_missionItems[i].GetComponentsInChildren<LocalizedUIText>();
			m_missionItems[i].GetComponentInChildren<Image>().sprite = uiFactory.GetSprite(item.IconId);

			LocalizedUIText iconText = texts[(int)MissionItemTexts.ICON_TEXT];
			iconText.RefreshText(item.GetImageSubtitleText(), false);
			iconText.ChangeTextColor(item.ImageTextColor);

			// Title, with the level as the achievement popup writes it
			LocalizedUIText title = texts[(int)MissionItemTexts.TITLE];
			if (family.addLevelToTitle)
			{
				System.Text.StringBuilder sb = REGameManager.GetStringBuilder();
				sb.Append(localizationManager.GetString(item.TitleId));
				sb.Append(localizationManager.GetString((int)ARTextsIDs.POWER_LEVEL)).Replace("§", (item.m_idxInFamily + 1).ToString());
				title.RefreshText(sb.ToString(), false);
			}
			else
			{
				title.RefreshText(item.TitleId);
			}
			title.ChangeTextColor(item.TitleColor);

			if (item.UseSubtitleStringReplacement)
			{
				texts[(int)MissionItemTexts.SUBTITLE].RefreshText(item.GetSubitleText(), false);
			}
			else
			{
				texts[(int)MissionItemTexts.SUBTITLE].RefreshText(item.SubTitleId);
			}

			// Progress shows as "value / validation value" until the family's last mission is done.
			string progress;
			if (validationStatus >= lastIdx)
			{
				progress = localizationManager.GetString((int)ARTextsIDs.REWARD_VALIDATED);
			}
			else
			{
				progress = FormatValue(item.AchievementsValueType, achievementsManager.GetStatsValue(item));
				progress += " / " + FormatValue(item.AchievementsValueType, item.ValidationValue);
			}
			texts[(int)MissionItemTexts.PROGRESS].RefreshText(progress, false);

			texts[(int)MissionItemTexts.REWARD].RefreshText("+ " + item.Reward, false);
		}
	}

	private string FormatValue(REAchievementItem.ValueType valueType, int value)
	{
		switch (valueType)
		{
			case REAchievementItem.ValueType.DISTANCE:
				return LocalizationManager.Instance.FormatMetersToDistance(value, REGameManager.GetStringBuilder());

			case REAchievementItem.ValueType.TIME:
				return LocalizationManager.Instance.FormatSecondsToTime(value, REGameManager.GetStringBuilder());

			default:
				return value.ToString();
		}
	}

	#endregion

	#region Actions

	/// <summary>
	/// The missions panel has no arrows; it is reached from the common menu bar only.
	/// </summary>
	public override void OnLeftArrowClicked()
	{
	}

	public override void OnRightArrowClicked()
	{
	}

	#endregion
}
