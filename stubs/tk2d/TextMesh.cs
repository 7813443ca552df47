// Stand-in for 2D Toolkit's text mesh and font data (tk2d can't be had here). Nothing is drawn: the text
// mesh keeps its text, colour, scale, anchor, font and spacing; as in tk2d it shows at most maxChars
// characters, and changes reach its mesh on Commit() or at the end of the frame. Glyphs are plain boxes:
// each character is half a line wide (plus Spacing), each line a line high (plus LineSpacing), so the
// mesh's bounds and the estimated bounds of a string follow the text.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
	public float lineHeight = 1f;
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = string.Empty;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] int _maxChars = 16;
	[SerializeField] TextAnchor _anchor = TextAnchor.LowerLeft;
	[SerializeField] tk2dFontData _font;
	[SerializeField] float _spacing, _lineSpacing;
	bool m_dirty = true;

	public string text { get { return _text; } set { _text = value ?? string.Empty; m_dirty = true; } }
	public Color color { get { return _color; } set { _color = value; m_dirty = true; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; m_dirty = true; } }
	public int maxChars { get { return _maxChars; } set { _maxChars = value; m_dirty = true; } }
	public TextAnchor anchor { get { return _anchor; } set { _anchor = value; m_dirty = true; } }
	public tk2dFontData font { get { return _font; } set { _font = value; m_dirty = true; } }
	public float Spacing { get { return _spacing; } set { _spacing = value; m_dirty = true; } }
	public float LineSpacing { get { return _lineSpacing; } set { _lineSpacing = value; m_dirty = true; } }

	// The text as shown: cut to maxChars.
	public string FormattedText { get { return _text.Length > _maxChars ? _text.Substring(0, Mathf.Max(0, _maxChars)) : _text; } }

	public void Commit()
	{
		m_dirty = false;
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf != null) mf.sharedMesh = tk2dMeshes.Box(GetEstimatedMeshBoundsForString(FormattedText));
	}

	void Awake() { Commit(); }
	void LateUpdate() { if (m_dirty) Commit(); }

	// The local bounds that s would take with this mesh's settings, placed by the anchor.
	public Bounds GetEstimatedMeshBoundsForString(string s)
	{
		float line = _font != null ? _font.lineHeight : 1f;
		string[] lines = s.Split('\n');
		int longest = 0;
		foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
		float w = longest * (line * 0.5f + _spacing) * _scale.x, h = lines.Length * (line + _lineSpacing) * _scale.y;
		int column = (int)_anchor % 3, row = (int)_anchor / 3;
		var centre = new Vector3(w * (0.5f - column * 0.5f), h * (row - 1) * 0.5f, 0f);
		return new Bounds(centre, new Vector3(Mathf.Abs(w), Mathf.Abs(h), 0f));
	}
}
