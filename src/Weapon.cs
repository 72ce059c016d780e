using System.Runtime.Serialization;
using UnityEngine;
using Models;

/// <summary>
/// A rocket in flight (saved as Missile). It flies in an arc over the globe from its launch nation to
/// a target point and hits the target nation when it lands; an interceptor flies at another rocket
/// and catches it if it gets there first. Rockets of the game fly only while the game runs; the
/// intro's dummy rockets always fly and hit nothing.
/// </summary>
public class Weapon : MonoBehaviour {

	public enum WeaponType {
		Cruise,
		IRBM,
		ICBM
	}

	// Seconds of flight by type: the better the rocket, the faster.
	public static readonly float[] FLIGHT_TIME = { 8f, 6f, 5f };
	public const float INTERCEPT_TIME = 2f;
	// Height of the arc over the globe, as a share of the globe's radius.
	public const float ARC_HEIGHT = 0.2f;

	// The stage that falls away at the launch, and the explosion where the rocket lands.
	public GameObject stagePrefab, explosionPrefab;

	private WeaponType type;
	private NationModel launchNation;
	private AllianceModel launchAlliance;
	private NationModel targetNation;
	private Weapon interceptTarget;
	private bool isInterceptor;
	private bool isDummy;
	private Vector3 startPoint;
	private Vector3 targetPoint;
	private float flightTime;
	private float elapsed;
	private bool landed;
	// A loaded rocket's id in the save, and for an interceptor that of its rocket.
	private int savedId, savedTargetId;

	public WeaponType Type { get { return type; } }
	public NationModel LaunchNation { get { return launchNation; } }
	/// <summary>
	/// The alliance that launched the rocket; its nation may change sides while it flies.
	/// </summary>
	public AllianceModel LaunchAlliance { get { return launchAlliance; } }
	public NationModel TargetNation { get { return targetNation; } }
	public Vector3 TargetPoint { get { return targetPoint; } }
	public bool IsInterceptor { get { return isInterceptor; } }
	public bool IsDummy { get { return isDummy; } }
	public bool Landed { get { return landed; } }

	public void Launch(NationModel from, WeaponType weaponType, Vector3 start, Vector3 target, NationModel targetNation, bool dummy) {
		type = weaponType;
		launchNation = from;
		launchAlliance = from != null ? from.Alliance : null;
		this.targetNation = targetNation;
		startPoint = start;
		targetPoint = target;
		flightTime = FLIGHT_TIME[(int)weaponType];
		elapsed = 0f;
		isDummy = dummy;
		transform.position = start;
		Instantiate(stagePrefab, start, Quaternion.identity).GetComponent<Rocket_fadeintoNothingness>().StartDetach(-start * 0.01f);
	}

	public void LaunchInterceptor(NationModel from, WeaponType weaponType, Weapon incoming) {
		Launch(from, weaponType, from.Position, incoming.PositionAt(Mathf.Min(1f, (incoming.elapsed + INTERCEPT_TIME) / incoming.flightTime)), null, false);
		isInterceptor = true;
		interceptTarget = incoming;
		flightTime = INTERCEPT_TIME;
	}

	void Update() {
		if (landed) {
			return;
		}
		if (!isDummy && (launchNation == null || launchNation.Game == null || !launchNation.Game.IsRunning)) {
			return;
		}
		elapsed += Time.deltaTime;
		transform.position = PositionAt(Mathf.Min(1f, elapsed / flightTime));
		if (elapsed >= flightTime) {
			Land();
		}
	}

	/// <summary>
	/// The point of the flight at the share t of its time: along the globe from start to target,
	/// raised in an arc.
	/// </summary>
	public Vector3 PositionAt(float t) {
		return Vector3.Slerp(startPoint, targetPoint, t) * (1f + ARC_HEIGHT * Mathf.Sin(Mathf.PI * t));
	}

	private void Land() {
		landed = true;
		GameModel game = isDummy ? null : launchNation.Game;
		NationModel hitNation = null;
		if (isInterceptor) {
			if (interceptTarget != null && !interceptTarget.landed) {
				interceptTarget.Intercepted();
			}
		} else if (!isDummy) {
			hitNation = targetNation != null ? targetNation : game.GetNationAt(targetPoint);
			if (hitNation != null) {
				hitNation.Hit(type, launchAlliance);
			}
		}
		if (game != null) {
			game.OnRocketLanded(this, hitNation);
		}
		Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}

	/// <summary>
	/// Caught by an interceptor: the rocket is gone without a hit.
	/// </summary>
	private void Intercepted() {
		landed = true;
		Debug.Log(launchNation.NationName + "'s " + type + " is intercepted");
		launchNation.Game.OnRocketLanded(this, null);
		Destroy(gameObject);
	}

	#region Save and load (as Missile)
	public void Save(SerializationInfo info) {
		info.AddValue("type", (int)type);
		SaveLoadUtil.WriteNationName(launchNation, info, "launchNation");
		SaveLoadUtil.WriteNationName(targetNation, info, "targetNation");
		info.AddValue("targetPoint.x", targetPoint.x);
		info.AddValue("targetPoint.y", targetPoint.y);
		info.AddValue("targetPoint.z", targetPoint.z);
		info.AddValue("elapsed", elapsed);
		info.AddValue("isInterceptor", isInterceptor);
		info.AddValue("id", GetInstanceID());
		info.AddValue("interceptTarget", interceptTarget != null ? interceptTarget.GetInstanceID() : 0);
	}

	/// <summary>
	/// Launches the rocket again from its nation's base and sets it to where it was; the rocket map
	/// follows it (without a new warning). An interceptor flies again at its rocket, which it finds
	/// among the loaded ones, before or after it.
	/// </summary>
	public object Load(SerializationInfo info) {
		NationModel from = SaveLoadUtil.GetNationByName(info, "launchNation");
		Vector3 target = new Vector3(info.GetSingle("targetPoint.x"), info.GetSingle("targetPoint.y"), info.GetSingle("targetPoint.z"));
		Weapon weapon = from.GetRocketBase().Launch(from, (WeaponType)info.GetInt32("type"), target, SaveLoadUtil.GetNationByName(info, "targetNation"));
		weapon.elapsed = info.GetSingle("elapsed");
		if (info.GetBoolean("isInterceptor")) {
			weapon.isInterceptor = true;
			weapon.flightTime = INTERCEPT_TIME;
		}
		weapon.savedId = info.GetInt32("id");
		weapon.savedTargetId = info.GetInt32("interceptTarget");
		foreach (Weapon other in AI.RocketMap.Instance.InFlight) {
			if (other.savedTargetId == weapon.savedId) {
				other.interceptTarget = weapon;
			}
			if (other.savedId == weapon.savedTargetId) {
				weapon.interceptTarget = other;
			}
		}
		AI.RocketMap.Instance.Track(weapon);
		return weapon;
	}
	#endregion
}
