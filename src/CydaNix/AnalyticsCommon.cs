using UnityEngine;

namespace CydaNix {
	/// <summary>
	/// Front of the analytics service: events are only reported while a session is open. This
	/// build sends them nowhere; each reported event is written to the log.
	/// </summary>
	public static class AnalyticsCommon {
		public const string GUA_EV_IAP_SUPPORTED = "IAP:Supported";
		public const string GUA_EV_IAP_NOT_SUPPORTED = "IAP:NotSupported";
		public const string GUA_EV_IAP_SUCCCESS = "IAP:Success";
		public const string GUA_EV_IAP_FAILURE = "IAP:Failure";

		private static bool _sessionOpen = false;

		public static void startSession(string apiKey) {
			_sessionOpen = true;
			Debug.Log("Analytics: session started");
		}

		public static void stopSession() {
			if (_sessionOpen) {
				Debug.Log("Analytics: session stopped");
			}
			_sessionOpen = false;
		}

		public static void GUAEventHit(string eventName) {
			if (_sessionOpen) {
				Debug.Log("Analytics: hit " + eventName);
			}
		}
	}
}
