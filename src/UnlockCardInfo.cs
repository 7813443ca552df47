/*
 * Popup that shows one card's details through m_info. m_closing is reset by either setter, so
 * DestroyThePop runs the base close only once per showing.
 */
using UnityEngine;

public class UnlockCardInfo : UnlockBase {
	protected bool m_closing;
	
	public CardInfoUI m_info;
	
	public void setCardInfo(string cardId)
	{
		m_closing = false;
		m_info.setCardInfo(cardId);
	}
	
	public void setCardInfo(CardData data, bool _isFound)
	{
		m_closing = false;
		m_info.setCardInfo( data, !_isFound );
	}
	
	public override void DestroyThePop()
	{
		if (m_closing)
			return;
		
		m_closing = true;
		
		base.DestroyThePop();
	}
	
}
