// Stand-in for EvmeVanLitJson, the maker's copy of LitJson (can't be had here): hands on to the LitJson
// package, and turns its JsonException into this namespace's, which is the one the game catches.
using System;

namespace EvmeVanLitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public static class JsonMapper
	{
		public static T ToObject<T>(string json)
		{
			try { return LitJson.JsonMapper.ToObject<T>(json); }
			catch (LitJson.JsonException e) { throw new JsonException(e.Message, e); }
		}
	}

	public class JsonReader
	{
		readonly LitJson.JsonReader m_reader;

		public JsonReader(string json) { m_reader = new LitJson.JsonReader(json); }

		public LitJson.JsonToken Token { get { return m_reader.Token; } }
		public object Value { get { return m_reader.Value; } }

		public bool Read()
		{
			try { return m_reader.Read(); }
			catch (LitJson.JsonException e) { throw new JsonException(e.Message, e); }
		}
	}
}
