// Stand-in for the engine's player loop (the engine can't be had here). The host (the player program,
// or a test) steps frames of a fixed 1/60 s: FixedUpdate, Start, Update, tweens, coroutines and Invoke,
// LateUpdate, OnGUI, end of frame, then the objects destroyed in the frame go. It also keeps the scene's roots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<Component> s_components = new List<Component>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		// Objects made while this is set are assets (prefabs): outside the scene, never woken.
		public static bool CreatingAssets;

		// Builds the named scene's objects when SceneManager loads it; set by the host.
		public static Action<string> SceneBuilder;

		public static bool QuitRequested { get; private set; }

		// Work that a stand-in SDK hands back to the game on a later frame, as its callbacks arrive.
		static readonly List<KeyValuePair<Action, float>> s_posted = new List<KeyValuePair<Action, float>>();

		public static void Post(Action action, float delay = 0f)
		{
			s_posted.Add(new KeyValuePair<Action, float>(action, Time.unscaledTime + delay));
		}

		static void RunPosted()
		{
			foreach (var p in s_posted.ToList())
			{
				if (Time.unscaledTime - p.Value < FrameTime * 0.5f) continue;
				s_posted.Remove(p);
				try { p.Key(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		// Raised by Reset, for the stand-in services to forget what they held in memory.
		public static event Action Resetting;

		// Clears the scene, time, the prefs cache and every pending call: a fresh start.
		public static void Reset()
		{
			foreach (var c in s_components.ToArray()) c.m_destroyed = true;
			foreach (var r in s_roots.ToArray()) r.m_destroyed = true;
			s_roots.Clear(); s_components.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear(); s_posted.Clear();
			s_pendingScene = null;
			Time.Reset();
			PlayerPrefs.Reload();
			SceneManagement.SceneManager.Reset();
			Holoville.HOTween.HOTween.Reset();
			QuitRequested = false;
			CreatingAssets = false;
			if (Resetting != null) Resetting();
		}

		// Makes an asset (prefab) object: it stays outside the scene until Instantiate copies it.
		public static GameObject CreateAsset(string name, params Type[] components)
		{
			bool was = CreatingAssets;
			CreatingAssets = true;
			try { return new GameObject(name, components); }
			finally { CreatingAssets = was; }
		}

		public static IList<GameObject> Roots() { return s_roots.Where(r => !r.m_destroyed && !r.m_isAsset).ToList(); }
		internal static IEnumerable<Component> AllComponents() { return s_components.Where(c => !c.m_destroyed && !c.gameObject.m_isAsset).ToList(); }

		internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
		internal static void Register(Component c) { s_components.Add(c); }

		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		public static void Step()
		{
			Time.BeginFrame();
			foreach (var b in Live()) if (!b.m_started && b.isActiveAndEnabled) StartBehaviour(b);
			CallAll("FixedUpdate");
			ResumeCoroutines(Wait.FixedUpdate);
			RunPosted();
			CallAll("Update");
			Holoville.HOTween.HOTween.Update();
			ResumeCoroutines(Wait.Frame);
			RunInvokes();
			CallAll("LateUpdate");
			CallOnGUI();
			ResumeCoroutines(Wait.EndOfFrame);
			FlushDestroyed();
			LoadPendingScene();
		}

		// The app leaves the foreground (true) or comes back (false), as a phone's home button does.
		public static void Pause(bool paused)
		{
			foreach (var b in Live())
			{
				var m = FindMethod(b.GetType(), "OnApplicationPause");
				if (m != null && m.GetParameters().Length == 1) Invoke(b, m, new object[] { paused });
			}
		}

		// Quitting a phone app leaves the foreground first.
		public static void Quit()
		{
			Pause(true);
			foreach (var b in Live()) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		static List<MonoBehaviour> Live() { return s_components.OfType<MonoBehaviour>().Where(b => !b.m_destroyed && b.m_awoken).ToList(); }

		static void CallAll(string message)
		{
			foreach (var b in Live())
				if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) Call(b, message);
		}

		// Immediate-mode GUI: each script's OnGUI draws its controls once a frame.
		static void CallOnGUI()
		{
			foreach (var b in Live())
				if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled && FindMethod(b.GetType(), "OnGUI") != null)
				{
					GUILayout.BeginDrawing(b);
					Call(b, "OnGUI");
				}
		}

		static void StartBehaviour(MonoBehaviour b)
		{
			b.m_started = true;
			var m = FindMethod(b.GetType(), "Start");
			if (m == null) return;
			object r = Invoke(b, m, null);
			if (r is IEnumerator e) StartCoroutine(b, e);
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withStatic = false)
		{
			string key = type.FullName + ":" + name + (withStatic ? ":static" : "");
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | (withStatic ? BindingFlags.Static : 0);
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(flags).Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			s_methods[key] = found;
			return found;
		}

		static object Call(Component c, string message)
		{
			var m = FindMethod(c.GetType(), message);
			return m == null || m.GetParameters().Length > 0 ? null : Invoke(c, m, null);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// Awake and OnEnable of a component on an object that is active in the scene.
		internal static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.m_destroyed) return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake");
			}
			if (!b.m_destroyed && b.m_enabled && !b.m_enabledCalled && b.gameObject.activeInHierarchy)
			{
				b.m_enabledCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (!b.m_enabledCalled) return;
			b.m_enabledCalled = false;
			Call(b, "OnDisable");
		}

		internal static void Activate(GameObject go) { ActivationChanged(go, false); }

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			var behaviours = go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject.activeInHierarchy == now).ToList();
			foreach (var b in behaviours)
			{
				if (now) Wake(b);
				else
				{
					Sleep(b);
					StopCoroutines(b, c => true);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || !mb.m_awoken || !mb.gameObject.activeInHierarchy) return;
			if (b.m_enabled) Wake(mb);
			else Sleep(mb);
		}

		// SendMessage: the named method on every script of the object, public or not; a string argument
		// is converted to the parameter's type, and optional parameters take their defaults.
		internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (var c in go.m_components.ToArray())
			{
				if (c.m_destroyed || !(c is MonoBehaviour)) continue;
				var m = FindMethod(c.GetType(), methodName, true);
				if (m == null) continue;
				received = true;
				object[] args;
				try { args = Arguments(m, value, hasValue); }
				catch (Exception e) when (e is InvalidCastException || e is FormatException || e is ArgumentException || e is OverflowException)
				{
					Debug.LogError("SendMessage " + methodName + ": " + value + " does not fit " + m.GetParameters()[0].ParameterType.Name);
					continue;
				}
				// A coroutine method that gets a message runs as a coroutine.
				if (Invoke(c, m, args) is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static object[] Arguments(MethodInfo m, object value, bool hasValue)
		{
			var ps = m.GetParameters();
			var args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i == 0 && hasValue) args[0] = Convert(value, ps[0].ParameterType);
				else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
				else args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
			}
			return args;
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is string s)
			{
				if (type.IsEnum) return Enum.Parse(type, s, true);
				if (type == typeof(bool)) return bool.Parse(s);
				// An object's name stands for the object, or for its component of the parameter's type.
				if (type == typeof(GameObject)) return GameObject.Find(s);
				if (typeof(Component).IsAssignableFrom(type)) { GameObject go = GameObject.Find(s); return go != null ? go.GetComponent(type) : null; }
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// Coroutines: run at once up to the first yield, then resumed by the frames.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in s_coroutines.Where(c => c.m_owner == owner && which(c)).ToList())
			{
				co.m_done = true;
				s_coroutines.Remove(co);
			}
		}

		internal enum Wait { Frame, FixedUpdate, EndOfFrame }

		static void ResumeCoroutines(Wait phase)
		{
			foreach (var co in s_coroutines.ToList())
			{
				if (co.m_done || co.m_owner.m_destroyed) continue;
				if (co.Ready(phase)) Advance(co);
			}
			s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
		}

		static void Advance(Coroutine co)
		{
			while (co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_stack.Clear(); break; }
				if (co.m_done) return;
				if (!more) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				co.SetWait(y);
				return;
			}
			co.m_done = true;
		}

		// Invoke on scaled time.
		class InvokeCall { public MonoBehaviour owner; public string name; public float due; }

		internal static void AddInvoke(MonoBehaviour owner, string name, float time)
		{
			s_invokes.Add(new InvokeCall { owner = owner, name = name, due = Time.time + time });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name) { s_invokes.RemoveAll(i => i.owner == owner && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour owner, string name) { return s_invokes.Any(i => i.owner == owner && (name == null || i.name == name)); }

		static void RunInvokes()
		{
			foreach (var call in s_invokes.OrderBy(i => i.due).ToList())
			{
				if (!s_invokes.Contains(call) || call.due > Time.time) continue;
				if (call.owner.m_destroyed) { s_invokes.Remove(call); continue; }
				s_invokes.Remove(call);
				var m = FindMethod(call.owner.GetType(), call.name);
				if (m != null) Invoke(call.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.name + " couldn't be called.");
			}
		}

		// Destroy: at the end of the frame (or after a delay), with OnDisable and OnDestroy.
		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void FlushDestroyed()
		{
			foreach (var pair in s_destroyQueue.ToList())
			{
				if (pair.Value > Time.time) continue;
				s_destroyQueue.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.m_components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				Transform p = go.transform.parent;
				if (p != null) p.m_children.Remove(go.transform);
				s_roots.Remove(go);
				go.transform.m_destroyed = true;
				s_components.Remove(go.transform);
				go.m_destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour b)
				{
					if (b.gameObject.activeInHierarchy) Sleep(b);
					StopCoroutines(b, x => true);
					CancelInvokes(b, null);
					if (b.m_awoken) Call(b, "OnDestroy");
				}
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				s_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}

		// Unloads the scene's objects, except those kept by DontDestroyOnLoad, then builds the new one.
		static string s_pendingScene;

		internal static void LoadScene(string name) { s_pendingScene = name; }

		static void LoadPendingScene()
		{
			string name = s_pendingScene;
			if (name == null) return;
			s_pendingScene = null;
			foreach (var root in s_roots.ToArray())
				if (!root.m_keepOnLoad && !root.m_isAsset) DestroyNow(root);
			LoadFirstScene(name);
		}

		// Builds a scene at once, as the engine loads the first one when the game starts.
		public static void LoadFirstScene(string name)
		{
			if (SceneBuilder != null) SceneBuilder(name);
			SceneManagement.SceneManager.Loaded(name);
		}
	}
}
