// Stand-in for UnityEngine.SceneManagement (the engine can't be had here): loading a scene unloads
// the current one's objects, except those kept by DontDestroyOnLoad, and asks the host to build the new one.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene s_active = new Scene { name = string.Empty };

		// Raised once a scene's objects are built, after their Awake and OnEnable, before their Start.
		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void Reset() { s_active = new Scene { name = string.Empty }; sceneLoaded = null; }

		internal static void Loaded(string sceneName)
		{
			s_active = new Scene { name = sceneName };
			if (sceneLoaded != null) sceneLoaded(s_active, LoadSceneMode.Single);
		}

		public static Scene GetActiveScene() { return s_active; }

		// The scene changes at the end of the frame.
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
	}
}
