using UnityEngine;
using Models;

/// <summary>
/// A nation's launch site: it makes the rockets the nation sends and the intro's dummy rockets from
/// rocketPrefab.
/// </summary>
public class RocketBase : MonoBehaviour {

	public GameObject rocketPrefab;

	public Weapon Launch(NationModel from, Weapon.WeaponType type, Vector3 target, NationModel targetNation) {
		Weapon weapon = MakeRocket(from.NationName + "_" + type, null);
		weapon.Launch(from, type, transform.position, target, targetNation, false);
		return weapon;
	}

	public Weapon LaunchInterceptor(NationModel from, Weapon.WeaponType type, Weapon incoming) {
		Weapon weapon = MakeRocket(from.NationName + "_Interceptor", null);
		weapon.LaunchInterceptor(from, type, incoming);
		return weapon;
	}

	/// <summary>
	/// A rocket for show: it flies to the target and vanishes. It belongs to the intro's launcher,
	/// which removes its rockets on reset. type is 0 to 2 (Cruise, IRBM, ICBM); higher counts as ICBM.
	/// </summary>
	public void FireDummyRocket(Vector3 target, int type) {
		IntroRocketLauncher launcher = FindObjectOfType<IntroRocketLauncher>();
		Weapon weapon = MakeRocket("DummyRocket", launcher != null ? launcher.transform : null);
		weapon.Launch(null, (Weapon.WeaponType)Mathf.Min(type, 2), transform.position, target, null, true);
	}

	private Weapon MakeRocket(string name, Transform parent) {
		GameObject rocket = Instantiate(rocketPrefab);
		rocket.name = name;
		if (parent != null) {
			rocket.transform.parent = parent;
		}
		return rocket.GetComponent<Weapon>();
	}
}
