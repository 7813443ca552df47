// Stand-in for UnityEngine.LayerMask (the engine can't be had here): a mask of layers, and the layers'
// names by number: Unity's built-in ones, and the project's own, which the host names as the editor's
// Tags and Layers settings do.
using System;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public static readonly string[] LayerNames = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.Concat(new string[26]).ToArray();

		public int value;

		public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }

		// -1 for a name that no layer has.
		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(LayerNames, layerName); }
	}
}
