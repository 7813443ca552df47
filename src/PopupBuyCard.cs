using System;
using UnityEngine;

/// <summary>
/// The card packs for sale, when cards are short: a tap on a pack buys it with the bank (a short bank
/// opens its own buy popup), shows the cards drawn and hands them to m_onSuccessPurchaseCards, which
/// keeps them.
/// </summary>
public class PopupBuyCard : PopupBase
{
	public tk2dTextMesh m_title;
	/// <summary>
	/// One button a pack, in the shop's order, each with its label.
	/// </summary>
	public tk2dUIItem[] m_packButtons;
	public Action<CardData[]> m_onSuccessPurchaseCards;

	public override void ReadyThePop()
	{
		base.ReadyThePop();
		ShopCardData[] packs = MonoSingleton<ShopSystem>.Instance.CardShopItemDatas;
		for (int i = 0; i < m_packButtons.Length; i++)
		{
			Util.Settk2dTextMesh(m_packButtons[i].GetComponentInChildren<tk2dTextMesh>(true), Language.Get(packs[i].type.ToString(), "shop") + " " + packs[i].price.amount.ToString("N0"));
		}
	}

	public void setTitle(string _text)
	{
		Util.Settk2dTextMesh(m_title, _text);
	}

	void onPackClicked(tk2dUIItem _button)
	{
		ShopCardData pack = MonoSingleton<ShopSystem>.Instance.CardShopItemDatas[Array.IndexOf(m_packButtons, _button)];
		CardData[] cards = MonoSingleton<ShopSystem>.Instance.buyCardPack(pack);
		if (cards == null)
			return;
		if (m_onSuccessPurchaseCards != null)
			m_onSuccessPurchaseCards(cards);
		CloseThePop();
	}
}
