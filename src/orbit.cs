using UnityEngine;

public class orbit : MonoBehaviour {
	public float rotationSpeed = 5.0f;
	
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps the spin speed the same in real time, whatever the timeScale.
		transform.Rotate(0,rotationSpeed * Time.unscaledDeltaTime, 0);
	}
}
