/*
 * Holds one statistic as an asset: an integer saved in PlayerPrefs under m_saveKey, plus display
 * data such as the icon, title and value type. The value is cached in m_currentValue, and
 * m_wasStatsChecked records whether the cache has been filled. Every accessor loads the saved
 * value on first use, falling back to m_defaultValue when the key is absent. Every change is
 * written to PlayerPrefs and saved at once.
 */
using UnityEngine;

public class REStatsItem : ScriptableObject
{
    /* Inner Types */
    public enum StatValueType
    {
        NUMBER,
        DISTANCE,
        TIME,
        PERCENT,
        ACHIEVEMENTS_PERCENT,
        UNLOCKED_WORLDS,
        UNLOCKED_POWERS
    }

    /* Member */
    // Description
    public int m_id;
    public int m_subCategoryId;

    [Header("Item Description")]
    [SerializeField] string m_saveKey;
    [SerializeField] int m_defaultValue;

    // UI
    [SerializeField]
    int m_iconId;
    [SerializeField, UnityCustom.Localization.StringID]
    int m_titleId;
    [SerializeField] StatValueType m_statsType;
    [SerializeField]
    Color m_titleColor = Color.white;

    [Header("UI")]
    [SerializeField] bool m_isDisplayed = true;
    [SerializeField] bool m_needsRefresh;

    /// <summary>
    /// Runtime-only flag. REStatsManager.WriteSaves also sets it after writing a value directly
    /// into m_currentValue.
    /// </summary>
    [System.NonSerialized]
    public bool m_wasStatsChecked = false;
    [System.NonSerialized]
    public int m_currentValue;

    /* Functions */
    #region Save & Load Functions
    public void LoadStatsValue()
    {
        m_currentValue = PlayerPrefs.GetInt(m_saveKey, m_defaultValue);
        m_wasStatsChecked = true;
    }

    public void SetStatsValue(int newValue)
    {
        // Writes only when the value changes or the cache was never filled, which skips a disk
        // save for an unchanged value.
        if (m_currentValue != newValue || !m_wasStatsChecked)
        {
            m_currentValue = newValue;
            PlayerPrefs.SetInt(m_saveKey, newValue);
            PlayerPrefs.Save();
            m_wasStatsChecked = true;
        }
    }

    public void AddValue(int valueAdded)
    {
        // Loads the saved value first so the addition starts from it rather than from an unfilled
        // zero. Example: a saved 10 plus AddValue(5) stores 15.
        if(!m_wasStatsChecked)
        {
            m_currentValue = PlayerPrefs.GetInt(m_saveKey, m_defaultValue);
            m_wasStatsChecked = true;
        }

        m_currentValue += valueAdded;
        PlayerPrefs.SetInt(m_saveKey, m_currentValue);
        PlayerPrefs.Save();
        m_wasStatsChecked = true;
    }

    public int GetStatsValue()
    {
        if (!m_wasStatsChecked)
        {
            m_currentValue = PlayerPrefs.GetInt(m_saveKey, m_defaultValue);
            m_wasStatsChecked = true;
        }

        return m_currentValue;
    }
    #endregion

    #region Get Functions
    public int IconId
    {
        get { return m_iconId; }
    }

    public int TitleId
    {
        get { return m_titleId; }
    }

    public Color TitleColor
    {
        get { return m_titleColor; }
    }

    public StatValueType StatsType
    {
        get { return m_statsType; }
    }

    public int DefaultValue
    {
        get { return m_defaultValue; }
    }

    public string SaveKey
    {
        get { return m_saveKey; }
    }

    public bool IsDisplayed
    {
        get { return m_isDisplayed; }
    }

    public bool NeedsRefresh
    {
        get { return m_needsRefresh; }
    }
    #endregion
}
