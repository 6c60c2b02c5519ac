/// <summary>
/// Derives world, power and skin unlock counts from shop item family purchases. Worlds and skins
/// map to family IDs by adding an index to a configurable start ID. Power totals and available
/// skins are found by scanning every family and filtering on its category.
/// </summary>
public class ARShopManager : REShopManager
{
    [UnityEngine.Header("Unlockable worlds")]
    [UnityEngine.SerializeField]
    private int m_unlockableWorldStartingId = 109;
    [UnityEngine.SerializeField]
    private int m_unlockableWorldsCnt = 8;

    [UnityEngine.SerializeField]
    private int m_skinsStartingId = 200;
    [UnityEngine.SerializeField]
    private int m_unlockableSkinsCnt = 1;
    //----------------------------------------

    public int GetUnlockableWorldsCnt()
    {
        return m_unlockableWorldsCnt;
    }

    public int GetUnlockedWorldsCnt()
    {
        int cnt = 0;
        for (int i = 0; i < m_unlockableWorldsCnt; i++)
        {
            if (WasItemFamilyPurchased(m_unlockableWorldStartingId + i))
            {
                cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Sums over every POWER family; each family adds its item count to the total and its
    /// purchased index plus one to the unlocked count.
    /// </summary>
    public void GetUnlockedPowers(out int unlockedPowers, out int totalPowers)
    {
        unlockedPowers = 0;
        totalPowers = 0;

        REShopFamiliesContainer.ShopItemFamily itemFamily;

        for (int i = m_shopFamiliesContainer.m_shopItemFamilies.Length - 1; i > -1; i--)
        {
            if(m_shopFamiliesContainer.m_shopItemFamilies[i].itemFamilyCategory == ShopItemFamilyCategory.POWER)
            {
                itemFamily = m_shopFamiliesContainer.m_shopItemFamilies[i];
                totalPowers += itemFamily.itemsInFamily.Length;

                int purchaseStatus = GetItemFamilyPurchaseStatus(i);
                // A purchased index k counts items 0 through k as unlocked; for example, index 1
                // in a three-item family adds 2 unlocked out of 3.
                unlockedPowers += (purchaseStatus + 1);//-1 for not purchased, else its the purchased item index...
            }
        }
    }

    public int GetTotalPowersCnt()
    {
        int cnt = 0;

        for (int i = m_shopFamiliesContainer.m_shopItemFamilies.Length - 1; i > -1; i--)
        {
            if (m_shopFamiliesContainer.m_shopItemFamilies[i].itemFamilyCategory == ShopItemFamilyCategory.POWER)
            {
                cnt += m_shopFamiliesContainer.m_shopItemFamilies[i].itemsInFamily.Length;
            }
        }

        return cnt;
    }

    public int GetAvailableSkinsCnt()
    {
        int cnt = 0;

        for (int i = m_shopFamiliesContainer.m_shopItemFamilies.Length - 1; i > -1; i--)
        {
            // Adds one for each skins family with any purchase, whichever item in it was bought.
            if (m_shopFamiliesContainer.m_shopItemFamilies[i].itemFamilyCategory == ShopItemFamilyCategory.SKINS)
            {
                int itemPurchased = GetItemFamilyPurchaseStatus(i);
                if (itemPurchased > NO_PURCHASE)
                {
                    cnt++;
                }
            }
        }

        return cnt;
    }

    public bool IsSkinUncloked(int skinId)
    {
        return WasItemFamilyPurchased(m_skinsStartingId + skinId);
    }

    /// <summary>
    /// Returns the configured count only; it is not derived from the shop families.
    /// </summary>
    public int GetUnlockableSkinsCnt()
    {
        return m_unlockableSkinsCnt;
    }
}
