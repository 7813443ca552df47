/*
 * Sets up one mission row with fish card sprites and a rarity tag. SetRarity picks a tag sprite
 * and two localized strings for each rarity, then writes the description through SetDesc.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#region Mission List
public class MissionListRowItem : MonoBehaviour
{
    public List<MissionFishCard> m_totalCard;
    public tk2dBaseSprite m_tagSprite;
    public tk2dTextMesh m_tagText;
    public tk2dTextMesh m_descText;

    public void SetFishSprite(tk2dSpriteCollectionData data, params string[] fishSprites)
    {
        // Card i gets sprite i. More names than cards throws, while fewer names leave the
        // remaining cards untouched.
        for(int i = 0; i < fishSprites.Length; i++)
            m_totalCard[i].SetFishSprite(data, fishSprites[i]);       
    }

    protected void SetDesc(string desc)
    {
        Util.Settk2dTextMesh(m_descText, desc);
    }

    public void SetRarity(GlobalDefination.FishRarity rarity)
    {
        // Rarities other than these three change nothing and leave the previous tag and
        // description in place.
        switch (rarity)
        {
            case GlobalDefination.FishRarity.RARE:
                m_tagSprite.SetSprite("ui_tag_03");
                Util.Settk2dTextMesh(m_tagText, Language.Get("UI_TAG_RARE"));
                SetDesc(Language.Get("MISSION_MSG_RARE"));
                break;
            case GlobalDefination.FishRarity.SPECIAL:
                m_tagSprite.SetSprite("ui_tag_02");
                Util.Settk2dTextMesh(m_tagText, Language.Get("UI_TAG_SPECIAL"));
                SetDesc(Language.Get("MISSION_MSG_SPECIAL"));
                break;
            case GlobalDefination.FishRarity.UNIQUE:
                m_tagSprite.SetSprite("ui_tag_04");
                Util.Settk2dTextMesh(m_tagText, Language.Get("UI_TAG_UNIQUE"));
                SetDesc(Language.Get("MISSION_MSG_UNIQUE"));
                break;
        }
    }
}
#endregion
