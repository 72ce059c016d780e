using UnityEngine;

/// <summary>
/// Holds every city of the globe.
/// </summary>
public class citymanager : MonoBehaviour {
	public city[] allcities;
}
