/*
 * Plays a timed scale-and-fade effect in phases. First it waits timebuffer seconds, then zeroes
 * the _Color alpha and sets startscale. Next it scales linearly to endscale over time seconds,
 * with alpha rising over the first 20 percent and falling over the last 30. After waiting
 * endtimebuffer seconds, it destroys the object, or, with destroyOnEnd off, sets endscale and
 * stops updating.
 */
using UnityEngine;

public class torrusdestroy : MonoBehaviour {
	public float startscale;
	public float endscale;
	public float time;
	float starttime=0f;
	public float timebuffer=0f;
	public float endtimebuffer=0f;
	public bool destroyOnEnd = true;
	bool doUpdate = true;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(doUpdate) {
			if(timebuffer>0f){
				timebuffer-=Time.deltaTime;
				// This runs once, on the frame the wait ends; if timebuffer starts at 0 the reset
				// is skipped and the grow phase sets scale directly.
				if(timebuffer<=0){
					
					if (GetComponent<Renderer>().material.HasProperty("_Color")) {
						
						Color color = GetComponent<Renderer>().material.GetColor("_Color");
						
						Color sColor = new Color (color.r, color.g, color.b, 0);
						GetComponent<Renderer>().material.SetColor ("_Color", sColor);
						
						
					}
					transform.localScale = new Vector3(startscale,startscale,startscale);
				}
			}else if(starttime < time){
				starttime+=Time.deltaTime ;
				
				float scaleStep =  (endscale - startscale);
				transform.localScale = new Vector3(scaleStep/time*starttime+startscale,scaleStep/time*starttime+startscale,scaleStep/time*starttime+startscale);
				
				float colorstep = 1f/time*starttime;
				if(colorstep<0.2f){
					if (GetComponent<Renderer>().material.HasProperty("_Color"))
					{
						Color color = GetComponent<Renderer>().material.GetColor("_Color");
						
						// colorstep × 5 runs from 0 to 1 over the first 20 percent; a step of 0.1
						// gives 0.5, and between 0.2 and 0.7 alpha keeps its last value.
						Color sColor = new Color (color.r, color.g, color.b, colorstep*5);
						GetComponent<Renderer>().material.SetColor ("_Color", sColor);
					}
				}
				if(colorstep>0.7f)
				{
					
					if (GetComponent<Renderer>().material.HasProperty("_Color"))
					{
						Color color = GetComponent<Renderer>().material.GetColor("_Color");
						
						// (1 - step) × 3.33 falls from about 1 at a step of 0.7 to 0 at a step of
						// 1.
						Color sColor = new Color (color.r, color.g, color.b, (1-colorstep)*3.33f);
						GetComponent<Renderer>().material.SetColor ("_Color", sColor);
						
						
					}
				}
			}else if(endtimebuffer>0f) {
				endtimebuffer-=Time.deltaTime;
			} else {
				if(destroyOnEnd) {
					Destroy(gameObject);
				}
				
				else {			
					transform.localScale = new Vector3(endscale,endscale,endscale);
					// With doUpdate off, every later Update does nothing, so the object stays at
					// endscale.
					doUpdate = false;
				}
			}
		}
	}
}
