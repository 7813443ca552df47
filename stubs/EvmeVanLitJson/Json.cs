// Stand-in for the maker's EvmeVanLitJson (can't be had here): its JSON reader, mapper and exception,
// handing on to the LitJson package.
using System;

namespace EvmeVanLitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message, Exception inner) : base(message, inner) { }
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

	public static class JsonMapper
	{
		public static T ToObject<T>(string json)
		{
			try { return LitJson.JsonMapper.ToObject<T>(json); }
			catch (LitJson.JsonException e) { throw new JsonException(e.Message, e); }
		}
	}
}
