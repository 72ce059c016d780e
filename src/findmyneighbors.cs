/*
 * Holds inspector fields for meshes and neighboring nations; its edit-mode Update does nothing.
 */
using UnityEngine;

[ExecuteInEditMode] 

public class findmyneighbors : MonoBehaviour {
	public MeshFilter testmesh;
	public int count;
 	public MeshFilter[] nations = new MeshFilter[112];
	public NationView[] neighbors = new NationView[40];
	
	public void Update () {
		
	}
}
