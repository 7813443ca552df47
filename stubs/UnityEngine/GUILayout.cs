// Stand-in for UnityEngine.GUILayout, the immediate-mode GUI (the engine can't be had here): nothing is
// laid out or drawn; each script's OnGUI leaves the list of what it drew (labels, text fields, buttons)
// for the host's screen print, and a button that the host pressed returns true on the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUILayoutOption { }

	public static class GUILayout
	{
		static readonly Dictionary<MonoBehaviour, List<string>> s_drawn = new Dictionary<MonoBehaviour, List<string>>();
		static List<string> s_current = new List<string>();
		static string s_pressed;
		static int s_pressFrame = -1;

		static GUILayout() { EngineHost.Resetting += () => { s_drawn.Clear(); s_pressed = null; }; }

		internal static void BeginDrawing(MonoBehaviour owner) { s_drawn[owner] = s_current = new List<string>(); }

		// What the script drew in its last OnGUI: "text" for a label, <text> for a field, [text] for a button.
		public static IList<string> Drawn(MonoBehaviour owner)
		{
			List<string> drawn;
			return owner != null && s_drawn.TryGetValue(owner, out drawn) ? drawn : new List<string>();
		}

		// A finger presses the button with this label; false when no live script drew one.
		public static bool Press(string label)
		{
			if (!s_drawn.Any(d => d.Key != null && d.Value.Contains("[" + label + "]"))) return false;
			s_pressed = label;
			s_pressFrame = Time.frameCount + 1;
			return true;
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			s_current.Add("[" + text + "]");
			return text == s_pressed && Time.frameCount == s_pressFrame;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			s_current.Add("<" + text + ">");
			return text;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			if (!string.IsNullOrEmpty(text)) s_current.Add("\"" + text + "\"");
		}

		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
	}
}
