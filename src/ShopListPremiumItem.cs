/// <summary>
/// A premium pack's row: what it gives, and a buy button that shows the store's price and goes to the
/// in-app purchase.
/// </summary>
public class ShopListPremiumItem : ShopListPremiumItemBase
{
	public override void updateData()
	{
		SetName(Language.Get(m_data.type.ToString(), "shop"));
		SetItemSprite(m_data.sprite_name);
		m_priceIcon.SetSprite(GameSystem.getPriceIconNameFromType(m_data.reward.type));
		m_priceText.text = m_data.reward.amount.ToString("N0");
		updateIAPPrice();
	}

	public override void OnButtonActionClicked()
	{
		MonoSingleton<ShopSystem>.Instance.purchaseIAP(IAPIndentifier);
	}
}
