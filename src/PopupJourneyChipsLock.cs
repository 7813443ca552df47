/*
 * Shows the cards a journey level lock requires and lets the player pay them. setLock counts
 * copies per card id, and updateStatus fills one slot per required copy. A click pays the cards
 * and closes the popup, or else opens a buy-card popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupJourneyChipsLock : PopupBase
{
	public ChipsLock[] m_chipsLocks;
	public GlobalDefination.onVoidFunction m_onChipsRemovedEvent;

	protected ChipsLockLevel m_currentLockData;
	protected bool m_applicable;
	protected Dictionary<string, int> m_cardPairs;

	public void setLock(GlobalDefination.JourneyLevelLock _lock) {
		m_currentLockData = MonoSingleton<JourneySystem>.Instance.getChipsLockLevel(_lock);

		// Groups repeated ids, e.g. chips {a, b, a} become {a: 2, b: 1}.
		string[] keys = m_currentLockData.Chips;
		m_cardPairs = new Dictionary<string, int>();
		for (int i = 0; i < keys.Length; i++) {
			if (m_cardPairs.ContainsKey(keys[i])) {
				m_cardPairs[keys[i]] ++;
			}
			else{
				m_cardPairs.Add(keys[i], 1);
			}
		}

		updateStatus();
	}

	private void updateStatus() {
		// Hides the player info bar while the lock is shown; it is tweened back in before the buy
		// popup opens.
		if (Singleton<PlayerGameInfoUI>.Instance.m_isShown) {
			Singleton<PlayerGameInfoUI>.Instance.TweenOut(0.3f, 1f);
		}

		bool isFound;
		int index = 0;
		m_applicable = true;
		int stock;
		foreach (KeyValuePair<string, int> pair in m_cardPairs) {
			isFound = MonoSingleton<CardSystem>.Instance.getCardIsFound(pair.Key);
			stock = MonoSingleton<CardSystem>.Instance.getCardAmount(pair.Key);
			// Each required copy uses up one owned copy. With 1 owned and 2 needed, the first slot
			// shows owned (stock 0) and the second missing (stock -1). One missing copy clears
			// m_applicable. index fills m_chipsLocks in dictionary order, one slot per copy.
			for(int i = 0; i < pair.Value; i ++) {
				stock --;
				if (stock >= 0) {
					m_chipsLocks[index].setCardId(pair.Key, true, isFound);
				}
				else {
					m_chipsLocks[index].setCardId(pair.Key, false, isFound);
					if (m_applicable) {
						m_applicable = false;
					}
				}
				index ++;
			}
		}
	}

	private void OnButtonClicked() {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		if (m_applicable) {
			foreach (KeyValuePair<string, int> pair in m_cardPairs) {
				MonoSingleton<CardSystem>.Instance.deductCardAmount(pair.Key, pair.Value);
			}

			if (m_onChipsRemovedEvent != null) {
				m_onChipsRemovedEvent();
			}

			GameSystem.Instance.GameSave.SaveGame();

			CloseThePop();
		}
		else {
			Singleton<PlayerGameInfoUI>.Instance.TweenIn(0.3f, 0f);
			PopupBuyCard popBuyCard = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_CARD, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupBuyCard;
			popBuyCard.setTitle(Language.Get("POP_TITLE_NO_CARD"));
			// Bought cards are added and saved. Closing the buy popup reruns updateStatus, so the
			// slots and m_applicable reflect the new stock.
			popBuyCard.m_onSuccessPurchaseCards += onSuccessPurchaseCards;
			popBuyCard.m_onCloseCallback += updateStatus;
		}
	}

	private void onSuccessPurchaseCards(CardData[] cards) {
		for (int i = 0; i < cards.Length; i++) {
			MonoSingleton<CardSystem>.Instance.addCardAmount(cards[i].id, 1);
		}
		GameSystem.Instance.GameSave.SaveGame();
	}
}
