using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using FirstStrike.AI;
using FirstStrike.Player;

namespace Models {
	/// <summary>
	/// The running game: its alliances and players, the status every GameStatusListener hears, and
	/// the clock that moves the nations and gives each player its turn every TURN_PERIOD seconds
	/// (GameView's Update drives it).
	/// </summary>
	public class GameModel : ISaveLoad {
		public enum GameStatus {
			Init,
			Started,
			Paused,
			Resumed,
			Stopped,
			Reset,
			Loaded
		}

		public const float TURN_PERIOD = 2f;

		// Listeners may register before any game model exists, so the list is shared.
		private static readonly List<GameStatusListener> statusListeners = new List<GameStatusListener>();

		private GameView view;
		private GameStatus status;
		private readonly List<AllianceModel> alliances = new List<AllianceModel>();
		private readonly List<IPlayer> players = new List<IPlayer>();
		private readonly List<NationModel> nations = new List<NationModel>();
		private readonly IPlayerFactory playerFactory = new PlayerFactory();
		private float turnTime;
		private float totalTime;

		public event Action<NationModel> NationChanged;
		public event Action<Weapon> RocketLaunched;
		public event Action<Weapon, NationModel> RocketLanded;

		public GameModel() {
			SetStatus(GameStatus.Init);
		}

		#region Game status
		public static void AddGameStatusListener(GameStatusListener listener) {
			if (!statusListeners.Contains(listener)) {
				statusListeners.Add(listener);
			}
		}

		public static void RemoveGameStatusListener(GameStatusListener listener) {
			statusListeners.Remove(listener);
		}

		public GameStatus Status {
			get { return status; }
		}

		/// <summary>
		/// Whether the game running was started from a save (a continue or a load), not as a new game.
		/// </summary>
		public bool FromSave { get; private set; }

		/// <summary>
		/// Nations work, rockets fly and players take turns only while this is true.
		/// </summary>
		public bool IsRunning {
			get { return status == GameStatus.Started || status == GameStatus.Resumed || status == GameStatus.Loaded; }
		}

		private void SetStatus(GameStatus newStatus) {
			status = newStatus;
			Debug.Log("Game status: " + newStatus);
			foreach (GameStatusListener listener in statusListeners.ToArray()) {
				// A listener destroyed with its scene hears no more.
				if (listener is UnityEngine.Object && (UnityEngine.Object)listener == null) {
					statusListeners.Remove(listener);
					continue;
				}
				switch (newStatus) {
				case GameStatus.Init: listener.HandleGameStateInit(); break;
				case GameStatus.Started: listener.HandleGameStateStarted(); break;
				case GameStatus.Paused: listener.HandleGameStatePaused(); break;
				case GameStatus.Resumed: listener.HandleGameStateResumed(); break;
				case GameStatus.Stopped: listener.HandleGameStateStopped(); break;
				case GameStatus.Reset: listener.HandleGameStateReset(); break;
				case GameStatus.Loaded: listener.HandleGameStateLoaded(); break;
				}
			}
		}

		public void PauseGame() {
			if (IsRunning) {
				SetStatus(GameStatus.Paused);
			}
		}

		public void ResumeGame() {
			if (status == GameStatus.Paused) {
				SetStatus(GameStatus.Resumed);
			}
		}

		public void StopGame() {
			if (IsRunning || status == GameStatus.Paused) {
				SetStatus(GameStatus.Stopped);
			}
		}
		#endregion

		#region Start and reset
		public void SetView(GameView view) {
			this.view = view;
		}

		public GameView View {
			get { return view; }
		}

		/// <summary>
		/// Starts a game of the alliances in UsedAlliances, the one of PlayerSelection.AllianceName
		/// human: every nation joins the alliance its view names if that alliance is used (else it
		/// stays neutral), each alliance gets a player from the factory and the HUD is initialised.
		/// fromSave: a load starts the game again; players read from the save take the place of new
		/// ones.
		/// </summary>
		public void StartGame(bool fromSave) {
			if (alliances.Count > 0) {
				ResetGame();
			}
			UsedAlliances.AllianceName humanName = PlayerSelection.Instance.AllianceName;
			foreach (UsedAlliances.AllianceName name in UsedAlliances.GetInstance().Alliances) {
				AllianceModel alliance = view.GetAlliance(name);
				alliance.Reset();
				alliance.Init(name == humanName);
				alliances.Add(alliance);
			}
			foreach (NationView nationView in UnityNationViews) {
				nationView.GetModel().Init(this, alliances.Find(a => a.Name == nationView.allianceName));
				nations.Add(nationView.GetModel());
			}
			foreach (AllianceModel alliance in alliances) {
				alliance.SetCapital();
				IPlayer player = alliance.TakeLoadedPlayer();
				if (player == null || !fromSave) {
					player = playerFactory.CreatePlayer(alliance.IsHuman);
					player.InitWithAlliance(alliance);
				} else {
					player.Alliance = alliance;
					player.AI.InitWithAlliance(alliance);
				}
				alliance.SetPlayer(player);
				player.SetUpGameModelHandlers();
				players.Add(player);
				Debug.Log("Player for " + alliance.Name + (alliance.IsHuman ? " (human)" : " (computer)") + ", " + alliance.Nations.Count + " nations");
			}
			turnTime = 0f;
			totalTime = 0f;
			FromSave = fromSave;
			if (HUD.Instance != null) {
				HUD.Instance.InitAndStart();
			}
			SetStatus(GameStatus.Started);
			AI.DecisionMap.Instance.Recount();
		}

