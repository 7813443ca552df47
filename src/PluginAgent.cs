using UnityEngine;

/// <summary>
/// The game's bridge to what the phone offers: the network's state, and a message box with one
/// button, shown as the game's own alert popup.
/// </summary>
public class PluginAgent : MonoSingleton<PluginAgent>
{
	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
	}

	public bool isNetworkAvailable
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// The button closes the box, then runs _callback. With _immediate (as a phone's own box does) the box
	/// comes at once in front of the popup on screen, which comes back after it; otherwise it waits its turn.
	/// </summary>
	public void callDialogBox(string _title, string _body, string _button, System.Action _callback, bool _immediate = true)
	{
		PopupAlertDialog dialog = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.ALERT_DIALOG,
			_immediate ? GlobalDefination.PopInsertType.IMMEDIATE : GlobalDefination.PopInsertType.QUEUE,
			GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupAlertDialog;
		dialog.SetTitle(_title);
		dialog.SetBody(_body);
		dialog.SetButtonText(0, _button);
		dialog.m_btn2.gameObject.SetActive(false);
		dialog.m_OnButtonClicked = (int _index) => { if (_callback != null) _callback(); };
	}
}
