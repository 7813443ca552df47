/*
 * Shows one card cell in the collection. It checks whether the card has been found, picks the
 * normal or "_grey" sprite and a matching text colour, and prints how often the card was used. A
 * click passes the stored card and its found flag to m_onClickedAction.
 */
using UnityEngine;

public class CollectionCardItem : MonoBehaviour
{
	public tk2dBaseSprite m_sprite;
	public tk2dTextMesh m_txtUsed;
    public System.Action<CardData, bool> m_onClickedAction;
    protected bool m_isFound;
    protected CardData m_data;

    /// <summary>
    /// Resolves the id through CardSystem and then takes the same path as the CardData overload.
    /// </summary>
    public void setCardInfo(string id)
    {
        setCardInfo(MonoSingleton<CardSystem>.Instance.getCardFromId(id));
    }

    public void setCardInfo(CardData data)
    {
        m_data = data;
        // The flag is cached so a click reports the state as it was when the info was set.
        m_isFound = MonoSingleton<CardSystem>.Instance.getCardIsFound(m_data.id);
        if (m_isFound)
        {
            m_sprite.SetSprite(m_data.id);
            m_txtUsed.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.COLLECTION_CHIP_FOUND_COLOR);
        }
        else
        {
            m_sprite.SetSprite(m_data.id + "_grey");
            m_txtUsed.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.COLLECTION_CHIP_NOTFOUND_COLOR);
        }
        // "N0" adds group separators, for example 12345 becomes "12,345" in an en-US culture.
        Util.Settk2dTextMesh(m_txtUsed, string.Format(Language.Get("UI_CARD_USED"), MonoSingleton<CardSystem>.Instance.getCardUsedAmount(m_data.id).ToString("N0")));
    }

    private void OnCardClicked()
    {
        if(m_onClickedAction!= null)
        {
            m_onClickedAction(m_data, m_isFound);
        }
    }
}
