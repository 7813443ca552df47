/// <summary>
/// Plain data record for a card shop entry: type, identifier, normal and gray sprite names, a
/// price, a total and three min/max pairs.
/// </summary>
public class ShopCardData {

    public ShopCardType type;
	public string identifier;
	public string sprite_name;
	public string sprite_name_gray;
	public PriceStruct price;
	public int total_card;
	public int min_active;
	public int max_active;
    public int min_B;
    public int max_B;
    public int min_A;
    public int max_A;
}
