using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using FirstStrike.AI;

namespace Models {
	/// <summary>
	/// An alliance of nations with its player, research and super weapons. The model lives with its
	/// AllianceView in the scene; Init makes it part of a game.
	/// </summary>
	public class AllianceModel : ISaveLoad {
		private AllianceView view;
		private bool isHuman;
		private IPlayer player;
		private IPlayer loadedPlayer;
		private AI.TechTree techTree;
		private SuperWeaponManagerModel superWeaponManager;
		private List<NationModel> nations = new List<NationModel>();
		private NationModel capital;

		public AllianceModel(AllianceView view) {
			this.view = view;
		}

		public UsedAlliances.AllianceName Name {
			get { return view.allianceName; }
		}

		public AllianceView View {
			get { return view; }
		}

		public bool IsHuman {
			get { return isHuman; }
		}

		public bool IsAI {
			get { return !isHuman; }
		}

		public IPlayer GetPlayer() {
			return player;
		}

		public AI.TechTree GetTechTree() {
			return techTree;
		}

		public SuperWeaponManagerModel SuperWeaponManager {
			get { return superWeaponManager; }
		}

		/// <summary>
		/// The nations of the alliance; they add and remove themselves as they join and leave.
		/// </summary>
		public List<NationModel> Nations {
			get { return nations; }
		}

		/// <summary>
		/// The first nation of the alliance at the start of the game.
		/// </summary>
		public NationModel Capital {
			get { return capital; }
		}

		public DecisionMapEntry DME {
			get { return AI.DecisionMap.Instance.GetEntry(this); }
		}

		/// <summary>
		/// Super weapons go off only while the capital stands and belongs to the alliance.
		/// </summary>
		public bool CanLaunchSuperweapon {
			get { return capital != null && !capital.IsDestroyed && capital.Alliance == this; }
		}

		/// <summary>
		/// Still in the game: at least one nation not destroyed.
		/// </summary>
		public bool IsAlive {
			get { return nations.Exists(n => !n.IsDestroyed); }
		}

		/// <summary>
		/// Makes the alliance part of a new game: a fresh tech tree and super weapon manager, the
		/// latter the model of the alliance's own SuperWeaponManagerView (the HUD exists by then).
		/// </summary>
		public void Init(bool human) {
			isHuman = human;
			techTree = new AI.TechTree(this);
			SuperWeaponManagerView swv = view.GetComponent<SuperWeaponManagerView>();
			if (swv == null) swv = view.gameObject.AddComponent<SuperWeaponManagerView>();
			superWeaponManager = swv.GetModel();
			superWeaponManager.Init(techTree);
			if (human) {
				superWeaponManager.SetAsHuman();
			}
		}

		/// <summary>
		/// Gives the alliance its player; the game model sets it up afterwards.
		/// </summary>
		public void SetPlayer(IPlayer newPlayer) {
			player = newPlayer;
		}

		/// <summary>
		/// Fixes the capital once the nations have joined.
		/// </summary>
		public void SetCapital() {
			capital = nations.Count > 0 ? nations[0] : null;
		}

		/// <summary>
		/// The player read from a save, taken (once) by the next start.
		/// </summary>
		public IPlayer TakeLoadedPlayer() {
			IPlayer p = loadedPlayer;
			loadedPlayer = null;
			return p;
		}

		public void Reset() {
			player = null;
			isHuman = false;
			capital = null;
			nations.Clear();
		}

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			info.AddValue("Name", Name);
			info.AddValue("isHuman", isHuman);
			SaveLoadUtil.WriteNationName(capital, info, "capital");
			info.AddValue("player", player, typeof(object));
			info.AddValue("techTree", techTree);
			info.AddValue("superWeaponManager", superWeaponManager);
		}

		/// <summary>
		/// Returns the scene's alliance of the saved name. Its saved player takes the place of the one
		/// the game made, or, before the game is started again, is kept for the start. The tech tree
		/// loads into the alliance's own; the super weapon manager queues its values for afterLoad.
		/// </summary>
		public object Load(SerializationInfo info) {
			AllianceModel alliance = SaveLoadUtil.GetAllianceByName(info, "Name");
			IPlayer saved = info.GetValue("player", typeof(object)) as IPlayer;
			info.GetValue("techTree", typeof(AI.TechTree));
			info.GetValue("superWeaponManager", typeof(SuperWeaponManagerModel));
			string capitalName = info.GetString("capital");
			if (capitalName != string.Empty) {
				alliance.capital = SaveLoadUtil.GetNationByName(capitalName);
			}
			if (saved != null) {
				if (alliance.player != null) {
					Shell.Instance.Game.ReplacePlayer(alliance, saved);
				} else {
					alliance.loadedPlayer = saved;
				}
			}
			return alliance;
		}
		#endregion
	}
}
