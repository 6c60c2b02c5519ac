/*
 * Singleton that tracks which items of each shop family the player owns, and runs purchases paid
 * with in-game money or through in-app payment. Each family's purchase state is a single level
 * index, saved in PlayerPrefs under the family's saveKey. -1 means nothing was bought, and every
 * non-consumable item at or below the index counts as owned. Awake calls Init, which numbers every
 * item within its family, then starts a coroutine that reads one family's level per frame.
 * CheckItemsPurchaseStatus stops that coroutine and reads the remaining families at once, and any
 * lookup reads an unchecked family on demand.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Collections;

public class REShopManager : Singleton<REShopManager>
{
    /* Members */
    public enum ShopItemFamilyCategory
    {
        POWER,
        WORLD,
        MONEY_PACK,
        CONSUMABLE,
        ALL,
        SKINS
    }

    /// <summary>
    /// Level used when a family has no saved purchase. WasItemFamilyPurchased treats any level
    /// above it as bought.
    /// </summary>
    public const int NO_PURCHASE = -1;

    [SerializeField] protected REShopFamiliesContainer m_shopFamiliesContainer;
    private bool m_wasInit;
    /// <summary>
    /// Kept so that OnDestroy and CheckItemsPurchaseStatus can stop the background check started in
    /// Awake.
    /// </summary>
    private IEnumerator m_loadAsyncCoroutine;
    
    #region MonoSingleton Functions
    void OnDestroy()
    {
        m_shopFamiliesContainer = null;
        if (m_loadAsyncCoroutine != null)
        {
            StopCoroutine(m_loadAsyncCoroutine);
            m_loadAsyncCoroutine = null;
        }
    }

    void Awake()
    {
        // Init runs before the coroutine starts, so every item's family index and position are set
        // before any family is checked.
        Init();

        m_loadAsyncCoroutine = CheckItemsPurchaseStatusAsync();
        StartCoroutine(m_loadAsyncCoroutine);
    }
    #endregion

    public void Init()
    {
        if(s_instance == null)
        {
            s_instance = this;
        }

        // m_wasInit makes the numbering below run only once across repeated Init calls. The powers
        // manager's Init further down still runs on every call.
        if (!m_wasInit)
        {
            m_wasInit = true;
            m_shopFamiliesContainer.Init();

            int familiesCnt = m_shopFamiliesContainer.m_shopItemFamilies.Length;
            for (int i = 0; i < familiesCnt; ++i)
            {
                // Each item records its family's array index and its own position. Walking the
                // items backwards gives the same result.
                for (int j = m_shopFamiliesContainer.m_shopItemFamilies[i].itemsInFamily.Length - 1; j > -1; --j)
                {
                    m_shopFamiliesContainer.m_shopItemFamilies[i].itemsInFamily[j].m_familyIdx = i;
                    m_shopFamiliesContainer.m_shopItemFamilies[i].itemsInFamily[j].m_idxInFamily = j;
                }

                m_shopFamiliesContainer.m_shopItemFamilies[i].m_wasPurchasedCheck = false;
            }
        }

        // Powers manager
        REPlayerPowersManager.Instance.Init();
    }

    #region Check Purchases
    /// <summary>
    /// Checks the purchase status of all items.
    /// </summary>
    public void CheckItemsPurchaseStatus()
    {
        // Stop Loading
        if (m_loadAsyncCoroutine != null)
        {
            // The background pass is stopped first. Families it already checked are skipped
            // through m_wasPurchasedCheck, so no family is read twice.
            StopCoroutine(m_loadAsyncCoroutine);
            m_loadAsyncCoroutine = null;
        }

        int familiesCnt = m_shopFamiliesContainer.m_shopItemFamilies.Length;
        for (int i = 0; i < familiesCnt; ++i)
        {
            if(!m_shopFamiliesContainer.m_shopItemFamilies[i].m_wasPurchasedCheck)
            {
                CheckPurchaseStatus(m_shopFamiliesContainer.m_shopItemFamilies[i]);
            }
        }
    }

    public IEnumerator CheckItemsPurchaseStatusAsync()
    {
        int familiesCnt = m_shopFamiliesContainer.m_shopItemFamilies.Length;
        
        for (int i = 0; i < familiesCnt; ++i)
        {
            if(!m_shopFamiliesContainer.m_shopItemFamilies[i].m_wasPurchasedCheck)
            {
                CheckPurchaseStatus(m_shopFamiliesContainer.m_shopItemFamilies[i]);
                // Yields only after a family was actually checked, so families already checked
                // cost no frame.
                yield return null;
            }
        }
    }

    void CheckPurchaseStatus(REShopFamiliesContainer.ShopItemFamily family)
    {
        // A family with no stored key starts at NO_PURCHASE (-1).
        int levelIdx = PlayerPrefs.GetInt(family.saveKey, NO_PURCHASE);

        int itemsCnt = family.itemsInFamily.Length;
        // Leading items that are unlocked at start raise the level to their index. Example: items
        // 0 and 1 unlocked at start with a saved level of -1 give level 1. The scan stops at the
        // first item not unlocked at start, so later such items are not counted.
        for (int j = 0; j < itemsCnt; ++j)
        {
            if (family.itemsInFamily[j].IsUnlockedAtStart)
            {
                if (levelIdx < j)
                {
                    levelIdx = j;
                }
            }
            else
            {
                break;
            }
        }

        family.m_lastLevelPurchased = levelIdx;
        family.m_wasPurchasedCheck = true;
    }

    public int GetItemFamilyPurchaseStatus(int familyIdx)
    {
        // familyIdx is a position in the families array, not a familyId. An out-of-range index
        // throws.
        return GetItemFamilyPurchaseStatus(m_shopFamiliesContainer.m_shopItemFamilies[familyIdx]);
    }

    public int GetItemFamilyPurchaseStatusById(int familyId)
    {
        // The familyId must exist in the container, because the overload below dereferences the
        // family without a null test. WasItemFamilyPurchased tests for null instead.
        REShopFamiliesContainer.ShopItemFamily family = m_shopFamiliesContainer.GetShopItemFamily(familyId);
        // Purchase dependent on family
        return GetItemFamilyPurchaseStatus(family);
    }

    /// <summary>
    /// A family not checked yet is checked here as CheckPurchaseStatus does, unlocked-at-start
    /// items included.
    /// </summary>
    int GetItemFamilyPurchaseStatus(REShopFamiliesContainer.ShopItemFamily family)
    {

        if (family.m_wasPurchasedCheck)
        {
            return family.m_lastLevelPurchased;
        }

        CheckPurchaseStatus(family);

        return family.m_lastLevelPurchased;
    }

    public bool WasItemFamilyPurchased(int familyId)
    {
        REShopFamiliesContainer.ShopItemFamily family = m_shopFamiliesContainer.GetShopItemFamily(familyId);
        if(family == null)
        {
            return false;
        }
        return GetItemFamilyPurchaseStatus(family) > NO_PURCHASE;
    }

    public bool WasItemPurchased(REShopItem shopItem)
    {
        // Consumable items never count as owned, so TryBuyShopItem lets them be bought repeatedly.
        if(shopItem.IsConsummable)
        {
            return false;
        }

        int levelIdx = GetItemFamilyPurchaseStatus(shopItem.m_familyIdx);
        // Example: a family level of 2 makes items 0, 1 and 2 owned, while item 3 is not.
        if (shopItem.m_idxInFamily > levelIdx)
        {
            return false;
        }
        return true;
    }
