using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cards the player owns, in two rows: the actives and the passives, each in the catalogue's
/// order. A tap on a card opens its info, where copies are sold; the popup tells the row the new
/// count, and a card sold out leaves its row.
/// </summary>
public class CardInventory : MonoBehaviour
{
	public CardItem m_itemPrefab;
	public Transform m_activeList;
	public Transform m_passiveList;
	public float m_itemSpacing = 1.2f;

	protected List<CardItem> m_items = new List<CardItem>();

	void Start()
	{
		CardSystem cards = MonoSingleton<CardSystem>.Instance;
		foreach (CardData card in cards.getAllCardsInfoInOrder())
		{
			int amount = cards.getCardAmount(card.id);
			if (amount <= 0)
				continue;
			CardItem item = Instantiate(m_itemPrefab);
			item.name = card.id;
			item.gameObject.SetActive(true);
			item.m_transform.SetParent(card.active ? m_activeList : m_passiveList, false);
			item.setCardData(card);
			item.setAmount(amount);
			item.updateNewTag();
			item.setIndex(m_items.Count);
			item.m_onClickHandler += onItemClicked;
			m_items.Add(item);
		}
		placeItems(m_activeList);
		placeItems(m_passiveList);
	}

	void onItemClicked(int _index)
	{
		PopupCardInfo pop = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.CARD_INFO, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupCardInfo;
		pop.setId(m_items[_index].Id);
	}

	public void onSucessSellActive(string _id, int _amount)
	{
		onSucessSell(_id, _amount, m_activeList);
	}

	public void onSucessSellPassive(string _id, int _amount)
	{
		onSucessSell(_id, _amount, m_passiveList);
	}

	void onSucessSell(string _id, int _amount, Transform _list)
	{
		CardItem item = m_items.Find(i => i.Id == _id);
		item.setAmount(_amount);
		if (_amount <= 0)
		{
			item.gameObject.SetActive(false);
			placeItems(_list);
		}
	}

	// Side by side from the row's start; a card sold out keeps no place.
	void placeItems(Transform _list)
	{
		int place = 0;
		foreach (CardItem item in m_items)
		{
			if (item.m_transform.parent == _list && item.gameObject.activeSelf)
				item.m_transform.localPosition = new Vector3(place++ * m_itemSpacing, 0f, 0f);
		}
	}
}
