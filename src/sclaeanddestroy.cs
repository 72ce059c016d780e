/*
 * Waits timebuffer seconds, then scales the object linearly from startscale to endscale over time
 * seconds, fades its _TintColor alpha in the last 30 percent of that span, and then destroys it.
 */
using UnityEngine;

public class sclaeanddestroy : MonoBehaviour {
	public float startscale;
	public float endscale;
	public float time;
	float starttime=0f;
	public float timebuffer=0f;
	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(startscale,startscale,startscale);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(timebuffer>0f){

			timebuffer-=Time.deltaTime;
		}else
		if(starttime < time){
			starttime+=Time.deltaTime ;

				float scaleStep =  (endscale - startscale);
				transform.localScale = new Vector3(scaleStep/time*starttime+startscale,scaleStep/time*starttime+startscale,scaleStep/time*starttime+startscale);

			float colorstep = 1f/time*starttime;
			if(colorstep>0.7f)
				{
					Color color = GetComponent<Renderer>().material.GetColor("_TintColor");
					
					// Alpha is (1 - step) × 1.665, so a step of 0.7 gives about 0.5 and a step of
					// 1 gives 0.
					Color sColor = new Color (color.r, color.g, color.b, (1-(1*colorstep))*3.33f*0.5f);
					GetComponent<Renderer>().material.SetColor ("_TintColor", sColor);
				}
		}else{
			Destroy(gameObject);
		
		}
	}
}
