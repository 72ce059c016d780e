// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB, GoogleIABManager and its events,
// GooglePurchase, GoogleSkuInfo). The store answers unpaid: billing is supported, the inventory lists
// the asked SKUs with prices from a plain table and no purchases, and a purchase fails as cancelled.
// Only a test's own call (GoogleIAB.TestRecordPurchase) records a purchase. Answers are raised at
// once, on the caller's thread.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased,
		}

		public string orderId;
		public string productId;
		public GooglePurchaseState purchaseState;

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, purchaseState: {1}, orderId: {2}", productId, purchaseState, orderId);
		}
	}

	public class GoogleSkuInfo
	{
		public string price;
		public string productId;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
		}
	}

	/// <summary>The plugin's events, raised by GoogleIAB's calls.</summary>
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
		}
		internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
	}

	public static class GoogleIAB
	{
		// Google Play billing response codes.
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
		public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;

		/// <summary>The price the store shows for every SKU.</summary>
		const string Price = "$0.99";

		private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		/// <summary>Connects to the store (the key is not checked): billing is supported.</summary>
		public static void init(string publicKey)
		{
			GoogleIABManager.RaiseBillingSupported();
		}

		/// <summary>Answers with the asked SKUs and the purchases of them that were recorded.</summary>
		public static void queryInventory(string[] skus)
		{
			var skuInfos = new List<GoogleSkuInfo>();
			var purchases = new List<GooglePurchase>();
			foreach (var sku in skus)
			{
				skuInfos.Add(new GoogleSkuInfo { productId = sku, price = Price });
				lock (owned)
					purchases.AddRange(owned.FindAll(p => p.productId == sku));
			}
			GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos);
		}

		/// <summary>No one pays here: the purchase fails as cancelled, or as already owned when recorded.</summary>
		public static void purchaseProduct(string sku)
		{
			bool isOwned;
			lock (owned)
				isOwned = owned.Exists(p => p.productId == sku);
			if (isOwned)
				GoogleIABManager.RaisePurchaseFailed("Unable to buy item (response: 7:Item Already Owned)", BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED);
			else
				GoogleIABManager.RaisePurchaseFailed("User canceled. (response: 1:User Canceled)", BILLING_RESPONSE_RESULT_USER_CANCELED);
		}

		/// <summary>Test only: records a purchase of the SKU, which later inventory queries list.</summary>
		public static GooglePurchase TestRecordPurchase(string sku)
		{
			var purchase = new GooglePurchase
			{
				productId = sku,
				orderId = "test." + Guid.NewGuid().ToString("N"),
				purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
			};
			lock (owned)
				owned.Add(purchase);
			return purchase;
		}

		/// <summary>Test only: forgets every recorded purchase.</summary>
		public static void TestClearPurchases()
		{
			lock (owned)
				owned.Clear();
		}
	}
}
