/*
 * Shows one card's details, owned amount and sell price, and sells one copy per click. setId loads
 * the card data, then fills the amount and price. Each sale adds gold, removes a copy, refreshes
 * the count and reports it to the card inventory. It also marks the popup changed, so closing
 * saves the game once.
 */
using UnityEngine;

public class PopupCardInfo : PopupBase {

	public CardInfoUI m_info;

	public tk2dUIDimItem m_btnSellDimItem;
	public Collider m_btnSellCollider;

	public tk2dTextMesh m_txtAmount;
	public tk2dTextMesh m_txtSellPrice;

	public ParticleSystem m_particleSystem;

	protected bool m_hasChanged = false;
	protected CardData m_cardData;
	protected int m_sellPrice;

	public override void ReadyThePop() {
		base.ReadyThePop ();
		m_hasChanged = false;
	}

	public void setId(string id) {
		m_cardData = CardSystem.Instance.getCardFromId(id);
		m_info.setCardInfo(m_cardData);

		updateAmount ();
		updateSellPrice();
	}

	private void updateSellPrice() {
		// For example, a grade 3 active card sells for SELL_BASIC_PRICE × 3 × SELL_ACTIVE_MUL. The
		// price is shown with group separators.
		m_sellPrice = GlobalDefination.SELL_BASIC_PRICE;
		m_sellPrice *= m_cardData.grade;
		if (m_cardData.active) {
			m_sellPrice *= GlobalDefination.SELL_ACTIVE_MUL;
		}
		m_txtSellPrice.text = m_sellPrice.ToString("N0");
	}

	private void updateAmount(bool _inform = false) {
		int amount = MonoSingleton<CardSystem>.Instance.getCardAmount(m_cardData.id);
		m_txtAmount.text = amount.ToString();
		// At zero copies the sell button is disabled and dimmed; nothing in this class turns it
		// back on.
		if (amount <= 0) {
			m_btnSellCollider.enabled = false;
			m_btnSellDimItem.setDim();
		}

		if (_inform) {
			if (m_cardData.active) {
				MonoSingleton<MainMenuControl>.Instance.m_cardInventory.onSucessSellActive(m_cardData.id, amount);
			}
			else {
				MonoSingleton<MainMenuControl>.Instance.m_cardInventory.onSucessSellPassive(m_cardData.id, amount);
			}
		}
	}

	void onSellClicked () {
		// Repeats the stock check, so a click at zero copies does nothing.
		if (CardSystem.Instance.getCardAmount(m_cardData.id) > 0) {
			m_particleSystem.Emit(6);
			GameSystem.AddGoldToGoldBank(m_sellPrice, true);
			CardSystem.Instance.deductCardAmount(m_cardData.id, 1);
			updateAmount(true);
			m_hasChanged = true;

			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_GOLD_FISH_COLLECT);
		}
	}

	public override void CloseThePop() {
		base.CloseThePop();
		if (m_hasChanged) {
			GameSystem.Instance.GameSave.SaveGame();
		}
	}
}
