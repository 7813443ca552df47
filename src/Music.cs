/// <summary>
/// Background music; each value indexes AudioMapper's music paths.
/// </summary>
public enum Music
{
	BGM_MAIN_MENU,
	BGM_IN_GAME
}
