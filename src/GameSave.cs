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
}
