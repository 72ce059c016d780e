/*
 * Rotates the object about its local z axis by speed degrees per step-second, optionally keeping
 * real-time speed constant.
 */
using UnityEngine;

public class CreditsRotate : MonoBehaviour {
	
	public bool adjusttimescale;
	public float speed = 0.5f;

	void FixedUpdate () {
		if (adjusttimescale) {
			// FixedUpdate runs less often when timeScale drops, so at timeScale 0.5 each step
			// turns twice as far.
			transform.Rotate (Vector3.forward * Time.fixedDeltaTime * speed/Time.timeScale);
		}
		else {
			transform.Rotate (Vector3.forward * Time.fixedDeltaTime * speed);
		};
	}
}
