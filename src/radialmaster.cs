using UnityEngine;

/// <summary>
/// The radial command menu; PlayerView opens it around a selected nation and a chosen command
/// closes it.
/// </summary>
public class radialmaster : MonoBehaviour {

	private bool menuActive;

	public bool MenuActive {
		get { return menuActive; }
	}

	public void StartMenu() {
		gameObject.SetActive(true);
		menuActive = true;
	}

	public void EndMenu() {
		menuActive = false;
		gameObject.SetActive(false);
	}
}
