// Stand-in for UnityEngine.Application, Screen and Input (the engine can't be had here). Settings come
// from environment variables: GAME_DATA_PATH (the persistent data folder), GAME_PLATFORM (Android, the
// default, or IPhonePlayer), GAME_NETWORK (NotReachable to play offline).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out p) ? p : RuntimePlatform.Android;
			}
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static NetworkReachability internetReachability
		{
			get
			{
				NetworkReachability n;
				return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_NETWORK"), out n) ? n : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate = 60;

		// The last address that the game asked to open; nothing is opened here.
		public static string lastOpenedURL { get; private set; }

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() { EngineHost.Quit(); }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	// The host sets what the finger does in a frame.
	public static class Input
	{
		internal static int s_downFrame = -1;

		public static void Tap()
		{
			s_downFrame = Time.frameCount + 1;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_downFrame == Time.frameCount; }
	}
}
