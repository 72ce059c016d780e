using System.Runtime.Serialization;

namespace Models {
	/// <summary>
	/// The rockets a nation holds by type and the rockets it is building or taking apart. Jobs run one
	/// at a time, builds first, in type order; Tick advances the current job.
	/// </summary>
	public class NationArsenal : ISaveLoad {
		public const int ROCKET_CAPACITY = 5;
		// Seconds to build or take apart one rocket, by Weapon.WeaponType.
		public static readonly float[] BUILD_TIME = { 4f, 6f, 8f };
		public static readonly float[] DEBUILD_TIME = { 2f, 3f, 4f };

		private int[] weapons = new int[3];
		private int[] toBuild = new int[3];
		private int[] toDebuild = new int[3];
		private float jobTime;

		public int TotalRocketCapacity {
			get { return ROCKET_CAPACITY; }
		}

		public int NumWeaponsOfType(Weapon.WeaponType type) {
			return weapons[(int)type];
		}

		public int NumWeaponsTotal {
			get { return weapons[0] + weapons[1] + weapons[2]; }
		}

		public int[] NumOfWeaponsToBuild {
			get { return toBuild; }
		}

		public int[] NumOfWeaponsToDebuild {
			get { return toDebuild; }
		}

		public bool IsBuilding {
			get { return toBuild[0] + toBuild[1] + toBuild[2] > 0; }
		}

		public bool IsDebuilding {
			get { return toDebuild[0] + toDebuild[1] + toDebuild[2] > 0; }
		}

		public int FreeCapacity {
			get { return ROCKET_CAPACITY - NumWeaponsTotal - toBuild[0] - toBuild[1] - toBuild[2]; }
		}

		/// <summary>
		/// Queues one rocket if there is room for it.
		/// </summary>
		public bool QueueBuild(Weapon.WeaponType type) {
			if (FreeCapacity <= 0) {
				return false;
			}
			toBuild[(int)type]++;
			return true;
		}

		/// <summary>
		/// Queues taking apart one rocket of the type if one is left that is not queued already.
		/// </summary>
		public bool QueueDebuild(Weapon.WeaponType type) {
			if (weapons[(int)type] - toDebuild[(int)type] <= 0) {
				return false;
			}
			toDebuild[(int)type]++;
			return true;
		}

		/// <summary>
		/// Advances the current job; true when a rocket was finished or taken apart.
		/// </summary>
		public bool Tick(float deltaTime) {
			int type = FirstJob(toBuild);
			bool building = type >= 0;
			if (!building) {
				type = FirstJob(toDebuild);
				if (type < 0) {
					jobTime = 0f;
					return false;
				}
			}
			jobTime += deltaTime;
			if (jobTime < (building ? BUILD_TIME[type] : DEBUILD_TIME[type])) {
				return false;
			}
			jobTime = 0f;
			if (building) {
				toBuild[type]--;
				weapons[type]++;
			} else {
				toDebuild[type]--;
				weapons[type]--;
			}
			return true;
		}

		/// <summary>
		/// Share of the current job done, 0 to 1.
		/// </summary>
		public float JobProgress {
			get {
				int type = FirstJob(toBuild);
				if (type >= 0) return jobTime / BUILD_TIME[type];
				type = FirstJob(toDebuild);
				if (type >= 0) return jobTime / DEBUILD_TIME[type];
				return 0f;
			}
		}

		/// <summary>
		/// Takes a rocket out (launched or lost); a queued take-apart of the type shrinks with it.
		/// </summary>
		public bool Remove(Weapon.WeaponType type) {
			if (weapons[(int)type] <= 0) {
				return false;
			}
			weapons[(int)type]--;
			if (toDebuild[(int)type] > weapons[(int)type]) {
				toDebuild[(int)type] = weapons[(int)type];
			}
			return true;
		}

		public void CancelJobs() {
			toBuild = new int[3];
			toDebuild = new int[3];
			jobTime = 0f;
		}

		public void Reset() {
			weapons = new int[3];
			CancelJobs();
		}

		private static int FirstJob(int[] jobs) {
			for (int i = 0; i < jobs.Length; i++) {
				if (jobs[i] > 0) return i;
			}
			return -1;
		}

		#region ISaveLoad implementation
		public void Save(SerializationInfo info) {
			info.AddValue("arsenal.weapons", weapons);
			info.AddValue("arsenal.toBuild", toBuild);
			info.AddValue("arsenal.toDebuild", toDebuild);
			info.AddValue("arsenal.jobTime", jobTime);
		}

		/// <summary>
		/// Fills this arsenal (the nation's own) and returns it.
		/// </summary>
		public object Load(SerializationInfo info) {
			weapons = (int[])info.GetValue("arsenal.weapons", typeof(int[]));
			toBuild = (int[])info.GetValue("arsenal.toBuild", typeof(int[]));
			toDebuild = (int[])info.GetValue("arsenal.toDebuild", typeof(int[]));
			jobTime = info.GetSingle("arsenal.jobTime");
			return this;
		}
		#endregion
	}
}
