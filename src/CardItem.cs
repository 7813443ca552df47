using System;
using UnityEngine;

/// <summary>
/// A card's item in a list or a slot: the card's art on its dim button, how many are owned, a tag
/// while the card is new. "-1" is an empty slot. A tap on its UI item hands the item's index to
/// m_onClickHandler.
/// </summary>
[RequireComponent(typeof(tk2dUIItem), typeof(BoxCollider))]
public class CardItem : MonoBehaviour
{
	public const string EMPTY_ID = "-1";
	public const string EMPTY_SPRITE = "ui_card_empty";

	public tk2dUIDimItem m_dimItem;
	public tk2dTextMesh m_amountText;
	public GameObject m_newTag;
	public Action<int> m_onClickHandler;

	public CardData m_cardData { get; private set; }
	public Transform m_transform { get; private set; }
	public string Id { get; private set; }
	protected int m_index;

	void Awake()
	{
		m_transform = transform;
	}

	public void setIndex(int _index)
	{
		m_index = _index;
	}

	public void setId(string _id)
	{
		if (_id == EMPTY_ID)
		{
			Id = _id;
			m_cardData = null;
			m_dimItem.GetComponent<tk2dSprite>().SetSprite(EMPTY_SPRITE);
			m_newTag.SetActive(false);
		}
		else
		{
			setCardData(MonoSingleton<CardSystem>.Instance.getCardFromId(_id));
		}
	}

	public void setCardData(CardData _data)
	{
		m_cardData = _data;
		Id = _data.id;
		m_dimItem.GetComponent<tk2dSprite>().SetSprite(_data.id);
	}

	public void setAmount(int _amount)
	{
		Util.Settk2dTextMesh(m_amountText, "x" + _amount);
	}

	public void updateNewTag()
	{
		m_newTag.SetActive(MonoSingleton<CardSystem>.Instance.isCardNew(Id));
	}

	/// <summary>
	/// An unavailable card is held dim and takes no taps.
	/// </summary>
	public void setAvailable(bool _available)
	{
		if (_available)
			m_dimItem.releaseDim();
		else
			m_dimItem.setDim();
		GetComponent<Collider>().enabled = _available;
	}

	void onClicked()
	{
		if (m_onClickHandler != null)
			m_onClickHandler(m_index);
	}
}
