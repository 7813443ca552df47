/// <summary>
/// Describes one in-app purchase product by identifier, consumable flag and shop slot; onIAPSet
/// overwrites its display price string, currency code and numeric amount.
/// </summary>
public class IAP {

    public string identifier;
    public bool consumable;
    public ShopType shopType;
    public int index;
    public string price;
    public string currencyCode;
    public double currencyAmount;

    public void onIAPSet(string _price, string _currencyCode, double _currencyAmount)
    {
        price = _price;
        currencyCode = _currencyCode;
        currencyAmount = _currencyAmount;
    }
}
