/// <summary>
/// The languages that the game's texts ship in (Resources/Languages/&lt;code&gt;.json).
/// </summary>
public enum LanguageCode
{
	EN,
	KO,
	ZH
}
