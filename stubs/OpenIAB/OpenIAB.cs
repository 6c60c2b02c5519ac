// Stand-in for the OpenIAB billing plug-in (OnePF.OpenIAB, OpenIAB_Android). No payment service is here: billing
// answers unpaid. The store lists the mapped products, the player owns none, and a purchase fails as not paid.
// Only a test's own call to TestGrantPurchase makes one purchase paid.
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	/// <summary>
	/// Billing: store products, purchases and their consumption.
	/// </summary>
	public static class OpenIAB
	{
		#region members
		/// <summary>
		/// Google Play's "error" response code.
		/// </summary>
		private const int BILLING_RESPONSE_RESULT_ERROR = 6;
		private static bool s_isBound;
		/// <summary>
		/// Google Play sku of each product sku mapped; Google Play is the one store here.
		/// </summary>
		private static readonly Dictionary<string, string> s_storeSkus = new Dictionary<string, string>();
		/// <summary>
		/// Purchases owned and not consumed, by sku.
		/// </summary>
		private static readonly Dictionary<string, Purchase> s_purchases = new Dictionary<string, Purchase>();
		private static readonly HashSet<string> s_paidSkus = new HashSet<string>();
		#endregion

		#region functions
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			if (storeName == OpenIAB_Android.STORE_GOOGLE)
			{
				s_storeSkus[sku] = storeSku;
			}
		}

		public static void init(Options options)
		{
			s_isBound = true;
			Debug.Log("[OpenIAB] Billing set up with " + string.Join(", ", options.prefferedStoreNames) + "; no payment service here");
			OpenIABEventManager.OnBillingSupported();
		}

		public static void unbindService()
		{
			s_isBound = false;
		}

		/// <summary>
		/// Lists the queried products known to a store, with the purchases owned among them.
		/// </summary>
		public static void queryInventory(string[] inAppSkus)
		{
			if (!s_isBound)
			{
				OpenIABEventManager.OnQueryInventoryFailed("Billing service is not set up");
				return;
			}
			Inventory inventory = new Inventory();
			foreach (string sku in inAppSkus)
			{
				if (s_storeSkus.ContainsKey(sku))
				{
					inventory.AddSkuDetails(new SkuDetails(sku));
				}
				Purchase purchase;
				if (s_purchases.TryGetValue(sku, out purchase))
				{
					inventory.AddPurchase(purchase);
				}
			}
			OpenIABEventManager.OnQueryInventorySucceeded(inventory);
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (!s_paidSkus.Remove(sku))
			{
				Debug.Log("[OpenIAB] Purchase of " + sku + " (" + s_storeSkus[sku] + ") not paid");
				OpenIABEventManager.OnPurchaseFailed(BILLING_RESPONSE_RESULT_ERROR, "Purchase of " + sku + " failed: not paid");
				return;
			}
			Purchase purchase = new Purchase(sku, developerPayload);
			s_purchases[sku] = purchase;
			Debug.Log("[OpenIAB] Purchase of " + sku + " (" + s_storeSkus[sku] + ") paid");
			OpenIABEventManager.OnPurchaseSucceeded(purchase);
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (!s_purchases.Remove(purchase.Sku))
			{
				OpenIABEventManager.OnConsumePurchaseFailed("Item not owned: " + purchase.Sku);
				return;
			}
			Debug.Log("[OpenIAB] Purchase of " + purchase.Sku + " consumed");
			OpenIABEventManager.OnConsumePurchaseSucceeded(purchase);
		}

		/// <summary>
		/// For tests only, called by nothing in the game: the next purchase of sku is paid.
		/// </summary>
		public static void TestGrantPurchase(string sku)
		{
			s_paidSkus.Add(sku);
		}
		#endregion
	}
} // namespace OnePF
