using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Models;
using AI.Subcommandante;

/// <summary>
/// The planner of one alliance. For a computer alliance Act takes one action a turn; for the human
/// it carries out the player's first strikes and super weapons and passes on warnings.
/// Saved with its player; the alliance is found again by name after a load.
/// </summary>
[Serializable]
public class Subcommandante {

	public enum CommandMode {
		Idle,
		Arm,
		Attack,
		Expand,
		Research,
		Disarm
	}

	// Rockets the alliance must hold before it attacks without being attacked first.
	public const int ATTACK_AT = 3;

	[NonSerialized] private AllianceModel alliance;
	[NonSerialized] private GameModel game;
	private UsedAlliances.AllianceName allianceName = UsedAlliances.AllianceName.NULL;
	// The alliance that attacked this one last; it is attacked first.
	private UsedAlliances.AllianceName enemyName = UsedAlliances.AllianceName.NULL;
	private CommandMode commandMode = CommandMode.Idle;
	private int turns;
	// The super weapon slots whose build is under way (bit 1 << slot); not saved: a load builds anew.
	[NonSerialized] private int building;
	private Dictionary<Ministers, Agent> ministers = new Dictionary<Ministers, Agent>();

	public Subcommandante() {
		foreach (Ministers m in Enum.GetValues(typeof(Ministers))) {
			ministers.Add(m, new Agent());
		}
	}

	public void InitWithAlliance(AllianceModel alliance) {
		this.alliance = alliance;
		allianceName = alliance != null ? alliance.Name : UsedAlliances.AllianceName.NULL;
	}

	private AllianceModel Alliance {
		get {
			if (alliance == null && allianceName != UsedAlliances.AllianceName.NULL) {
				alliance = SaveLoadUtil.GetAllianceByName(allianceName);
			}
			return alliance;
		}
	}

	public void SetUpGameModelHandlers() {
		TearDown();
		game = Shell.Instance.Game;
		game.RocketLanded += HandleRocketLanded;
	}

	public void TearDown() {
		if (game != null) {
			game.RocketLanded -= HandleRocketLanded;
			game = null;
		}
	}

	public DecisionMapEntry DME {
		get { return Alliance.DME; }
	}

	public CommandMode GetCommandMode() {
		return commandMode;
	}

	public Agent getMinister(Ministers minister) {
		return ministers[minister];
	}

