/*
 * Unity component that fronts in-app purchasing: when IAPEnabled is set, Awake builds an Android
 * store adapter. It hands that adapter a delegate for reporting unlock states and subscribes to
 * the adapter's billing-support event. Unity lifecycle calls reach the adapter only while
 * IAPEnabled is set, whereas TriggerIAP, TriggerRestore and GetFormattedPrice forward straight to
 * it. Each reported state is cached and re-raised to listeners through IAPUnlockStateUpdateEvent.
 */
using Evdarel.Billing.StoreAdapters;
using UnityEngine;

namespace Evdarel.Billing {
	public class IAPBillingManager : MonoBehaviour {
		public bool IAPEnabled;
		public event System.EventHandler<IAPUnlockStateUpdateEventArgs> IAPUnlockStateUpdateEvent;

		public delegate void BroadcastAppUnlockStateDelegate(IAPUnlockStateUpdateEventArgs.AppUnlockState unlockState);

		void Awake() {
			// The most recently awoken manager becomes Instance, and AndroidStore.TriggerIAP reads
			// billing support through it.
			_instance = this;

			BroadcastAppUnlockStateDelegate unlockDelegate = BroadcastAppUnlockState;

			if (IAPEnabled) {
                adapter = new AndroidStore(unlockDelegate);

                adapter.BillingSupportEvent += OnBillingSupportEvent;
            }
		}

		void Start() {
			if (IAPEnabled)
				adapter.Start();
		}

		void OnEnable() {
			if (IAPEnabled)
				adapter.OnEnable();
		}

		void OnDisable() {
			if (IAPEnabled)
				adapter.OnDisable();
		}

		#region Properties

		static IAPBillingManager _instance;
		public static IAPBillingManager Instance {
			get { return _instance; }
		}

		private IStoreAdapter adapter;

		private bool _billingSupported = false;
		public bool HasBillingSupported {
			get { return _billingSupported; }
		}

		public void TriggerIAP() {
			adapter.TriggerIAP();
		}

		public void TriggerRestore() {
			adapter.TriggerRestore();
		}

		private bool _isAppUnlocked = false;
		public bool IsAppUnlocked {
			get { return _isAppUnlocked; }
		}

		public string GetFormattedPrice() {
			return adapter.GetFormattedPrice();
		}

		#endregion

		#region Event Dispatchers

		private void OnBillingSupportEvent(object sender, BillingSupportEventArgs e) {
			_billingSupported = e.IsSupported;
		}

		void BroadcastAppUnlockState(IAPUnlockStateUpdateEventArgs.AppUnlockState state) {
			// Unlock is sticky: a later LOCKED or other state never clears _isAppUnlocked, but it
			// is still broadcast.
			if (state == IAPUnlockStateUpdateEventArgs.AppUnlockState.UNLOCKED) {
				_isAppUnlocked = true;
			}

			if (IAPUnlockStateUpdateEvent!=null) {
				IAPUnlockStateUpdateEventArgs ev = new IAPUnlockStateUpdateEventArgs();
				ev.State = state;
				IAPUnlockStateUpdateEvent(this, ev);
			}
		}

		#endregion

	}
}
