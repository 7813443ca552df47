// Stand-in for UnityEngine.Object (the engine can't be had here): identity, names, destruction that
// makes `== null` true, Instantiate that clones a hierarchy, and the scene searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		readonly int m_id = ++s_nextId;
		string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }
		public override int GetHashCode() { return m_id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Unlike Unity, which applies DontDestroyOnLoad only to root objects and warns
			// otherwise, this stub marks the root of whatever hierarchy the target sits in.
			if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			// Only components are searched, so a GameObject or other non-component type finds
			// nothing here, while Unity's search covers every loaded object of that type.
			foreach (var c in EngineHost.AllComponents())
				if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineHost.AllComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).Cast<Object>().ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, Tuple.Create(position, rotation)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, Tuple.Create(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object { return (T)Clone(original, parent, worldSpace, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, Tuple.Create(position, rotation)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, Tuple.Create(position, rotation)); }

		// Copies the whole hierarchy with its components; references inside the copy point at the copy.
		static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Transform t = clone.transform;
			if (parent != null) t.SetParentSilently(parent, worldSpace);
			else EngineHost.AddRoot(clone);
			if (pose != null) { t.position = pose.Item1; t.rotation = pose.Item2; }
			EngineHost.Activate(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, true);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_activeSelf = source.activeSelf;
			map[source] = go;
			Transform st = source.transform, ct = go.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (var c in source.m_components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
				go.AttachSilently(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children.ToArray())
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.SetParentSilently(ct, false);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					object v;
					if (TryCloneValue(f.GetValue(from), f.FieldType, map, out v)) f.SetValue(to, v);
				}
			}
		}

		// As Unity's serializer does, a new component or asset gets empty strings, arrays, lists and
		// [Serializable] objects in its serialized fields instead of null.
		internal static void InitSerialized(object target, int depth = 0)
		{
			// Filling stops after eight nesting levels (depth 0 to 7), below Unity's serialization
			// depth limit of 10.
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = string.Empty;
					else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(IDictionary).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						v = Activator.CreateInstance(ft);
						InitSerialized(v, depth + 1);
					}
					if (v != null) f.SetValue(target, v);
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		// What Unity serializes: Unity objects (remapped into the copy), values, strings, arrays and lists
		// of those, and [Serializable] classes; anything else keeps what the new component's constructor gave it.
		static bool TryCloneValue(object v, Type declared, Dictionary<Object, Object> map, out object result)
		{
			result = v;
			// A null is copied as null here, while Unity's serializer would give the copy an empty
			// string, array or list, or a new [Serializable] object, in that field.
			if (v == null) return !typeof(IDictionary).IsAssignableFrom(declared) && declared != typeof(object);
			Type type = v.GetType();
			if (v is Object uo) { Object m; if (map.TryGetValue(uo, out m)) result = m; return true; }
			// Every struct is copied whole, including one without [Serializable] and its
			// non-serialized fields, which Unity's Instantiate would leave at their defaults.
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return true;
			if (type.IsArray)
			{
				var src = (Array)v;
				var arr = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) { object e; TryCloneValue(src.GetValue(i), type.GetElementType(), map, out e); arr.SetValue(e, i); }
				result = arr;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) { object c; TryCloneValue(e, type.GetGenericArguments()[0], map, out c); list.Add(c); }
				result = list;
				return true;
			}
			// The copy keeps the value's runtime type; Unity's serializer, without
			// [SerializeReference], builds the field's declared type and drops a subclass's
			// fields.
			if (type.IsSerializable && !(v is Delegate) && !(v is IDictionary) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = Activator.CreateInstance(type, true);
				CopyFields(v, copy, map);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
