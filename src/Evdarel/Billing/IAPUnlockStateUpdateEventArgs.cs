/*
 * Event payload carrying one unlock state, raised by IAPBillingManager for each state an adapter
 * reports.
 */
using System;

namespace Evdarel.Billing {
	public class IAPUnlockStateUpdateEventArgs : EventArgs {
		public enum AppUnlockState {
			UNLOCKED,
			LOCKED,
			CHECKING,
			BILLING_UNSUPPORTED,
			UNKNOWN,
		}

		public AppUnlockState State { get; set; }

	}
}
