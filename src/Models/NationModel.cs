using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Models {
	/// <summary>
	/// A nation on the globe: its alliance, arsenal, state and what it is asked to do. Requests take
	/// the planner that asks (null: the human player). A nation does one thing at a time; its timers
	/// run in Tick, which the game model calls while the game runs.
	/// </summary>
	public class NationModel : ISaveLoad {
		public const float RESEARCH_TIME = 8f;
		public const float EXPAND_TIME = 10f;
		public const float BURN_TIME = 10f;
		public const int MAX_HIT_POINTS = 3;

		private NationView view;
		private AllianceModel alliance;
		private GameModel game;
		private NationArsenal arsenal = new NationArsenal();
		private NationState.States state = NationState.States.idle;
		private int hitPoints = MAX_HIT_POINTS;
		private float stateTime;
		private float stateDuration;
		private NationModel expandTarget;
		private AI.TechTree.Branches researchBranch;

		/// <summary>
		/// Raised when the nation's arsenal, state or alliance changed.
		/// </summary>
		public event Action<NationModel> Changed;

		public NationModel(NationView view) {
			this.view = view;
		}

		#region Properties
		public string NationName {
			get { return string.IsNullOrEmpty(view.nationName) ? view.gameObject.name : view.nationName; }
		}

		public Vector3 Position {
			get { return view.transform.position; }
		}

		public Transform Transform {
			get { return view.transform; }
		}

		public NationView View {
			get { return view; }
		}

		public GameModel Game {
			get { return game; }
		}

		public AllianceModel Alliance {
			get { return alliance; }
		}

		public NationArsenal Arsenal {
			get { return arsenal; }
		}

		public NationState.States CurrentState {
			get { return state; }
		}

		public int HitPoints {
			get { return hitPoints; }
		}

		public bool IsDestroyed {
			get { return state == NationState.States.cobalt; }
		}

		/// <summary>
		/// The nation the running expansion goes to, else null.
		/// </summary>
		public NationModel ExpandTarget {
			get { return expandTarget; }
		}

		/// <summary>
		/// Share of the current activity done, 0 to 1.
		/// </summary>
		public float StateProgress {
			get {
				if (state == NationState.States.building || state == NationState.States.disarming) {
					return arsenal.JobProgress;
				}
				return stateDuration > 0f ? Mathf.Clamp01(stateTime / stateDuration) : 0f;
			}
		}
		#endregion

		public RocketBase GetRocketBase() {
			return view.GetRocketBase();
		}

		/// <summary>
		/// Puts the nation into a new game in the given alliance (null: neutral).
		/// </summary>
		public void Init(GameModel game, AllianceModel alliance) {
			Reset();
			this.game = game;
			SetAlliance(alliance);
			OnChanged();
		}

		public void Reset() {
			EndExpansion();
			SetAlliance(null);
			arsenal.Reset();
			state = NationState.States.idle;
			hitPoints = MAX_HIT_POINTS;
			stateTime = 0f;
			stateDuration = 0f;
			game = null;
			OnChanged();
		}

		private void SetAlliance(AllianceModel newAlliance) {
			if (alliance != null) {
				alliance.Nations.Remove(this);
			}
			alliance = newAlliance;
			if (alliance != null && !alliance.Nations.Contains(this)) {
				alliance.Nations.Add(this);
			}
		}

		/// <summary>
		/// A nation in an alliance, not destroyed, in a running game.
		/// </summary>
		private bool CanAct {
			get { return alliance != null && state != NationState.States.cobalt && game != null && game.IsRunning; }
		}

		private bool IsIdle {
			get { return CanAct && state == NationState.States.idle; }
		}

		#region Requests
		/// <summary>
		/// Queues a rocket; the nation must be idle or already building, and have room.
		/// </summary>
		public bool RequestBuild(Subcommandante requester, Weapon.WeaponType type) {
			if (!CanAct || (state != NationState.States.idle && state != NationState.States.building)) {
				return false;
			}
			if (!arsenal.QueueBuild(type)) {
				return false;
			}
			Debug.Log(NationName + " (" + alliance.Name + ") builds " + type);
			SetState(NationState.States.building, 0f);
			OnChanged();
			return true;
		}

		/// <summary>
		/// Queues taking a rocket apart; the nation must be idle or already disarming.
		/// </summary>
		public bool RequestDebuild(Subcommandante requester, Weapon.WeaponType type) {
			if (!CanAct || (state != NationState.States.idle && state != NationState.States.disarming)) {
				return false;
			}
			if (!arsenal.QueueDebuild(type)) {
				return false;
			}
			Debug.Log(NationName + " (" + alliance.Name + ") takes apart " + type);
			SetState(NationState.States.disarming, 0f);
			OnChanged();
			return true;
		}

		/// <summary>
		/// An idle nation researches one level of the branch for its alliance.
		/// </summary>
		public bool RequestResearch(Subcommandante requester, AI.TechTree.Branches branch) {
			if (!IsIdle) {
				return false;
			}
			researchBranch = branch;
			SetState(NationState.States.researching, RESEARCH_TIME);
			OnChanged();
			return true;
		}

		/// <summary>
		/// An idle nation expands into a nation of another alliance or a neutral one; when the time is
		/// up the target joins this nation's alliance. amount is the share already done (0 for a new
		/// expansion, a saved share after a load).
		/// </summary>
		public bool ExpandTo(Subcommandante requester, NationModel target, float amount) {
			if (!IsIdle || target == null || target == this || target.alliance == alliance || target.IsDestroyed) {
				return false;
			}
			expandTarget = target;
			SetState(NationState.States.expanding, EXPAND_TIME);
			stateTime = Mathf.Clamp01(amount) * EXPAND_TIME;
			view.ShowExpander(target);
			Debug.Log(NationName + " (" + alliance.Name + ") expands to " + target.NationName);
			OnChanged();
			return true;
		}

		/// <summary>
		/// The nation drops what it is doing to defend; the rockets flying at it are returned for the
		/// interceptors (none when it cannot act or burns).
		/// </summary>
		public List<Weapon> RequestQuickDefend() {
			if (!CanAct || state == NationState.States.burning) {
				return new List<Weapon>();
			}
			StopActivity();
			OnChanged();
			return AI.RocketMap.Instance.RocketsTargeting(this);
		}

		/// <summary>
		/// Sends the weakest rocket held after an incoming rocket; it is caught if the interceptor
		/// reaches it before it lands.
		/// </summary>
		public void RequestInterceptorLaunch(Subcommandante requester, Weapon weapon) {
			if (!CanAct || weapon == null || weapon.Landed) {
				return;
			}
			for (int t = 0; t <= 2; t++) {
				Weapon.WeaponType type = (Weapon.WeaponType)t;
				if (arsenal.Remove(type)) {
					Weapon interceptor = GetRocketBase().LaunchInterceptor(this, type, weapon);
					Debug.Log(NationName + " launches an interceptor at " + weapon.LaunchNation.NationName + "'s " + weapon.Type);
					game.OnRocketLaunched(interceptor);
					OnChanged();
					return;
				}
			}
		}

		/// <summary>
		/// Launches the strongest rocket held at the target; false when the nation cannot act or holds
		/// no rocket.
		/// </summary>
		public bool RequestRocketLaunch(Subcommandante requester, Vector3 target, NationModel targetNation) {
			if (!CanAct) {
				return false;
			}
			for (int t = 2; t >= 0; t--) {
				Weapon.WeaponType type = (Weapon.WeaponType)t;
				if (arsenal.Remove(type)) {
					Weapon weapon = GetRocketBase().Launch(this, type, target, targetNation);
					Debug.Log(NationName + " (" + alliance.Name + ") launches " + type + " at " + (targetNation != null ? targetNation.NationName : target.ToString()));
					if (state == NationState.States.disarming && !arsenal.IsDebuilding) {
						SetState(NationState.States.idle, 0f);
					}
					game.OnRocketLaunched(weapon);
					OnChanged();
					return true;
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// A rocket or super weapon landed here: Cruise takes 1 hit point, IRBM 2, ICBM 3. The nation
		/// stops what it does and loses a rocket; it burns for a while, or at no hit points left it is
		/// cobalt: destroyed for the rest of the game.
		/// </summary>
		public void Hit(Weapon.WeaponType type, AllianceModel attacker) {
			if (IsDestroyed || game == null) {
				return;
			}
			hitPoints -= (int)type + 1;
			StopActivity();
			for (int t = 2; t >= 0; t--) {
				if (arsenal.Remove((Weapon.WeaponType)t)) break;
			}
			if (hitPoints <= 0) {
				hitPoints = 0;
				arsenal.Reset();
				SetState(NationState.States.cobalt, 0f);
				Debug.Log(NationName + " is destroyed by " + type + (attacker != null ? " from " + attacker.Name : ""));
			} else {
				SetState(NationState.States.burning, BURN_TIME);
				Debug.Log(NationName + " is hit by " + type + (attacker != null ? " from " + attacker.Name : "") + ", " + hitPoints + " hit points left");
			}
			OnChanged();
			game.OnNationHit(this, attacker);
		}

		/// <summary>
		/// Advances the current activity.
		/// </summary>
		public void Tick(float deltaTime) {
			if (state == NationState.States.cobalt || state == NationState.States.idle) {
				return;
			}
			switch (state) {
			case NationState.States.building:
			case NationState.States.disarming:
				// A launch or an interceptor may have taken the last rocket queued for taking apart.
				if (arsenal.Tick(deltaTime) || (!arsenal.IsBuilding && !arsenal.IsDebuilding)) {
					if (!arsenal.IsBuilding && !arsenal.IsDebuilding) {
						SetState(NationState.States.idle, 0f);
					} else if (arsenal.IsBuilding != (state == NationState.States.building)) {
						SetState(arsenal.IsBuilding ? NationState.States.building : NationState.States.disarming, 0f);
					}
					OnChanged();
				}
				break;
			default:
				stateTime += deltaTime;
				if (stateTime >= stateDuration) {
					FinishTimedState();
				}
				break;
			}
		}

		private void FinishTimedState() {
			NationState.States finished = state;
			SetState(NationState.States.idle, 0f);
			switch (finished) {
			case NationState.States.researching:
				alliance.GetTechTree().UpdateResearch(researchBranch);
				Debug.Log(NationName + " (" + alliance.Name + ") researched " + researchBranch);
				break;
			case NationState.States.expanding:
				NationModel target = expandTarget;
				EndExpansion();
				if (target != null && !target.IsDestroyed && target.alliance != alliance) {
					AllianceModel former = target.alliance;
					target.TakeOver(alliance);
					Debug.Log(target.NationName + " joins " + alliance.Name + (former != null ? ", leaving " + former.Name : ""));
					game.OnNationHit(target, alliance);
				}
				break;
			}
			OnChanged();
		}

		/// <summary>
		/// The nation changes to another alliance with the rockets it holds; its running work ends.
		/// </summary>
		private void TakeOver(AllianceModel newAlliance) {
			StopActivity();
			SetAlliance(newAlliance);
			OnChanged();
		}

		/// <summary>
		/// Ends building, disarming, research and expansion (burning and cobalt stay).
		/// </summary>
		private void StopActivity() {
			arsenal.CancelJobs();
			EndExpansion();
			if (state != NationState.States.burning && state != NationState.States.cobalt) {
				SetState(NationState.States.idle, 0f);
			}
		}

		private void EndExpansion() {
			if (expandTarget != null) {
				expandTarget = null;
				view.DestroyExpander();
			}
		}

		private void SetState(NationState.States newState, float duration) {
			if (state != newState || duration > 0f) {
				stateTime = 0f;
			}
			state = newState;
			stateDuration = duration;
		}

		private void OnChanged() {
			if (Changed != null) {
				Changed(this);
			}
			if (game != null) {
				game.OnNationChanged(this);
			}
		}

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			info.AddValue("NationName", NationName);
			SaveLoadUtil.WriteAllianceName(alliance, info, "alliance");
			info.AddValue("state", (int)state);
			info.AddValue("hitPoints", hitPoints);
			info.AddValue("stateTime", stateTime);
			info.AddValue("stateDuration", stateDuration);
			info.AddValue("researchBranch", (int)researchBranch);
			SaveLoadUtil.WriteNationName(expandTarget, info, "expandTarget");
			arsenal.Save(info);
		}

		/// <summary>
		/// Fills the scene's nation of the saved name and returns it. A running expansion is queued in
		/// SaveLoadMetaInfo.expansions; GameModel.GameLoaded starts it again.
		/// </summary>
		public object Load(SerializationInfo info) {
			NationModel nation = SaveLoadUtil.GetNationByName(info, "NationName");
			nation.SetAlliance(SaveLoadUtil.GetAllianceByName(info, "alliance"));
			nation.game = Shell.Instance.Game;
			nation.hitPoints = info.GetInt32("hitPoints");
			nation.researchBranch = (AI.TechTree.Branches)info.GetInt32("researchBranch");
			nation.arsenal.Load(info);
			NationState.States savedState = (NationState.States)info.GetInt32("state");
			float savedTime = info.GetSingle("stateTime");
			string target = info.GetString("expandTarget");
			if (savedState == NationState.States.expanding && target != string.Empty) {
				// The expansion starts again from the idle nation once every nation is loaded.
				nation.SetState(NationState.States.idle, 0f);
				SaveLoadMetaInfo.expansions.Add(new SaveLoadMetaInfo.ExpansionInfo(nation.NationName, target, savedTime / EXPAND_TIME));
			} else {
				nation.SetState(savedState, info.GetSingle("stateDuration"));
				nation.stateTime = savedTime;
			}
			nation.OnChanged();
			return nation;
		}
		#endregion
	}
}
