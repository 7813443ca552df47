// Stand-in for UnityEngine.PlayerPrefs (the engine can't be had here): kept in memory and written to
// playerprefs.json under Application.persistentDataPath on Save and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only ints and strings are kept in this stub; Unity's PlayerPrefs also has floats, HasKey,
	/// DeleteKey and DeleteAll.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: new Dictionary<string, object>();
				}
				return s_values;
			}
		}

		internal static void Reload() { s_values = null; }

		public static void SetInt(string key, int value) { Values[key] = (long)value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is long l ? (int)l : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}


		public static void Save()
		{
			if (s_values != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_values));
		}
	}
}
