/*
 * Each frame, in the editor as well, copies the manager's cities and pairs each object tagged
 * "temp" with the city at the same index, assigning its sprite and matching its position, rotation
 * and a CTY_ name.
 */
using UnityEngine;
[ExecuteInEditMode] 
public class assignacitysprite : MonoBehaviour {
	
	public city[]  allcities;
	public citymanager manag;
	
	public void Update () {
		print(manag.allcities.Length);
		allcities = new city[manag.allcities.Length];
		for(int i = 0; i < allcities.Length; ++i)
		{
			allcities[i] = manag.allcities[i];
			
		}
		GameObject []gos =  GameObject.FindGameObjectsWithTag("temp") ;
		
		for(int i = 0; i < gos.Length;i++){
			allcities[i].citysprite = gos[i].GetComponent<tk2dSprite>();
			gos[i].transform.position= allcities[i].transform.position;
			gos[i].transform.rotation = allcities[i].transform.rotation;
			gos[i].name = "CTY_"+allcities[i].gameObject.name;
		}
	}
}
