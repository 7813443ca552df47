/*
 * A popup that hands out a free card pack. setCardType loads the pack's shop data into m_data and
 * fills in the display, so it must run before a click. A click, or the back button, draws the
 * cards, adds them to the player's collection, saves the game and closes the popup.
 */
using UnityEngine;

public class PopupFreeCard : PopupBase {

	public tk2dSprite m_shopIcon;
	public tk2dTextMesh m_shopTitle, m_shopMsg, m_popTitle;
	protected ShopCardData m_data;

	public void setPopTitle( string _text ){
		Util.Settk2dTextMesh(m_popTitle, _text);
	}

	public void setCardType( ShopCardType _cardType ){
		m_data = MonoSingleton<ShopSystem>.Instance.getCardDataFromType(_cardType);

		m_shopIcon.SetSprite(m_data.sprite_name);
		Util.Settk2dTextMesh(m_shopTitle, Language.Get(_cardType.ToString(), "shop"));
		Util.Settk2dTextMesh(m_shopMsg,  string.Format(Language.Get("UI_CARD_AMOUNT"), m_data.total_card.ToString()));
	}


	protected virtual void onClicked(){

		CardData[] buyCards;

		if( m_data.type == ShopCardType.INTRO_FREE ){
			buyCards = MonoSingleton<CardSystem>.Instance.getIntroFreeCards();
		}else{
			// Random.Range with ints excludes its upper bound, so the +1 makes each count run from
			// min to max inclusive; for example, min_active 1 and max_active 3 give 1, 2 or 3.
			int numActive = Random.Range(m_data.min_active, m_data.max_active+1);
			int numB = Random.Range(m_data.min_B, m_data.max_B+1);
			int numA = Random.Range(m_data.min_A, m_data.max_A+1);

			buyCards = MonoSingleton<CardSystem>.Instance.buyCards(m_data.total_card, numActive, numA, numB);
		}

		UnlockCards pop = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD,GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER ) as UnlockCards;
		
		pop.setCards( buyCards, false);
		pop.setButtonText(Language.Get("UI_DONE"));
		pop.setText(Language.Get("POP_MSG_CARD_RECEIVE"));
		
		// Each drawn card adds one copy, so a card drawn twice gains two.
		for( int i = 0 ; i < buyCards.Length ; i++ ){
			MonoSingleton<CardSystem>.Instance.addCardAmount( buyCards[i].id, 1);	
		}
		
		GameSystem.Instance.GameSave.SaveGame();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.SFX_IAP_SUCCESS );

		CloseThePop();
	}

	

	public override void OnBackPressed(){
		onClicked();
	}



}
