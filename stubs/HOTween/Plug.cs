// Stand-in for HOTween's plugins (Holoville's tween engine, can't be had here): how each kind of value
// that the game tweens is blended and added.
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	static class Plug
	{
		internal static object Lerp(object a, object b, float t)
		{
			if (a is Vector3 va) { Vector3 vb = (Vector3)b; return va + (vb - va) * t; }
			if (a is Color ca) { Color cb = (Color)b; return ca + (cb - ca) * t; }
			float fa = Convert.ToSingle(a);
			return fa + (Convert.ToSingle(b) - fa) * t;
		}

		internal static object Add(object a, object b)
		{
			if (a is Vector3 va) return va + (Vector3)b;
			if (a is Color ca) return ca + (Color)b;
			return Convert.ToSingle(a) + Convert.ToSingle(b);
		}

		// A value given as another number type (an int for a float, say) is converted to the member's type.
		internal static object As(object value, Type type)
		{
			return type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);
		}
	}
}
