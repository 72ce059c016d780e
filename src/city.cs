using UnityEngine;

/// <summary>
/// A city on the globe; citysprite is its marker, placed by assignacitysprite.
/// </summary>
public class city : MonoBehaviour {
	public tk2dSprite citysprite;
}
