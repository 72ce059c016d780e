/*
 * Google Play billing adapter, built on the Prime31 GoogleIAB plugin, for the single product
 * IAP_ID. Unity runs the manager's Awake, OnEnable and Start in that order, so the plugin
 * callbacks are hooked before Start initialises the plugin. A billing-supported callback starts an
 * inventory query, and its result sets the formatted price and reports UNLOCKED or LOCKED through
 * the manager's delegate. Failures report UNKNOWN, and a purchase awaiting verification reports
 * CHECKING. TriggerRestore empties the cached lists and initialises again, repeating the
 * support-and-query path.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Evdarel.Billing.StoreAdapters
{
	public class AndroidStore : GenericAdapter
	{
	    /// <summary>
	    /// The cached list that ProcessPurchases scans: it is replaced by each inventory result and
	    /// by a restore, and appended to on purchase.
	    /// </summary>
	    private List<GooglePurchase> _purchases;
	    private List<GoogleSkuInfo> _skus;
		private string IAP_ID = "my.purchase.id";
		private string pKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		private string _formattedPrice = string.Empty;

	    public AndroidStore(IAPBillingManager.BroadcastAppUnlockStateDelegate unlockDelegate) : base(unlockDelegate) {

	    }

		public override event System.EventHandler<BillingSupportEventArgs> BillingSupportEvent;

		public override void Start() {
			//query in case of failure
			this.queryInventorySucceededEvent(new List<GooglePurchase>(),new List<GoogleSkuInfo>());
		
			// Comes after the empty-inventory pass, which reports LOCKED and leaves the price
			// empty; the support callback that follows init later replaces both with real
			// inventory.
			GoogleIAB.init(pKey);
            
		}

		public override void OnEnable() {
			// Each handler added here is removed in OnDisable; the two lists must stay in step, or
			// a handler keeps firing after disable or fires twice after re-enable.
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}

		public override void OnDisable()
		{
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}

		private void billingSupportedEvent() {
			if (BillingSupportEvent != null) {
				BillingSupportEventArgs ev = new BillingSupportEventArgs();
				ev.IsSupported = true;
				BillingSupportEvent(this, ev);
			}
			// This query is what leads to queryInventorySucceededEvent, and through it to the
			// price and the LOCKED/UNLOCKED report.
			GoogleIAB.queryInventory(new string[]{IAP_ID});
            
            CydaNix.AnalyticsCommon.GUAEventHit(CydaNix.AnalyticsCommon.GUA_EV_IAP_SUPPORTED);
		}

		private void billingNotSupportedEvent(string error) {
			if (BillingSupportEvent != null) {
				BillingSupportEventArgs ev = new BillingSupportEventArgs();
				ev.IsSupported=false;
				BillingSupportEvent(this, ev);
			}
            CydaNix.AnalyticsCommon.GUAEventHit(CydaNix.AnalyticsCommon.GUA_EV_IAP_NOT_SUPPORTED);
		}

		/// <summary>
		/// Price is derived before the unlock state; an empty purchases list reports LOCKED, and a
		/// null one reports nothing.
		/// </summary>
		private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
	        _purchases = purchases;
	        _skus = skus;
			ProcessSkus();
	        ProcessPurchases();
		}

		private void queryInventoryFailedEvent(string error) {
            // Inventory failure also marks billing unsupported in the manager, so later TriggerIAP
            // calls report BILLING_UNSUPPORTED instead of starting a purchase.
            if (BillingSupportEvent != null) {
                BillingSupportEventArgs ev = new BillingSupportEventArgs();
                ev.IsSupported = false;
                BillingSupportEvent(this, ev);
            }
            unlockDelegate(IAPUnlockStateUpdateEventArgs.AppUnlockState.UNKNOWN);
		}

		private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
			unlockDelegate(IAPUnlockStateUpdateEventArgs.AppUnlockState.CHECKING);
		}

		private void purchaseSucceededEvent(GooglePurchase purchase) {
			// After appending, the whole list is re-scanned, so one Purchased entry for IAP_ID
			// anywhere yields UNLOCKED.
			_purchases.Add(purchase);
			ProcessPurchases();

            CydaNix.AnalyticsCommon.GUAEventHit(CydaNix.AnalyticsCommon.GUA_EV_IAP_SUCCCESS);
		}

		private void purchaseFailedEvent(string error, int response) {
			unlockDelegate(IAPUnlockStateUpdateEventArgs.AppUnlockState.UNKNOWN);
            CydaNix.AnalyticsCommon.GUAEventHit(CydaNix.AnalyticsCommon.GUA_EV_IAP_FAILURE);
        }

		private void consumePurchaseSucceededEvent(GooglePurchase purchase) {
			// Appended without a re-scan, so no unlock state is broadcast from here.
			_purchases.Add(purchase);
		}

		private void consumePurchaseFailedEvent(string error) {
			unlockDelegate(IAPUnlockStateUpdateEventArgs.AppUnlockState.UNKNOWN);
		}

		#region IStoreAdapter Implementation

		/// <summary>
		/// Takes the price of the first SKU matching IAP_ID; for example, a price of "$0.99"
		/// becomes "for $0.99". With no match, the earlier price stays.
		/// </summary>
		private void ProcessSkus() {
			if (_skus!=null) {
				foreach (var sku in _skus) {
					if (sku.productId == IAP_ID) {
						_formattedPrice = "for " + sku.price;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only an IAP_ID entry in Purchased state counts, and any other product or state is
		/// ignored. Each call with a non-null list broadcasts exactly one state.
		/// </summary>
		private void ProcessPurchases() {
			if (_purchases!=null) {
				bool purchased = false;
				foreach (var purchase in _purchases) {
					if (purchase.productId == IAP_ID && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
						purchased = true;
						break;
					}
				}
				unlockDelegate(purchased ? IAPUnlockStateUpdateEventArgs.AppUnlockState.UNLOCKED : IAPUnlockStateUpdateEventArgs.AppUnlockState.LOCKED);
			}
		}

		public override void TriggerIAP() {
			// Before any support callback has arrived, HasBillingSupported is false, so this path
			// reports BILLING_UNSUPPORTED.
			if (IAPBillingManager.Instance.HasBillingSupported) {
				GoogleIAB.purchaseProduct(IAP_ID);
			} else {
				unlockDelegate(IAPUnlockStateUpdateEventArgs.AppUnlockState.BILLING_UNSUPPORTED);
			}
		}

		public override void TriggerRestore() {
			// Fresh lists replace the cached ones, and the restore relies on init's support
			// callback to run the inventory query again.
			_purchases = new List<GooglePurchase>();
			_skus = new List<GoogleSkuInfo>();
			GoogleIAB.init(pKey);
		}

		/// <summary>
		/// Empty until a matching SKU has been seen.
		/// </summary>
		public override string GetFormattedPrice() {
			return _formattedPrice;
		}

		#endregion

	}
}
