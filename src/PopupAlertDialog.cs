/*
 * A two-button alert popup. Callers fill in the title, body and button labels. Either button
 * reports its index (0 or 1) through m_OnButtonClicked, and then the popup destroys itself.
 */
using UnityEngine;

public class PopupAlertDialog : PopupBase {
	public tk2dUIItem m_btn1, m_btn2;
	public tk2dTextMesh m_btn1Text, m_btn2Text;
	public tk2dTextMesh m_title, m_body;
	public System.Action<int> m_OnButtonClicked;

	public void SetTitle( string title ){
		m_title.text = title;
		m_title.maxChars = title.Length;
	}

	public void SetBody( string body ){
		m_body.text = body;
		m_body.maxChars = body.Length;
	}

	/// <summary>
	/// Any index other than 1 falls through to default and labels the first button.
	/// </summary>
	public void SetButtonText( int btnIndex , string btnText){
		switch( btnIndex ){

			default:
			case 0:
				m_btn1Text.text = btnText;
				m_btn1Text.maxChars = btnText.Length;
				break;
			case 1:
				m_btn2Text.text = btnText;
				m_btn2Text.maxChars = btnText.Length;
				break;
		}
	}

	void OnButton1Clicked(){
		if( m_OnButtonClicked != null ){
			m_OnButtonClicked(0);
		}
		DestroyThePop();
	}

	void OnButton2Clicked(){
		if( m_OnButtonClicked != null ){
			m_OnButtonClicked(1);
		}
		DestroyThePop();
	}
	

}
