/// <summary>
/// A map's power item, the final reward for collecting every fish of the map: its animation clip.
/// </summary>
public class PowerItemData
{
	public GlobalDefination.GameMap map;
	public string ani_name;
}
