/*
 * Fills a text mesh with version details and places this object at an offset derived from an
 * orthographic camera's view size.
 */
using UnityEngine;

/// <summary>
/// VersionNumber.
/// </summary>
public class VersionNumber : MonoBehaviour {

	public tk2dTextMesh textField;
	public Camera GUICam;
	[Tooltip("Replaced variables: %version% -> version, %buildnr% -> build number, %patchnr% -> patch number")]
	public string defaultText;

	void Awake () {
		var appVersion = CydaNix.Util.AppVersion.ReadVersionFile();
		var s = defaultText;
		s = s.Replace("%version%", appVersion.Version);
		s = s.Replace("%buildnr%", appVersion.BuildNumber.ToString());
		s = s.Replace("%patchnr%", appVersion.PatchNumber.ToString());
		textField.text = s;
		textField.Commit();
	}

	void Start()
	{
		float radius = GUICam.orthographicSize * GUICam.aspect;
		// radius is half the view width. Dividing it by aspect gives orthographicSize, so size 5
		// and aspect 1.6 give (8, -5).
		transform.localPosition = new Vector3 (radius, - (radius / GUICam.aspect), transform.localPosition.z);
	}
}
