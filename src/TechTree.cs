using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Models;
using FirstStrike.Player;

namespace AI {
	/// <summary>
	/// Research of one alliance: four branches of up to AISettings.MAX_TECH_LEVEL levels, and the
	/// alliance's two super weapons.
	/// Research goes on by steps: whoever finishes a research calls UpdateResearch(branch) (a nation's
	/// research, NationModel.RequestResearch, ordered by the planner; TrickUIWrapper for all at once).
	/// Each step raises the branch one level and is reported by TechTreeUpdateEvent.
	/// The super weapons come after the branches: while the tree is not fully researched they are
	/// locked (Idle); the step that completes every branch makes them researchable (CanResearch), and
	/// each further research step, there being no level left, starts the research of the next of them
	/// still waiting, in slot order (SuperWeaponManagerModel.ResearchSuperWeapon). Then the manager
	/// reports research, build and use back through the On... methods; every change of a weapon's
	/// state is reported by SuperWeaponUpdateEvent with its slot.
	/// (The rule follows the code: TrickUIWrapper researches the whole tree and only then starts the
	/// weapons' research itself, which would throw had the tree already started it; and the HUD tells
	/// a researchable weapon not yet researching, "14_SW_unresearched", from one researching.)
	/// </summary>
	public class TechTree : ISaveLoad {
		public enum Branches {
			EFFICIENCY,
			MISSILE,
			NATION,
			RECON
		}

		private AllianceModel alliance;
		private int[] levels = new int[Enum.GetValues(typeof(Branches)).Length];
		private Dictionary<SuperWeaponTypes, TechTreeSuperWeapon> superWeapons = new Dictionary<SuperWeaponTypes, TechTreeSuperWeapon>();

		public event EventHandler<TechTreeUpdateArgs> TechTreeUpdateEvent;
		public event EventHandler<SuperWeaponUpdateArgs> SuperWeaponUpdateEvent;

		/// <summary>
		/// The human alliance takes the weapons chosen on the selection screen (PlayerSelection); a
		/// computer alliance, which chooses none, takes the first two types. The first goes to slot 0,
		/// the second to slot 1.
		/// </summary>
		public TechTree(AllianceModel alliance) {
			this.alliance = alliance;
			SuperWeaponTypes[] chosen = alliance.IsHuman
				? PlayerSelection.Instance.ChosenWeapons
				: new SuperWeaponTypes[] { SuperWeaponTypes.STEALTHBOMBER, SuperWeaponTypes.INFILTRATORS };
			foreach (SuperWeaponTypes type in chosen) {
				if (type != SuperWeaponTypes.NONE && !superWeapons.ContainsKey(type) && superWeapons.Count < 2) {
					superWeapons.Add(type, new TechTreeSuperWeapon(type, superWeapons.Count));
				}
			}
		}

		public AllianceModel GetAlliance() {
			return alliance;
		}

		#region Research
		public int GetLevel(Branches branch) {
			return levels[(int)branch];
		}

		/// <summary>
		/// Every branch at the top level.
		/// </summary>
		public bool IsFullyResearched {
			get { return Array.TrueForAll(levels, l => l >= AISettings.MAX_TECH_LEVEL); }
		}

		public bool Cruiseupgrade {
			get { return GetLevel(Branches.MISSILE) >= AISettings.CRUISE_UPGRADE_LEVEL; }
		}

		public bool Irbmupgrade {
			get { return GetLevel(Branches.MISSILE) >= AISettings.IRBM_UPGRADE_LEVEL; }
		}

		public bool Icbmupgrade {
			get { return GetLevel(Branches.MISSILE) >= AISettings.ICBM_UPGRADE_LEVEL; }
		}

		private int NumUpgrades {
			get { return (Cruiseupgrade ? 1 : 0) + (Irbmupgrade ? 1 : 0) + (Icbmupgrade ? 1 : 0); }
		}

