/// <summary>
/// Data record for a utility shop entry with level, price array and sprite name array.
/// </summary>
public class ShopUtilityData {

    public GlobalDefination.ShopUtility type;

    public string identifier;
    
    public int level;
    
    public PriceStruct[] price;
    
    public string[] sprite_name;
}
