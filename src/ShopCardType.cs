/// <summary>
/// The card packs: three sold in the shop and the free one given at the cards' introduction.
/// </summary>
public enum ShopCardType
{
	CARD_PACK_1,
	CARD_PACK_2,
	CARD_PACK_3,
	INTRO_FREE
}
