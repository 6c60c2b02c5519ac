/*
 * Describes one shop item as an asset: its value, its price, whether it is paid with real money,
 * and the title, subtitle and image text it shows. REShopManager sets m_familyIdx and
 * m_idxInFamily during its Init. These tie the item to its family and to its position in that
 * family, and purchase checks compare against that position. GetImageSubtitleText formats m_value
 * according to m_imageTextValueType, using a StringBuilder obtained from REGameManager.
 */
using UnityEngine;
using System.Text;
using UnityCustom.Localization;

public class REShopItem : ScriptableObject
{
    /* Member */
    public enum ValueType
    {
        NUMBER,
        DISTANCE,
        TIME,
        PERCENT,
        TONS,
        ADDITION,
        MULTIPLICATION,
        SUBSTRACTION
    }

    // Description
    [Header("Item Description")]
    public string m_name;
    [SerializeField] int m_value;

    /// <summary>
    /// Runtime-only positions, -1 until REShopManager.Init sets them. WasItemPurchased compares
    /// m_idxInFamily with the family's last purchased level.
    /// </summary>
    [System.NonSerialized] public int m_familyIdx = -1;
    [System.NonSerialized] public int m_idxInFamily = -1;

    // Purchase
    [SerializeField, Header("Purchase")] float m_price;
    [SerializeField] bool m_isConsummable;

    [SerializeField] bool m_needsRealMoney;
    [SerializeField] string m_inAppItemId;

    [SerializeField] bool m_isUnlockedAtStart;
    
    // UI
    [SerializeField, Header("UI")]
    int m_iconId;
    [SerializeField, StringID]
    int m_titleId;
    [SerializeField]
    Color m_titleColor = Color.white;
    [StringID, SerializeField]
    int m_subTitleId;
    public bool m_useSubtitleStringReplacement;
    public string m_stringReplacedValue;
    public StringToReplace[] m_additionalStringsToReplace;
    [SerializeField] bool m_displayImageSubTitle = true;
    [SerializeField] ValueType m_imageTextValueType;
    [SerializeField] Color m_imageTextColor = Color.white;

    /// <summary>
    /// A negative value means there is no temporary price. When the value is zero or more,
    /// TryBuyShopItem uses it, rounded, in place of m_price.
    /// </summary>
    [System.NonSerialized]
    float m_temporaryPrice = -1f;
    
    /* Functions */
    public float Price
    {
        get { return m_price;}
    }

    public bool IsConsummable
    {
        get { return m_isConsummable;}
    }

    public bool NeedsRealMoney
    {
        get { return m_needsRealMoney; }
    }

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

    public int SubTitleId
    {
        get { return m_subTitleId; }
    }

    public int Value
    {
        get { return m_value; }
    }

    public float TemporaryPrice
    {
        get { return m_temporaryPrice;}
        set { m_temporaryPrice = value;}
    }

    public bool DisplayImageSubtitle
    {
        get { return m_displayImageSubTitle; }
    }

    public Color ImageTextColor
    {
        get { return m_imageTextColor; }
    }

    public string InAppItemId
    {
        get { return m_inAppItemId; }
    }

    public bool IsUnlockedAtStart
    {
        get { return m_isUnlockedAtStart; }
    }

    public string GetImageSubtitleText()
    {
        LocalizationManager locManager = LocalizationManager.Instance;
        StringBuilder strBuilder = REGameManager.GetStringBuilder();
        // Example: with m_value 25, PERCENT gives "25%", ADDITION "+25", MULTIPLICATION "x25",
        // SUBSTRACTION "-25" and TONS "25t". DISTANCE has no case of its own and falls to the
        // default, giving plain "25".
        switch(m_imageTextValueType)
        {
            case ValueType.NUMBER:
                strBuilder.Append(m_value);
                break;
            case ValueType.TIME:
                // TIME treats m_value as a number of seconds and lets the localization manager
                // write the formatted duration into the builder.
                locManager.FormatSeconds(m_value, strBuilder);
                break;
            case ValueType.PERCENT:
                strBuilder.Append(m_value);
                strBuilder.Append('%');
                break;
            case ValueType.ADDITION:
                strBuilder.Append('+');
                strBuilder.Append(m_value);
                break;
            case ValueType.MULTIPLICATION:
                strBuilder.Append('x');
                strBuilder.Append(m_value);
                break;
            case ValueType.SUBSTRACTION:
                strBuilder.Append('-');
                strBuilder.Append(m_value);
                break;
            case ValueType.TONS:
                strBuilder.Append(m_value);
                strBuilder.Append('t');
                break;
            default:
                strBuilder.Append(m_value);
                break;
        }
        // The result is copied out of the builder with ToString, so the returned string does not
        // change with later use of the builder.
        return strBuilder.ToString();
    }
}
