/*
 * Fills a card panel's title, description, grade text and image from a CardData, looked up by id
 * through CardSystem when an id is given. Text comes from the "chips" language table: the title
 * key is the id, and the description key adds "_desc", so "card_a" reads "card_a_desc". The
 * greyscale overload shows the id + "_grey" sprite and the UI_UNKNOWN text instead of the
 * description.
 */
using UnityEngine;

public class CardInfoUI : MonoBehaviour
{
    public tk2dTextMesh m_cardInfoTitleText;
    public tk2dTextMesh m_cardInfoDescText;
    public tk2dTextMesh m_cardInfoGradeText;
    public tk2dSprite m_cardInfoImg;

    public void setCardInfo(string id)
    {
        setCardInfo(MonoSingleton<CardSystem>.Instance.getCardFromId(id));
    }

    public void setCardInfo(CardData data)
    {
        // The data is used without a null check, so an id that CardSystem cannot resolve fails
        // here.
        Util.Settk2dTextMesh(m_cardInfoTitleText, Language.Get(data.id, "chips"));
        Util.Settk2dTextMesh(m_cardInfoDescText, Language.Get(data.id + "_desc", "chips"));
        Util.Settk2dTextMesh(m_cardInfoGradeText, MonoSingleton<CardSystem>.Instance.getGradeText(data.grade));
        m_cardInfoImg.SetSprite(data.id);
    }

    public void setCardInfo(string id, bool isGreyScale)
    {
        setCardInfo(MonoSingleton<CardSystem>.Instance.getCardFromId(id), isGreyScale);
    }

    public void setCardInfo(CardData data, bool isGreyScale)
    {
        Util.Settk2dTextMesh(m_cardInfoTitleText, Language.Get(data.id, "chips"));
        Util.Settk2dTextMesh(m_cardInfoGradeText, MonoSingleton<CardSystem>.Instance.getGradeText(data.grade));
        // Locked cards keep their title and grade visible but hide the description and use the
        // grey sprite.
        if (isGreyScale)
        {
            m_cardInfoImg.SetSprite(data.id + "_grey");
            Util.Settk2dTextMesh(m_cardInfoDescText, Language.Get("UI_UNKNOWN"));
        }
        else
        {
            m_cardInfoImg.SetSprite(data.id);
            Util.Settk2dTextMesh(m_cardInfoDescText, Language.Get(data.id + "_desc", "chips"));
        }
    }
}
