/*
 * Update prompt: setPopUpInfo fills in the title and message, Yes opens the store page and quits
 * the app, and No destroys the popup.
 */
using UnityEngine;

public class PopupUpdateVersion : PopupBase 
{
	public tk2dTextMesh m_title;
	public tk2dTextMesh m_msg;

	public void setPopUpInfo(string _title, string _content) 
	{
		Util.Settk2dTextMesh(m_title, _title);
		Util.Settk2dTextMesh(m_msg, _content);
	}

	private void OnYesClicked()
	{
		Application.OpenURL("market://details?id=com.example.game");
		Application.Quit();
	}

	private void OnNoClicked()
	{
		DestroyThePop();
	}
}
