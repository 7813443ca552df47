/// <summary>
/// Data record for a map shop entry: map type, identifier, level, unlock sprite, max_meter.
/// </summary>
public class ShopMapData {

    public GlobalDefination.GameMap type;
    public string identifier;
    public int level;
    public string unlock_sprite;
    public int max_meter;
}
