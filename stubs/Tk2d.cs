// Stand-in for 2D Toolkit (tk2d): sprites and sliced sprites with their sprite collection, text
// meshes, fonts, UI items and the platform (resolution) setting. Nothing is drawn: a sprite keeps
// its sprite id and colour, a text mesh keeps its text as a plain field ("the screen" is the text of
// the active text meshes). There is no art: every sprite name is a blank placeholder, and names map
// to ids in a plain table that grows as names are asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The platform (resolution) whose sprite sizes tk2d loads, e.g. "1x", "2x".</summary>
public static class tk2dSystem
{
	public static string CurrentPlatform = string.Empty;
}

/// <summary>One sprite of a collection; without art it is a blank placeholder with a name.</summary>
public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>
/// A sprite collection: the plain table of sprite names and ids. One shared collection serves every
/// sprite unless one is given another, so an id means the same sprite on every object.
/// </summary>
public class tk2dSpriteCollectionData
{
	public static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();

	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();
	private readonly Dictionary<string, int> idsByName = new Dictionary<string, int>();

	/// <summary>The id of the named sprite; a name not seen before gets the next id.</summary>
	public int GetSpriteIdByName(string name)
	{
		string key = name ?? string.Empty;
		lock (idsByName)
		{
			int id;
			if (!idsByName.TryGetValue(key, out id))
			{
				id = spriteDefinitions.Count;
				spriteDefinitions.Add(new tk2dSpriteDefinition { name = key });
				idsByName.Add(key, id);
			}
			return id;
		}
	}

	/// <summary>The definition of an id; an id outside the table is an unnamed blank.</summary>
	public tk2dSpriteDefinition GetDefinition(int id)
	{
		lock (idsByName)
		{
			if (id >= 0 && id < spriteDefinitions.Count)
				return spriteDefinitions[id];
		}
		return new tk2dSpriteDefinition { name = string.Empty };
	}
}

/// <summary>Base of the sprite components: the sprite shown (by id), its colour and scale.</summary>
[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection = tk2dSpriteCollectionData.Default;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	private int _spriteId;

	void Awake()
	{
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.GetDefinition(_spriteId); }
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	/// <summary>Size of the sliced sprite in pixels; a plain value, nothing is drawn.</summary>
	public Vector2 dimensions = new Vector2(100f, 10f);
}

/// <summary>A bitmap font; FontSwitcher tells the colour variants apart by the font's name.</summary>
public class tk2dFontData : MonoBehaviour
{
}

/// <summary>
/// A text mesh. Its text is a plain field; Commit marks what is shown, CheckOverset fits a text that
/// is longer than maxChars by shrinking the mesh.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public tk2dFontData font;
	public bool formatting;
	public int wordWrapWidth;
	public int maxChars = 16;
	public Vector3 scale = Vector3.one;

	public bool overset;
	private Vector3 fittedFrom = Vector3.zero;

	void Awake()
	{
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}

	public void Commit()
	{
	}

	/// <summary>
	/// A text longer than maxChars is overset: the mesh is scaled down so it fits the room of
	/// maxChars; a text that fits gets back the scale it had before it was shrunk.
	/// </summary>
	public void CheckOverset()
	{
		int length = (text ?? string.Empty).Length;
		if (fittedFrom != Vector3.zero)
		{
			scale = fittedFrom;
			fittedFrom = Vector3.zero;
		}
		overset = maxChars > 0 && length > maxChars;
		if (overset)
		{
			fittedFrom = scale;
			scale = scale * ((float)maxChars / length);
		}
	}
}

/// <summary>
/// A touchable UI item. A tap raises OnClick, then OnClickUIItem.
/// The host's click goes through SimulateClick.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;

	/// <summary>
	/// Host: what a tap on this item raises. It lands only on an enabled item of an active object
	/// whose collider, where it has one, is enabled; returns whether it landed.
	/// </summary>
	public bool SimulateClick()
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return false;
		Collider itemCollider = GetComponent<Collider>();
		if (itemCollider != null && !itemCollider.enabled)
			return false;

		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		return true;
	}
}
