// Stand-in for the Parse SDK's users, their access lists and queries (the game's server and its SDK can't
// be had here): sign-up, log-in by name and password, by session token or by another service's account
// (auth data), links to other services, the user's own fields saved and fetched. The logged-in user and
// its session token are kept in parse-current-user.json in the SDK's storage folder, as the SDK keeps
// them on the device, so the session lasts to the next run.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Parse
{
	public class ParseUser
	{
		class LocalUser
		{
			public UserRecord user;
			public string sessionToken;
		}

		static ParseUser s_current;
		static bool s_currentRead;

		Dictionary<string, object> m_data = new Dictionary<string, object>();
		Dictionary<string, Dictionary<string, object>> m_authData = new Dictionary<string, Dictionary<string, object>>();
		string m_password;

		public string ObjectId { get; private set; }
		public string Username { get; set; }
		public string Password { set { m_password = value; } }
		public string Email { get; set; }
		public ParseACL ACL { get; set; }
		public bool IsDataAvailable { get; private set; }
		internal string SessionToken { get; private set; }

		public bool IsAuthenticated
		{
			get
			{
				ParseUser current = CurrentUser;
				return SessionToken != null && current != null && current.ObjectId == ObjectId;
			}
		}

		public object this[string key]
		{
			get { return m_data[key]; }
			set { m_data[key] = value; }
		}

		public bool ContainsKey(string key) { return m_data.ContainsKey(key); }
		public void Add(string key, object value) { m_data.Add(key, value); }

		// The other services' accounts linked to this user, by provider, each with its "id".
		public IDictionary<string, Dictionary<string, object>> AuthData { get { return m_authData; } }
		public bool IsLinked(string authType) { return m_authData.ContainsKey(authType); }

		public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>(); } }

		static string LocalPath { get { return Path.Combine(ParseClient.StorageFolder, "parse-current-user.json"); } }

		public static ParseUser CurrentUser
		{
			get
			{
				lock (ParseServer.Lock)
				{
					if (!s_currentRead && ParseClient.StorageFolder != null)
					{
						var local = ParseServer.ReadFile<LocalUser>(LocalPath);
						if (local != null) (s_current = new ParseUser()).Fill(local.user, local.sessionToken);
						s_currentRead = true;
					}
					return s_current;
				}
			}
		}

		internal static void Forget()
		{
			s_current = null;
			s_currentRead = false;
		}

		static void SetCurrent(ParseUser user)
		{
			s_current = user;
			s_currentRead = true;
			if (user == null) File.Delete(LocalPath);
			else File.WriteAllText(LocalPath, JsonConvert.SerializeObject(new LocalUser { user = user.Record(), sessionToken = user.SessionToken }));
		}

		// The device's copy follows the logged-in user's changes.
		void Keep()
		{
			if (s_current == this) SetCurrent(this);
		}

		UserRecord Record()
		{
			return new UserRecord { objectId = ObjectId, username = Username, email = Email, authData = m_authData, fields = m_data, acl = ACL == null ? null : ACL.ToJson() };
		}

		void Fill(UserRecord r, string sessionToken)
		{
			ObjectId = r.objectId;
			Username = r.username;
			Email = r.email;
			m_data = (Dictionary<string, object>)ParseServer.Plain(r.fields);
			m_authData = r.authData.ToDictionary(p => p.Key, p => new Dictionary<string, object>(p.Value));
			ACL = ParseACL.FromJson((Dictionary<string, object>)ParseServer.Plain(r.acl));
			IsDataAvailable = true;
			if (sessionToken != null) SessionToken = sessionToken;
		}

		static ParseUser LogIn(ServerData d, UserRecord r, ParseUser user)
		{
			user.Fill(r, ParseServer.NewSession(d, r.objectId));
			SetCurrent(user);
			return user;
		}

		// This user's own record, which only its live session may change.
		UserRecord Own(ServerData d)
		{
			if (ObjectId == null)
				throw new ParseException(ParseException.ErrorCode.MustCreateUserThroughSignup, "A user must sign up before it is saved.");
			if (SessionToken == null || ParseServer.UserOf(d, SessionToken).objectId != ObjectId)
				throw new ParseException(ParseException.ErrorCode.SessionMissing, "Cannot modify a user that is not logged in.");
			return d.users[ObjectId];
		}

		public Task SignUpAsync()
		{
			return ParseServer.Request(d =>
			{
				if (string.IsNullOrEmpty(Username))
					throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
				if (string.IsNullOrEmpty(m_password))
					throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
				if (d.users.Values.Any(u => u.username == Username))
					throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
				if (Email != null && d.users.Values.Any(u => u.email == Email))
					throw new ParseException(ParseException.ErrorCode.EmailTaken, "Account already exists for this email address.");
				UserRecord r = ParseServer.NewUser(d);
				r.username = Username;
				r.email = Email;
				r.passwordHash = ParseServer.Hash(r.objectId, m_password);
				r.fields = new Dictionary<string, object>(m_data);
				r.acl = ACL == null ? null : ACL.ToJson();
				return LogIn(d, r, this);
			});
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return ParseServer.Request(d =>
			{
				UserRecord r = d.users.Values.FirstOrDefault(u => u.username == username);
				if (r == null || r.passwordHash != ParseServer.Hash(r.objectId, password))
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
				return LogIn(d, r, new ParseUser());
			});
		}

		// Logs in the user that the other service's account is linked to, or signs up a new one for it.
		public static Task<ParseUser> LogInWithAsync(string authType, IDictionary<string, object> data)
		{
			return ParseServer.Request(d =>
			{
				Dictionary<string, object> auth = ParseServer.AuthOf(data);
				UserRecord r = ParseServer.FindByAuth(d, authType, auth["id"]);
				if (r == null)
				{
					r = ParseServer.NewUser(d);
					r.username = ParseServer.RandomId(25);
				}
				r.authData[authType] = auth;
				return LogIn(d, r, new ParseUser());
			});
		}

		public static Task<ParseUser> BecomeAsync(string sessionToken)
		{
			return ParseServer.Request(d =>
			{
				var user = new ParseUser();
				user.Fill(ParseServer.UserOf(d, sessionToken), sessionToken);
				SetCurrent(user);
				return user;
			});
		}

		// The device forgets the user at once; the server then revokes its session.
		public static Task LogOutAsync()
		{
			ParseUser user;
			lock (ParseServer.Lock)
			{
				user = CurrentUser;
				if (user != null) SetCurrent(null);
			}
			if (user == null) return Task.CompletedTask;
			return ParseServer.Request(d => d.sessions.Remove(user.SessionToken));
		}

		// Every session that the stand-in's server gives is revocable already (log-out ends it).
		public static Task EnableRevocableSessionAsync()
		{
			return Task.CompletedTask;
		}

		public Task LinkWithAsync(string authType, IDictionary<string, object> data)
		{
			return ParseServer.Request(d =>
			{
				UserRecord r = Own(d);
				Dictionary<string, object> auth = ParseServer.AuthOf(data);
				UserRecord other = ParseServer.FindByAuth(d, authType, auth["id"]);
				if (other != null && other != r)
					throw new ParseException(ParseException.ErrorCode.AccountAlreadyLinked, "This " + authType + " account is already linked to another user.");
				r.authData[authType] = auth;
				m_authData[authType] = new Dictionary<string, object>(auth);
				Keep();
				return true;
			});
		}

		public Task UnlinkFromAsync(string authType)
		{
			return ParseServer.Request(d =>
			{
				Own(d).authData.Remove(authType);
				m_authData.Remove(authType);
				Keep();
				return true;
			});
		}

		public Task SaveAsync()
		{
			return ParseServer.Request(d =>
			{
				UserRecord r = Own(d);
				r.email = Email;
				r.fields = new Dictionary<string, object>(m_data);
				if (ACL != null) r.acl = ACL.ToJson();
				Keep();
				return true;
			});
		}

		public Task<ParseUser> FetchAsync()
		{
			return ParseServer.Request(d =>
			{
				UserRecord r;
				if (ObjectId == null) throw new ParseException(ParseException.ErrorCode.MissingObjectId, "The user has no object id.");
				if (!d.users.TryGetValue(ObjectId, out r)) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
				Fill(r, null);
				Keep();
				return this;
			});
		}

		public Task DeleteAsync()
		{
			return ParseServer.Request(d =>
			{
				ParseServer.DeleteUser(d, Own(d).objectId);
				if (s_current == this) SetCurrent(null);
				return true;
			});
		}
	}

	// Who may read and write an object: its owner, and everyone for reading when PublicReadAccess is set.
	public class ParseACL
	{
		string m_ownerId;

		public bool PublicReadAccess { get; set; }

		public ParseACL(ParseUser owner)
		{
			m_ownerId = owner.ObjectId;
		}

		ParseACL() { }

		internal Dictionary<string, object> ToJson()
		{
			var acl = new Dictionary<string, object>();
			if (PublicReadAccess) acl["*"] = new Dictionary<string, object> { { "read", true } };
			if (m_ownerId != null) acl[m_ownerId] = new Dictionary<string, object> { { "read", true }, { "write", true } };
			return acl;
		}

		internal static ParseACL FromJson(Dictionary<string, object> acl)
		{
			return acl == null ? null : new ParseACL { PublicReadAccess = acl.ContainsKey("*"), m_ownerId = acl.Keys.FirstOrDefault(k => k != "*") };
		}
	}

	// A query of the users, the one class that the stand-in's server keeps; keys may be paths ("authData.facebook.id").
	public class ParseQuery<T> where T : ParseUser
	{
		readonly List<KeyValuePair<string, object>> m_where = new List<KeyValuePair<string, object>>();

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var query = new ParseQuery<T>();
			query.m_where.AddRange(m_where);
			query.m_where.Add(new KeyValuePair<string, object>(key, value));
			return query;
		}

		public Task<int> CountAsync()
		{
			return ParseServer.Request(d => d.users.Values.Count(u => m_where.All(w => Equals(ParseServer.Field(u, w.Key), w.Value))));
		}
	}
}
