/*
 * Offers a reward for watching a video ad. ReadyThePop rolls a random reward kind and amount from
 * FreeItemSystem and shows its sprite and count. Watch plays the ad, a finished video reveals
 * Claim, and Claim pays the reward and saves. m_callback, set through setCallback, is invoked once
 * with true when the ad starts or with false on decline, then cleared. Declining and claiming each
 * send an analytics event tagged with the reward kind and amount.
 */
using UnityEngine;
using System.Collections;

public class PopupVideoAds : PopupBase
{
	public tk2dBaseSprite m_rewardPic;
	public tk2dTextMesh m_rewardAmount;

	public string m_chipStr;
	public string m_gemStr;
	public string m_coinStr;

	public GameObject m_btnNo;
	public GameObject m_btnWatch;
	public GameObject m_btnClaim;

	/// <summary>
	/// Reward kind from randomFlyingRobotReward: -1 gem, 0 coin, 1 chip. Any other value shows no
	/// sprite and pays nothing.
	/// </summary>
	protected int m_type;
	protected int m_amount;
	protected bool m_isMapMenu;
	protected GlobalDefination.onBoolFunction m_callback;

	public override void ReadyThePop()
	{
		base.ReadyThePop();
		m_type = MonoSingleton<FreeItemSystem>.Instance.randomFlyingRobotReward(out m_amount);
		setContent();
	}

	public void setCallback(bool _isMapMenu, GlobalDefination.onBoolFunction _callback)
	{
		m_isMapMenu = _isMapMenu;
		m_callback = _callback;
	}

	private void setContent()
	{
		switch (m_type)
		{
		case -1: //gem
			m_rewardPic.SetSprite(m_gemStr);
			break;
		case 0: //coin
			m_rewardPic.SetSprite(m_coinStr);
			break;
		case 1: //chip
			m_rewardPic.SetSprite(m_chipStr);
			break;
		}

		// For example, 1500 shows as "x 1,500" in an English culture.
		m_rewardAmount.text = string.Format("x {0}", m_amount.ToString("N0"));
	}

	/// <summary>
	/// Gems and coins are banked and announced with a queued popup, while chips generate free cards
	/// with no popup. The tag joins the kind and the formatted amount, for example COIN_1,500.
	/// </summary>
	private void paidReward()
	{
		string GA_Cat = "VIDEO_ROBOT";
		string GA_Act = "YES";
		string GA_Tag = string.Empty;
		
		switch (m_type)
		{
		case -1: //gem
			GameSystem.AddGemToGemBank(m_amount, true);
			UnlockIAP popGem = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
			popGem.setMoney(GlobalDefination.MissionRewardType.GEM, m_amount);
			GA_Tag = "GEM_" + m_amount.ToString("N0");
			break;
		case 0: //coin
			GameSystem.AddGoldToGoldBank(m_amount, true);
			UnlockIAP popCoin = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
			popCoin.setMoney(GlobalDefination.MissionRewardType.COIN, m_amount);
			GA_Tag = "COIN_" + m_amount.ToString("N0");
			break;
		case 1: //chip
			MonoSingleton<CardSystem>.Instance.generateFreeCard(m_amount);
			GA_Tag = "CARD_" + m_amount.ToString("N0");
			break;
		}

		//GA PART — YES
		GAAgent.Instance.sendEvent(GA_Cat, GA_Act, GA_Tag, 1);	
	}

	/// <summary>
	/// Closes first, then reports the decline and passes false to the caller once. It also serves
	/// as the fallback when no video is available or the video fails.
	/// </summary>
	private void onNoClicked()
	{
		CloseThePop();

		//GA PART — NO
		string GA_Cat = "VIDEO_ROBOT";
		string GA_Act = "NO";
		string GA_Tag = string.Empty;

		switch (m_type)
		{
		case -1: //gem
			GA_Tag = "GEM_" + m_amount.ToString("N0");
			break;
		case 0: //coin
			GA_Tag = "COIN_" + m_amount.ToString("N0");
			break;
		case 1: //chip
			GA_Tag = "CARD_" + m_amount.ToString("N0");
			break;
		}
		
		GAAgent.Instance.sendEvent(GA_Cat, GA_Act, GA_Tag, 1);

		if (m_callback != null)
		{
			m_callback(false);
			m_callback = null;
		}
	}

	private void onWatchClicked()
	{
		StartCoroutine(onWatchClickedCoroutine());
	}

	/// <summary>
	/// showVideoAds returns whether an ad started. If it did, input stays off until onVideoPlayed,
	/// the caller is told true, and Watch and No are hidden after the frame ends. Otherwise a
	/// dialog is shown with onNoClicked as its callback.
	/// </summary>
	IEnumerator onWatchClickedCoroutine()
	{
		if (GoogleAdsAgent.Instance.showVideoAds(onVideoPlayed))
		{
			tk2dUIManager.Instance.InputEnabled = false;

			if (m_callback != null)
			{
				m_callback(true);
				m_callback = null;
			}

			yield return new WaitForEndOfFrame();
			m_btnWatch.SetActive(false);
			m_btnNo.SetActive(false);
		} else {
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"), onNoClicked, true);
		}
	}

	/// <summary>
	/// Turns input back on. Success shows Claim; failure runs the decline path, where the callback
	/// was already cleared, so it is not called again.
	/// </summary>
	private void onVideoPlayed(bool success)
	{
		tk2dUIManager.Instance.InputEnabled = true;
		if (success)
		{
			m_btnClaim.SetActive(true);
		} else {
			onNoClicked();
		}
	}

	/// <summary>
	/// Pays the reward, saves the game, tweens in the main menu info bar with 0.2, and then closes.
	/// </summary>
	private void onClaimClicked()
	{
		paidReward();
		GameSystem.Instance.GameSave.SaveGame();
		Singleton<PlayerGameInfoUI>.Instance.TweenInMainMenu(0.2f);
		CloseThePop();
	}

	/// <summary>
	/// Back declines while No is still shown. Once No is hidden, Back runs the claim path.
	/// </summary>
	public override void OnBackPressed()
	{
		if (m_btnNo.activeSelf)
		{
			onNoClicked();
		} else {
			onClaimClicked();
		}
	}
}
