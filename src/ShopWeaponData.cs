/// <summary>
/// Data record for a weapon shop entry keyed by power type, with level and prices.
/// </summary>
public class ShopWeaponData
{
    public GlobalDefination.PowerType type;
    
    public string identifier;
    
    public int level;
    
    public PriceStruct[] price;
}
