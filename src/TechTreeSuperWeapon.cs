namespace AI {
	/// <summary>
	/// One super weapon of an alliance's tech tree: its type, the slot it sits in and how far along
	/// it is.
	/// </summary>
	public class TechTreeSuperWeapon {
		/// <summary>
		/// Ordered as the weapon goes along, so a later state compares higher: Idle (locked), then
		/// researchable, built, usable, in use. CapitalDown is no state a weapon holds; the HUD shows
		/// it while the alliance cannot launch.
		/// </summary>
		public enum WeaponStates {
			Idle,
			CanResearch,
			CanBuild,
			CanUse,
			InUse,
			CapitalDown
		}

		public SuperWeaponTypes WeaponType;
		public WeaponStates WeaponState;
		public int WeaponSlot;

		public TechTreeSuperWeapon(SuperWeaponTypes weaponType, int weaponSlot) {
			WeaponType = weaponType;
			WeaponSlot = weaponSlot;
			WeaponState = WeaponStates.Idle;
		}

		/// <summary>
		/// A reusable weapon that came home is ready to use again.
		/// </summary>
		public void UnsetWeaponInUse(int slot) {
			if (WeaponState == WeaponStates.InUse) {
				WeaponState = WeaponStates.CanUse;
			}
		}
	}
}
