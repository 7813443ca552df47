using UnityEngine;

namespace Player
{
	/// <summary>
	/// The build's scenes, opened by name as the editor opens them: `Scenes.Open ParseDemo` loads a demo
	/// screen, which no menu of the game opens; `Scenes.Open MAIN_MENU` goes back.
	/// </summary>
	public class SceneList : MonoBehaviour
	{
		public void Open(string scene)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		}
	}
}
