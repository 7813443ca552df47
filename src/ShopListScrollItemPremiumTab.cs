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
			ShopListPremiumItem row = Object.Instantiate(this.m_item) as ShopListPremiumItem;
			row.transform.parent = this.m_itemParent.transform;
			row.transform.localPosition = this.m_item.transform.localPosition;
			row.gameObject.SetActive(true);
			row.setData(data);
			row.updateData();
			this.m_shopItem.Add(row);
		}
		updateContent();
	}
}
