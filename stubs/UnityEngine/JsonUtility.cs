// Stand-in for UnityEngine.JsonUtility (the engine can't be had here), handing on to Newtonsoft.Json
// with Unity's rules: public fields and [SerializeField] fields, no properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var fields = new List<MemberInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Object.IsSerialized));
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		/// <summary>
		/// Newtonsoft here handles dictionary fields and top-level arrays, which Unity's
		/// JsonUtility does not.
		/// </summary>
		static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static string ToJson(object obj) { return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, s_settings); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_settings); }
		public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, s_settings); }
	}
}
