/*
 * Runs a demo screen for player services through one GServiceBase. Start subscribes the
 * cloud-change and achievement-loaded handlers and a login callback, then calls setupClient. Login
 * arms a five-second timeout, and LoginProgress cancels it. After a successful login the button
 * reads Logout and the single save slot is loaded. Handlers and callbacks both write m_message, so
 * the text on screen comes from whichever of them ran last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
/// <summary>
/// Demo screen driving the player services: every button handler reports through setMessage, and async
/// results arrive later through the callbacks below, which overwrite the message.
/// </summary>
public class gameservicedemoscript : MonoBehaviour
{
	private const String LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	private const String LEADERBOARD02_ID = "YOUR_LEADERBOARD02_ID";
	private const String ACHIVEMENT01_ID = "YOUR_ACHIEVEMENT01_ID";
	private const String ACHIVEMENT02_ID = "YOUR_ACHIEVEMENT02_ID";
	/// <summary>
	/// Name of the only cloud slot. Saving, loading and the account-change reload all use this
	/// name.
	/// </summary>
	private const String SAVEFILE = "0";
	protected string m_saveData = null;
	protected string m_message = null;
	protected bool m_isLogin = false;
	protected GServiceBase m_service = new GServiceBase();
	public Text m_uiMsg = null, m_uiLogin = null;
	public InputField m_uiSaveData = null, m_uiScoreData = null;
	// Use this for initialization
	void Start()
	{
		m_isLogin = false;
		m_message = string.Empty;
		GameAgent.createInstanceIfNeed();
		// These handlers are attached before setupClient runs.
		m_service.m_oniCloudDataExternalChanged += OniCloudChanged;
		m_service.m_onAchievementLoaded += onAchievementLoaded;
		m_service.addExtraLoginCallback(LoginProgress);
		m_service.setupClient();
	}

	void OnDestroy()
	{
	}

	void OniCloudChanged(iCloudDataChanged change)
	{
		switch (change.Reason)
		{
		case iCloudChangeReason.iCloudAccountChange:
			{
				// The input field is updated only when exactly one value changed. A null array or
				// any other count falls through to a full reload of the slot instead.
				if (change.ChangedValues != null && change.ChangedValues.Length == 1)
				{
					setMessage("Account Change: " + change.ChangedValues[0].ToString());
					m_uiSaveData.text = change.ChangedValues[0].newValue;
				}
				else
				{
					setMessage("Account Change!");
					//try to reload cloud data again after login account changed
					OnLoadGameDataClicked();
				}
			}
			break;
		case iCloudChangeReason.iCloudServerChange:
			{
				if (change.ChangedValues.Length == 1)
				{
					setMessage("Value Change: " + change.ChangedValues[0].ToString());
					m_uiSaveData.text = change.ChangedValues[0].newValue;
				}
			}
			break;
		}
	}

	//achievement data is loaded by getAchievements
	void onAchievementLoaded(IAchievement[] _achievements)
	{
		string str = "Achievement Loaded: \n";
		// The message gets one line per achievement. An empty array shows just the heading.
		for (int i = 0; i < _achievements.Length; ++i)
			str += _achievements[i].id + " => Completed : " + _achievements[i].percentCompleted + "\n";

		Debug.Log(str);
		setMessage(str);
	}
	public void OnLoginButtonClicked()
	{
		if (m_isLogin)
		{
			// The flag and the button label are reset right away, without waiting for the logout
			// result. onLogoutDone can later set them back if the logout did not succeed.
			m_service.logout(onLogoutDone);//LogOut
			m_isLogin = false;
			m_uiLogin.text = "Login";
		}
		else
		{
			//login
			m_message = string.Empty;
			//timeout in 5 seconds
			m_service.connect(LoginProgress);
			// Unity calls LoginTimeOut after five seconds unless LoginProgress cancels it first.
			// That happens when any login result arrives, whether it succeeded or not.
			Invoke("LoginTimeOut", 5.0f);
		}
	}
	void LoginTimeOut()
	{
		// This cancels any other pending timeout, so overlapping login clicks produce one "Assume
		// Login Fail" message rather than several.
		CancelInvoke("LoginTimeOut");
		// m_isLogin is left unchanged.
		m_message = "Assume Login Fail!";
		setMessage(m_message);
	}
	public void OnisLoggingInClicked()
	{
		m_message = "isLoggingIn : " + m_service.isLoggingIn.ToString();
		setMessage(m_message);
	}
	public void OnCheckSameAccClicked()
	{
		m_message = "is Same Account: " + m_service.isSameAccount.ToString();
		setMessage(m_message);
	}
	public void OnGetUserNameClicked()
	{
		m_message = "Account Name: " + m_service.getAccountName();
		setMessage(m_message);
	}
	public void OnGetUserIdClicked()
	{
		m_message = "User ID: " + m_service.getAccountId();
		setMessage(m_message);
	}
	public void OnGetAuthDataClicked()
	{
		m_service.getAuthData(OnAuthDataReturned);
	}
	public void OnShowDefaultLdrClicked()
	{
		m_message = string.Empty;

		// The login callback is added only while logged out, so a login triggered by showing the
		// UI still updates the screen and the button.
		if (!m_service.isLogined)
			m_service.addExtraLoginCallback(LoginProgress);//need callback for login

		//show default leaderboard ui
		m_service.showDefaultLeaderBoardUI();
		// This shows whatever m_message holds when the call returns. It is empty if no callback
		// has run yet, or the callback's text if one ran during the call.
		setMessage(m_message);
	}
	public void OnShowTest01LdrClicked()
	{
		m_message = string.Empty;

		if (!m_service.isLogined)
			m_service.addExtraLoginCallback(LoginProgress);//need callback for login

		m_service.showLeaderBoardUI(LEADERBOARD_ID);
		setMessage(m_message);
	}



	public void OnShowAchvClicked()
	{
		m_message = string.Empty;
		if (!m_service.isLogined)
			m_service.addExtraLoginCallback(LoginProgress);//need callback for login
		m_service.showAchievementUI();
		setMessage(m_message);
	}

	public void OnRandomScoreClicked()
	{
		m_message = string.Empty;
		// The integer overload excludes the maximum, so the score falls between 0 and 9999.
		int _score = UnityEngine.Random.Range(0, 10000);
		m_uiScoreData.text = _score.ToString();
		setMessage(m_message);
	}
	public void OnSubmitScoreClicked()
	{
		if (String.IsNullOrEmpty(m_uiScoreData.text))
		{
			setMessage("Score Can't be empty!");
			return;
		}

		m_message = string.Empty;
		// Text that is not a whole number makes long.Parse throw, and then submitScore is never
		// reached.
		long _score = long.Parse(m_uiScoreData.text);

		m_service.submitScore(LEADERBOARD02_ID, _score, onScoreSubmissionCallback);
		setMessage(m_message);
	}

	public void OnUnlockAchv1Clicked()
	{
		m_message = string.Empty;
		m_service.reportAchievement(ACHIVEMENT01_ID, 1.0, onAchievementSubmissionCallback);
		setMessage(m_message);
	}
	public void OnIncrementAchv2Clicked()
	{
		m_message = string.Empty;
		// Both achievements share onAchievementSubmissionCallback. The callback tells them apart
		// by the id it receives.
		m_service.reportAchievement(ACHIVEMENT02_ID, 0.3, onAchievementSubmissionCallback);
		setMessage(m_message);
	}


	public void OnGetAchvClicked()
	{
		m_message = string.Empty;
		//will trigger Achievement loading and will received the data at onAchievementLoaded
		m_service.getAchievements();
	}
	public void OnResetAchvClicked()
	{
		//Reset Achievement

		m_message = string.Empty;
		m_service.resetAchievement(OnResetAchvCallback);
		setMessage(m_message);
	}
	public void OnSaveGameDataClicked()
	{
		if (String.IsNullOrEmpty(m_uiSaveData.text))
		{
			setMessage("save data is empty!");
			return;
		}
		// This message is replaced a few lines below in the same call, so it may never be visible.
		setMessage("OnSaveGameDataClicked");
		m_message = string.Empty;
		m_saveData = m_uiSaveData.text;
		m_service.saveCloudData(SAVEFILE, m_saveData, OnCloudSaveResult);
		setMessage(m_message);
	}

	public void OnLoadGameDataClicked()
	{
		// m_message is not cleared here, so the setMessage call below shows the previous message
		// unless onCloudDataReturn has already replaced it.
		setMessage("OnLoadGameDataClicked");
		//Load Saving Game Data	
		m_service.loadCloudData(SAVEFILE, onCloudDataReturn);
		setMessage(m_message);
	}
	public void OnDeleteGameDataClicked()
	{
		m_message = string.Empty;
		m_service.deleteAllCloudData(onDeleteCloudDataReturn);
	}
	public void OnQuitClicked()
	{
		EvmevanUtils.QuitApplication();

	}
	void LoginProgress(GSCode _success)
	{
		CancelInvoke("LoginTimeOut");
		m_message = "Login : " + _success;
		Debug.Log(m_message);
		setMessage(m_message);
		// Any code other than SUCCESS counts as logged out. For example, a timeout code leaves the
		// button reading Login.
		m_isLogin = (_success == GSCode.SUCCESS);
		if (m_isLogin)
		{
			m_uiLogin.text = "Logout";
			//Load when login is success
			OnLoadGameDataClicked();
		}

	}
	void onLogoutDone(GSCode _success)
	{
		m_message = "Logout : " + _success;
		Debug.Log(m_message);
		setMessage(m_message);
		// The flag is the inverse of the result. A successful logout sets it false, and a failed
		// one keeps the user logged in and puts the Logout label back.
		m_isLogin = !(_success == GSCode.SUCCESS);
		if (m_isLogin)
		{
			m_uiLogin.text = "Logout";
		}

	}
	void onScoreSubmissionCallback(GSCode _result, string _id, long _score)
	{
		m_message = "Submmiting Score: " + _score + " to Leaderboard Id: " + _id + " is " + _result;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void onAchievementSubmissionCallback(GSCode _result, string _id)
	{
		m_message = "Submitting Achievement to Id: " + _id + " is " + _result;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void OnAuthDataReturned(GSCode _result, string _error)
	{
		m_message = "OnAuthDataReturned: " + _result + ", data: " + _error;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void OnCloudSaveResult(GSCode _result)
	{
		m_message = "Cloud Save Result: " + _result;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void onCloudDataReturn(GSCode _result, string _data)
	{
		m_message = "Get Data from Cloud, status : " + _result;
		// The data is shown only on SUCCESS. Otherwise _data is left out of the message.
		if (GSCode.SUCCESS == _result)
			m_message += ", data: " + _data;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void onDeleteCloudDataReturn(GSCode _result)
	{
		m_message = "Cloud Delete Result: " + _result;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void OnResetAchvCallback(GSCode _result)
	{
		m_message = "Achievement Reset? : " + _result;
		Debug.Log(m_message);
		setMessage(m_message);
	}
	void setMessage(string _str)
	{
		// Every message on screen goes through this method, and each call replaces the previous
		// text completely.
		m_uiMsg.text = _str;
	}
}
