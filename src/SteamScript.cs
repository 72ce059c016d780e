using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using Steamworks;

public class SteamScript : MonoBehaviour {

	/// <summary>
	/// Never created here, so OnGameOverlayActivated is never registered and the pause toggle has
	/// no effect.
	/// </summary>
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	public bool TogglePauseOnSteamOverlay;

	public bool UseSteamAPI = true;

	private void Start () {
	}

	private void OnEnable(){
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
	}
}
