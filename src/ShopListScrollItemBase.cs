/*
 * Runs a vertical scrolling list of shop rows in which only one expandable row stays open at a
 * time. Awake sizes the visible area from the camera height plus the top bar's offset. Start calls
 * Init, which subclasses extend to fill m_shopItem. A row click reports EXPAND or CLOSED, and the
 * handler closes the previously open row, records the new index, restacks the rows and recomputes
 * the content length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopListScrollItemBase : MonoBehaviour
{
    protected List<ShopListBaseItem> m_shopItem;
    
    public tk2dCamera m_uiCamera;
    
    public GameObject m_topUIBg;
    
    public ShopListBaseItem m_item;
    
    public GameObject m_itemParent;
    
    public tk2dUIScrollableArea m_scrollableArea;
    
    /// <summary>
    /// Index in m_shopItem of the expanded row, or -1 when none is open; OnShow and the click
    /// handler cast that row to ShopListItemExtend.
    /// </summary>
    protected int m_prevClickIndex;

    private void Awake()
    {
        this.m_prevClickIndex = -1;
        this.m_scrollableArea.VisibleAreaLength = Mathf.Abs(this.m_uiCamera.ScreenExtents.height) + this.m_topUIBg.transform.localPosition.y;
        this.m_scrollableArea.scrollBar.scrollBarLength = this.m_scrollableArea.VisibleAreaLength + this.m_scrollableArea.scrollBar.thumbLength / 2f;
    }
    
    private void Start()
    {
        this.Init();
    }
    
    protected virtual void Init()
    {
        this.m_shopItem = new List<ShopListBaseItem>();
    }
    
    public virtual void OnShow()
    {
        // Collapses any open row and relays out the list before jumping to scroll percent 0, so
        // the list reopens at its start with everything closed.
        if (this.m_prevClickIndex != -1)
        {
            (this.m_shopItem[this.m_prevClickIndex] as ShopListItemExtend).SetItemState(ItemState.CLOSED);
            this.m_prevClickIndex = -1;
            this.updateContent();
        }
        this.SetScrollPosition(0f);
    }
    
    public void SetScrollPosition(float position)
    {
        this.m_scrollableArea.SetScrollPercentWithoutEvent(position);
    }

    protected void updateContent()
    {
        // Row 0 is never moved and each later row sits directly below the one before it, e.g. row
        // 0 at y=0 with collider height 2 puts row 1 at y=-2.
        for (int i = 1; i < this.m_shopItem.Count; i++)
        {
            float y = this.m_shopItem[i - 1].transform.localPosition.y - this.m_shopItem[i - 1].GetComponent<BoxCollider>().size.y;
            this.m_shopItem[i].transform.localPosition = new Vector3(this.m_shopItem[i].transform.localPosition.x, y, this.m_shopItem[i].transform.localPosition.z);
        }
        this.UpdateContentLength(0f);
    }
    
    protected virtual void UpdateContentLength(float offset)
    {
        this.m_scrollableArea.ContentLength = this.m_scrollableArea.MeasureContentLength() + offset;
    }
    
    protected virtual void OnClickShopListItemWithState(ShopListBaseItem item, ItemState state)
    {
        if (state == ItemState.CLOSED)
        {
            this.m_prevClickIndex = -1;
        }
        else if (state == ItemState.EXPAND)
        {
            if (this.m_prevClickIndex != -1)
            {
                (this.m_shopItem[this.m_prevClickIndex] as ShopListItemExtend).SetItemState(ItemState.CLOSED);
            }
            // IndexOf returns -1 if the item is not in the list, which leaves the state looking as
            // if no row is open.
            this.m_prevClickIndex = this.m_shopItem.IndexOf(item);
        }
        this.updateContent();
        // When the last row expands, scrolling to percent 1 brings its extra content into view.
        if (state == ItemState.EXPAND && this.m_prevClickIndex == this.m_shopItem.Count - 1)
        {
            this.SetScrollPosition(1f);
        }
    }
}
