using System.Collections;

/// <summary>
/// Writes the player's data where it lasts between runs.
/// </summary>
public class GameSave
{
	public void SaveGame()
	{
		GameDataManager.saveCards();
		GameDataManager.Save();
	}

	// EndGame:
	/// <summary>
	/// SaveGame as a coroutine, for a caller that waits on it.
	/// </summary>
	public IEnumerator saveGameEnumerator()
	{
		SaveGame();
		yield break;
	}
}
