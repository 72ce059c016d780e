using System;

namespace AI.Subcommandante
{
	/// <summary>
	/// The planner's ministers: one for each kind of action it takes.
	/// </summary>
	public enum Ministers
	{
		Armament,
		War,
		Expansion,
		Research,
		Disarmament
	}

	/// <summary>
	/// A minister of the planner: it keeps count of the actions of its kind and their last target.
	/// </summary>
	[Serializable]
	public class Agent
	{
		private Ministers minister;
		private int numActions;
		private string lastTarget = string.Empty;

		public Agent(Ministers minister) {
			this.minister = minister;
		}

		public Ministers Minister {
			get { return minister; }
		}

		public int NumActions {
			get { return numActions; }
		}

		public string LastTarget {
			get { return lastTarget; }
		}

		public void Record(string target) {
			numActions++;
			lastTarget = target;
		}
	}
}
