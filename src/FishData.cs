/// <summary>
/// One fish of a map's catalogue (GameData/Fish/&lt;MAP&gt;): its sprite name, which is also its
/// key and its name's key in the "fish_name" sheet, its rarity, and the kill target band of a daily
/// mission on it.
/// </summary>
public class FishData
{
	public string sprite_name;
	public GlobalDefination.FishRarity type;
	public int mission_kill_amount_min;
	public int mission_kill_amount_max;
}
