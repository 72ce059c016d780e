using UnityEngine;

namespace Models {
	/// <summary>
	/// On the scene object "Game": finds the alliances and nations of the scene, runs the game model's
	/// clock each frame, and pauses and resumes the game for the pause key and the UI; fast forward
	/// ends with the game it was pressed in.
	/// </summary>
	public class GameView : GameStatusListenerMonoBehaviour {
		public GameModel model;

		void OnEnable() {
			InputManager.OnPause += HandlePauseKey;
			InputManager.OnFastForward += HandleFastForwardKey;
			SetupGameStatusListener();
		}

		void OnDisable() {
			InputManager.OnPause -= HandlePauseKey;
			InputManager.OnFastForward -= HandleFastForwardKey;
			TearDownGameStatusListener();
		}

		void Update() {
			if (model != null) {
				model.Tick(Time.deltaTime);
			}
		}

		/// <summary>
		/// The pause key toggles pause and resume.
		/// </summary>
		private void HandlePauseKey(object sender, EventArgs<bool> e) {
			if (model.Status == GameModel.GameStatus.Paused) {
				model.ResumeGame();
			} else {
				model.PauseGame();
			}
		}

		/// <summary>
		/// The fast forward key runs the game's time at twice the speed, and again at normal speed.
		/// </summary>
		private void HandleFastForwardKey(object sender, EventArgs<bool> e) {
			Time.timeScale = Time.timeScale > 1f ? 1f : 2f;
		}

		public override void HandleGameStateStopped() {
			EndFastForward();
		}

		public override void HandleGameStateReset() {
			EndFastForward();
		}

		private void EndFastForward() {
			if (Time.timeScale > 1f) {
				Time.timeScale = 1f;
			}
		}

		public void PauseGame() {
			model.PauseGame();
		}

		public void ResumeGame() {
			model.ResumeGame();
		}

		/// <summary>
		/// The model of the scene's alliance of that name, else null.
		/// </summary>
		public AllianceModel GetAlliance(UsedAlliances.AllianceName name) {
			foreach (AllianceView allianceView in FindObjectsOfType<AllianceView>()) {
				if (allianceView.allianceName == name) {
					return allianceView.GetModel();
				}
			}
			return null;
		}

		public static NationView[] GetAllNationViews() {
			return FindObjectsOfType<NationView>();
		}
	}
}
