using static GlobalDefination;

/// <summary>
/// A utility's row: its level in lamps and the price of the next level, bought with gold or gems. A
/// utility stays locked, showing the rank it needs, until the player reaches it.
/// </summary>
public class ShopListUtilityItem : ShopListInGameItem
{
	protected ShopUtilityData m_data;

	public void setData(ShopUtilityData _data)
	{
		m_data = _data;
	}

	public override void updateData()
	{
		PowerLevel level = GameSystem.Instance.GetShopUtilityLevel(m_data.type);
		m_itemLevel = getItemLevelFromPowerLevel(level);
		SetName(Language.Get(m_data.type.ToString(), "shop"));
		SetItemSprite(m_data.sprite_name[0]);
		SetIsNew(m_itemLevel == 0);
		if(level == PowerLevel.LOCKED)
			updatePriceText(1, default(PriceStruct), m_data.level);
		else if(m_itemLevel >= MAX_LEVEL)
			updatePriceText(2);
		else
			updatePriceText(0, m_data.price[m_itemLevel]);
		updateLevelIndicator();
	}

	/// <summary>
	/// Buys the next level; a locked or full utility has none, and a short bank buys nothing.
	/// </summary>
	public override void OnButtonActionClicked()
	{
		if(m_itemLevel < 0 || m_itemLevel >= MAX_LEVEL)
			return;
		if(!MonoSingleton<ShopSystem>.Instance.payPrice(m_data.price[m_itemLevel]))
			return;
		GameSystem.Instance.SetShopUtilityLevel(m_data.type, getNextItemLevel(GameSystem.Instance.GetShopUtilityLevel(m_data.type)));
		updateData();
	}
}
