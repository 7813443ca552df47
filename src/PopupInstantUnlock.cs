/*
 * Adds a priced instant-unlock button. Its action runs after the popup starts closing and is then
 * cleared, so each assigned action fires once.
 */
using UnityEngine;

public class PopupInstantUnlock : PopupInstantUnlockBasic {

	public tk2dUIItem m_buttonInstantUnlock;
	public tk2dTextMesh m_buttonInstantUnlockText;
	public System.Action m_onClickInstantUnlockButton;
	public void SetUnlockPrice(string price){
		Util.Settk2dTextMesh(m_buttonInstantUnlockText, price);
	}

	public void OnClickInstantUnlock(){
		CloseThePop();
		if( m_onClickInstantUnlockButton != null ){
			m_onClickInstantUnlockButton();
			m_onClickInstantUnlockButton = null;
		}
	}
}
