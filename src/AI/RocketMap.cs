using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Models;

namespace AI {
	/// <summary>
	/// Follows the rockets in flight. When a rocket leaves for a nation of an alliance, that
	/// alliance's player gets the attack warning.
	/// </summary>
	public class RocketMap : ISaveLoad {
		private static RocketMap instance;

		private readonly List<Weapon> inFlight = new List<Weapon>();
		private GameModel game;

		public static RocketMap Instance {
			get {
				if (instance == null) {
					instance = new RocketMap();
				}
				return instance;
			}
		}

		public void SetupGameModel(GameModel gameModel) {
			if (game != null) {
				game.RocketLaunched -= HandleRocketLaunched;
				game.RocketLanded -= HandleRocketLanded;
			}
			game = gameModel;
			game.RocketLaunched += HandleRocketLaunched;
			game.RocketLanded += HandleRocketLanded;
		}

		public List<Weapon> InFlight {
			get { return inFlight; }
		}

		/// <summary>
		/// The attacking rockets (no interceptors) flying at the nation.
		/// </summary>
		public List<Weapon> RocketsTargeting(NationModel nation) {
			return inFlight.FindAll(w => w != null && !w.Landed && !w.IsInterceptor && w.TargetNation == nation);
		}

		public void Track(Weapon weapon) {
			if (!inFlight.Contains(weapon)) {
				inFlight.Add(weapon);
			}
		}

		private void HandleRocketLaunched(Weapon weapon) {
			Track(weapon);
			NationModel target = weapon.TargetNation;
			if (weapon.IsInterceptor || target == null || target.Alliance == null || target.Alliance.GetPlayer() == null) {
				return;
			}
			target.Alliance.GetPlayer().ReportAttackWarning(target, weapon);
		}

		private void HandleRocketLanded(Weapon weapon, NationModel hitNation) {
			inFlight.Remove(weapon);
		}

		/// <summary>
		/// Removes every rocket in flight (a reset game); each stops at once, as Destroy takes it only
		/// at the end of the frame.
		/// </summary>
		public void Clear() {
			foreach (Weapon weapon in inFlight) {
				if (weapon != null) {
					weapon.enabled = false;
					Object.Destroy(weapon.gameObject);
				}
			}
			inFlight.Clear();
		}

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			info.AddValue("rockets", inFlight.FindAll(w => w != null && !w.Landed).ToArray());
		}

		/// <summary>
		/// The rockets and interceptors load themselves (Weapon.Load) and join the map; the one rocket
		/// map is returned.
		/// </summary>
		public object Load(SerializationInfo info) {
			info.GetValue("rockets", typeof(Weapon[]));
			return Instance;
		}
		#endregion
	}
}
