using UnityEngine;

/// <summary>
/// Opened when the player lacks gems or gold: a row for each premium pack of m_consumableType, whose
/// button buys it through the in-app purchase.
/// </summary>
public class PopUpNoEnough : PopupBase
{
	public ShopPremiumType[] m_consumableType;
	public ShopListPremiumItem[] m_items;

	/// <summary>
	/// The opener may change the packs just after opening, so the rows are filled once it shows.
	/// </summary>
	protected override void Start()
	{
		ShopPremiumData[] datas = MonoSingleton<ShopSystem>.Instance.PremiumShopItemDatas;
		for(int i = 0; i < m_items.Length; i++)
		{
			bool used = i < m_consumableType.Length;
			m_items[i].gameObject.SetActive(used);
			if(used)
			{
				m_items[i].setData(System.Array.Find(datas, d => d.type == m_consumableType[i]));
				m_items[i].updateData();
			}
		}
	}
}
