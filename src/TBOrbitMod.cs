using System.Runtime.Serialization;
using Models;
using UnityEngine;

/// <summary>
/// Orbit camera of the game (on "Main Camera"): it circles the target at yaw, pitch and distance
/// and moves towards IdealYaw, IdealPitch and IdealDistance each LateUpdate, smoothly while
/// smoothMotion is set. The scroll wheel changes the ideal distance. It takes the camera over from
/// NationRotations when a game starts and hands it back when the game stops.
/// </summary>
public class TBOrbitMod : GameStatusListenerMonoBehaviour, ISaveLoad {
	public Transform target;

	public float minDistance = 150f;
	public float maxDistance = 600f;
	public bool clampPitchAngle = true;
	public float minPitch = -80f;
	public float maxPitch = 80f;

	public bool smoothMotion = true;
	public float smoothZoomSpeed = 3f;
	public float smoothOrbitSpeed = 4f;

	/// <summary>
	/// Distance change for one unit of ScrollWheelRecognizer's zoom amount.
	/// </summary>
	public float scrollZoomFactor = 10f;

	public float idealDistance;
	private float idealYaw;
	private float idealPitch;

	public float yaw { get; private set; }
	public float pitch { get; private set; }
	public float distance { get; private set; }

	public float IdealDistance {
		get { return idealDistance; }
		set { idealDistance = Mathf.Clamp(value, minDistance, maxDistance); }
	}

	public float IdealYaw {
		get { return idealYaw; }
		set { idealYaw = value; }
	}

	public float IdealPitch {
		get { return idealPitch; }
		set { idealPitch = clampPitchAngle ? Mathf.Clamp(value, minPitch, maxPitch) : value; }
	}

	private Vector3 TargetPosition {
		get { return target != null ? target.position : Vector3.zero; }
	}

	void Awake() {
		// Registered while disabled too, so that the game start can hand it the camera.
		SetupGameStatusListener();
		TakeCurrentPlace();
	}

	void Start() {
		if (ScrollWheelRecognizer.Instance != null) {
			ScrollWheelRecognizer.Instance.Updated += OnScroll;
		}
	}

	void OnDestroy() {
		if (ScrollWheelRecognizer.Instance != null) {
			ScrollWheelRecognizer.Instance.Updated -= OnScroll;
		}
		TearDownGameStatusListener();
	}

	/// <summary>
	/// Starts from where the camera is now, so taking over makes no jump; from further out than
	/// maxDistance (the intro zoom not done yet) it glides in.
	/// </summary>
	public void TakeCurrentPlace() {
		Vector3 angles = transform.eulerAngles;
		yaw = angles.y;
		pitch = angles.x > 180f ? angles.x - 360f : angles.x;
		distance = (transform.position - TargetPosition).magnitude;
		idealYaw = yaw;
		idealPitch = pitch;
		IdealDistance = distance;
	}

	void LateUpdate() {
		if (smoothMotion) {
			distance = Mathf.Lerp(distance, idealDistance, Time.deltaTime * smoothZoomSpeed);
			yaw = Mathf.LerpAngle(yaw, idealYaw, Time.deltaTime * smoothOrbitSpeed);
			pitch = Mathf.LerpAngle(pitch, idealPitch, Time.deltaTime * smoothOrbitSpeed);
		} else {
			distance = idealDistance;
			yaw = idealYaw;
			pitch = idealPitch;
		}
		Apply();
	}

	private void Apply() {
		transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
		transform.position = TargetPosition - distance * transform.forward;
	}

	private void OnScroll(float amount) {
		if (enabled && amount != 0f) {
			smoothMotion = true;
			IdealDistance = idealDistance + amount * scrollZoomFactor;
		}
	}

	public override void HandleGameStateStarted() {
		TakeCurrentPlace();
		enabled = true;
		SetRotaterEnabled(false);
	}

	public override void HandleGameStateStopped() {
		enabled = false;
		SetRotaterEnabled(true);
	}

	public override void HandleGameStateReset() {
		HandleGameStateStopped();
	}

	private void SetRotaterEnabled(bool on) {
		NationRotations rotater = GetComponent<NationRotations>();
		if (rotater != null) {
			rotater.enabled = on;
		}
	}

	#region ISaveLoad implementation
	public void Save(SerializationInfo info) {
		info.AddValue("yaw", yaw);
		info.AddValue("pitch", pitch);
		info.AddValue("distance", distance);
	}

	/// <summary>
	/// Restores onto the camera of the scene.
	/// </summary>
	public object Load(SerializationInfo info) {
		TBOrbitMod orbit = GameObject.Find("Main Camera").GetComponent<TBOrbitMod>();
		orbit.yaw = info.GetSingle("yaw");
		orbit.pitch = info.GetSingle("pitch");
		orbit.distance = info.GetSingle("distance");
		orbit.idealYaw = orbit.yaw;
		orbit.idealPitch = orbit.pitch;
		orbit.idealDistance = orbit.distance;
		orbit.Apply();
		return orbit;
	}
	#endregion
}
