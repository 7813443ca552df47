/// <summary>
/// The page the main menu opens on.
/// </summary>
public enum MainMenuState
{
	MAP,
	BOOST
}
