using UnityEngine;

/// <summary>
/// Paints the globe: the point is taken straight down to the globe (toward the world origin, as
/// LookUpTextureColor looks nations up) and the pixels of tex around the texture coordinate hit get
/// paintColor. Sits on the globe object beside LookUpTextureColor; tex is the globe's own texture
/// unless the scene gives another.
/// </summary>
public class WriteTextureColor : MonoBehaviour {
	/// <summary>
	/// The texture shown on the globe; it shares the globe's texture coordinates.
	/// </summary>
	public Texture2D tex;
	public Color paintColor = Color.black;
	public LayerMask RaycastLayerMask = -1;

	void Start() {
		if (tex == null) {
			tex = GetComponent<Renderer>().material.mainTexture as Texture2D;
		}
	}

	/// <summary>
	/// Paints a disc of size pixels radius under worldposition; nothing when the globe is not below
	/// it.
	/// </summary>
	public void WriteAnVariableArea(Vector3 worldposition, int size) {
		RaycastHit hit;
		if (!Physics.Raycast(worldposition, worldposition * -1.0f, out hit, Mathf.Infinity, RaycastLayerMask)) {
			return;
		}
		int cx = Mathf.RoundToInt(hit.textureCoord.x * tex.width);
		int cy = Mathf.RoundToInt(hit.textureCoord.y * tex.height);
		for (int y = cy - size; y <= cy + size; y++) {
			for (int x = cx - size; x <= cx + size; x++) {
				if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= size * size) {
					// The texture wraps round the globe from east to west.
					tex.SetPixel((x % tex.width + tex.width) % tex.width, y, paintColor);
				}
			}
		}
		tex.Apply();
	}
}
