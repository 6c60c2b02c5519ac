/*
 * Menu row for one statistic. InitStatsItem sets the icon, the colored localized title and the
 * value text, and keeps the stats item; RefreshSubtitle later replaces only the value text.
 */
using UnityEngine;

public class ARStatsMenuItem : ARMenuItem
{
    private REStatsItem m_statsItem;

    public ARStatsMenuItem()
    {
        // Left blank intentionnaly
    }

    void OnDestroy()
    {
        this.OnDestroyCommon();
        m_statsItem = null;
    }

    public void InitStatsItem(Sprite iconSprite, REStatsItem statsItem, string valueText)
    {
        m_mainIcon.sprite = iconSprite;

        m_itemTitleText.ChangeTextColor(statsItem.TitleColor);
        m_itemTitleText.RefreshText(statsItem.TitleId);

        m_itemSubtitleText.RefreshText(valueText, false);

        // Kept so that callers can read it back through StatsItem.
        m_statsItem = statsItem;
    }

    public REStatsItem StatsItem
    {
        get
        {
            return m_statsItem;
        }
    }

    public void RefreshSubtitle(string text)
    {
        m_itemSubtitleText.RefreshText(text, false);
    }
}
