// Stand-in for Prime31's JSON helpers (a plugin's utilities that can't be had here), handing on to
// Newtonsoft.Json: a JSON object reads as a JsonObject, an array as a JsonArray, a value as its string,
// number or bool.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object> { }

	public class JsonArray : List<object> { }

	// A plugin call's error (the type only: nothing in the game reads one).
	public class P31Error { }

	public static class Json
	{
		public static T decode<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }

		internal static object FromToken(JToken token)
		{
			if (token is JObject o)
			{
				var obj = new JsonObject();
				foreach (var p in o.Properties()) obj[p.Name] = FromToken(p.Value);
				return obj;
			}
			if (token is JArray a)
			{
				var array = new JsonArray();
				array.AddRange(a.Select(FromToken));
				return array;
			}
			return ((JValue)token).Value;
		}
	}

	public static class StringExtensions
	{
		// The JSON object in the string; null when the string holds no JSON object.
		public static JsonObject dictionaryFromJson(this string json)
		{
			try { return Json.FromToken(JToken.Parse(json)) as JsonObject; }
			catch (JsonException) { return null; }
		}
	}
}
