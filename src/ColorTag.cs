/// <summary>
/// The UI's named colours, given their values in ColorSetting.
/// </summary>
public enum ColorTag
{
	COLLECTION_CHIP_FOUND_COLOR,
	COLLECTION_CHIP_NOTFOUND_COLOR,
	SHOP_PRICE_COLOR,
	SHOP_UNLOCK_COLOR,
	SHOP_MAX_COLOR,
	PRICE_COIN_COLOR,
	PRICE_GEM_COLOR,
	PRICE_LIFE_COLOR
}
