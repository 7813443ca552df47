// Stand-in for UnityEngine.Color, Rect and Bounds (the engine can't be had here).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator *(Color c, float f) { return new Color(c.r * f, c.g * f, c.b * f, c.a * f); }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		/// <summary>
		/// Each channel may differ by up to 1e-5 here. Unity instead compares the length of the
		/// whole RGBA difference with 1e-5, so this test is looser.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return Mathf.Abs(x.r - y.r) < 1e-5f && Mathf.Abs(x.g - y.g) < 1e-5f && Mathf.Abs(x.b - y.b) < 1e-5f && Mathf.Abs(x.a - y.a) < 1e-5f; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", center, extents); }
	}
}
