/// <summary>
/// A premium pack: its store product, what it gives, and the price shown until the store tells its own.
/// </summary>
public class ShopPremiumData
{
	public ShopPremiumType type;
	public string identifier;
	public bool consumable;
	public PriceStruct reward;
	public string sprite_name;
	public string price;
}
