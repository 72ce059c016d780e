using System;

namespace Evdarel.Billing.StoreAdapters
{
	/// <summary>
	/// What IAPBillingManager asks of a store; it forwards its own Start, OnEnable and OnDisable.
	/// </summary>
	public interface IStoreAdapter
	{
		event EventHandler<BillingSupportEventArgs> BillingSupportEvent;

		void OnEnable();
		void OnDisable();
		void Start();

		void TriggerIAP();
		void TriggerRestore();
		string GetFormattedPrice();
	}
}
