using UnityEngine;

public class lookatacore : MonoBehaviour {
	public bool updating;
	// Use this for initialization
	void Awake () {
		if(!updating){
			Vector3 origin=new Vector3(0.0f,0.0f,0.0f);

			// Faces the origin, then turns -90 about X and -90 about Y so the model's own axes
			// line up.
			transform.LookAt(origin, Vector3.up); 
			transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f));
			transform.Rotate(new Vector3(0.0f,-90.0f, 0.0f));
		}
	}
	
	// Update is called once per frame
	void Update () {
		// When updating, only LookAt is applied each frame, without the two extra rotations.
		if(updating){
			transform.LookAt(Vector3.zero, Vector3.up); 
			
		}
	}
}
