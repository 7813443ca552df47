/// <summary>
/// Which of the shop's item lists an in-app product belongs to.
/// </summary>
public enum ShopType
{
	PREMIUM
}
