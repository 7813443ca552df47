/// <summary>
/// The ways ParseDemoScript signs in, in its dropdown's order (its option index is cast to this).
/// </summary>
public enum LoginMethod
{
	Normal,
	Anonymous,
	Facebook,
	GooglePlayGames,
	GameCenter,
	XiaoMi,
}
