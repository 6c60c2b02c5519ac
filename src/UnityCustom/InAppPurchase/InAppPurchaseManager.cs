/*
 * Wraps the OpenIAB billing plugin for the Google Play store so that callers can read prices for
 * the configured items and buy one item at a time. Init configures and starts OpenIAB, and the
 * billing events reported back through OpenIABEventManager decide whether the manager counts as
 * initialised. TryPruchaseItem records a single pending item and queries the inventory for it.
 * While that item is set, inventory, purchase and consume events are forwarded to it. Failures and
 * developer-payload mismatches go through OnPurchaseItemError, which reports to the callers and
 * clears the pending item. When no purchase is pending, inventory results refresh the SKU details
 * of the whole catalog instead.
 */
namespace UnityCustom.InAppPurchase
{
    using UnityEngine;
    using OnePF;
    using System.Collections.Generic;

    public class InAppPurchaseManager : Singleton<InAppPurchaseManager>
    {
        public delegate void OnInAppErrorDelegate(bool hasCharged, object data);
        public delegate void OnItemPurchaseCompletedDelegate(bool success, InAppPurchaseItem item);
        /// <summary>
        /// The inventory argument is null when the query failed.
        /// </summary>
        public delegate void OnInventoryQueried(Inventory inventory, InAppPurchaseItem[] inAppItems);

        /// <summary>
        /// The configured catalog; every lookup scans it by m_itemId from the last element down, so
        /// with duplicate ids the highest index wins.
        /// </summary>
        [SerializeField] InAppPurchaseItem[] m_inAppItems;
        [System.NonSerialized] Inventory m_inventory;
        [System.NonSerialized] bool m_isInit;
        [System.NonSerialized] bool m_isInitializing;
        /// <summary>
        /// The single pending purchase: while non-null it makes new purchase attempts return early
        /// and routes inventory results to this item rather than to the catalog refresh.
        /// </summary>
        [System.NonSerialized] InAppPurchaseItem m_lastItemPurchased;
        [System.NonSerialized] OnItemPurchaseCompletedDelegate m_lastItemPurchasedDelegate;

        #region Dev payload
        /// <summary>
        /// Purchases are not sent this serialized string itself but the result of
        /// Utils.StringTransform with m_devPayloadCoef * 7 (see GetDevPayload).
        /// </summary>
        [SerializeField][HeaderAttribute("Dev payload")] string m_developperPayload;
        [SerializeField] int m_devPayloadCoef = 64651684;
        #endregion // Dev payload

        #region Store keys
        /// <summary>
        /// Passed to OpenIAB only after Utils.StringTransform with m_googleKeyCoef * 3 (see
        /// GetTransformedGooglePlayKey).
        /// </summary>
        [HeaderAttribute("Store keys")][SerializeField] string m_googlePlayPublicKey;
        [SerializeField] int m_googleKeyCoef = 199218;
        #endregion // Store keys

        OnInventoryQueried m_onWholeInventoryQueried;
        OnInAppErrorDelegate m_onErrorDelegate;

        void OnDestroy()
        {
            // The service is unbound only when the billing-supported event has been received.
            if (m_isInit)
            {
                OpenIAB.unbindService();
            }
            if (m_inAppItems != null)
            {
                System.Array.Clear(m_inAppItems, 0, m_inAppItems.Length);
                m_inAppItems = null;
            }
            m_inventory = null;
            m_lastItemPurchased = null;
            m_onWholeInventoryQueried = null;
            m_lastItemPurchasedDelegate = null;
            m_onErrorDelegate = null;
        }

        void Start()
        {
            Init();
        }

