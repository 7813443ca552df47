namespace ObmevelHunter
{
	/// <summary>The names of the scenes that the game loads by name.</summary>
	public class SceneManager
	{
		public const string LOADING_SCENE = "LOADING";
	}
}
