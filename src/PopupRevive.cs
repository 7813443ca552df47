/*
 * A revive offer that pauses the game and lets the player pay gems, watch a video ad (first revive
 * only) or cancel. m_acceptCancelInput gates every choice: it is cleared while a choice is in
 * progress and set again only once no unlock popup is still appearing. TerminatePop then either
 * runs a ready countdown and calls the success callback, or calls the cancel callback and resumes
 * at once.
 */
using UnityEngine;

public class PopupRevive : PopupBase {
	
	System.Action m_successCallback, m_cancelCallback;
	private bool m_revive, m_acceptCancelInput;

	public tk2dSlicedSprite m_popUpBackground;
	public tk2dTextMesh m_reviveValueText;
	private GameObject m_readyCounter;
	private int m_reviveValue, m_revivePair;
	public tk2dUIItem m_reviveButton, m_videoButton;


	void ReviveNow(){
		if( m_acceptCancelInput ){
			m_acceptCancelInput = false;

			// Recovers the price that SetReviveTime stored doubled in m_revivePair.
			m_reviveValue = m_revivePair/2;

			if( GameDataManager.isEnoughGem( m_reviveValue ) ){
				GameSystem.BuyItemWithGameGem( m_reviveValue, false );
				m_revive = true;
				CloseThePop();
			}else{
				// When the player is short of gems, the gem shop opens, and input is re-enabled
				// through OnAppearingDone once the unlock popups finish appearing.
				PopUpNoEnough gemShop = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_GEM,GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopUpNoEnough;
				gemShop.m_consumableType[0] = ShopPremiumType.GEM_PACK_1;
				Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent += OnAppearingDone;
			}
		}
	}

	void VideoNow(){
		if( m_acceptCancelInput ){
			// Input is locked only if the ad actually starts; onVideoAdsReturn unlocks it and then
			// either revives or lets the player choose again.
			if( GoogleAdsAgent.Instance.showVideoAds( onVideoAdsReturn ) ){
				tk2dUIManager.Instance.InputEnabled = false;
				m_acceptCancelInput = false;
			}else{
				PluginAgent.Instance.callDialogBox(string.Empty,Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"), null, true  );
			}
		}
	}

	private void onVideoAdsReturn( bool _success ){

		tk2dUIManager.Instance.InputEnabled = true;

		if( _success ){
			m_revive = true;
			CloseThePop();
		}else{
			m_acceptCancelInput = true;
		}
	}
	
	
	void CancelRevive(){
		Debug.Log("CancelRevive : "+m_acceptCancelInput);

		if( m_acceptCancelInput ){
			m_acceptCancelInput = false;
			m_revive = false;
			m_reviveButton.GetComponent<Collider>().enabled = false;
			CloseThePop();
		}

	}

	public override void OnBackPressed(){
		Debug.Log("OnBackPressed");
		CancelRevive();
	}
	
	override protected void TerminatePop(){
		base.TerminatePop();
		if( m_revive ){
			m_readyCounter = Instantiate(MonoSingleton<PrefabManager>.Instance.m_readyCounter);
			m_readyCounter.GetComponent<ReadyCounter>().m_onTimeUpCallback += OnCounterTimeUp;
			MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive(true);
		}else{
			if( m_cancelCallback != null ){
				m_cancelCallback();
			}				
			GameSystem.setResume(true);
		}
	}


	override protected void OnAppearingDone(){
		base.OnAppearingDone();
		if( !Singleton<UnlockSystem>.Instance.HasAnyPopAppear() ){
			Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent -= OnAppearingDone;
			m_acceptCancelInput = true;
		}
	}

	override protected void  onHidePop(){
		base.onHidePop();
		m_acceptCancelInput = false;
	}
	
	override protected void OnShowActivePop(){
		base.OnShowActivePop();
		m_revive = false;
		GameSystem.setPause(true);
	}
	
	public void SetCallback( System.Action success, System.Action cancel ){
		m_successCallback = success;
		m_cancelCallback = cancel;
	}

	public void SetReviveTime( int _time ){
		// The price grows with the revive count and is capped; for example, _time 2 gives 3 ×
		// REVIVE_GEM_FACTOR unless that exceeds REVIVE_MAX_GEM.
		m_reviveValue = (_time+1)*GlobalDefination.REVIVE_GEM_FACTOR;

		if( m_reviveValue > GlobalDefination.REVIVE_MAX_GEM ){
			m_reviveValue = GlobalDefination.REVIVE_MAX_GEM;
		}

		Util.Settk2dTextMesh( m_reviveValueText,m_reviveValue.ToString());
		m_revivePair = m_reviveValue*2;
		
		if( _time == 0 ){ //free revive

			// The video button appears only on the first revive and only when a video is ready.
			// The background grows to 535×380 and the revive button moves up 0.5 units to make
			// room.
			if( GoogleAdsAgent.Instance.isVideoAvailable() ){
				m_videoButton.gameObject.SetActive(true);
				m_popUpBackground.dimensions = new Vector2(535,380);
				m_reviveButton.gameObject.transform.Translate(new Vector3(0,0.5f,0));
			}
			
		}else{
			m_videoButton.gameObject.SetActive(false);
		}
		
	}

	public void SetReviveValue( int gem ){
		m_reviveValue = gem;
		Util.Settk2dTextMesh (m_reviveValueText, gem.ToString());
	}
	
	/// <summary>
	/// Resumes play after the countdown, then tells the caller the revive succeeded.
	/// </summary>
	void OnCounterTimeUp(){
		Destroy(m_readyCounter);
		GameSystem.setResume(true);
		MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive(false);

		if( m_successCallback != null ){
			m_successCallback();
		}

	}	
	
}
