/*
 * Deactivates every desktopOnly object and activates every mobileOnly object, whatever the device.
 */
using UnityEngine;

public class MobileBrancher : MonoBehaviour {
	public GameObject[] desktopOnly;
	public GameObject[] mobileOnly;

	// Use this for initialization
	void Awake () {
		bool isDesktopShow = false;
		bool isMobileShow = false;
		isMobileShow = true;
		
		foreach (GameObject go in desktopOnly) {
			go.SetActive (isDesktopShow);
		}
		
		foreach (GameObject go in mobileOnly) {
			go.SetActive (isMobileShow);
		}
	}
	
	/// <summary>
	/// Reapplies the same switch each time the component is enabled.
	/// </summary>
	void OnEnable() {
		Awake ();
	}
}
