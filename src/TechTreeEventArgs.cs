using System;

namespace AI {
	/// <summary>
	/// A research step of a tech tree: the branch and its new level, and what the step gave.
	/// </summary>
	public class TechTreeUpdateArgs : EventArgs {
		public enum UpdateTypes {
			/// <summary>The branch went up one level.</summary>
			LevelUp,
			/// <summary>The step gave the rockets of a type their better model (Cruiseupgrade, ...).</summary>
			WeaponUpgrade,
			/// <summary>RECON reached the level of the HUD's highlight.</summary>
			HUDHighlightAvailable
		}

		public UpdateTypes Type { get; set; }
		public TechTree.Branches Branch { get; set; }
		public int Level { get; set; }
	}

	/// <summary>
	/// A super weapon of a slot changed its state.
	/// </summary>
	public class SuperWeaponUpdateArgs : EventArgs {
		public int WeaponSlot { get; set; }
		public SuperWeaponTypes WeaponType { get; set; }
		public TechTreeSuperWeapon.WeaponStates WeaponState { get; set; }
	}
}
