using UnityEngine;

public class orbit : MonoBehaviour {
	public float rotationSpeed = 5.0f;
	
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
		// Dividing by timeScale keeps the spin speed the same in real time; a timeScale of 0 gives
		// an infinite or NaN angle.
		transform.Rotate(0,rotationSpeed * Time.deltaTime / Time.timeScale, 0);
	}
}
