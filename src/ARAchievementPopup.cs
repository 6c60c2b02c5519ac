/*
 * Fills in the achievement popup for the current achievement after the base display step runs. The
 * title is built in a shared string builder from a localized id, with an optional level suffix.
 * The subtitle comes either from the item's own substituted text or from its id. The icon sprite
 * is fetched from the UI items factory center by icon id, and the reward is shown with a "+ "
 * prefix.
 */
using UnityCustom.Localization;
using System.Text;
using UnityEngine;

/// <summary>
/// Component containing references to the UI elements shown when an achievement is unlocked.
/// </summary>
public class ARAchievementPopup : REAchievementPopup
{
    protected override void OnDisplay(int displayType)
    {
        base.OnDisplay(displayType);

        LocalizationManager lm = Singleton<LocalizationManager>.Instance;
        // A negative TitleId leaves the title text as it was, but its color is still changed
        // further down.
        if (m_currentAchievementItem.TitleId > -1)
        {
            StringBuilder tempStringBuilder = REGameManager.GetStringBuilder();
            tempStringBuilder.Append(lm.GetString(m_currentAchievementItem.TitleId));
            // Replace acts on the whole builder, title included, and the zero-based index is shown
            // one higher: m_idxInFamily 2 puts "3" in place of every "§".
            if (m_currentAchievementItemFamily.addLevelToTitle)
            {
                // SHARED, do not add template data to save time
                tempStringBuilder.Append(lm.GetString(m_levelStringID)).Replace("§", (m_currentAchievementItem.m_idxInFamily + 1).ToString());
            }
            m_titleText.RefreshText(tempStringBuilder.ToString(), true);
        }

        m_titleText.ChangeTextColor(m_currentAchievementItem.TitleColor);

        if (m_currentAchievementItem.SubTitleId > -1)
        {
            if (m_currentAchievementItem.UseSubtitleStringReplacement)
            {
                // SHARED, do not add template data to save time
                m_subtitleText.RefreshText(m_currentAchievementItem.GetSubitleText(), false);
            }
            else
            {
                m_subtitleText.RefreshText(m_currentAchievementItem.SubTitleId);
            }
        }
        
        m_achievementIconSubText.text = m_currentAchievementItem.GetImageSubtitleText();
        m_achievementIconSubText.color = m_currentAchievementItem.ImageTextColor;

        // The factory center must be an ARUiItemsFactoryCenter, since the as cast gives null for
        // any other type.
        ARUiItemsFactoryCenter factoryCenter = Singleton<REResourcesManager>.Instance.m_uiItemsFactoryCenter as ARUiItemsFactoryCenter;
        Sprite currentNotificationSprite = factoryCenter.GetSprite(m_currentAchievementItem.IconId);

        // Set icon.
        m_achievementIcon.sprite = currentNotificationSprite;

        // Set reward.
        m_rewardText.text = "+ " + m_currentAchievementItem.Reward;
    }
}
