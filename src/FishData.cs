/// <summary>
/// One fish of a map's catalogue (GameData/Fish/&lt;MAP&gt;): its sprite name, which is also its
/// key and its name's key in the "fish_name" sheet, and its rarity.
/// </summary>
public class FishData
{
	public string sprite_name;
	public GlobalDefination.FishRarity type;
}
