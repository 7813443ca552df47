/*
 * Row that expands and collapses on each click. Switching between CLOSED and OPEN swaps which of
 * two child objects is active, sets the background height and changes the BoxCollider's size and
 * centre between two preset pairs. The state is toggled before m_onClickItemWithState is called,
 * so listeners receive the new state.
 */
using System;
using UnityEngine;
using static GlobalDefination;

public class ShopListItemExtend : ShopListBaseItem {
    public GameObject m_openGO;
    public GameObject m_closedGO;

    public float m_extendedY;
    public float m_originalY;

    public Vector3 m_originalColliderSize;
    public Vector3 m_extendedColliderSize;

    public Vector3 m_originalColliderCenter;
    public Vector3 m_extendedColliderCenter;

    protected ItemState m_itemState;
    public Action<ShopListBaseItem, ItemState> m_onClickItemWithState;
    
    protected override void Init() {
        base.Init();
        // The background height is read before the first SetItemState because that call writes
        // m_originalY back as the closed height. Reading it after the row had opened would store
        // the extended height instead.
        m_originalY = m_bg.dimensions.y;

        SetItemState(ItemState.CLOSED);
    }

    public override void OnClickedItem()
    {
        base.OnClickedItem();
        // The sound plays on every click, before the state toggles.
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_EXTEND_SHOP_ITEM);

        // A state other than OPEN or CLOSED is left as it is, but the listener is still called
        // with it.
        switch(m_itemState)
        {
            case ItemState.OPEN:
                {
                    SetItemState(ItemState.CLOSED);
                    break;
                }
            case ItemState.CLOSED:
                {
                    SetItemState(ItemState.OPEN);
                    break;
                }
        }

        if (m_onClickItemWithState != null)
            m_onClickItemWithState(this, m_itemState);
    }
    
    /// <summary>
    /// Expects a BoxCollider on this GameObject, because both branches write its size and centre.
    /// </summary>
    public virtual void SetItemState(ItemState state)
    {
        m_itemState = state;
        // The height is edited on a local value and assigned back after the switch. A state
        // outside both cases writes the unchanged height back.
        var bg_Dimension = m_bg.dimensions;
        var _collider = GetComponent<BoxCollider>();
        
        switch(m_itemState)
        {
            case ItemState.CLOSED:                
                bg_Dimension.y = m_originalY;
                // When CLOSED, m_openGO is shown and m_closedGO hidden, and OPEN does the reverse.
                m_closedGO.SetActive(false);
                m_openGO.SetActive(true);
                _collider.size = m_originalColliderSize;
                _collider.center = m_originalColliderCenter;
                break;        

            case ItemState.OPEN:
                bg_Dimension.y = m_extendedY;
                m_closedGO.SetActive(true);
                m_openGO.SetActive(false);
                _collider.size = m_extendedColliderSize;
                _collider.center = m_extendedColliderCenter;
                break;      
        }
        
        m_bg.dimensions = bg_Dimension;
    }
}
