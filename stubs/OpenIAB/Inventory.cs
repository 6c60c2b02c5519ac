// Stand-in for the OpenIAB plug-in's Inventory, SkuDetails and Purchase.
using System.Collections.Generic;

namespace OnePF
{
	/// <summary>
	/// A store product as the store lists it.
	/// </summary>
	public class SkuDetails
	{
		public string Sku { get; private set; }
		/// <summary>
		/// The price as shown, with its currency; empty here, as no store gave one.
		/// </summary>
		public string Price { get; private set; }
		public string PriceValue { get; private set; }

		internal SkuDetails(string sku)
		{
			Sku = sku;
			Price = string.Empty;
			PriceValue = string.Empty;
		}
	}

	/// <summary>
	/// A paid purchase the player owns.
	/// </summary>
	public class Purchase
	{
		public string Sku { get; private set; }
		public string DeveloperPayload { get; private set; }

		internal Purchase(string sku, string developerPayload)
		{
			Sku = sku;
			DeveloperPayload = developerPayload;
		}
	}

	/// <summary>
	/// The products queried and the purchases owned among them.
	/// </summary>
	public class Inventory
	{
		private readonly Dictionary<string, SkuDetails> m_skuMap = new Dictionary<string, SkuDetails>();
		private readonly Dictionary<string, Purchase> m_purchaseMap = new Dictionary<string, Purchase>();

		internal void AddSkuDetails(SkuDetails details)
		{
			m_skuMap[details.Sku] = details;
		}

		internal void AddPurchase(Purchase purchase)
		{
			m_purchaseMap[purchase.Sku] = purchase;
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails details;
			return m_skuMap.TryGetValue(sku, out details) ? details : null;
		}

		public Purchase GetPurchase(string sku)
		{
			Purchase purchase;
			return m_purchaseMap.TryGetValue(sku, out purchase) ? purchase : null;
		}
	}
} // namespace OnePF
