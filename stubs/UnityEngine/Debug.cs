// Stand-in for UnityEngine.Debug (the engine can't be had here): the log goes to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always false here; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }

		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
