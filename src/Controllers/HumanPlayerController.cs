using UnityEngine;
using FirstStrike.Player;

namespace Controllers {
	/// <summary>
	/// On "Player1Control": the link from the scene to the human player; the player binds itself here
	/// when it is made.
	/// </summary>
	public class HumanPlayerController : MonoBehaviour {
		private HumanPlayer humanPlayer;

		public void SetModel(HumanPlayer player) {
			humanPlayer = player;
		}

		public HumanPlayer GetHumanPlayer() {
			return humanPlayer;
		}
	}
}
