using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The start: does the engine's part for the game's scripts. Builds the first scene, runs frames of
	/// 1/60 s, and reads lines from the keyboard or from the file given as the first argument:
	///   Object.Method [arg]   sends that message to the named object, as a tapped button does
	///   tap Object            a finger taps the object's tk2d UI item: it is pressed, held 0.1 s and
	///                         lifted, so the item's events and messages go out as on a phone
	///   set Object.member V   sets a public field or property of the object's script to V
	///   call Object.Method [arg ...]
	///                         calls the method of the object's script directly, active or not, with one
	///                         argument a parameter ("a quoted one" holds spaces, a,b,c fills an array);
	///                         set and call also reach a class's static data (GameDataManager.DataCurrentGame)
	///   press Label           a finger presses the immediate-mode GUI button with that label (a
	///                         demo screen's); the button answers on the next frame
	///   load Scene            loads a scene by its name, as the engine does (a plugin's demo screen)
	///   wait S                runs S seconds of frames
	///   show                  prints the screen
	///   quit                  quits the game (its data is saved)
	/// After each line a second of frames runs and the screen is printed.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			SceneBuilder.Start();
			EngineHost.Run(1f);
			Console.Write(Show());
			string line;
			while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (line == "quit") { Application.Quit(); break; }
				Console.Write(Execute(line));
				EngineHost.Run(1f);
				Console.Write(Show());
			}
			if (!EngineHost.QuitRequested) Application.Quit();
			return 0;
		}

		/// <summary>Runs one typed line other than quit; returns what it has to say.</summary>
		public static string Execute(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			if (parts[0] == "show") return string.Empty;
			if (parts[0] == "tap") return parts.Length < 2 ? "tap needs an object\n" : Tap(parts[1].Trim());
			if (parts[0] == "press") return parts.Length < 2 ? "press needs a button's label\n" : GUILayout.Press(parts[1].Trim()) ? string.Empty : "No button labelled " + parts[1].Trim() + " on screen\n";
			if (parts[0] == "load")
			{
				if (parts.Length < 2) return "load needs a scene's name\n";
				UnityEngine.SceneManagement.SceneManager.LoadScene(parts[1].Trim());
				return string.Empty;
			}
			if (parts[0] == "set" || parts[0] == "call") return parts.Length < 2 ? parts[0] + " needs Object.Member\n" : Reach(parts[0] == "set", parts[1].Trim());
			if (parts[0] == "wait")
			{
				float seconds;
				if (parts.Length < 2 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
					return "wait needs a number of seconds\n";
				EngineHost.Run(seconds);
				return string.Empty;
			}
			int dot = parts[0].LastIndexOf('.');
			if (dot <= 0 || dot == parts[0].Length - 1) return "Unknown line: " + line + " (Object.Method [arg], tap Object, press Label, wait S, show, quit)\n";
			string objectName = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1);
			GameObject go = GameObject.Find(objectName);
			if (go == null) return "No active object named " + objectName + "\n";
			if (parts.Length > 1) go.SendMessage(method, parts[1]);
			else go.SendMessage(method);
			return string.Empty;
		}

		/// <summary>
		/// Sets a script's public field or property, or calls its method, on the named object, active or
		/// not: what the game's own scripts do through a reference (a message reaches active objects only).
		/// </summary>
		static string Reach(bool set, string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			int dot = parts[0].LastIndexOf('.');
			if (dot <= 0 || dot == parts[0].Length - 1) return "Unknown line: " + line + " (Object.Member [value])\n";
			string objectName = parts[0].Substring(0, dot), member = parts[0].Substring(dot + 1);
			string arg = parts.Length > 1 ? parts[1].Trim() : null;
			if (set && arg == null) return "set needs a value\n";
			string[] args = arg == null ? new string[0] : set ? new[] { arg } : System.Text.RegularExpressions.Regex.Matches(arg, "\"([^\"]*)\"|\\S+").Select(a => a.Groups[1].Success ? a.Groups[1].Value : a.Value).ToArray();
			Transform found = EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).FirstOrDefault(t => t.name == objectName);
			var targets = found != null ? found.GetComponents<MonoBehaviour>().Select(b => (b.GetType(), (object)b)).ToArray() : StaticPath(objectName);
			if (targets == null) return "No object named " + objectName + "\n";
			try
			{
				foreach (var (type, c) in targets)
				{
					FieldInfo f = type.GetField(member);
					PropertyInfo p = type.GetProperty(member);
					MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.Name == member)
						.OrderBy(x => x.GetParameters().Length >= args.Length && x.GetParameters().Count(q => !q.HasDefaultValue) <= args.Length ? 0 : 1).FirstOrDefault();
					if (set && f != null) f.SetValue(c, Parse(arg, f.FieldType));
					else if (set && p != null && p.CanWrite) p.SetValue(c, Parse(arg, p.PropertyType));
					else if (!set && m != null)
						m.Invoke(c, m.GetParameters().Select((q, i) => i < args.Length ? Parse(args[i], q.ParameterType) : q.HasDefaultValue ? q.DefaultValue : null).ToArray());
					else continue;
					return string.Empty;
				}
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return string.Empty; }
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return arg + " doesn't fit " + member + "\n"; }
			return objectName + " has no script with " + member + "\n";
		}

		/// <summary>
		/// A game's class and the data reached from it through static, then instance, members
		/// (`GameDataManager.DataCurrentGame`: the round's data), for the scripts' data that no object holds.
		/// </summary>
		static (Type, object)[] StaticPath(string path)
		{
			string[] names = path.Split('.');
			Type type = typeof(GameSystem).Assembly.GetType(names[0]);
			object target = null;
			foreach (string name in names.Skip(1))
			{
				if (type == null) break;
				BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
				PropertyInfo p = type.GetProperty(name, flags);
				FieldInfo f = type.GetField(name, flags);
				target = p != null ? p.GetValue(target) : f != null ? f.GetValue(target) : null;
				type = target != null ? target.GetType() : null;
			}
			return type != null ? new[] { (type, target) } : null;
		}

		static object Parse(string s, Type type)
		{
			if (type.IsArray)
			{
				string[] items = s.Split(',');
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Parse(items[i], type.GetElementType()), i);
				return array;
			}
			return type.IsEnum ? Enum.Parse(type, s, true) : Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>How long a finger stays on a tapped item.</summary>
		public const float TapHold = 0.1f;

		/// <summary>
		/// A finger on the object's tk2d UI item: pressed, held, lifted. A switched-off collider, or the UI
		/// manager's input switched off, keeps the finger from reaching it.
		/// </summary>
		static string Tap(string objectName)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) return "No active object named " + objectName + "\n";
			tk2dUIItem item = go.GetComponent<tk2dUIItem>();
			if (item == null) return objectName + " has no tk2d UI item to tap\n";
			Collider collider = go.GetComponent<Collider>();
			if ((collider != null && !collider.enabled) || !tk2dUIManager.Instance.InputEnabled) return objectName + " takes no touch now\n";
			item.Press();
			EngineHost.Run(TapHold);
			item.Release();
			return string.Empty;
		}

		/// <summary>Every active object under the scene's roots, indented, with what it shows.</summary>
		public static string Show()
		{
			var sb = new StringBuilder("--- screen at " + Time.unscaledTime.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s\n");
			foreach (var root in EngineHost.Roots().Where(r => r.activeSelf)) Describe(root.transform, 0, sb);
			return sb.ToString();
		}

		static void Describe(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf) return;
			sb.Append(' ', depth * 2).Append(t.name);
			string shown = SceneBuilder.Shows(t.gameObject);
			if (!string.IsNullOrEmpty(shown)) sb.Append("  ").Append(shown);
			sb.Append('\n');
			foreach (Transform child in t) Describe(child, depth + 1, sb);
		}
	}
}
