/// <summary>
/// The other services whose accounts a Parse user signs in with or links (ParseDefinition names each
/// provider).
/// </summary>
public enum ParseAccountType
{
	ANONYMOUS,
	FACEBOOK,
	GOOGLE_PLAY_GAMES,
	GAME_CENTER,
	XIAO_MI,
}
