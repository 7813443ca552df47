// Stand-in for UnityEngine.WWW, a web download (there is no network here): a download finishes on a
// later frame with the answer of the stand-in service that serves the address's host, or with an
// error when offline or when no stand-in serves the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWW
	{
		static readonly Dictionary<string, Func<Uri, string>> s_hosts = new Dictionary<string, Func<Uri, string>>();

		// A stand-in service answers the addresses of its host; null is "not found".
		public static void Serve(string host, Func<Uri, string> answer) { s_hosts[host] = answer; }

		public bool isDone { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; }

		public WWW(string url)
		{
			EngineHost.Post(() =>
			{
				Uri uri;
				Func<Uri, string> answer;
				if (Application.internetReachability == NetworkReachability.NotReachable) error = "Cannot connect to destination host";
				else if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !s_hosts.TryGetValue(uri.Host, out answer)) error = "Cannot resolve destination host";
				else if ((text = answer(uri)) == null) error = "404 Not Found";
				isDone = true;
			});
		}
	}
}
