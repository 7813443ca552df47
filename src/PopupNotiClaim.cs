/*
 * Popup that reports accumulated coins. On click or back press it opens an unlock popup showing
 * the amount, credits the gold bank, zeroes the count and closes.
 */
using UnityEngine;

public class PopupNotiClaim : PopupBase {

	public tk2dTextMesh m_popMsg;

	private int m_notiCoinCount;

    public PopupNotiClaim() {}

    public void setNotiClaimInfo(int _notiCount) {
        m_notiCoinCount = _notiCount;
        Util.Settk2dTextMesh(m_popMsg, string.Format(Language.Get("UI_NOTI_MSG", "in_game"), _notiCount));
    }

	protected virtual void onClicked() {
		UnlockIAP popUnlock = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
		popUnlock.setMoney(GlobalDefination.MissionRewardType.COIN, m_notiCoinCount);

		// add money to in game coin bank.
		GameSystem.AddGoldToGoldBank(m_notiCoinCount, true);

		// reset for next growing bank
		m_notiCoinCount = 0;

		CloseThePop();
	}

	/// <summary>
	/// Back press claims the coins like a click, instead of the base close.
	/// </summary>
	public override void OnBackPressed() {
		onClicked();
	}
}