#endregion

    #region Buy
    public bool TryBuyShopItem(REShopItem shopItem, ShopItemFamilyCategory family, UnityCustom.InAppPurchase.InAppPurchaseManager.OnItemPurchaseCompletedDelegate onItemPurchasedDelegate, UnityCustom.InAppPurchase.InAppPurchaseManager.OnInAppErrorDelegate onErrorDelegate)
    {
        // An item that is already owned returns false and nothing is charged.
        if (WasItemPurchased(shopItem))
        {
            return false;
        }

        // The in-app path returns false here. The item is passed along as data, and
        // OnInAppPurchaseCompleted reads it back from the in-app item's Data.
        if(shopItem.NeedsRealMoney)
        {
            // Try purchase in app
            UnityCustom.InAppPurchase.InAppPurchaseManager.Instance.TryPruchaseItem(shopItem.InAppItemId, onItemPurchasedDelegate, onErrorDelegate, shopItem);
        }
        else
        {
            // Buy with gold
            ARPlayerSettingsManager settings = REPlayerSettingsManager.Instance as ARPlayerSettingsManager;
            int money = settings.GetMoney();
            int price;
            // Example: a TemporaryPrice of 12.6 gives a price of 13 and overrides Price. The
            // default of -1 falls back to Price.
            if (shopItem.TemporaryPrice >= 0f)
            {
                price = Mathf.RoundToInt(shopItem.TemporaryPrice);
            }
            else
            {
                price = Mathf.RoundToInt(shopItem.Price);
            }
            

            // With too little money the method returns false, and nothing is charged or saved.
            if (money >= price)
            {
                settings.AddMoney(-price);
                // The family argument only labels this analytics event. The saved level comes from
                // the item's own family index.
                UnityCustom.Analytics.AnalyticsManager.Instance.SendEvent("Item bought", family.ToString(), shopItem.m_name, price);

                // The purchase is saved and the cached level updated before OnPurchaseValidated
                // reacts to the family's category.
                SaveItemPurchase(shopItem.m_familyIdx, shopItem.m_idxInFamily);

                // Validate purchase
                OnPurchaseValidated(shopItem);

                return true;
            }
        }
        

        return false;
    }

    /// <summary>
    /// A failed purchase does nothing. On success the item is saved and validated as in the money
    /// path, with the category taken from the item's own family.
    /// </summary>
    public void OnInAppPurchaseCompleted(bool success, UnityCustom.InAppPurchase.InAppPurchaseItem inAppItem)
    {
        if (success)
        {
            // Data must hold the REShopItem given to TryPruchaseItem; otherwise the cast throws.
            REShopItem shopItem = (REShopItem)inAppItem.Data;

            int familyIdx = shopItem.m_familyIdx;
            ShopItemFamilyCategory family = ShopItemFamilies[familyIdx].itemFamilyCategory;

            UnityCustom.Analytics.AnalyticsManager.Instance.SendEvent("In app Item bought", family.ToString(), shopItem.m_name, inAppItem.GetPriceValue());
            SaveItemPurchase(shopItem.m_familyIdx, shopItem.m_idxInFamily);

            // Validate purchase
            OnPurchaseValidated(shopItem);
        }
    }

    void OnPurchaseValidated(REShopItem shopItem)
    {
        // Only WORLD, POWER, SKINS and MONEY_PACK trigger a follow-up, and CONSUMABLE and ALL do
        // nothing here. A money pack credits its Value as player money.
        ShopItemFamilyCategory family = m_shopFamiliesContainer.m_shopItemFamilies[shopItem.m_familyIdx].itemFamilyCategory;
        switch (family)
        {        
            case ShopItemFamilyCategory.WORLD:
                REStatsManager.Instance.OnWorldUnlocked();
                break;

            case ShopItemFamilyCategory.POWER:
                REStatsManager.Instance.OnPowerUnlocked();
                break;
            
            case ShopItemFamilyCategory.SKINS:
                REStatsManager.Instance.OnSkinUnlocked();
                REMenuManager.Instance.OnSkinPurchased();
                break;

            case ShopItemFamilyCategory.MONEY_PACK:
                REPlayerSettingsManager.Instance.AddMoney(shopItem.Value);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The stored level becomes the given index with no comparison against the current level.
    /// PlayerPrefs.Save then writes it to disk at once.
    /// </summary>
    void SaveItemPurchase(int familyIdx, int idxInFamily)
    {

        // Save Purchase
        m_shopFamiliesContainer.m_shopItemFamilies[familyIdx].m_lastLevelPurchased = idxInFamily;
        PlayerPrefs.SetInt(m_shopFamiliesContainer.m_shopItemFamilies[familyIdx].saveKey, idxInFamily);
        PlayerPrefs.Save();
    }

    public int GetFamilyIdx(int familyId)
    {
        // Searches from the end of the array and returns -1 when no family has the ID. If several
        // families share an ID, the one with the highest index is returned.
        for(int i = m_shopFamiliesContainer.m_shopItemFamilies.Length - 1 ; i > -1  ; --i)
        {
            if (m_shopFamiliesContainer.m_shopItemFamilies[i].familyId == familyId) { return i; }
        }
        return -1;
    }
    #endregion

    #region Get Functions
    public REShopFamiliesContainer.ShopItemFamily[] ShopItemFamilies
    {
        get { return m_shopFamiliesContainer.m_shopItemFamilies; }
    }
    #endregion
    
    #region Save & Load Functions
    /// <summary>
    /// Appends a header line, then for each family its saveKey on one line and its saved level (or
    /// -1) on the next, then a closing line. Example: two families give six lines.
    /// </summary>
    public void ReadSaves(StringBuilder savesStringBuilder)
    {
        int familiesCnt = m_shopFamiliesContainer.m_shopItemFamilies.Length;
        savesStringBuilder.Append("<!Shop>\n");
        for (int i = 0; i < familiesCnt; ++i)
        {
            string saveKey = m_shopFamiliesContainer.m_shopItemFamilies[i].saveKey;
            savesStringBuilder.Append(saveKey)
                              .Append('\n')
                              .Append(PlayerPrefs.GetInt(saveKey, NO_PURCHASE))
                              .Append('\n');
        }
        savesStringBuilder.Append("</Shop>\n");
    }

    public void WriteSaves(string[] saves)
    {
        int savesLength = saves.Length;
        // Fewer than three lines cannot hold a header plus one key and value pair.
        if(savesLength < 3)
        {
            return;
        }

        int familyIdx = 0;
        int value = 0;
        for(int i = 1 ; i < savesLength - 1 ; i += 2)
        {
            // A pair whose value does not parse is skipped but still advances familyIdx, which
            // keeps later pairs aligned with their families.
            if (int.TryParse(saves[i + 1], out value ))
            {
                PlayerPrefs.SetInt(saves[i], value);
                // A pair past the current families (one since removed) is only stored.
                if (familyIdx < m_shopFamiliesContainer.m_shopItemFamilies.Length)
                {
                    m_shopFamiliesContainer.m_shopItemFamilies[familyIdx].m_lastLevelPurchased = value;
                    // Left unchecked, so its next read checks the stored value with the
                    // unlocked-at-start items.
                    m_shopFamiliesContainer.m_shopItemFamilies[familyIdx].m_wasPurchasedCheck = false;
                }
            }
            familyIdx++;
        }
    }
    #endregion
}
