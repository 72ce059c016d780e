/*
 * Sets tk2d's current platform in Awake to "1x", or to OverrideResolution when Override is set,
 * and logs it in Start.
 */
using UnityEngine;

public class ToolKit2DInitalizer: MonoBehaviour  {
	
	public bool Override;
	public string OverrideResolution;
	string resolution = "1x";
	// Use this for initialization
	void Awake () {
		 resolution = "1x";
		if(Override)
			resolution = OverrideResolution;
			
		tk2dSystem.CurrentPlatform = resolution;
	}
	
	void Start () {
		Debug.LogWarning("Current tk2d-Resolution: "+tk2dSystem.CurrentPlatform);
	}
}
