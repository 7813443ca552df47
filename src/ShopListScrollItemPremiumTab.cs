using UnityEngine;

/// <summary>
/// The premium tab: a row per premium pack, stacked in the shop's order.
/// </summary>
public class ShopListScrollItemPremiumTab : ShopListScrollItemBase
{
	protected override void Init()
	{
		base.Init();
		foreach(ShopPremiumData data in MonoSingleton<ShopSystem>.Instance.PremiumShopItemDatas)
		{
			ShopListPremiumItem component = Object.Instantiate(this.m_item) as ShopListPremiumItem;
			component.transform.parent = this.m_itemParent.transform;
			component.transform.localPosition = this.m_item.transform.localPosition;
			component.gameObject.SetActive(true);
			component.setData(data);
			component.updateData();
			this.m_shopItem.Add(component);
		}
		updateContent();
	}
}
