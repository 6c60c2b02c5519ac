/*
 * Describes one achievement level as an editor-filled asset. It holds the value a player must
 * reach, its reward, and the localized title, subtitle and badge text shown for it. GetSubitleText
 * loads the localized subtitle and replaces a configured token with the validation value,
 * formatted according to m_valueType. GetImageSubtitleText builds the short badge text from the
 * same value, formatted according to m_imageTextValueType instead. The family indices are
 * runtime-only and start at -1.
 */
using UnityEngine;
using System.Text;
using UnityCustom.Localization;

public class REAchievementItem : ScriptableObject
{
    #region AchievementItem good

    #region Item description

    /// <summary>
    /// Target the achievement is measured against, also rendered into both subtitle strings.
    /// Distances are in meters and times in seconds, judging by the formatters it is passed to.
    /// </summary>
    [SerializeField]
    [Header("Item Description")]
    private int m_validationValue;

    [SerializeField]
    private int m_reward;

    public enum ValueType { NUMBER, DISTANCE, TIME, PERCENT, TONS }

    #endregion

    #region UI

    [SerializeField]
    [Header("UI")]
    private int m_iconId;

    [StringID]
    [SerializeField]
    private int m_titleId;

    [SerializeField]
    private Color m_titleColor = Color.white;

    [StringID]
    [SerializeField]
    private int m_subTitleId;

    [SerializeField]
    private bool m_useSubtitleStringReplacement;

    /// <summary>
    /// Literal text searched for in the localized subtitle; when null or empty the subtitle is
    /// returned unreplaced.
    /// </summary>
    [SerializeField]
    private string m_stringReplacedValidationValue;

    [SerializeField]
    private ValueType m_valueType;

    /// <summary>
    /// Kept separate from m_valueType so the badge can format the same value differently from the
    /// subtitle.
    /// </summary>
    [SerializeField]
    private ValueType m_imageTextValueType;

    [SerializeField]
    private Color m_imageTextColor = Color.white;

    #endregion

    #region Getters

    public int IconId
    {
        get
        {
            return m_iconId;
        }
    }

    public int TitleId
    {
        get
        {
            return m_titleId;
        }
    }

    public Color TitleColor
    {
        get
        {
            return m_titleColor;
        }
    }

    public int SubTitleId
    {
        get
        {
            return m_subTitleId;
        }
    }

    public ValueType AchievementsValueType
    {
        get
        {
            return m_valueType;
        }
    }

    public int ValidationValue
    {
        get
        {
            return m_validationValue;
        }
    }

    public int Reward
    {
        get
        {
            return m_reward;
        }
    }

    public bool UseSubtitleStringReplacement
    {
        get
        {
            return m_useSubtitleStringReplacement;
        }
    }

    public Color ImageTextColor
    {
        get
        {
            return m_imageTextColor;
        }
    }


    #endregion

    #region API

    public string GetSubitleText()
    {
        LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;
        StringBuilder sb = REGameManager.GetStringBuilder();

        sb.Append(localizationManager.GetString(m_subTitleId));
        // Replace swaps every occurrence of the token, not just the first.
        if (!string.IsNullOrEmpty(m_stringReplacedValidationValue))
        {
            switch (m_valueType)
            {
                case ValueType.NUMBER:
                    sb.Replace(m_stringReplacedValidationValue, m_validationValue.ToString());
                    break;
                case ValueType.DISTANCE:
                    localizationManager.FormatAndReplaceMetersToKm(m_validationValue, sb, m_stringReplacedValidationValue);
                    break;
                case ValueType.TIME:
                    localizationManager.FormatAndReplaceSecondsToTime(m_validationValue, sb, m_stringReplacedValidationValue);
                    break;
                // PERCENT and TONS land here and get the bare integer, with no unit added.
                default:
                    sb.Replace(m_stringReplacedValidationValue, m_validationValue.ToString());
                    break;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Unlike the subtitle, no localized string is used; the text is built only from
    /// m_validationValue.
    /// </summary>
    public string GetImageSubtitleText()
    {
        LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;
        StringBuilder sb = REGameManager.GetStringBuilder();

        switch (m_imageTextValueType)
        {
            case ValueType.NUMBER:
                sb.Append(m_validationValue);
                break;
            case ValueType.TIME:
                localizationManager.FormatSecondsToTime(m_validationValue, sb);
                break;
            case ValueType.TONS:
                sb.Append(m_validationValue);
                sb.Append("t");
                break;
            case ValueType.DISTANCE:
                // Integer division truncates, so 2500 becomes "2" and anything under 1000 becomes
                // "0".
                sb.Append(m_validationValue / 1000);
                break;
            default:
                sb.Append(m_validationValue);
                break;
        }
        return sb.ToString();
    }

    #endregion

    #region Logic

    /// <summary>
    /// Not serialized, so these reset to -1 whenever the asset is loaded and must be assigned at
    /// runtime before use.
    /// </summary>
    [System.NonSerialized]
    public int m_familyIdx = -1;

    [System.NonSerialized]
    public int m_idxInFamily = -1;

    #endregion

    #endregion

    #region Social networks

    [Header("Social networks")]
    public string m_googleAchievementId;

    #endregion
}
