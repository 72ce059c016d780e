using UnityEngine;

namespace CydaNix {
	/// <summary>
	/// The preferences every part of the app shares, kept in Unity's PlayerPrefs.
	/// </summary>
	public class PlayerPrefsCommon {
		/// <summary>
		/// Readies the preferences: the first use of Settings writes the DB version on a first run
		/// and reads it on every later one; the log tells which it was.
		/// </summary>
		public PlayerPrefsCommon() {
			bool found = HasKey(Settings.PP_DB_VERSION_KEY);
			Debug.Log("PlayerPrefsCommon: DB version " + Settings.Instance.DbVersion + (found ? " found" : " written"));
		}

		public static int GetInt(string key, int defaultValue) {
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value) {
			PlayerPrefs.SetInt(key, value);
		}

		public static bool HasKey(string key) {
			return PlayerPrefs.HasKey(key);
		}

		public static void Save() {
			PlayerPrefs.Save();
		}
	}
}
