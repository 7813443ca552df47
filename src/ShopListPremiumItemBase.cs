/// <summary>
/// Shop list row bound to premium data; setData must run first because every other member
/// dereferences m_data, and updateIAPPrice shows ShopSystem's premium price unless the identifier
/// is empty.
/// </summary>
public class ShopListPremiumItemBase : ShopListBaseItem {

    protected ShopPremiumData m_data;
    
    public void setData(ShopPremiumData _data)
    {
        this.m_data = _data;
    }

    public string IAPIndentifier {
        get {
            return m_data.identifier;
        }
    }

    public void updateIAPPrice() {
        if (m_data.identifier != string.Empty) {
            SetActionButtonText(MonoSingleton<ShopSystem>.Instance.getPriceForIAP(ShopType.PREMIUM, m_data.identifier));
        }
    }
}
