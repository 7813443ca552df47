// Stand-in for the game's Parse server (it can't be had here): its users and their sessions, kept in
// parse-server-<application id>.json in the SDK's storage folder. Each request is one round trip,
// answered at once: a completed task, or a faulted one carrying the server's ParseException. Offline
// (GAME_NETWORK=NotReachable) every request fails as a failed connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Parse
{
	internal class UserRecord
	{
		public string objectId, username, passwordHash, email;
		public Dictionary<string, Dictionary<string, object>> authData = new Dictionary<string, Dictionary<string, object>>();
		public Dictionary<string, object> fields = new Dictionary<string, object>();
		public Dictionary<string, object> acl;
	}

	internal class SessionRecord
	{
		public string userId;
		public DateTime expiresAt;
	}

	internal class ServerData
	{
		public Dictionary<string, UserRecord> users = new Dictionary<string, UserRecord>();
		public Dictionary<string, SessionRecord> sessions = new Dictionary<string, SessionRecord>();
		public Dictionary<string, object> config = new Dictionary<string, object>();
	}

	internal static class ParseServer
	{
		// The SDK's callbacks come on worker threads, so every request and the logged-in user go under one lock.
		internal static readonly object Lock = new object();
		internal static readonly System.Random Random = new System.Random();

		// Text that looks like a date stays text, as the server sent it.
		static readonly JsonSerializerSettings s_json = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		static string FilePath
		{
			get { return Path.Combine(ParseClient.StorageFolder, "parse-server-" + ParseClient.CurrentConfiguration.ApplicationId + ".json"); }
		}

		internal static Task<T> Request<T>(Func<ServerData, T> work)
		{
			try
			{
				lock (Lock)
				{
					if (Application.internetReachability == NetworkReachability.NotReachable)
						throw new ParseException(ParseException.ErrorCode.ConnectionFailed, "The Internet connection appears to be offline.");
					if (string.IsNullOrEmpty(ParseClient.CurrentConfiguration.ApplicationId) || ParseClient.StorageFolder == null)
						throw new ParseException(ParseException.ErrorCode.NotInitialized, "ParseClient is not initialized.");
					ServerData data = ReadFile<ServerData>(FilePath) ?? new ServerData();
					T result = work(data);
					File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
					return Task.FromResult(result);
				}
			}
			catch (ParseException e) { return Task.FromException<T>(e); }
			finally { ParseInitializeBehaviour.Answered(); }
		}

		internal static T ReadFile<T>(string path) { return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path), s_json) : default(T); }

		internal static UserRecord NewUser(ServerData d)
		{
			var user = new UserRecord { objectId = RandomId(10) };
			d.users[user.objectId] = user;
			return user;
		}

		internal static string NewSession(ServerData d, string userId)
		{
			string token = "r:" + Guid.NewGuid().ToString("N");
			d.sessions[token] = new SessionRecord { userId = userId, expiresAt = DateTime.UtcNow.AddYears(1) };
			return token;
		}

		// The user of a live session.
		internal static UserRecord UserOf(ServerData d, string token)
		{
			SessionRecord session;
			UserRecord user;
			if (token == null || !d.sessions.TryGetValue(token, out session) || session.expiresAt < DateTime.UtcNow || !d.users.TryGetValue(session.userId, out user))
				throw new ParseException(ParseException.ErrorCode.InvalidSessionToken, "Invalid session token.");
			return user;
		}

		internal static void DeleteUser(ServerData d, string userId)
		{
			d.users.Remove(userId);
			foreach (var s in d.sessions.Where(s => s.Value.userId == userId).ToList()) d.sessions.Remove(s.Key);
		}

		internal static UserRecord FindByAuth(ServerData d, string authType, object id)
		{
			return d.users.Values.FirstOrDefault(u => Equals(Field(u, "authData." + authType + ".id"), id));
		}

		// A provider's auth data as the server keeps it: its values as strings, with the account's id.
		internal static Dictionary<string, object> AuthOf(IDictionary<string, object> data)
		{
			object id;
			if (data == null || !data.TryGetValue("id", out id) || string.IsNullOrEmpty(id as string))
				throw new ParseException(ParseException.ErrorCode.LinkedIdMissing, "The auth data has no id.");
			return data.ToDictionary(p => p.Key, p => (object)Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture));
		}

		// A user's field by its path ("authData.facebook.id").
		internal static object Field(UserRecord u, string key)
		{
			string[] parts = key.Split('.');
			object value = parts[0] == "objectId" ? u.objectId : parts[0] == "username" ? u.username : parts[0] == "email" ? u.email
				: parts[0] == "authData" ? u.authData.ToDictionary(p => p.Key, p => (object)p.Value) : u.fields.GetValueOrDefault(parts[0]);
			for (int i = 1; i < parts.Length && value != null; i++)
				value = value is IDictionary<string, object> map && map.ContainsKey(parts[i]) ? map[parts[i]] : null;
			return value;
		}

		internal static string Hash(string userId, string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(userId + ":" + password)));
		}

		internal static string RandomId(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, length).Select(i => chars[Random.Next(chars.Length)]).ToArray());
		}

		// JSON read back from the file as the SDK decodes it: numbers as long or double, lists, maps.
		internal static object Plain(object value)
		{
			if (value is JArray array) return array.Select(v => Plain(v)).ToList();
			if (value is JObject obj) return obj.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
			if (value is JValue v) return Plain(v.Value);
			if (value is IDictionary<string, object> map) return map.ToDictionary(p => p.Key, p => Plain(p.Value));
			if (value is IEnumerable list && !(value is string)) return list.Cast<object>().Select(Plain).ToList();
			return value is int i ? (long)i : value;
		}
	}
}
