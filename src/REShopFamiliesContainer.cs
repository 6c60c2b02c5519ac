/*
 * Holds the shop's item families in an asset and maps each familyId to its family through a
 * dictionary that Init builds only once. Each family also carries purchase state that is not
 * serialized, which REShopManager fills in at run time. Init must run before GetShopItemFamily,
 * because that method reads the dictionary directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class REShopFamiliesContainer : ScriptableObject
{
    /* Inner Types */
    [System.Serializable]
    public class ShopItemFamily
    {
        public int familyId;
        public REShopManager.ShopItemFamilyCategory itemFamilyCategory;
        public REShopItem[] itemsInFamily;
        public string saveKey;
        public bool appearsInShop = true;

        /// <summary>
        /// Runtime only: stays false until the family's saved level has been read into
        /// m_lastLevelPurchased.
        /// </summary>
        [System.NonSerialized]
        public bool m_wasPurchasedCheck = false;
        [System.NonSerialized]
        public int m_lastLevelPurchased = 0;
    }

    /* Members */
    public ShopItemFamily[] m_shopItemFamilies;
    private Dictionary<int, ShopItemFamily> m_idToFamilyDictionnary;

    
    /* Functions */
    void OnDestroy()
    {
        m_shopItemFamilies = null;
        if (m_idToFamilyDictionnary != null)
        {
            m_idToFamilyDictionnary.Clear();
            m_idToFamilyDictionnary = null;
        }
    }
        
    public void Init()
    {
        if (m_idToFamilyDictionnary == null)
        {
            int familiesCnt = m_shopItemFamilies.Length;
            m_idToFamilyDictionnary = new Dictionary<int, ShopItemFamily>(familiesCnt);
            for (int i = 0; i < familiesCnt ; ++i)
            {
                // Dictionary.Add throws on a duplicate key, so each family in the array needs a
                // distinct familyId.
                m_idToFamilyDictionnary.Add(m_shopItemFamilies[i].familyId, m_shopItemFamilies[i]);
            }
        }

    }

    public ShopItemFamily GetShopItemFamily(int familyId)
    {
        // An unknown ID returns null. WasItemFamilyPurchased tests for this before using the
        // result.
        if(m_idToFamilyDictionnary.ContainsKey(familyId))
        {
            return m_idToFamilyDictionnary[familyId];
        }
        return null;
    }
}
