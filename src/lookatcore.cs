using UnityEngine;


[ExecuteInEditMode] 
public class lookatcore : MonoBehaviour {
	public Transform[] turnedobjects;
	public Transform target;
	
	// Update is called once per frame
	public void Update () {
		// Runs every editor frame; nothing is turned until a target is set.
		if (target == null)
			return;
		GameObject []gos =  GameObject.FindGameObjectsWithTag("temp") ;
		for(int i = 0; i < gos.Length;i++){
				gos[i].transform.LookAt(target.position, Vector3.up); 
				
		}
		
	}
}
