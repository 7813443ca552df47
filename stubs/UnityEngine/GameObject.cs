// Stand-in for UnityEngine.GameObject (the engine can't be had here): components, activation with the
// Awake/OnEnable/OnDisable messages, tags and layers, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		internal bool m_isAsset;
		readonly Transform m_transform;

		/// <summary>
		/// Any string is accepted here, and FindGameObjectsWithTag then quietly finds nothing for
		/// an undefined tag, while Unity throws a UnityException both when setting and when
		/// searching for a tag that is not defined.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, while Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}

		internal GameObject(string name, bool detached)
		{
			this.name = name;
			m_isAsset = EngineHost.CreatingAssets;
			m_transform = new Transform();
			AttachSilently(m_transform);
			if (!detached) EngineHost.AddRoot(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_isAsset || !m_activeSelf) return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			EngineHost.ActivationChanged(this, was);
		}

		internal void AttachSilently(Component c)
		{
			c.m_gameObject = this;
			c.name = name;
			m_components.Add(c);
			EngineHost.Register(c);
		}

		public Component AddComponent(Type type)
		{
			// An abstract or non-Component type throws here, where Unity's AddComponent logs an
			// error and returns null.
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour) InitSerialized(c);
			AttachSilently(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
			if (activeInHierarchy) EngineHost.Wake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.m_isAsset) return;
			if (!includeInactive && !go.m_activeSelf) return;
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.m_transform.m_children.ToArray()) Collect(child.gameObject, type, includeInactive, found);
		}

		// A name, or a path "a/b/c" whose first part names a root object; only active objects are found.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var root in EngineHost.Roots())
			{
				if (parts.Length > 1)
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					continue;
				}
				GameObject hit = FindIn(root, name);
				if (hit != null) return hit;
			}
			return null;
		}

		static GameObject FindIn(GameObject go, string name)
		{
			if (!go.activeInHierarchy) return null;
			if (go.name == name) return go;
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				GameObject hit = FindIn(child.gameObject, name);
				if (hit != null) return hit;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.AllComponents().OfType<Transform>().Select(t => t.gameObject)
				.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public void SendMessage(string methodName) { EngineHost.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { EngineHost.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { EngineHost.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineHost.Send(this, methodName, value, true, options); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
