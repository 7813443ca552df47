// Stand-in for the Parse SDK's cloud functions and config (the game's server and its SDK can't be had
// here). The server's cloud code is written here from what the game's callers expect of each function,
// computed from the server's own data (getServerTime from this machine's clock); an unknown function
// fails as the server's does. The config holds the parameters kept in the server's data ("config").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Parse
{
	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			ParseUser user = ParseUser.CurrentUser;
			string token = user == null ? null : user.SessionToken;
			return ParseServer.Request(d =>
			{
				object result = Run(d, name, parameters ?? new Dictionary<string, object>(), token);
				if (result is T) return (T)result;
				throw new ParseException(ParseException.ErrorCode.OtherCause, "The result of " + name + " is no " + typeof(T).Name + ".");
			});
		}

		static object Run(ServerData d, string name, IDictionary<string, object> p, string token)
		{
			switch (name)
			{
				case "getServerTime":
					return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
				case "getRandomUserId":
					if (d.users.Count == 0) throw new ParseException(ParseException.ErrorCode.ScriptFailed, "No user found.");
					return d.users.Keys.ElementAt(ParseServer.Random.Next(d.users.Count));
				case "extendSessionToken":
					return ExtendSession(d, token);
				case "CheckAccountLinkage":
					UserRecord user;
					if (!d.users.TryGetValue(Text(p, "userId"), out user)) return Reply(ParseException.ErrorCode.ObjectNotFound, "User not found.");
					return Reply(0, user.authData.Keys.Cast<object>().ToList());
				case "CheckAccountMerge":
					return CheckMerge(d, p);
				case "MergeAccount":
					return Merge(d, p);
				case "registerAnonymousWithSession":
					return RegisterAnonymous(d, Text(p, "guid"));
				case "getCurrentUserAuthData":
					return JsonConvert.SerializeObject(ParseServer.UserOf(d, token).authData);
				default:
					throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
			}
		}

		static string Text(IDictionary<string, object> p, string key)
		{
			object value;
			return p.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
		}

		// The answer of the functions that report a status: 0 for success, else an error number.
		static Dictionary<string, object> Reply(ParseException.ErrorCode status, object message)
		{
			return new Dictionary<string, object> { { "status", (long)status }, { "message", message } };
		}

		// The caller's session lasts a year from now.
		static object ExtendSession(ServerData d, string token)
		{
			SessionRecord session;
			if (token == null || !d.sessions.TryGetValue(token, out session) || session.expiresAt < DateTime.UtcNow)
				return Reply(ParseException.ErrorCode.InvalidSessionToken, "Invalid session token.");
			session.expiresAt = DateTime.UtcNow.AddYears(1);
			return Reply(0, "Session extended to " + session.expiresAt.ToString("u", CultureInfo.InvariantCulture));
		}

		// Two accounts that may become one: the user's, and the one linked to the Facebook id. The answer
		// gives the other account's id and both accounts' values of the asked columns, to choose from.
		static object CheckMerge(ServerData d, IDictionary<string, object> p)
		{
			UserRecord primary, secondary;
			object error = Pair(d, Text(p, "userId"), ParseServer.FindByAuth(d, "facebook", Text(p, "facebookId")), out primary, out secondary);
			if (error != null) return error;
			var data = new Dictionary<string, object> { { "secondaryId", secondary.objectId } };
			object columns;
			if (p.TryGetValue("columnDatas", out columns) && columns is IEnumerable)
				foreach (string column in ((IEnumerable)columns).Cast<object>().Select(c => c.ToString()))
				{
					data["primary." + column] = Convert.ToString(primary.fields.GetValueOrDefault(column), CultureInfo.InvariantCulture);
					data["secondary." + column] = Convert.ToString(secondary.fields.GetValueOrDefault(column), CultureInfo.InvariantCulture);
				}
			return Reply(0, data);
		}

		// The secondary account goes into the primary: its links join the primary's, the given data is
		// written on the primary, and the secondary account and its sessions are deleted.
		static object Merge(ServerData d, IDictionary<string, object> p)
		{
			UserRecord primary, secondary;
			object error = Pair(d, Text(p, "primaryId"), d.users.GetValueOrDefault(Text(p, "secondaryId")), out primary, out secondary);
			if (error != null) return error;
			foreach (var link in secondary.authData) if (!primary.authData.ContainsKey(link.Key)) primary.authData[link.Key] = link.Value;
			object data;
			if (p.TryGetValue("data", out data) && data is IDictionary<string, object>)
				foreach (var field in (IDictionary<string, object>)data) primary.fields[field.Key] = field.Value;
			ParseServer.DeleteUser(d, secondary.objectId);
			return Reply(0, "Merged " + secondary.objectId + " into " + primary.objectId + ".");
		}

		static object Pair(ServerData d, string primaryId, UserRecord secondary, out UserRecord primary, out UserRecord found)
		{
			found = secondary;
			if (!d.users.TryGetValue(primaryId, out primary)) return Reply(ParseException.ErrorCode.ObjectNotFound, "User not found.");
			if (secondary == null) return Reply(ParseException.ErrorCode.ObjectNotFound, "No account to merge with.");
			if (secondary == primary) return Reply(ParseException.ErrorCode.AccountAlreadyLinked, "Both are the same account.");
			return null;
		}

		// A new anonymous user for a device's id, answered as JSON text: its session token and id, or an error.
		static object RegisterAnonymous(ServerData d, string guid)
		{
			if (guid.Length == 0) return JsonConvert.SerializeObject(new Dictionary<string, string> { { "error", "No id given." } });
			if (ParseServer.FindByAuth(d, "anonymous", guid) != null)
				return JsonConvert.SerializeObject(new Dictionary<string, string> { { "error", "This id is registered already." } });
			UserRecord user = ParseServer.NewUser(d);
			user.username = ParseServer.RandomId(25);
			user.authData["anonymous"] = new Dictionary<string, object> { { "id", guid } };
			return JsonConvert.SerializeObject(new Dictionary<string, string> { { "sessionToken", ParseServer.NewSession(d, user.objectId) }, { "objectId", user.objectId } });
		}
	}

	public class ParseConfig
	{
		static ParseConfig s_current;

		readonly Dictionary<string, object> m_parameters;

		ParseConfig(Dictionary<string, object> parameters)
		{
			m_parameters = parameters;
		}

		// The config last fetched in this run; empty before the first fetch.
		public static ParseConfig CurrentConfig
		{
			get { return s_current ?? (s_current = new ParseConfig(new Dictionary<string, object>())); }
		}

		internal static void Forget()
		{
			s_current = null;
		}

		public static Task<ParseConfig> GetAsync()
		{
			return ParseServer.Request(d => s_current = new ParseConfig((Dictionary<string, object>)ParseServer.Plain(d.config)));
		}
	}
}
