using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Makes prefabs and fills empty serialized references as the editor's drag-and-drop would: each empty
	/// public or [SerializeField] field of a GameObject or component type gets a blank child of that type,
	/// named after the field (missing art is a blank placeholder).
	/// </summary>
	public static class Blanks
	{
		/// <summary>A prefab: an asset object outside the scene, made from its component.</summary>
		public static T Prefab<T>(string name) where T : Component
		{
			bool was = EngineHost.CreatingAssets;
			EngineHost.CreatingAssets = true;
			try
			{
				T c = EngineHost.CreateAsset(name).AddComponent<T>();
				Fill(c);
				return c;
			}
			finally { EngineHost.CreatingAssets = was; }
		}

		/// <summary>
		/// A scene object carrying the component, with its references filled and the values that the
		/// editor would set given by set, before it wakes.
		/// </summary>
		public static T Object<T>(string name, System.Action<T> set = null, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			T c = go.AddComponent<T>();
			var blanks = Fill(c);
			if (set != null) set(c);
			// A blank that set replaced with another reference goes, as the editor's would.
			foreach (var pair in blanks)
			{
				object now = pair.Key.GetValue(c);
				if (now != (object)pair.Value && now != (object)pair.Value.transform && (!(now is Component k) || k.gameObject != pair.Value))
					UnityEngine.Object.DestroyImmediate(pair.Value);
			}
			go.SetActive(true);
			return c;
		}

		// An abstract component type (a base sprite, say) is filled with its plainest subclass.
		static Type Concrete(Type t)
		{
			if (!t.IsAbstract) return t;
			return t.Assembly.GetTypes().Where(x => x.BaseType == t && !x.IsAbstract).OrderBy(x => x.Name.Length).FirstOrDefault();
		}

		/// <summary>Fills the empty references; gives the owner's fields and the blanks they got.</summary>
		public static List<KeyValuePair<FieldInfo, GameObject>> Fill(Component owner, int depth = 1)
		{
			var blanks = new List<KeyValuePair<FieldInfo, GameObject>>();
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					// A stand-in's private fields are its own state (a sprite's collection, say), set by its editor tools.
					if (!f.IsPublic && t.Assembly == typeof(GameObject).Assembly) continue;
					bool isGameObject = f.FieldType == typeof(GameObject);
					Type type = Concrete(f.FieldType);
					bool isComponent = type != null && typeof(Component).IsAssignableFrom(type);
					if (!isGameObject && !isComponent) continue;
					if (f.GetValue(owner) is UnityEngine.Object o && o != null) continue;
					var child = new GameObject(f.Name);
					child.SetActive(false);
					child.transform.SetParent(owner.transform, false);
					blanks.Add(new KeyValuePair<FieldInfo, GameObject>(f, child));
					if (isGameObject) f.SetValue(owner, child);
					else
					{
						Component c = type == typeof(Transform) ? child.transform : child.AddComponent(type);
						f.SetValue(owner, c);
						if (depth > 0) Fill(c, depth - 1);
					}
					child.SetActive(true);
				}
			}
			return blanks;
		}
	}
}
