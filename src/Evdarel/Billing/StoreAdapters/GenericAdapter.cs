/*
 * Base store adapter: it stores the unlock-state delegate for subclasses and gives each
 * IStoreAdapter member a do-nothing default, with an empty price. BillingSupportEventArgs carries
 * whether billing is supported.
 */
using System;

namespace Evdarel.Billing.StoreAdapters {
	public class GenericAdapter : IStoreAdapter {
        protected IAPBillingManager.BroadcastAppUnlockStateDelegate unlockDelegate;
		public virtual event EventHandler<BillingSupportEventArgs> BillingSupportEvent;

        public GenericAdapter(IAPBillingManager.BroadcastAppUnlockStateDelegate unlockDelegate) {
            this.unlockDelegate = unlockDelegate;
        }

		public virtual void OnEnable() {}
		public virtual void OnDisable() {}

		public virtual void Start() { }
		
		public virtual void TriggerIAP() { }
		public virtual void TriggerRestore() { }

		public virtual string GetFormattedPrice() { return string.Empty; }
	}

	public class BillingSupportEventArgs : EventArgs {
		public bool IsSupported { get; set; }
	}
}