        public void Init()
        {
            // m_isInitializing is cleared only by the billing supported/not supported events, so
            // repeated calls before either event arrives do nothing.
            if (m_isInitializing)
            {
                return;
            }
            m_isInitializing = true;
            // Runs before OpenIAB.init; a null m_inAppItems throws here on .Length.
            MapItems();
            Options options = new Options();
            options.checkInventoryTimeoutMs = 20000;
            options.discoveryTimeoutMs = 10000;
            // No automatic inventory check: the inventory is queried only through the explicit
            // queryInventory calls in this class.
            options.checkInventory = false;
            options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING; //Verify mode options
            options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
            options.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
            options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, GetTransformedGooglePlayKey() } };
            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            OpenIAB.init(options);
        }

        void MapItems()
        {
            for (int i = m_inAppItems.Length - 1; i > -1; --i)
            {
                m_inAppItems[i].MapSku();
            }
        }

        public void QueryWholeInventory(OnInventoryQueried onInventoryQueried)
        {
            // Returns silently before billing support is reported, and the callback is then never
            // invoked.
            if (!m_isInit)
            {
                return;
            }
            m_onWholeInventoryQueried = onInventoryQueried;
            // ids are index-aligned with m_inAppItems.
            string[] itemsIdToQuery = new string[m_inAppItems.Length];
            for (int i = m_inAppItems.Length - 1; i > -1; --i)
            {
                itemsIdToQuery[i] = m_inAppItems[i].m_itemId;
            }
            OpenIAB.queryInventory(itemsIdToQuery);
        }

        public void SetItemsSkuDetails(Inventory inventory)
        {
            for (int i = m_inAppItems.Length - 1; i > -1; --i)
            {
                // Each item receives whatever GetSkuDetails returns for its own id.
                m_inAppItems[i].SetSkuDetails(inventory.GetSkuDetails(m_inAppItems[i].m_itemId));
            }
        }

        public void TryPruchaseItem(string itemId, OnItemPurchaseCompletedDelegate onPurchaseDelegate, OnInAppErrorDelegate errorDelegate, object data)
        {
            m_onErrorDelegate = errorDelegate;
            m_lastItemPurchasedDelegate = onPurchaseDelegate;
            if (m_lastItemPurchased != null)
            {
                Debug.LogError("Already purchasing an item");
                return;
            }
            // Looked up by id; the item's OnPurchaseStarted receives the caller's data.
            m_lastItemPurchased = GetInAppPurchaseItem(itemId);
            m_lastItemPurchased.OnPurchaseStarted(data);
            // Because m_lastItemPurchased is now set, the result of this single-SKU query goes to
            // the item's QueryInventorySucceededEvent rather than to SetItemsSkuDetails.
            OpenIAB.queryInventory(new string[] { m_lastItemPurchased.m_itemId });
        }

        public InAppPurchaseItem GetInAppPurchaseItem(string itemId)
        {
            // Linear scan; returns null for an unknown id.
            for (int i = m_inAppItems.Length - 1; i > -1; --i)
            {
                if (m_inAppItems[i].m_itemId == itemId)
                {
                    return m_inAppItems[i];
                }
            }
            return null;
        }

        public void ConsumeCurrentItem(Purchase purchase)
        {
            // Consumption is only forwarded while a purchase is pending; otherwise the call is
            // ignored.
            if (m_lastItemPurchased != null)
            {
                OpenIAB.consumeProduct(purchase);
            }
        }

        public void PurchaseCurrentItem()
        {
            if (m_lastItemPurchased != null)
            {
                // Attaches the transformed payload that PurchaseSucceededEvent and
                // ConsumePurchaseSucceededEvent later compare against.
                OpenIAB.purchaseProduct(m_lastItemPurchased.m_itemId, GetDevPayload());
            }
        }

        /// <summary>
        /// Calls the completion delegate at most once, then clears the pending item in every case,
        /// which allows the next TryPruchaseItem call.
        /// </summary>
        public void OnItemPurchasedCompleted(bool success)
        {
            if (m_lastItemPurchasedDelegate != null)
            {
                m_lastItemPurchasedDelegate(success, m_lastItemPurchased);
                m_lastItemPurchasedDelegate = null;
            }
            m_lastItemPurchased = null;
        }

        /// <summary>
        /// Internal callers all use the default, so hasCharged is false for them; the error
        /// delegate runs before the completion delegate, which receives false.
        /// </summary>
        public void OnPurchaseItemError(bool hasCharged = false)
        {
            if (m_onErrorDelegate != null && m_lastItemPurchased != null)
            {
                m_onErrorDelegate(hasCharged, m_lastItemPurchased.Data);
            }
            OnItemPurchasedCompleted(false);
        }

        string GetDevPayload()
        {
            // Recomputed on every call, so changing the payload or its coefficient between
            // purchase and consume makes the consume check fail.
            return Utils.StringTransform(m_developperPayload, m_devPayloadCoef * 7);
        }

        public string GetTransformedGooglePlayKey()
        {
            return Utils.StringTransform(m_googlePlayPublicKey, m_googleKeyCoef * 3);
        }

        #region OpenIAB Events Handling
        /// <summary>
        /// These subscriptions mirror OnDisable; any event raised while the component is disabled
        /// is not seen.
        /// </summary>
        void OnEnable()
        {
            //Billing
            OpenIABEventManager.billingSupportedEvent += BillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += BillingNotSupportedEvent;
            //Inventory
            OpenIABEventManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
            //Purchase
            OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEvent;
            //Consume
            OpenIABEventManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
        }

        void OnDisable()
        {
            //Billing
            OpenIABEventManager.billingSupportedEvent -= BillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
            //Inventory
            OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
            //Purchase
            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEvent;
            //Consume
            OpenIABEventManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
        }

        void BillingSupportedEvent()
        {
            // This is the only place m_isInit becomes true, which is what QueryWholeInventory
            // checks.
            m_isInit = true;
            m_isInitializing = false;
        }

        void BillingNotSupportedEvent(string error)
        {
            // Leaves m_isInit false while allowing Init to be called again.
            m_isInitializing = false;
        }

        void QueryInventorySucceededEvent(Inventory inventory)
        {
            // A null inventory keeps the previously cached m_inventory.
            if (inventory != null)
            {
                m_inventory = inventory;
            }
            // A pending purchase takes the result; otherwise it is treated as a whole-catalog
            // query.
            if (m_lastItemPurchased != null)
            {
                m_lastItemPurchased.QueryInventorySucceededEvent(m_inventory);
            }
            else
            {
                SetItemsSkuDetails(inventory);
                if (m_onWholeInventoryQueried != null)
                {
                    m_onWholeInventoryQueried(m_inventory, m_inAppItems);
                    m_onWholeInventoryQueried = null;
                }
            }
        }

        void QueryInventoryFailedEvent(string error)
        {
            // The whole-catalog callback receives a null inventory but still gets the item array,
            // and is cleared so it fires only once.
            if (m_onWholeInventoryQueried != null)
            {
                m_onWholeInventoryQueried(null, m_inAppItems);
                m_onWholeInventoryQueried = null;
            }
            if (m_lastItemPurchased != null)
            {
                OnPurchaseItemError();
            }
        }

        void PurchaseSucceededEvent(Purchase purchase)
        {
            if (m_lastItemPurchased != null)
            {
                // Success is forwarded only when the returned payload equals the one sent; a
                // mismatch is handled as a purchase error.
                if (purchase.DeveloperPayload == GetDevPayload())
                {
                    m_lastItemPurchased.PurchaseSucceededEvent(purchase);
                }
                else
                {
                    OnPurchaseItemError();
                }
            }
        }

        void PurchaseFailedEvent(int errorCode, string errorMessage)
        {
            if (m_lastItemPurchased != null)
            {
                OnPurchaseItemError();
            }
        }

        void ConsumePurchaseSucceededEvent(Purchase purchase)
        {
            if (m_lastItemPurchased != null)
            {
                // The same payload check guards the consume step.
                if (purchase.DeveloperPayload == GetDevPayload())
                {
                    m_lastItemPurchased.ConsumePurchaseSucceededEvent(purchase);
                }
                else
                {
                    OnPurchaseItemError();
                }
            }
        }

        void ConsumePurchaseFailedEvent(string error)
        {
            if (m_lastItemPurchased != null)
            {
                OnPurchaseItemError();
            }
        }
        #endregion
    }
}
