using System.Collections.Generic;

namespace Models {
	/// <summary>
	/// The alliances taking part in the next game, in the order they were chosen.
	/// </summary>
	public class UsedAlliances {
		// NULL stands for "no alliance" in save files, so it must stay 0.
		public enum AllianceName {
			NULL = 0,
			NOTSET,
			USA,
			WesternEurope,
			NorthKorea,
			Russia,
			IndiaPakistan,
			Israel,
			Brasil,
			SouthAfrica,
			Australia,
			China,
			Iran,
			Kazakhstan
		}

		private static UsedAlliances instance;

		private List<AllianceName> alliances = new List<AllianceName>();

		public static UsedAlliances GetInstance() {
			if (instance == null) {
				instance = new UsedAlliances();
			}
			return instance;
		}

		public void Reset() {
			alliances.Clear();
		}

		/// <summary>
		/// NULL, NOTSET and an alliance already in use are ignored.
		/// </summary>
		public void UseAlliance(AllianceName name) {
			if (name == AllianceName.NULL || name == AllianceName.NOTSET || alliances.Contains(name)) {
				return;
			}
			alliances.Add(name);
		}

		public List<AllianceName> Alliances {
			get { return new List<AllianceName>(alliances); }
		}
	}
}