		/// <summary>
		/// One finished research step in the branch. A branch at the top takes no more; once the whole
		/// tree is researched a step goes to the next waiting super weapon instead.
		/// </summary>
		public void UpdateResearch(Branches branch) {
			if (GetLevel(branch) >= AISettings.MAX_TECH_LEVEL) {
				if (IsFullyResearched) {
					StartNextSuperWeaponResearch();
				}
				return;
			}

			int upgrades = NumUpgrades;
			levels[(int)branch]++;

			RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.LevelUp, branch);
			if (NumUpgrades > upgrades) {
				RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.WeaponUpgrade, branch);
			}
			if (branch == Branches.RECON && GetLevel(branch) == AISettings.HUD_HIGHLIGHT_RECON_LEVEL) {
				RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable, branch);
			}

			if (IsFullyResearched) {
				foreach (TechTreeSuperWeapon weapon in superWeapons.Values) {
					if (weapon.WeaponState == TechTreeSuperWeapon.WeaponStates.Idle) {
						weapon.WeaponState = TechTreeSuperWeapon.WeaponStates.CanResearch;
						TriggerSuperWeaponStateChange(weapon, weapon.WeaponSlot);
					}
				}
			}
		}

		private void RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes type, Branches branch) {
			if (TechTreeUpdateEvent != null) {
				TechTreeUpdateEvent(this, new TechTreeUpdateArgs { Type = type, Branch = branch, Level = GetLevel(branch) });
			}
		}
		#endregion

		#region Super weapons
		/// <summary>
		/// The alliance's super weapons by type, in slot order.
		/// </summary>
		public Dictionary<SuperWeaponTypes, TechTreeSuperWeapon> SuperWeapons {
			get { return superWeapons; }
		}

		/// <summary>
		/// Idle for a type the alliance does not have.
		/// </summary>
		public TechTreeSuperWeapon.WeaponStates GetSuperWeaponState(SuperWeaponTypes type) {
			TechTreeSuperWeapon weapon;
			return superWeapons.TryGetValue(type, out weapon) ? weapon.WeaponState : TechTreeSuperWeapon.WeaponStates.Idle;
		}

		/// <summary>
		/// A researchable weapon whose slot the manager has not yet given a weapon waits for a
		/// research step (the planner keeps researching for it).
		/// </summary>
		public bool HasSuperWeaponToResearch {
			get { return NextSuperWeaponToResearch() != null; }
		}

		private TechTreeSuperWeapon NextSuperWeaponToResearch() {
			foreach (TechTreeSuperWeapon weapon in superWeapons.Values) {
				if (weapon.WeaponState == TechTreeSuperWeapon.WeaponStates.CanResearch
				    && alliance.SuperWeaponManager.GetAssignedTypeForSlot(weapon.WeaponSlot) == SuperWeaponTypes.NONE) {
					return weapon;
				}
			}
			return null;
		}

		/// <summary>
		/// Starts the research of the first weapon waiting for one, in slot order.
		/// </summary>
		private void StartNextSuperWeaponResearch() {
			TechTreeSuperWeapon weapon = NextSuperWeaponToResearch();
			if (weapon != null) {
				alliance.SuperWeaponManager.ResearchSuperWeapon(weapon.WeaponSlot, weapon.WeaponType);
			}
		}

		/// <summary>
		/// Research done (or a reusable weapon lost): the weapon can be built.
		/// </summary>
		public void OnResearchedSuperWeapon(SuperWeaponTypes type, int slot) {
			SetSuperWeaponState(type, slot, TechTreeSuperWeapon.WeaponStates.CanBuild);
		}

		public void OnBuiltSuperWeapon(SuperWeaponTypes type, int slot) {
			SetSuperWeaponState(type, slot, TechTreeSuperWeapon.WeaponStates.CanUse);
		}

		/// <summary>
		/// A weapon used up is built again for the next use.
		/// </summary>
		public void OnUsedSuperWeapon(SuperWeaponTypes type, int slot) {
			SetSuperWeaponState(type, slot, TechTreeSuperWeapon.WeaponStates.CanBuild);
		}

		/// <summary>
		/// A reusable weapon is out; it comes home (UnsetWeaponInUse) or is lost.
		/// </summary>
		public void OnSuperWeaponInUse(SuperWeaponTypes type, int slot) {
			SetSuperWeaponState(type, slot, TechTreeSuperWeapon.WeaponStates.InUse);
		}

		private void SetSuperWeaponState(SuperWeaponTypes type, int slot, TechTreeSuperWeapon.WeaponStates state) {
			TechTreeSuperWeapon weapon = superWeapons[type];
			weapon.WeaponState = state;
			TriggerSuperWeaponStateChange(weapon, slot);
		}

		/// <summary>
		/// Reports the weapon's present state for the slot.
		/// </summary>
		public void TriggerSuperWeaponStateChange(TechTreeSuperWeapon weapon, int slot) {
			if (SuperWeaponUpdateEvent != null) {
				SuperWeaponUpdateEvent(this, new SuperWeaponUpdateArgs { WeaponSlot = slot, WeaponType = weapon.WeaponType, WeaponState = weapon.WeaponState });
			}
		}
		#endregion

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			SaveLoadUtil.WriteAllianceName(alliance, info, "allianceName");
			info.AddValue("levels", levels);
			List<SuperWeaponTypes> types = new List<SuperWeaponTypes>(superWeapons.Keys);
			List<TechTreeSuperWeapon.WeaponStates> states = new List<TechTreeSuperWeapon.WeaponStates>();
			foreach (TechTreeSuperWeapon weapon in superWeapons.Values) {
				states.Add(weapon.WeaponState);
			}
			info.AddValue("weaponTypes", types.ToArray());
			info.AddValue("weaponStates", states.ToArray());
		}

		/// <summary>
		/// Restores into the tree of the saved alliance, which the restarted game has made, and returns
		/// it; the weapons keep their saved order, so their slots too.
		/// </summary>
		public object Load(SerializationInfo info) {
			TechTree techTree = SaveLoadUtil.GetAllianceByName(info, "allianceName").GetTechTree();
			techTree.levels = (int[])info.GetValue("levels", typeof(int[]));
			SuperWeaponTypes[] types = (SuperWeaponTypes[])info.GetValue("weaponTypes", typeof(SuperWeaponTypes[]));
			TechTreeSuperWeapon.WeaponStates[] states = (TechTreeSuperWeapon.WeaponStates[])info.GetValue("weaponStates", typeof(TechTreeSuperWeapon.WeaponStates[]));
			techTree.superWeapons.Clear();
			for (int slot = 0; slot < types.Length; slot++) {
				TechTreeSuperWeapon weapon = new TechTreeSuperWeapon(types[slot], slot);
				weapon.WeaponState = states[slot];
				techTree.superWeapons.Add(types[slot], weapon);
			}
			return techTree;
		}
		#endregion
	}
}
