using UnityEngine;

namespace Evdarel.Monetization {
	/// <summary>
	/// Rewarded ad that is shown before a game continues. No ad network is part of this build, so
	/// the ad is only reported in the log and the reward, the continue, follows at once.
	/// </summary>
	public sealed class AdForGain {
		private static AdForGain _instance;

		public static AdForGain Instance {
			get {
				if (_instance == null) {
					_instance = new AdForGain();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Ads are part of the free app only.
		/// </summary>
		public bool AdsEnabled { get; set; }

		private AdForGain() {
			AdsEnabled = !CydaNix.Util.AppType.ReadTypeFile().IsPremium;
		}

		public void Do_ContinueGame() {
			Debug.Log("AdForGain: ad shown, continuing the game");
			SaveLoad.Continue();
		}
	}
}
