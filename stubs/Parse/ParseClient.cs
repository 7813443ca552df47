// Stand-in for the Parse SDK's client setup and its platform hooks (the game's server and its SDK can't
// be had here). Initialize keeps the app's keys and the server's address, which only names where the
// server would be: nothing is contacted. The hooks, started on the main thread, give the SDK its storage
// folder; after an answered request they hold the next frame briefly (0.1 s at most) until the worker
// threads are quiet again, so the callbacks that the game hung on the answer (run on worker threads, as
// on a device) land before the frames go on, as a device's network time would let them.
using System.Collections;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		public struct Configuration
		{
			public string ApplicationId { get; set; }
			public string WindowsKey { get; set; }
			public string Server { get; set; }
		}

		internal static Configuration CurrentConfiguration { get; private set; }

		// Where the SDK keeps the logged-in user and the stand-in's server keeps its data; set by the hooks.
		internal static string StorageFolder { get; set; }

		// A new start of the SDK: the logged-in user and the config are read again when first asked for.
		public static void Initialize(Configuration configuration)
		{
			lock (ParseServer.Lock)
			{
				CurrentConfiguration = configuration;
				ParseUser.Forget();
				ParseConfig.Forget();
			}
		}
	}

	public class ParseInitializeBehaviour : MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;

		void Awake()
		{
			startPlatformHooks(this);
		}

		static volatile bool s_answered;
		static long s_quietWorkers;

		public static void startPlatformHooks(MonoBehaviour host)
		{
			ParseClient.StorageFolder = Application.persistentDataPath;
			host.StartCoroutine(AwaitCallbacks());
		}

		// A request was answered; the worker threads' load before its callbacks is the quiet level.
		internal static void Answered()
		{
			if (!s_answered) s_quietWorkers = BusyWorkers();
			s_answered = true;
		}

		static IEnumerator AwaitCallbacks()
		{
			while (true)
			{
				if (s_answered)
				{
					var clock = Stopwatch.StartNew();
					for (int quiet = 0; quiet < 2 && clock.ElapsedMilliseconds < 100; Thread.Sleep(1))
						quiet = BusyWorkers() <= s_quietWorkers ? quiet + 1 : 0;
					s_answered = false;
				}
				yield return null;
			}
		}

		static long BusyWorkers()
		{
			int max, free, io;
			ThreadPool.GetMaxThreads(out max, out io);
			ThreadPool.GetAvailableThreads(out free, out io);
			return max - free + ThreadPool.PendingWorkItemCount;
		}
	}
}
