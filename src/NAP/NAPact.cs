using System.Collections.Generic;
using Models;

namespace NAP {
	/// <summary>
	/// A non-aggression pact: its members do not attack each other.
	/// </summary>
	public class NAPact {
		private List<AllianceModel> members;

		public NAPact(List<AllianceModel> members) {
			this.members = members;
		}

		public List<AllianceModel> ListOfMembers {
			get { return members; }
		}
	}
}
