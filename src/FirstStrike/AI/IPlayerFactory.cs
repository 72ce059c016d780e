/*
 * Makes a side of the game as an IPlayer, human or computer as the flag asks.
 */
namespace FirstStrike.AI
{
	public interface IPlayerFactory
	{
		IPlayer CreatePlayer(bool isHumanPlayer);
	}
}
