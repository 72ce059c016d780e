using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using Steamworks;

public class SteamScript : MonoBehaviour {

	/// <summary>
	/// Created in OnEnable, so OnGameOverlayActivated gets the overlay's callbacks.
	/// </summary>
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	public bool TogglePauseOnSteamOverlay;

	public bool UseSteamAPI = true;

	private void Start () {
	}

	private void OnEnable(){
		m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
	}

	/// <summary>Hands Steam's answers to the callbacks each frame.</summary>
	private void Update() {
		if (UseSteamAPI)
			SteamAPI.RunCallbacks();
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
	}
}
