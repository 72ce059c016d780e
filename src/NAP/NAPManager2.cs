/*
 * Holds the running game's non-aggression pacts and pending pact requests in one shared instance,
 * created on first use of Instance. MakePact records a pact, and AreInPact checks it. Save writes
 * the pact count and each pact's members under "pacts.i", and Load rebuilds the shared instance's
 * pacts from those keys.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Models;

namespace NAP {
	/// <summary>
	/// The pacts of the running game.
	/// </summary>
	public class NAPManager2 : ISaveLoad {
		private static NAPManager2 instance;

		private List<NAPact> pacts = new List<NAPact>();
		// Requests waiting for the receiver's planner to answer on its turn.
		private List<NAPRequest2> requests = new List<NAPRequest2>();

		public static NAPManager2 Instance {
			get {
				if (instance == null) {
					instance = new NAPManager2();
				}
				return instance;
			}
		}

		public List<NAPact> ListPacts {
			get { return pacts; }
		}

		public List<NAPRequest2> ListRequests {
			get { return requests; }
		}

		public NAPact MakePact(params AllianceModel[] members) {
			// The members are copied into a new list, so later changes to the caller's array do
			// not alter the pact.
			NAPact pact = new NAPact(new List<AllianceModel>(members));
			pacts.Add(pact);
			return pact;
		}

		public bool AreInPact(AllianceModel a, AllianceModel b) {
			// Both must be in one and the same pact. A in a pact with C and B in another with C
			// gives false.
			return pacts.Exists(p => p.ListOfMembers.Contains(a) && p.ListOfMembers.Contains(b));
		}

		public void Reset() {
			pacts.Clear();
			requests.Clear();
		}

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			info.AddValue("pacts.count", pacts.Count);
			for (int i = 0; i < pacts.Count; i++) {
				SaveLoadUtil.WriteAllianceNamesList(pacts[i].ListOfMembers, info, "pacts." + i);
			}
		}

		/// <summary>
		/// The one manager takes the saved pacts and is returned.
		/// </summary>
		public object Load(SerializationInfo info) {
			NAPManager2 manager = Instance;
			// Cleared first so that earlier pacts are not kept beside the loaded ones. Requests
			// are left as they are.
			manager.pacts.Clear();
			int count = info.GetInt32("pacts.count");
			for (int i = 0; i < count; i++) {
				manager.pacts.Add(new NAPact(SaveLoadUtil.GetAllianceByNameList(info, "pacts." + i)));
			}
			return manager;
		}
		#endregion
	}
}
