using System;
using System.Collections;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Writes the player's data where it lasts between runs.
/// </summary>
public class GameSave
{
	public void SaveGame()
	{
		GameDataManager.saveCards();
		GameDataManager.Save();
		uploadSynced();
	}

	// Copies of the player's data kept with the Play Games account (a saved game) and with the
	// game account that a Facebook login signs in to. A copy there that this device did not put and
	// that is not the data here is offered, through SetFoundNewDataDialog, to load instead.
	private const int CLOUD_KEY = 0;
	private const string SYNCED_KEY = "CLOUD_SYNCED_";
	private string m_foundData;
	private string m_foundSource;
	private Action<string> m_foundUpload;

	/// <summary>
	/// After a Play Games sign-in: answers whether its saved game holds other data.
	/// </summary>
	public void checkGooglePlayLogin(GlobalDefination.onBoolFunction _callback)
	{
		GameAgent agent = GameAgent.Instance;
		Action<bool, int, string> onLoaded = null;
		onLoaded = (bool _success, int _key, string _data) =>
		{
			agent.m_onCloudReturn -= onLoaded;
			_callback(_success && checkCloudData("GPG", _data, d => agent.saveCloudData(CLOUD_KEY, d)));
		};
		agent.m_onCloudReturn += onLoaded;
		agent.loadCloudData(CLOUD_KEY);
	}

	/// <summary>
	/// After a Facebook login: signs in to the game account of that Facebook user, then answers
	/// whether it holds other data.
	/// </summary>
	public void FBCheckLogin(GlobalDefination.onBoolFunction _callback)
	{
		PFAgent pf = PFAgent.Instance;
		FBAgent fb = FBAgent.Instance;
		pf.SignInFB(AccessToken.CurrentAccessToken.UserId, fb.getAccessToken(), fb.TokenExpires.Value, (PFCode _code, string _message) =>
		{
			_callback(_code == PFCode.SUCCESS && checkCloudData("FB", pf.GetUserData(GlobalDefination.SAVE_DATA) as string,
				d => pf.SaveUserData(GlobalDefination.SAVE_DATA, d, null)));
		});
	}

	// When the copy there is no news (none, the same, or the one this device put last), the data here
	// goes up.
	private bool checkCloudData(string _source, string _cloud, Action<string> _upload)
	{
		string local = GameDataManager.getSaveText();
		if(string.IsNullOrEmpty(_cloud) || _cloud == local || Util.getMd5Hash(_cloud) == PlayerPrefs.GetString(SYNCED_KEY + _source, string.Empty))
		{
			_upload(local);
			synced(_source, local);
			return false;
		}
		PlayerPrefs.SetString(SYNCED_KEY + _source, string.Empty);
		m_foundData = _cloud;
		m_foundSource = _source;
		m_foundUpload = _upload;
		return true;
	}

	// While signed in, a copy that holds this device's data (a sign-in's check put it there or loaded
	// it) follows each save.
	private void uploadSynced()
	{
		string local = GameDataManager.getSaveText();
		if(isSynced("FB") && FB.IsLoggedIn)
		{
			PFAgent.Instance.SaveUserData(GlobalDefination.SAVE_DATA, local, null);
			synced("FB", local);
		}
		if(isSynced("GPG") && GameAgent.getIsInitialized() && GameAgent.Instance.getIsAuthenticated())
		{
			GameAgent.Instance.saveCloudData(CLOUD_KEY, local);
			synced("GPG", local);
		}
	}

	private static bool isSynced(string _source)
	{
		return PlayerPrefs.GetString(SYNCED_KEY + _source, string.Empty) != string.Empty;
	}

	private static void synced(string _source, string _data)
	{
		PlayerPrefs.SetString(SYNCED_KEY + _source, Util.getMd5Hash(_data));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Asks whether to load the data found: yes replaces the data here, no puts the data here there.
	/// </summary>
	public void SetFoundNewDataDialog()
	{
		PopupAlertDialog dialog = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.ALERT_DIALOG, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupAlertDialog;
		dialog.SetTitle(string.Empty);
		dialog.SetBody(Language.Get("POP_MSG_FOUND_DATA", "in_game"));
		dialog.SetButtonText(0, Language.Get("UI_LOAD", "in_game"));
		dialog.SetButtonText(1, Language.Get("UI_KEEP", "in_game"));
		dialog.m_OnButtonClicked = (int _index) =>
		{
			if(_index == 0)
			{
				GameSystem.Instance.StartCoroutine(loadFoundData());
			}
			else
			{
				string local = GameDataManager.getSaveText();
				m_foundUpload(local);
				synced(m_foundSource, local);
			}
		};
	}

	// The found data becomes the player's; once the dialog has gone, the popups close and the scene
	// loads again to show it.
	private IEnumerator loadFoundData()
	{
		GameDataManager.loadSaveText(m_foundData);
		synced(m_foundSource, m_foundData);
		yield return null;
		PopupSystem.Instance.TerminateAllPop();
		GameSystem.Instance.LoadScene(GameSystem.Instance.CurrentScene);
	}

	/// <summary>
	/// SaveGame as a coroutine, for a caller that waits on it.
	/// </summary>
	public IEnumerator saveGameEnumerator()
	{
		SaveGame();
		yield break;
	}
}
