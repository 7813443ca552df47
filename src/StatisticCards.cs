using UnityEngine;

/// <summary>
/// The cards a score was made with, one slot each; a slot without a card ("-1") is hidden.
/// </summary>
public class StatisticCards : MonoBehaviour
{
	public tk2dBaseSprite[] m_cards;

	public void setCards(string[] _cards)
	{
		for(int i = 0; i < m_cards.Length; i++)
		{
			bool hasCard = _cards != null && i < _cards.Length && _cards[i] != "-1";
			m_cards[i].gameObject.SetActive(hasCard);
			if(hasCard)
			{
				m_cards[i].SetSprite(_cards[i]);
			}
		}
	}

	public void setEmpty()
	{
		setCards(null);
	}
}
