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
	/// A minister of the planner.
	/// </summary>
	[Serializable]
	public class Agent
	{
	}
}