		/// <summary>
		/// Ends the game and clears it: players are torn down, nations go back to neutral and empty,
		/// rockets in flight are removed; the next StartGame starts clean.
		/// </summary>
		public void ResetGame() {
			foreach (IPlayer player in players) {
				player.TearDown();
				player.Reset();
			}
			players.Clear();
			AI.RocketMap.Instance.Clear();
			NAP.NAPManager2.Instance.Reset();
			foreach (NationView nationView in UnityNationViews) {
				nationView.GetModel().Reset();
			}
			nations.Clear();
			AI.DecisionMap.Instance.Clear();
			foreach (AllianceModel alliance in alliances) {
				alliance.Reset();
			}
			alliances.Clear();
			SetStatus(GameStatus.Reset);
		}

		/// <summary>
		/// Called once a save has been read: the expansions that were running go on, and listeners hear
		/// Loaded.
		/// </summary>
		public void GameLoaded() {
			SetStatus(GameStatus.Loaded);
			foreach (SaveLoadMetaInfo.ExpansionInfo expansion in SaveLoadMetaInfo.expansions) {
				NationModel attacker = SaveLoadUtil.GetNationByName(expansion.attacker);
				attacker.ExpandTo(null, SaveLoadUtil.GetNationByName(expansion.target), expansion.progress);
			}
			SaveLoadMetaInfo.expansions.Clear();
			AI.DecisionMap.Instance.Recount();
		}

		/// <summary>
		/// Puts a player read from a save in the place of the alliance's current one.
		/// </summary>
		public void ReplacePlayer(AllianceModel alliance, IPlayer player) {
			IPlayer old = alliance.GetPlayer();
			if (old != null) {
				old.TearDown();
				players.Remove(old);
			}
			player.Alliance = alliance;
			player.AI.InitWithAlliance(alliance);
			alliance.SetPlayer(player);
			player.SetUpGameModelHandlers();
			players.Add(player);
		}
		#endregion

		#region Clock
		/// <summary>
		/// Moves the game on by deltaTime while it runs: the nations of the game first, then a turn for
		/// every player of an alliance still alive when the turn period is up.
		/// </summary>
		public void Tick(float deltaTime) {
			if (!IsRunning) {
				return;
			}
			totalTime += deltaTime;
			foreach (NationModel nation in nations) {
				nation.Tick(deltaTime);
			}
			turnTime += deltaTime;
			if (turnTime >= TURN_PERIOD) {
				turnTime -= TURN_PERIOD;
				foreach (IPlayer player in players.ToArray()) {
					if (IsRunning && player.Alliance != null && player.Alliance.IsAlive) {
						player.Act();
					}
				}
			}
		}

		public float TotalTime {
			get { return totalTime; }
		}
		#endregion

		#region Reports from nations and rockets
		public void OnNationChanged(NationModel nation) {
			if (NationChanged != null) {
				NationChanged(nation);
			}
		}

		public void OnRocketLaunched(Weapon weapon) {
			if (RocketLaunched != null) {
				RocketLaunched(weapon);
			}
		}

		public void OnRocketLanded(Weapon weapon, NationModel hitNation) {
			if (RocketLanded != null) {
				RocketLanded(weapon, hitNation);
			}
		}

		/// <summary>
		/// After a hit or a takeover: an alliance without a standing nation is out; the game stops when
		/// the human's alliance is out or one alliance is left.
		/// </summary>
		public void OnNationHit(NationModel nation, AllianceModel attacker) {
			if (!IsRunning) {
				return;
			}
			List<AllianceModel> alive = alliances.FindAll(a => a.IsAlive);
			AllianceModel human = GetPlayerAlliance();
			if (alive.Count <= 1 || (human != null && !human.IsAlive)) {
				Debug.Log("Game over: " + (alive.Count == 1 ? alive[0].Name + " wins" : "no winner"));
				StopGame();
			}
		}

		/// <summary>
		/// Tells every other player of a first strike.
		/// </summary>
		public void ReportFirstStrike(AllianceModel striker) {
			foreach (IPlayer player in players.ToArray()) {
				if (player.Alliance != striker) {
					player.ReportFirstStrikeFrom(striker);
				}
			}
		}
		#endregion

		#region Queries
		public List<AllianceModel> GetAlliancesList() {
			return alliances;
		}

		public AllianceModel GetPlayerAlliance() {
			return alliances.Find(a => a.IsHuman);
		}

		public NationModel GetRandomNation() {
			List<NationView> nationViews = UnityNationViews;
			return nationViews[UnityEngine.Random.Range(0, nationViews.Count)].GetModel();
		}

		/// <summary>
		/// The nation nearest to a point on the globe.
		/// </summary>
		public NationModel GetNationAt(Vector3 point) {
			NationModel nearest = null;
			float best = float.MaxValue;
			foreach (NationView nationView in UnityNationViews) {
				float d = (nationView.transform.position - point).sqrMagnitude;
				if (d < best) {
					best = d;
					nearest = nationView.GetModel();
				}
			}
			return nearest;
		}

		/// <summary>
		/// Every nation of the scene.
		/// </summary>
		public static List<NationView> UnityNationViews {
			get { return new List<NationView>(GameView.GetAllNationViews()); }
		}
		#endregion

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			info.AddValue("totalTime", totalTime);
			info.AddValue("turnTime", turnTime);
		}

		/// <summary>
		/// The running game model takes the saved clock and is returned.
		/// </summary>
		public object Load(SerializationInfo info) {
			GameModel game = Shell.Instance.Game;
			game.totalTime = info.GetSingle("totalTime");
			game.turnTime = info.GetSingle("turnTime");
			return game;
		}
		#endregion
	}
}
