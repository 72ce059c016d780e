/*
 * While launching is set, fires dummy rockets between random nations at randomized intervals; a
 * game reset destroys every child of this object.
 */
using UnityEngine;

public class IntroRocketLauncher : Models.GameStatusListenerMonoBehaviour {

	public bool launching;

	private float timecounter;

	public LookUpTextureColor texlooker;

	public float randominterval = 3f, waittime = 3f;

	void Start() {
		SetupGameStatusListener();
	}

	public override void HandleGameStateReset() {
		DestroyMyRockets();
	}
		
	#region Update methods

	/// <summary>
	/// The delay is waittime plus up to randominterval, e.g. 3 + 0.5 * 3 = 4.5 s with the defaults;
	/// target and base come from separate random picks and may be the same nation.
	/// </summary>
	void Update () {
		if (launching) {
			timecounter -= Time.deltaTime;
			if (timecounter <= 0) {
				timecounter = waittime + Random.value * randominterval;
				Vector3 tarpos = Shell.Instance.Game.GetRandomNation().Position;
				RocketBase launchbase = Shell.Instance.Game.GetRandomNation().GetRocketBase();
				launchbase.FireDummyRocket(tarpos, Mathf.FloorToInt(Random.value * 3));
			}
		}
	}

	#endregion

	public void DestroyMyRockets() {
		foreach (Transform oneRocket in transform) {
			if (oneRocket) Destroy(oneRocket.gameObject);
		}
	}

}
