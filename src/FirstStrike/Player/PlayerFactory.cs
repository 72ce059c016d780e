using FirstStrike.AI;

namespace FirstStrike.Player 
{
	// Concrete class. Using the factory pattern to create player objects.
	public class PlayerFactory: IPlayerFactory
	{
		public PlayerFactory()
		{
		}
	
		#region IPlayerFactory implementation
		/// <summary>
		/// Human sides forward map commands to their planner; computer sides let the planner act
		/// alone.
		/// </summary>
		public IPlayer CreatePlayer (bool isHumanPlayer)
		{
			if (isHumanPlayer) {
				return new HumanPlayer ();
			} else {
				return new AIPlayer ();
			}
		}
		#endregion
	}
}