	#region Turn
	/// <summary>
	/// One turn of a computer alliance; the first rule that can act is taken:
	/// 1. attack: when attacked first, or holding ATTACK_AT rockets, the nation holding the most
	///    rockets fires at the enemy nation holding the most (the last attacker's nations first);
	///    before that, a super weapon ready for use strikes that nation, one ready to build is built;
	/// 2. disarm: a nation with a full arsenal takes apart a rocket of a type older than it can build;
	/// 3. arm: while holding and building fewer than ATTACK_AT rockets, an idle nation builds the best
	///    type its missile research allows;
	/// 4. expand: an idle nation expands into a neutral nation;
	/// 5. research: an idle nation researches the branch with the lowest level, and, the tree full,
	///    for the next super weapon waiting (4 and 5 swap places every other turn, so both go on);
	/// 6. arm: an idle nation with room builds.
	/// Before these, pacts asked of it are answered: accepted unless the asker is its last attacker.
	/// </summary>
	public void Act() {
		AllianceModel own = Alliance;
		if (own == null || own.IsHuman || game == null) {
			return;
		}
		foreach (NAP.NAPRequest2 request in NAP.NAPManager2.Instance.ListRequests.FindAll(r => r.receiver == allianceName)) {
			NAP.NAPManager2.Instance.ListRequests.Remove(request);
			bool accepted = request.requester != enemyName;
			if (accepted) {
				NAP.NAPManager2.Instance.MakePact(SaveLoadUtil.GetAllianceByName(request.requester), own);
			}
			Debug.Log(own.Name + (accepted ? " accepts" : " refuses") + " the pact " + request.requester + " asks for");
		}
		List<NationModel> nations = own.Nations.FindAll(n => !n.IsDestroyed);
		if (nations.Count == 0) {
			return;
		}
		Weapon.WeaponType bestType = BestType(own);

		// 1. attack
		AllianceModel enemy = SaveLoadUtil.GetAllianceByName(enemyName);
		if (enemy != null && !enemy.IsAlive) {
			enemyName = UsedAlliances.AllianceName.NULL;
			enemy = null;
		}
		NationModel target = FindTarget(own, enemy);
		for (int slot = 0; slot < 2; slot++) {
			SuperWeaponTypes swType = own.SuperWeaponManager.GetAssignedTypeForSlot(slot);
			AI.TechTreeSuperWeapon.WeaponStates state = own.GetTechTree().GetSuperWeaponState(swType);
			if (state == AI.TechTreeSuperWeapon.WeaponStates.CanUse && own.CanLaunchSuperweapon && target != null) {
				RequestSuperWeapon(swType, target.Position, target, own);
				commandMode = CommandMode.Attack;
				return;
			}
			if (state == AI.TechTreeSuperWeapon.WeaponStates.CanBuild && (building & 1 << slot) == 0) {
				Debug.Log(own.Name + " builds " + swType);
				building |= 1 << slot;
				own.SuperWeaponManager.BuildSuperWeaponForSlot(slot);
				commandMode = CommandMode.Arm;
				return;
			}
			if (state != AI.TechTreeSuperWeapon.WeaponStates.CanBuild) {
				building &= ~(1 << slot);
			}
		}
		if (enemy != null || DME.NumRocketsTotal >= ATTACK_AT) {
			NationModel launcher = Most(nations, n => n.Arsenal.NumWeaponsTotal);
			if (launcher != null && target != null && launcher.Arsenal.NumWeaponsTotal > 0
				&& launcher.RequestRocketLaunch(this, target.Position, target)) {
				commandMode = CommandMode.Attack;
				return;
			}
		}
		// 2. disarm
		foreach (NationModel nation in nations) {
			if (nation.CurrentState == NationState.States.idle && nation.Arsenal.FreeCapacity == 0) {
				for (int t = 0; t < (int)bestType; t++) {
					if (nation.Arsenal.NumWeaponsOfType((Weapon.WeaponType)t) > 0 && nation.RequestDebuild(this, (Weapon.WeaponType)t)) {
						commandMode = CommandMode.Disarm;
						return;
					}
				}
			}
		}
		// 3. arm
		int queued = 0;
		foreach (NationModel nation in nations) {
			queued += nation.Arsenal.NumOfWeaponsToBuild[0] + nation.Arsenal.NumOfWeaponsToBuild[1] + nation.Arsenal.NumOfWeaponsToBuild[2];
		}
		if (DME.NumRocketsTotal + queued < ATTACK_AT && Arm(nations, bestType)) {
			return;
		}
		// 4. expand and 5. research
		turns++;
		if (turns % 2 == 0) {
			if (Expand(nations) || Research(own, nations)) {
				return;
			}
		} else if (Research(own, nations) || Expand(nations)) {
			return;
		}
		// 6. arm
		if (!Arm(nations, bestType)) {
			commandMode = CommandMode.Idle;
		}
	}

	private bool Expand(List<NationModel> nations) {
		NationModel neutral = null;
		foreach (NationView view in GameModel.UnityNationViews) {
			NationModel n = view.GetModel();
			if (n.Alliance == null && !n.IsDestroyed && !IsExpansionTarget(n)) {
				neutral = n;
				break;
			}
		}
		if (neutral != null) {
			foreach (NationModel nation in nations) {
				if (nation.ExpandTo(this, neutral, 0f)) {
					commandMode = CommandMode.Expand;
					return true;
				}
			}
		}
		return false;
	}

	private bool Research(AllianceModel own, List<NationModel> nations) {
		AI.TechTree.Branches branch = LowestBranch(own);
		if (!own.GetTechTree().IsFullyResearched || own.GetTechTree().HasSuperWeaponToResearch) {
			foreach (NationModel nation in nations) {
				if (nation.RequestResearch(this, branch)) {
					commandMode = CommandMode.Research;
					return true;
				}
			}
		}
		return false;
	}

