/// <summary>
/// The premium packs sold for real money.
/// </summary>
public enum ShopPremiumType
{
	GEM_PACK_1,
	GEM_PACK_2,
	GEM_PACK_3,
	COIN_PACK_1,
	COIN_PACK_2,
	COIN_PACK_3
}
