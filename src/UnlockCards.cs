/*
 * Popup that shows earned cards as a grid of CardItem instances, four per row and capped at 16.
 * setCards sizes the background by row count and builds the items through generateItems. An
 * optional extra last slot is hidden and covered by a video button. A successful video fills that
 * slot with a random copy of a shown card. Clicking an item pops open a card info panel, and
 * onCardInfoClicked shrinks it and then hides it. m_listCards and m_cardIds are rebuilt on each
 * setCards call.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockCards : UnlockBase {
	private const float SIZE_INTERVAL = 3.1f;

	public tk2dSlicedSprite m_bg;
	public Transform m_cardMain;
	
	//bg data
	public tk2dTextMesh m_text;
	
	public Transform m_continue;
	
	public GameObject m_moreObj;

	//close button data
	public tk2dTextMesh m_btnText;

	//cards object
	public Vector3 m_startPos;
	public GameObject m_prefab;
	public GameObject m_videoBtn;
	
	protected List<CardItem> m_listCards;
	protected List<string> m_cardIds;

	public GameObject m_cardInfoObj;
	public Transform m_cardInfoTweenTransform;
	public CardInfoUI m_cardInfoUI;
	
	public override void ReadyThePop() {
		base.ReadyThePop();
		
		// m_goForNext is set only when there is no continue transform.
		m_goForNext = m_continue == null;
	}
	
	public void setText( string _text ) {
		Util.Settk2dTextMesh( m_text, _text );
	}
	
	public void setButtonText( string _text ) {
		Util.Settk2dTextMesh( m_btnText, _text );
	}
	
	public virtual void setCards( CardData[] cards , bool _freeChipsButton = false) {
		Vector2 vSize = m_bg.dimensions;
		int cardLength = cards.Length;
		if ( _freeChipsButton)
			cardLength++;

		// (cardLength-1)/4 is the zero-based row of the last slot. For example, 5 cards plus the
		// free-chips slot gives 6, and (6-1)/4 = 1, the 300-high layout. Zero slots give -1/4 = 0
		// under C# truncation, and 13 or more slots fall to default.
		switch ( (cardLength-1)/4 ) {
		case 0: //maximum 4 cards
			vSize.y = 200;
			m_bg.transform.SetLocalY(2);
			m_text.transform.SetLocalY(1);
			m_cardMain.SetLocalY(-1.5f);
			if( m_continue != null)
				m_continue.SetLocalY(-3.5f);
			break;
		case 1: //maximum 8 cards
			vSize.y = 300;
			m_bg.transform.SetLocalY(3);
			m_text.transform.SetLocalY(2);
			m_cardMain.SetLocalY(-0.5f);
			if( m_continue != null)
				m_continue.SetLocalY(-5.7f);
			break;
		case 2: //maximum 12 cards
			vSize.y = 400;
			m_bg.transform.SetLocalY(4);
			m_text.transform.SetLocalY(3);
			m_cardMain.SetLocalY(0.5f);
			if( m_continue != null)
				m_continue.SetLocalY(-7.8f);
			break;
		default:
			vSize.y = 520;
			m_bg.transform.SetLocalY(5);
			m_text.transform.SetLocalY(4);
			m_cardMain.SetLocalY(1.5f);
			if( m_continue != null)
				m_continue.SetLocalY(-10.5f);
			break;
		}
		
		m_bg.dimensions = vSize;
		
		generateItems( cards, _freeChipsButton );

		// cardLength counts the free-chips slot, so a row of 1 to 3 slots is re-centred as a
		// whole.
		if ( cardLength < 4)
			setCardLessThan4(cardLength);
		
		// With 16 or more real cards the 16-item cap leaves no spare slot. The last item is then
		// real data, so the video button stays hidden. Otherwise the button takes the spare slot's
		// position.
		if ( _freeChipsButton && cards.Length < 16 )
		{
			m_listCards[m_listCards.Count-1].gameObject.SetActive(false);
			m_videoBtn.SetActive(true);
			m_videoBtn.transform.localPosition = m_listCards[m_listCards.Count-1].m_transform.localPosition;
		}
		else
			m_videoBtn.SetActive(false);
	}

	protected void generateItems( CardData[] cards, bool _freeChipButton ) {
		m_listCards = new List<CardItem>();
		
		int i;
		int length = cards.Length;
		if ( _freeChipButton)
			length++;
		
		// m_moreObj is touched only when capping. Exactly 16 cards plus the free slot gives 17,
		// capped with m_moreObj hidden, because only real cards above 16 turn it on.
		if ( length > 16)
		{
			m_moreObj.SetActive(cards.Length > 16);
			
			length = 16;
		}
		
		m_cardIds = new List<string>();
		for ( i=0;i<length;i++) {
			m_listCards.Add( Instantiate( m_prefab ).GetComponent<CardItem>() );
			m_listCards[i].setIndex(i);
			m_listCards[i].gameObject.SetActive(true);
			m_listCards[i].m_transform.parent = m_cardMain;
			// Column i%4 and row i/4 are spaced SIZE_INTERVAL apart, with rows going down. For
			// example, i=5 sits at m_startPos + (3.1, -3.1, 0).
			m_listCards[i].m_transform.localPosition = m_startPos + new Vector3(i%4*SIZE_INTERVAL,-(i/4*SIZE_INTERVAL),0);
			m_listCards[i].m_transform.localScale = Vector3.one;
			// The free-chips slot (index cards.Length) gets no data and no id, so m_cardIds holds
			// only real cards' ids.
			if ( i < cards.Length)
			{
				m_cardIds.Add(cards[i].id);
				m_listCards[i].setCardData(cards[i]);
				m_listCards[i].updateNewTag();
			}
			
			m_listCards[i].m_dimItem.setLocalScale(Vector3.one);
			
			// onItemClicked uses the index it receives to look up m_listCards.
			m_listCards[i].m_onClickHandler += onItemClicked;
		}
	}
	
	void onItemClicked( int index ) {
		m_cardInfoObj.SetActive(true);
		AudioManager.Instance.PlaySoundEffect( Audio.SFX_BUTTON_CLICK );
		m_cardInfoUI.setCardInfo( m_listCards[index].m_cardData);
		
		m_cardInfoTweenTransform.localScale = Vector3.one;
		// Scale is set to one first so that From tweens from zero up to it, giving a pop-in with
		// overshoot.
		Holoville.HOTween.HOTween.From(m_cardInfoTweenTransform,0.5f, new Holoville.HOTween.TweenParms().Prop("localScale",Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseOutBack));
	}
	
	void onCardInfoClicked()
	{
		// Clicks are ignored while the panel is tweening, so a close cannot stack on the opening
		// tween or on another close.
		if ( Holoville.HOTween.HOTween.IsTweening(m_cardInfoTweenTransform))
			return;
		
		Holoville.HOTween.HOTween.To(m_cardInfoTweenTransform,0.5f, new Holoville.HOTween.TweenParms().Prop("localScale",Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseInBack).OnComplete(onCardInfoCompletedlyGone));
	}
	
	void onCardInfoCompletedlyGone()
	{
		m_cardInfoObj.SetActive(false);
	}
	
	//this function is for one line can only handle 4 cards, need to center the cards
	void setCardLessThan4(int cardLenght) {
		// One to three slots are spaced 3.2 apart around x=0. Any other count keeps its grid x
		// positions.
		switch ( cardLenght ) {
		case 1:
			m_listCards[0].m_transform.SetLocalX(0);
			break;
		case 2:
			m_listCards[0].m_transform.SetLocalX(-1.6f);
			m_listCards[1].m_transform.SetLocalX(1.6f);
			break;
		case 3:
			m_listCards[0].m_transform.SetLocalX(-3.2f);
			m_listCards[1].m_transform.SetLocalX(0f);
			m_listCards[2].m_transform.SetLocalX(3.2f);
			break;
		}
	}

	void ClosePopUp() {
		if (m_isAnimating) {
			return;
		}
		AudioManager.Instance.PlaySoundEffect( Audio.SFX_BUTTON_CLICK );
		DestroyThePop ();
	}	

	override protected void PlaySoundSfx() {
		AudioManager.Instance.PlaySoundEffect( Audio.UI_CHIPS_REWARDS );
	}


    protected void VideoAds()
    {
		// Input is disabled only when an ad actually starts, and onVideoPlayed enables it again.
		// Otherwise a no-video dialog is shown.
		if (  GoogleAdsAgent.Instance.showVideoAds( onVideoPlayed ) )
				{
		tk2dUIManager.Instance.InputEnabled = false;
		}
		else
		{
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"), null,true);
		}
	}
	
	void onVideoPlayed(bool success)
	{
		tk2dUIManager.Instance.InputEnabled = true;
		if( success )
		{
			AudioManager.Instance.PlaySoundEffect(Audio.SFX_DROP_CHIP);
			m_videoBtn.SetActive(false);
			
			// Random.Range with int bounds excludes the upper bound, so every index of m_cardIds
			// can be picked. The chosen id is also appended to the list.
			string randomCardID = m_cardIds[UnityEngine.Random.Range(0,m_cardIds.Count)];
			m_cardIds.Add(randomCardID);
			CardSystem.Instance.addCardAmount(randomCardID,1);
			// The last item is the spare slot hidden in setCards, now filled with the reward and
			// shown.
			m_listCards[m_listCards.Count-1].setCardData(CardSystem.Instance.getCardFromId(randomCardID));
			m_listCards[m_listCards.Count-1].updateNewTag();
			m_listCards[m_listCards.Count-1].gameObject.SetActive(true);
			
			// The count includes the newly filled slot.
			setText(string.Format(Language.Get("POP_MSG_CARD_PLURAL"),m_listCards.Count));
		}
	}
}
