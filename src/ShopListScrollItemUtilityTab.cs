/*
 * Builds the utility tab by cloning one utility row per ShopSystem utility entry and then one card
 * row per card entry. Each row gets its data, refreshes, is wired to the base click handler and is
 * appended in that order, and a single updateContent pass stacks them all.
 */
using UnityEngine;

public class ShopListScrollItemUtilityTab : ShopListScrollItemBase {

    public ShopListCardItem m_itemPrefabCard;

    protected override void Init()
    {
        base.Init();
        ShopUtilityData[] shopItemUtilityDatas = MonoSingleton<ShopSystem>.Instance.UtilityShopItemDatas;
        for (int i = 0; i < shopItemUtilityDatas.Length; i++) {
            ShopListUtilityItem row = Object.Instantiate(this.m_item) as ShopListUtilityItem;
            row.transform.parent = this.m_itemParent.transform;
            // Starting positions hardly matter, because updateContent restacks every row after the
            // first.
            row.transform.localPosition = this.m_item.transform.localPosition;
            row.gameObject.SetActive(true);
            row.setData(shopItemUtilityDatas[i]);
            row.updateData();
            row.m_onClickItemWithState += OnClickShopListItemWithState;
            this.m_shopItem.Add(row);
        }

        ShopCardData[] shopItemCardDatas = MonoSingleton<ShopSystem>.Instance.CardShopItemDatas;
        for (int i = 0; i < shopItemCardDatas.Length; i++) {
            ShopListCardItem row = Object.Instantiate(this.m_itemPrefabCard);
            row.transform.parent = this.m_itemParent.transform;
            row.transform.localPosition = Vector3.zero;
            row.gameObject.SetActive(true);
            row.setData(shopItemCardDatas[i]);
            row.updateData();
            row.m_onClickItemWithState += OnClickShopListItemWithState;
            this.m_shopItem.Add(row);
        }
        updateContent();
    }

    protected override void UpdateContentLength(float offset)
    {
        // Ignores the offset it is given and always passes -1.1, so the content length is the
        // measured length minus 1.1.
        base.UpdateContentLength(-1.1f);
    }
}
