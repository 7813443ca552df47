/*
 * Row for an upgradeable in-game shop item, built on the expandable row. It keeps the item's level
 * as an int, lights level lamps and moves a pointer over the current lamp. It can show or hide a
 * "new" tag and switch the price label among a price, a rank-unlock and a max layout. Two helpers
 * translate the PowerLevel enum, one into a numeric level and one into the next level.
 */
using System;
using UnityEngine;
using static GlobalDefination;

public class ShopListInGameItem : ShopListItemExtend 
{
    public Action<ShopListInGameItem, GlobalDefination.MissionRewardType, int> m_onClickUpgradeItemParams;

    // UI assets
    public tk2dSprite[] m_itemLevelIndicator;
    public GameObject m_descPointer;
    public GameObject m_maxLevelDisplayObject;
    public GameObject m_newTag;

    /// <summary>
    /// Each of the three price-label layouts (unlock, normal, max) has its own colour tag, anchor
    /// and local position, and updatePriceText applies all three together.
    /// </summary>
    public ColorTag m_unlockTextColor;
    public ColorTag m_normalTextColor;
    public ColorTag m_maxTextColor;

    public TextAnchor m_unlockTextAnchor;
    public TextAnchor m_normalTextAnchor;
    public TextAnchor m_maxTextAnchor;

    public Vector3 m_unlockTextPos;
    public Vector3 m_normalTextPos;
    public Vector3 m_maxTextPos;

    // variable
    protected int m_itemLevel;

    /// <summary>
    /// Only the expandable row's setup runs here, so the row starts in the CLOSED state.
    /// </summary>
    protected override void Init()
    {
        base.Init();
    }
    
    // as type determines the type How the pricetext should change
    // 0 is simple pricetext display
    // 1 display unlock condition ~ rank, 
    // 2 display max 
    protected void updatePriceText(int _type, PriceStruct _price = default(PriceStruct), int _lvl = -1)
    {
        // A _type other than 0, 1 or 2 changes nothing. Only the max layout shows
        // m_maxLevelDisplayObject, and both non-price layouts hide the price icon.
        if(_type == 2)
        {
            m_priceText.anchor = m_maxTextAnchor;
            m_priceText.color = MonoSingleton<ColorSetting>.Instance.getColor(m_maxTextColor);
            m_priceText.transform.localPosition = m_maxTextPos;
            m_priceText.text = Language.Get("UI_MAX");
            
            m_maxLevelDisplayObject.SetActive(true);
            m_priceIcon.gameObject.SetActive(false);
        }
        else if(_type == 1)
        {
            m_priceText.anchor = m_unlockTextAnchor;
            m_priceText.color = MonoSingleton<ColorSetting>.Instance.getColor(m_unlockTextColor);
            m_priceText.transform.localPosition = m_unlockTextPos;
            // With _lvl 3 the label reads the localized rank word, a space and "3". If _lvl is not
            // passed, its default of -1 is printed.
            m_priceText.text = Language.Get("UI_RANK") + " " + _lvl.ToString();
            
            m_maxLevelDisplayObject.SetActive(false);
            m_priceIcon.gameObject.SetActive(false);
        }
        else if(_type == 0)
        {
            m_priceText.anchor = m_normalTextAnchor;
            m_priceText.color = MonoSingleton<ColorSetting>.Instance.getColor(m_normalTextColor);
            m_priceText.transform.localPosition = m_normalTextPos;
            // N0 adds group separators and drops decimals under the current culture. For example,
            // 12500 becomes 12,500 in English.
            m_priceText.text = _price.amount.ToString("N0");
            // Of the three branches, only this one calls Commit on the text mesh after setting its
            // text.
            m_priceText.Commit();
            
            m_maxLevelDisplayObject.SetActive(false);
            m_priceIcon.gameObject.SetActive(true);
            // The icon's sprite name is looked up from the price's currency type.
            m_priceIcon.SetSprite(GameSystem.getPriceIconNameFromType(_price.type));
        }
    }

    // update the lvl indicator
    protected void updateLevelIndicator()
    {
        // Lamp i is lit when i is below m_itemLevel. So level 2 lights lamps 0 and 1, and a level
        // of 0 or -1 lights none.
        for(int i=0; i<m_itemLevelIndicator.Length; i++)
        {
            m_itemLevelIndicator[i].SetSprite(GameSystem.Instance.GetLamp1(i < m_itemLevel));
        }

        // The pointer goes over the lamp at index m_itemLevel, clamped to 0..4. Level 2 points at
        // the third lamp, level 5 stays on index 4 and -1 stays on index 0. Only x changes, and y
        // and z keep the pointer's own values.
        int lampIndex = Mathf.Clamp(m_itemLevel, 0, MAX_LEVEL - 1);
        m_descPointer.transform.position = new Vector3(m_itemLevelIndicator[lampIndex].transform.position.x,
                                                    m_descPointer.transform.position.y,
                                                    m_descPointer.transform.position.z);
    }

    protected void SetIsNew(bool isNew)
    {
        // Without an assigned tag object the call does nothing.
        if(m_newTag != null)
            m_newTag.SetActive(isNew);
    }
 

    /// <summary>
    /// NONE maps to 0 and LEVEL_1..LEVEL_5 map to 1..5. LOCKED and any other value give -1, which
    /// updateLevelIndicator shows as no lit lamps.
    /// </summary>
    protected int getItemLevelFromPowerLevel(PowerLevel _lvl)
    {
        int _newLvl = 0;
        switch (_lvl)
        {
            case GlobalDefination.PowerLevel.NONE:
                _newLvl = 0;
                break;
            case GlobalDefination.PowerLevel.LEVEL_1:
                _newLvl = 1;
                break;
            case GlobalDefination.PowerLevel.LEVEL_2:
                _newLvl = 2;
                break;
            case GlobalDefination.PowerLevel.LEVEL_3:
                _newLvl = 3;
                break;
            case GlobalDefination.PowerLevel.LEVEL_4:
                _newLvl = 4;
                break;
            case GlobalDefination.PowerLevel.LEVEL_5:
                _newLvl = 5;
                break;
            case GlobalDefination.PowerLevel.LOCKED:
            default:
                _newLvl = -1;
                break;
        }
        return _newLvl;
    }

    /// <summary>
    /// NONE and LOCKED both advance to LEVEL_1. LEVEL_5, which has no next step, and any unlisted
    /// value fall through to NONE.
    /// </summary>
    protected PowerLevel getNextItemLevel(PowerLevel _lvl)
    {
        switch(_lvl)
        {
            case GlobalDefination.PowerLevel.NONE:
            case GlobalDefination.PowerLevel.LOCKED:
                return GlobalDefination.PowerLevel.LEVEL_1;

            case GlobalDefination.PowerLevel.LEVEL_1:
                return GlobalDefination.PowerLevel.LEVEL_2;
                
            case GlobalDefination.PowerLevel.LEVEL_2:
                return GlobalDefination.PowerLevel.LEVEL_3;
                
            case GlobalDefination.PowerLevel.LEVEL_3:
                return GlobalDefination.PowerLevel.LEVEL_4;
                
            case GlobalDefination.PowerLevel.LEVEL_4:
                return GlobalDefination.PowerLevel.LEVEL_5;
        }
        return GlobalDefination.PowerLevel.NONE;
    }
}
