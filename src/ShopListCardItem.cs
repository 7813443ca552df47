/// <summary>
/// A card pack's row: how many cards it holds and its price; greyed out, showing the rank it needs,
/// until the cards open at CARD_ACTIVATE_RANK.
/// </summary>
public class ShopListCardItem : ShopListInGameItem
{
	protected ShopCardData m_data;

	public void setData(ShopCardData _data)
	{
		m_data = _data;
	}

	public override void updateData()
	{
		bool locked = GameDataManager.PlayerLevel < GlobalDefination.CARD_ACTIVATE_RANK;
		SetName(Language.Get(m_data.type.ToString(), "shop"));
		SetItemSprite(locked ? m_data.sprite_name_gray : m_data.sprite_name);
		SetDescriptionText(string.Format(Language.Get("UI_CARD_AMOUNT"), m_data.total_card));
		if(locked)
			updatePriceText(1, default(PriceStruct), GlobalDefination.CARD_ACTIVATE_RANK);
		else
			updatePriceText(0, m_data.price);
	}

	/// <summary>
	/// Buys the pack; its cards join the player's stock.
	/// </summary>
	public override void OnButtonActionClicked()
	{
		if(GameDataManager.PlayerLevel < GlobalDefination.CARD_ACTIVATE_RANK)
			return;
		CardData[] cards = MonoSingleton<ShopSystem>.Instance.buyCardPack(m_data);
		if(cards == null)
			return;
		foreach(CardData card in cards)
			MonoSingleton<CardSystem>.Instance.addCardAmount(card.id, 1);
		GameSystem.Instance.GameSave.SaveGame();
	}
}
