using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Models;

namespace AI {
	/// <summary>
	/// Counts, for every alliance, the rockets it holds and its standing nations, from the nations'
	/// changes the game model reports. Entries last one game: a reset drops them with their handlers.
	/// </summary>
	public class DecisionMap : ISaveLoad {
		private static DecisionMap instance;

		private readonly Dictionary<UsedAlliances.AllianceName, DecisionMapEntry> entries = new Dictionary<UsedAlliances.AllianceName, DecisionMapEntry>();
		private GameModel game;

		public static DecisionMap Instance {
			get {
				if (instance == null) {
					instance = new DecisionMap();
				}
				return instance;
			}
		}

		public void SetupGameModel(GameModel gameModel) {
			if (game != null) {
				game.NationChanged -= HandleNationChanged;
			}
			game = gameModel;
			game.NationChanged += HandleNationChanged;
			entries.Clear();
		}

		public DecisionMapEntry GetEntry(AllianceModel alliance) {
			DecisionMapEntry entry;
			if (!entries.TryGetValue(alliance.Name, out entry)) {
				entry = new DecisionMapEntry(alliance.Name);
				entries.Add(alliance.Name, entry);
			}
			return entry;
		}

		private void HandleNationChanged(NationModel nation) {
			Recount();
		}

		/// <summary>
		/// Counts again for the alliances of the game.
		/// </summary>
		public void Recount() {
			if (game == null) {
				return;
			}
			foreach (AllianceModel alliance in game.GetAlliancesList()) {
				int rockets = 0;
				int nations = 0;
				foreach (NationModel nation in alliance.Nations) {
					if (!nation.IsDestroyed) {
						nations++;
						rockets += nation.Arsenal.NumWeaponsTotal;
					}
				}
				if (GetEntry(alliance).SetCounts(rockets)) {
					Debug.Log("Decision map: " + alliance.Name + " holds " + rockets + " rockets in " + nations + " nations");
				}
			}
		}

		/// <summary>
		/// Forgets every alliance (a reset game).
		/// </summary>
		public void Clear() {
			entries.Clear();
		}

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
		}

		/// <summary>
		/// The counts follow from the loaded nations; the one decision map is returned.
		/// </summary>
		public object Load(SerializationInfo info) {
			return Instance;
		}
		#endregion
	}
}
