// Stand-in for the Facebook SDK for Unity (a sign-in service that can't be had here): a stand-in user
// (no real account) signs in with the read permissions asked; every answer comes on a later frame;
// the Graph API answers from the stand-in's own data (the user, the friends listed in
// facebook_friends.json under the data folder, blank pictures of the size asked) and pages the friends
// 25 at a time, the next page served through WWW; an app request goes to those friends and a feed share
// is kept; both are logged. The session lasts to the next run,
// in a file under the data folder. Offline, the calls fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	class Result : ILoginResult, IAppRequestResult, IGraphResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public IEnumerable<string> To { get; set; }
		public Texture2D Texture { get; set; }

		public static Result Json(JObject json) { return new Result { RawResult = json.ToString(Formatting.None), ResultDictionary = json.ToObject<Dictionary<string, object>>() }; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; set; }
		public string UserId { get; set; }
		public DateTime ExpirationTime { get; set; }
		public IEnumerable<string> Permissions { get; set; }
	}

	public static class FB
	{
		public const string UserId = "1000000001", UserName = "Player";
		const int PageSize = 25;
		static readonly TimeSpan s_tokenLife = TimeSpan.FromDays(60);

		// The stand-in user's friends, read from facebook_friends.json in the data folder: {"id": "name", ...}.
		static Dictionary<string, string> Friends
		{
			get { return File.Exists(FriendsFile) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FriendsFile)) : new Dictionary<string, string>(); }
		}
		// The feed shares made: "name: link".
		public static readonly List<string> SharedFeed = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.Now; } }

		static FB()
		{
			EngineHost.Resetting += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; SharedFeed.Clear(); };
			WWW.Serve("graph.facebook.com", uri => IsLoggedIn && uri.AbsolutePath == "/me/friends" ? FriendsPage(int.Parse(uri.Query.Split('=').Last())).ToString() : null);
		}

		static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "facebook_session.json"); } }
		public static string FriendsFile { get { return Path.Combine(Application.persistentDataPath, "facebook_friends.json"); } }
		static bool Offline { get { return Application.internetReachability == NetworkReachability.NotReachable; } }

		static void Answer<T>(FacebookDelegate<T> callback, Func<Result> result) where T : IResult
		{
			EngineHost.Post(() =>
			{
				Result r = Offline ? new Result { Error = "Network error: offline" } : result();
				if (callback != null) callback((T)(IResult)r);
			});
		}

		// Initializing restores the session of an earlier run.
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			EngineHost.Post(() =>
			{
				IsInitialized = true;
				if (File.Exists(SessionFile)) AccessToken.CurrentAccessToken = JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(SessionFile));
				if (onInitComplete != null) onInitComplete();
			});
		}

		public static void ActivateApp() { Debug.Log("Facebook: app activated"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Answer(callback, () =>
			{
				AccessToken.CurrentAccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N"), UserId = UserId, ExpirationTime = DateTime.Now + s_tokenLife, Permissions = permissions.ToList() };
				File.WriteAllText(SessionFile, JsonConvert.SerializeObject(AccessToken.CurrentAccessToken));
				return new Result();
			});
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(SessionFile);
		}

		static Result NeedLogin() { return new Result { Error = "An active access token must be used" }; }

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IResult> callback = null)
		{
			Answer(callback, () =>
			{
				if (!IsLoggedIn) return NeedLogin();
				SharedFeed.Add(linkName + ": " + link);
				Debug.Log("Facebook: shared to the feed: " + SharedFeed.Last());
				return new Result();
			});
		}

		// The player picks every friend in the request dialog; with none to pick, the dialog is cancelled.
		public static void AppRequest(string message, IEnumerable<object> filters = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, () =>
			{
				if (!IsLoggedIn) return NeedLogin();
				Debug.Log("Facebook: app request \"" + title + "\" sent to " + Friends.Count + " friends");
				return new Result { To = Friends.Count > 0 ? Friends.Keys.ToList() : null };
			});
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Answer(callback, () =>
			{
				if (!IsLoggedIn) return NeedLogin();
				Uri uri = new Uri(new Uri("https://graph.facebook.com"), query);
				string[] path = uri.AbsolutePath.Trim('/').Split('/');
				if (uri.AbsolutePath == "/me") return Result.Json(new JObject { ["id"] = UserId, ["name"] = UserName });
				if (uri.AbsolutePath == "/me/friends") return Result.Json(FriendsPage(0));
				if (path.Length == 2 && path[1] == "picture")
				{
					var size = uri.Query.TrimStart('?').Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
					return new Result { Texture = new Texture2D { name = path[0], width = size["width"], height = size["height"] } };
				}
				return new Result { Error = "Unknown path components: " + uri.AbsolutePath };
			});
		}

		// A page of friends from offset, with the address of the next page while more remain.
		static JObject FriendsPage(int offset)
		{
			var friends = Friends;
			var page = friends.Skip(offset).Take(PageSize).ToList();
			var json = new JObject { ["data"] = new JArray(page.Select(f => new JObject { ["name"] = f.Value, ["id"] = f.Key })) };
			if (page.Count == 0) return json;
			var paging = new JObject { ["cursors"] = new JObject { ["before"] = offset.ToString(), ["after"] = (offset + page.Count).ToString() } };
			if (offset + page.Count < friends.Count) paging["next"] = "https://graph.facebook.com/me/friends?fields=name,id&limit=" + PageSize + "&offset=" + (offset + page.Count);
			json["paging"] = paging;
			return json;
		}
	}
}
