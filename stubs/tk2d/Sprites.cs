// Stand-in for 2D Toolkit's sprites and sprite collections (tk2d can't be had here). Nothing is drawn:
// a sprite keeps its collection, sprite id, colour and scale, and its mesh is the box of its bounds (the
// definition's size times scale), so bounds read from the sprite or from its mesh agree. The game's art
// can't be had either, so a collection makes a blank definition of the default size for a name that it
// doesn't list yet, as missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector2 size = Vector2.one;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	static tk2dSpriteCollectionData s_placeholder;

	// The collection of a sprite that was given none.
	internal static tk2dSpriteCollectionData Placeholder
	{
		get
		{
			if (s_placeholder == null) s_placeholder = EngineHost.CreateAsset("placeholder sprites", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			return s_placeholder;
		}
	}

	internal int IdOf(string spriteName)
	{
		int id = Array.FindIndex(spriteDefinitions, d => d.name == spriteName);
		if (id >= 0) return id;
		var list = new List<tk2dSpriteDefinition>(spriteDefinitions) { new tk2dSpriteDefinition { name = spriteName } };
		spriteDefinitions = list.ToArray();
		return list.Count - 1;
	}

	internal tk2dSpriteDefinition Definition(int id) { return id >= 0 && id < spriteDefinitions.Length ? spriteDefinitions[id] : null; }
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get { return collection; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Build(); } }
	public int spriteId { get { return _spriteId; } set { SetSprite(collection, value); } }

	public tk2dSpriteDefinition CurrentSprite { get { return collection != null ? collection.Definition(_spriteId) : null; } }

	public void SetSprite(int newSpriteId) { SetSprite(collection, newSpriteId); }
	public bool SetSprite(string spriteName) { return SetSprite(collection, spriteName); }

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection == null) newCollection = tk2dSpriteCollectionData.Placeholder;
		SetSprite(newCollection, newCollection.IdOf(spriteName));
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		Build();
	}

	// The size in local units before scale.
	protected virtual Vector2 Size
	{
		get
		{
			tk2dSpriteDefinition d = CurrentSprite;
			return d != null ? d.size : Vector2.zero;
		}
	}

	// Local-space bounds, centred on the sprite's position, with scale applied.
	public virtual Bounds GetBounds() { return Box(Vector2.zero, Size); }
	public Bounds GetUntrimmedBounds() { return GetBounds(); }

	protected Bounds Box(Vector2 centre, Vector2 size)
	{
		var b = new Bounds();
		Vector3 half = Vector3.Scale(new Vector3(size.x, size.y, 0f) * 0.5f, _scale), c = Vector3.Scale(centre, _scale);
		b.SetMinMax(Vector3.Min(c - half, c + half), Vector3.Max(c - half, c + half));
		return b;
	}

	void Awake() { Build(); }

	protected void Build()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf != null) mf.sharedMesh = tk2dMeshes.Box(GetBounds());
	}
}

public class tk2dSprite : tk2dBaseSprite { }

// A sprite stretched to dimensions (in pixels, one unit each here) with its border kept.
public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; Build(); } }
	protected override Vector2 Size { get { return _dimensions; } }
}

// A sprite of which only ClipRect (a part of 0..1 each way, from the lower left) is shown.
public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; Build(); } }

	public override Bounds GetBounds()
	{
		Vector2 s = Size;
		Vector2 centre = new Vector2((_clipRect.center.x - 0.5f) * s.x, (_clipRect.center.y - 0.5f) * s.y);
		return Box(centre, new Vector2(_clipRect.width * s.x, _clipRect.height * s.y));
	}
}

static class tk2dMeshes
{
	// A flat mesh whose bounds are b.
	internal static Mesh Box(Bounds b)
	{
		Vector3 lo = b.min, hi = b.max;
		return new Mesh { vertices = new[] { lo, new Vector3(hi.x, lo.y, lo.z), new Vector3(lo.x, hi.y, lo.z), hi } };
	}
}
