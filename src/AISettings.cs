using System.Collections.Generic;

namespace AI {
	/// <summary>
	/// Fixed numbers of research and super weapons.
	/// </summary>
	public static class AISettings {
		/// <summary>
		/// The top level of every branch of the tech tree; seven research steps reach it.
		/// </summary>
		public const int MAX_TECH_LEVEL = 7;

		/// <summary>
		/// MISSILE levels at which the rockets of a type get their better model.
		/// </summary>
		public const int CRUISE_UPGRADE_LEVEL = 2;
		public const int IRBM_UPGRADE_LEVEL = 4;
		public const int ICBM_UPGRADE_LEVEL = 6;

		/// <summary>
		/// RECON level that makes the HUD's highlight available (HighlightController checks the same).
		/// </summary>
		public const int HUD_HIGHLIGHT_RECON_LEVEL = 2;

		/// <summary>
		/// Seconds a reusable super weapon is out on a mission before it comes home (or is known lost).
		/// </summary>
		public const float REUSABLE_WEAPON_MISSION_TIME = 20f;

		/// <summary>
		/// Seconds a super weapon's research takes.
		/// </summary>
		public static readonly Dictionary<SuperWeaponTypes, float> TIME_TO_RESEARCH_SUPERWEAPON = new Dictionary<SuperWeaponTypes, float> {
			{ SuperWeaponTypes.STEALTHBOMBER, 120f },
			{ SuperWeaponTypes.INFILTRATORS, 120f },
			{ SuperWeaponTypes.SATELLITE, 120f }
		};

		/// <summary>
		/// Seconds the building of a super weapon takes, each time it is built.
		/// </summary>
		public static readonly Dictionary<SuperWeaponTypes, float> TIME_TO_BUILD_SUPERWEAPON = new Dictionary<SuperWeaponTypes, float> {
			{ SuperWeaponTypes.STEALTHBOMBER, 60f },
			{ SuperWeaponTypes.INFILTRATORS, 60f },
			{ SuperWeaponTypes.SATELLITE, 60f }
		};
	}
}
