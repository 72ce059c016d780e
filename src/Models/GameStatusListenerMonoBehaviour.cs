using UnityEngine;

namespace Models {
	/// <summary>
	/// Base for scene scripts that follow the game status; they register with SetupGameStatusListener
	/// (usually in Start) and leave with TearDownGameStatusListener.
	/// </summary>
	public class GameStatusListenerMonoBehaviour : MonoBehaviour, GameStatusListener {
		public virtual void HandleGameStateInit() { }
		public virtual void HandleGameStateStarted() { }
		public virtual void HandleGameStatePaused() { }
		public virtual void HandleGameStateResumed() { }
		public virtual void HandleGameStateStopped() { }
		public virtual void HandleGameStateReset() { }
		public virtual void HandleGameStateLoaded() { }

		public void SetupGameStatusListener() {
			GameModel.AddGameStatusListener(this);
		}

		public void TearDownGameStatusListener() {
			GameModel.RemoveGameStatusListener(this);
		}
	}
}
