/*
 * Base behaviour for one row in a shop list. It holds the row's tk2d background, sprites and text
 * meshes and runs the virtual Init once from Unity's Start. Subclasses override its empty hooks
 * and use small helpers that write sprite names and text into those widgets.
 * m_onClickedActionButton is a delegate field that takes the row itself.
 */
using System;
using UnityEngine;

public class ShopListBaseItem : MonoBehaviour
{
    protected const int MAX_LEVEL = 5;

    public tk2dSlicedSprite m_bg;		// bg sprite
    public tk2dTextMesh m_itemName;	
    public tk2dSprite m_itemSprite;
    public tk2dTextMesh m_itemDesc;
    public tk2dTextMesh m_actionButtonText;
    public tk2dSprite m_priceIcon;
    public tk2dTextMesh m_priceText;
    public GameObject m_actionButtonObj;			// simple button to call


    protected string m_shopItemIdentifier;		// the unique string identifier for this shop item

    public Action<ShopListBaseItem> m_onClickedActionButton;

    // Initialization
    void Start()
    {
        // Turning off useGUILayout makes Unity skip the OnGUI layout pass for this behaviour.
        this.useGUILayout = false;
        // Subclasses chain their setup through base.Init(), so the whole chain runs once when
        // Unity calls Start.
        Init();
    }

    protected virtual void Init()
    {
    }

    // When cell is clicked
    public virtual void OnClickedItem()
    {
    }

    // when Action button is clicked.
    public virtual void OnButtonActionClicked()
    {
    }
        

    protected virtual void updateStatus()
    {
    }
    protected virtual void updateItemDesc()
    {
    }
    protected virtual void updateItemPortrait()
    {
    }
    
    protected virtual void updateItemLevel()
    {
    }
    
    
    protected virtual void onItemPurchasedSuccess()
    {
    }
    
    public virtual void updateData()
    {
    }

    protected void SetItemSprite(string name)
    {
        m_itemSprite.SetSprite(name);
    }

    protected void SetActionButtonText(string _text)
    {
        // The action button text and the description are optional and are skipped when unassigned,
        // while the name and item sprite are always written.
        if(m_actionButtonText != null)
            Util.Settk2dTextMesh(m_actionButtonText, _text);
    }

    protected void SetDescriptionText(string text)
    {
        if(m_itemDesc == null)
            return;
        
        Util.Settk2dTextMesh(m_itemDesc, text);
    }

    protected void SetName(string name)
    {
        Util.Settk2dTextMesh(m_itemName, name);

    }
}