	private bool Arm(List<NationModel> nations, Weapon.WeaponType type) {
		foreach (NationModel nation in nations) {
			if (nation.CurrentState == NationState.States.idle && nation.RequestBuild(this, type)) {
				commandMode = CommandMode.Arm;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Missile research level 2 allows IRBMs, level 4 ICBMs.
	/// </summary>
	private static Weapon.WeaponType BestType(AllianceModel own) {
		int level = own.GetTechTree().GetLevel(AI.TechTree.Branches.MISSILE);
		return level >= 4 ? Weapon.WeaponType.ICBM : level >= 2 ? Weapon.WeaponType.IRBM : Weapon.WeaponType.Cruise;
	}

	private static AI.TechTree.Branches LowestBranch(AllianceModel own) {
		AI.TechTree.Branches lowest = AI.TechTree.Branches.MISSILE;
		foreach (AI.TechTree.Branches b in Enum.GetValues(typeof(AI.TechTree.Branches))) {
			if (own.GetTechTree().GetLevel(b) < own.GetTechTree().GetLevel(lowest)) {
				lowest = b;
			}
		}
		return lowest;
	}

	/// <summary>
	/// The standing enemy nation holding the most rockets, of the given enemy if it has one; alliances
	/// in a pact with this one are spared.
	/// </summary>
	private NationModel FindTarget(AllianceModel own, AllianceModel enemy) {
		List<NationModel> candidates = new List<NationModel>();
		foreach (AllianceModel other in game.GetAlliancesList()) {
			if (other != own && (enemy == null || other == enemy) && !NAP.NAPManager2.Instance.AreInPact(own, other)) {
				candidates.AddRange(other.Nations.FindAll(n => !n.IsDestroyed));
			}
		}
		return Most(candidates, n => n.Arsenal.NumWeaponsTotal);
	}

	private bool IsExpansionTarget(NationModel nation) {
		foreach (NationModel own in Alliance.Nations) {
			if (own.ExpandTarget == nation) return true;
		}
		return false;
	}

	private static NationModel Most(List<NationModel> nations, Func<NationModel, int> count) {
		NationModel most = null;
		foreach (NationModel n in nations) {
			if (most == null || count(n) > count(most)) {
				most = n;
			}
		}
		return most;
	}
	#endregion

	#region Reports
	/// <summary>
	/// A rocket flies at one of the alliance's nations; the warning goes to the log. A computer
	/// alliance remembers the attacker and sends an interceptor when the hit would destroy
	/// the nation.
	/// </summary>
	public void ReportAttackWarning(NationModel targetNation, Weapon weapon) {
		AllianceModel own = Alliance;
		if (own == null) {
			return;
		}
		AllianceModel attacker = weapon.LaunchAlliance;
		Debug.Log("Attack warning for " + own.Name + ": " + weapon.Type + " from " + (attacker != null ? attacker.Name.ToString() : "?") + " flies at " + targetNation.NationName);
		if (own.IsHuman) {
			return;
		}
		if (attacker != null && attacker != own) {
			enemyName = attacker.Name;
		}
		if (targetNation.HitPoints <= (int)weapon.Type + 1 && targetNation.Arsenal.NumWeaponsTotal > 0) {
			targetNation.RequestInterceptorLaunch(this, weapon);
		}
	}

	public void ReportFirstStrikeFrom(AllianceModel striker) {
		if (Alliance != null && !Alliance.IsHuman) {
			enemyName = striker.Name;
		}
	}

	private void HandleRocketLanded(Weapon weapon, NationModel hitNation) {
		if (hitNation != null && hitNation.Alliance == Alliance && weapon.LaunchAlliance != null
			&& weapon.LaunchAlliance != Alliance && !Alliance.IsHuman) {
			enemyName = weapon.LaunchAlliance.Name;
		}
	}
	#endregion

	#region Requests
	/// <summary>
	/// Every nation of the alliance fires all its rockets at the epicenter nation (at hitpoint);
	/// every other player is told. byPlanner: false when the player asked from the map. Returns the
	/// number of rockets sent.
	/// </summary>
	public int RequestFirstStrike(Vector3 hitpoint, NationModel epicenter, bool byPlanner) {
		AllianceModel own = Alliance;
		if (own == null || epicenter == null || epicenter.Alliance == own) {
			return 0;
		}
		int sent = 0;
		foreach (NationModel nation in own.Nations.ToArray()) {
			while (nation.Arsenal.NumWeaponsTotal > 0 && nation.RequestRocketLaunch(this, hitpoint, epicenter)) {
				sent++;
			}
		}
		if (sent > 0) {
			Debug.Log("First strike from " + own.Name + " on " + epicenter.NationName + ": " + sent + " rockets");
			Shell.Instance.Game.ReportFirstStrike(own);
		}
		return sent;
	}

	public void RequestSuperWeapon(SuperWeaponTypes swType, Vector3[] hitpoints, NationModel epicenter, AllianceModel alliance) {
		List<NationModel> targets = new List<NationModel>();
		foreach (Vector3 hitpoint in hitpoints) {
			NationModel n = Shell.Instance.Game.GetNationAt(hitpoint);
			if (n != null && !targets.Contains(n)) {
				targets.Add(n);
			}
		}
		if (targets.Count == 0 && epicenter != null) {
			targets.Add(epicenter);
		}
		UseSuperWeapon(swType, targets, alliance);
	}

	public void RequestSuperWeapon(SuperWeaponTypes swType, Vector3 hitpoint, NationModel epicenter, AllianceModel alliance) {
		List<NationModel> targets = new List<NationModel>();
		targets.Add(epicenter != null ? epicenter : Shell.Instance.Game.GetNationAt(hitpoint));
		UseSuperWeapon(swType, targets, alliance);
	}

	/// <summary>
	/// A super weapon ready for use (and the capital standing) strikes each target nation as hard as
	/// an ICBM; its slot is then told the use is confirmed. A reusable one is then out on its mission
	/// (ReusableWeaponOut).
	/// </summary>
	private void UseSuperWeapon(SuperWeaponTypes swType, List<NationModel> targets, AllianceModel alliance) {
		SuperWeaponManagerModel manager = alliance.SuperWeaponManager;
		int slot = -1;
		for (int i = 0; i < 2; i++) {
			if (manager.GetAssignedTypeForSlot(i) == swType) {
				slot = i;
			}
		}
		if (slot < 0 || !alliance.CanLaunchSuperweapon
			|| alliance.GetTechTree().GetSuperWeaponState(swType) != AI.TechTreeSuperWeapon.WeaponStates.CanUse) {
			Debug.Log(alliance.Name + " cannot use " + swType + " now");
			return;
		}
		bool shotDown = false;
		foreach (NationModel target in targets) {
			if (target != null && target.Alliance != alliance) {
				Debug.Log(alliance.Name + " uses " + swType + " on " + target.NationName);
				shotDown |= target.Arsenal.NumWeaponsTotal > 0;
				target.Hit(Weapon.WeaponType.ICBM, alliance);
			}
		}
		manager.ConfirmSuperWeaponUse(slot);
		manager.ConfirmReusableWeaponUse(slot);
		if (alliance.GetTechTree().GetSuperWeaponState(swType) == AI.TechTreeSuperWeapon.WeaponStates.InUse) {
			Shell.Instance.StartCoroutine(ReusableWeaponOut(alliance, swType, shotDown));
			if (swType == SuperWeaponTypes.SATELLITE) {
				Shell.Instance.StartCoroutine(SatelliteOut(targets[0], alliance));
			}
		}
	}

	/// <summary>
	/// The satellite (the scene's "Satellite" prefab) flies its path over the target nation from the
	/// shooting alliance; once in orbit it fires, painting the globe under it, until its mission ends.
	/// </summary>
	private static IEnumerator SatelliteOut(NationModel target, AllianceModel alliance) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Satellite"));
		SattelitePath path = go.GetComponent<SattelitePath>();
		path.targetNation = target.View;
		path.shootingAlliance = alliance.View;
		yield return new WaitForSeconds(3f);
		path.SwitchAnimationState(3);
		yield return new WaitForSeconds(AI.AISettings.REUSABLE_WEAPON_MISSION_TIME - 3f);
		UnityEngine.Object.Destroy(go);
	}

	/// <summary>
	/// A reusable weapon is out for AISettings.REUSABLE_WEAPON_MISSION_TIME; a target that held
	/// rockets when struck has shot it down (back to the build step), else it comes home ready for
	/// use. A new game in between leaves it alone.
	/// </summary>
	private static IEnumerator ReusableWeaponOut(AllianceModel alliance, SuperWeaponTypes swType, bool shotDown) {
		AI.TechTree techTree = alliance.GetTechTree();
		yield return new WaitForSeconds(AI.AISettings.REUSABLE_WEAPON_MISSION_TIME);
		if (alliance.GetTechTree() == techTree && techTree.GetSuperWeaponState(swType) == AI.TechTreeSuperWeapon.WeaponStates.InUse) {
			Debug.Log(alliance.Name + "'s " + swType + (shotDown ? " was shot down" : " came home"));
			if (shotDown) {
				alliance.SuperWeaponManager.ConfirmReuseableDestroyed(swType);
			} else {
				alliance.SuperWeaponManager.ConfirmReuseableHomecoming(swType);
			}
		}
	}
	#endregion
}
