// Stand-in for UnityEngine.SceneManagement (the engine can't be had here): loading a scene unloads
// the current one's objects, except those kept by DontDestroyOnLoad, and asks the host to build the new one.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene s_active = new Scene { name = string.Empty };

		internal static void Reset() { s_active = new Scene { name = string.Empty }; }

		public static Scene GetActiveScene() { return s_active; }

		public static void LoadScene(string sceneName)
		{
			s_active = new Scene { name = sceneName };
			EngineHost.LoadScene(sceneName);
		}
	}
}
