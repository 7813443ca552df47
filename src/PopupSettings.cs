/*
 * Drives a settings popup that mirrors the audio manager's music and sound flags onto two toggle
 * buttons and labels, and shows either the Facebook login or the logout panel. It also routes
 * buttons to restore purchases, leaderboards, achievements, credits, language choice and more
 * games. Login flows are asynchronous: a button raises the UI blocking layer and starts a login,
 * and a chain of callbacks lowers the layer again before either showing the found-data dialog or
 * continuing to the requested action. m_loginState remembers whether the leaderboard or the
 * achievements button started a platform login, so OnGPlayLoginCheck can open the matching screen
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;

public class PopupSettings : PopupBase 
{
	/// <summary>
	/// Which screen to open after a platform login: 0 none, 1 leaderboard, 2 achievements.
	/// Leaderboard and Achievement set it, and OnGPlayLoginCheck reads it.
	/// </summary>
	protected int m_loginState;
	
	public tk2dToggleButton m_buttonMusicToggle;
	public tk2dToggleButton m_buttonSoundToggle;

	public tk2dTextMesh m_textMusicToggle;
	public tk2dTextMesh m_textSoundToggle;

	public GameObject m_fbLoginPart;
	public GameObject m_fbLogoutPart;
	public Transform m_loginText;
	public GameObject m_loginFreeGoldObj;
	public tk2dTextMesh m_loginFreeGold;
	
	/// <summary>
	/// Draws all three displays from the current state, then clears any pending login target.
	/// </summary>
	protected override void Start()
	{
		updateSoundStatus();
		updateMusicStatus();
		updateFacebook();
		m_loginState = 0;
	}

	/// <summary>
	/// Picks the active Facebook panel from FBAgent's login flag. When the player is logged out, it
	/// also fills in or hides the free gold badge.
	/// </summary>
	protected void updateFacebook()
	{
		if (FBAgent.Instance.isFBLogined)
		{
			m_fbLoginPart.SetActive(false);
			m_fbLogoutPart.SetActive(true);
		} else {
			m_fbLoginPart.SetActive(true);
			m_fbLogoutPart.SetActive(false);

			// The badge shows the bonus that onFBLoggin grants.
			// Once the bonus is given, the badge is hidden and the login text moves to x 0.
			if (! GameDataManager.getIsFreeGoldGive(GlobalDefination.FreeGoldType.FB_LOGIN))
			{
				// N0 adds group separators and drops decimals, so 1000 shows as 1,000 in an
				// English culture.
				Util.Settk2dTextMesh(m_loginFreeGold, GlobalDefination.FREE_GOLD_FB_LOGIN.ToString("N0"));
			} else {
				m_loginFreeGoldObj.SetActive(false);
				m_loginText.SetLocalX(0);
			}
		}
	}

	/// <summary>
	/// Starts a Facebook login when the player is logged out. When already logged in, it goes
	/// straight to onFBLoggin, which grants the bonus if it has not been given and refreshes the
	/// panels.
	/// </summary>
	protected void onFBLoginClicked()
	{
		if (CBExternal.isAnyViewVisible()) return;
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);

		// With no network it shows a dialog and returns before the blocking layer is raised, so
		// nothing has to lower it.
		if (! PluginAgent.Instance.isNetworkAvailable)
		{
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_INTERNET_DOWN", "in_game"), Language.Get("UI_OK", "in_game"), null, true);
			return;
		}

		if (! FBAgent.Instance.isFBLogined)
		{
			// The blocking layer stays up until onFBLogined reports a failure or onEndingFBLogin
			// runs.
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			FBAgent.Instance.Login(onFBLogined);
		} else {
			onFBLoggin();
		}
	}

	/// <summary>
	/// Login callback. On success it hands off to the save system's Facebook check, which reports
	/// whether found data should replace the local save. On failure it only lowers the blocking
	/// layer.
	/// </summary>
	private void onFBLogined(bool _success)
	{
		Debug.Log("onFBLogined: " + _success);
		if (_success)
		{
			GameSystem.Instance.GameSave.FBCheckLogin(onFBLoginProcessDone);
		} else {
			GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		}
	}

	private void onFBLoginProcessDone(bool _replaceData)
	{
		StartCoroutine(onEndingFBLogin(_replaceData));
	}

	/// <summary>
	/// Waits one fixed update, then lowers the blocking layer and acts on the result. If data is to
	/// be replaced, it shows the found-data dialog and grants no bonus. Otherwise it refreshes the
	/// friend list and grants the bonus if still logged in.
	/// </summary>
	IEnumerator onEndingFBLogin(bool _replaceData)
	{
		yield return new WaitForFixedUpdate();
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);

		if (_replaceData)
		{
			GameSystem.Instance.GameSave.SetFoundNewDataDialog();
		} else {
			MonoSingleton<JourneySystem>.Instance.checkFacebookFriendList();

			Debug.Log("FBAgent.Instance.is FB Login: " + FBAgent.Instance.isFBLogined);
			if (FBAgent.Instance.isFBLogined)
				onFBLoggin();
		}
	}

	/// <summary>
	/// The given flag is set before the reward popup is queued and the gold is added, so a later
	/// call that sees the flag skips straight to the panel refresh.
	/// </summary>
	private void onFBLoggin()
	{
		if (! GameDataManager.getIsFreeGoldGive(GlobalDefination.FreeGoldType.FB_LOGIN))
		{
			GameDataManager.setFreeGoldGived(GlobalDefination.FreeGoldType.FB_LOGIN);
			UnlockIAP pop = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
			pop.setMoney(GlobalDefination.MissionRewardType.COIN, GlobalDefination.FREE_GOLD_FB_LOGIN);
			GameSystem.AddGoldToGoldBank(GlobalDefination.FREE_GOLD_FB_LOGIN, true);
		}

		StartCoroutine(waitUpdateFacebook());
	}

	/// <summary>
	/// Uses the same guards as onFBLoginClicked, but when logged in it sends an app invite instead.
	/// A login started here continues through onFBLogined and may grant the login bonus, but it
	/// does not send the invite.
	/// </summary>
	protected void onShareButtonClicked()
	{
		if (CBExternal.isAnyViewVisible()) return;
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		if (! PluginAgent.Instance.isNetworkAvailable)
		{
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_INTERNET_DOWN", "in_game"), Language.Get("UI_OK", "in_game"), null, true);
			return;
		}
		
		if (!FBAgent.Instance.isFBLogined)
		{
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			FBAgent.Instance.Login(onFBLogined);
		}
		else
		{
			FBAgent.Instance.SendAppRequest(Language.Get("FB_INVITE_TITLE"), Language.Get("FB_INVITE_CONTENT"), null);
		}
	}

	/// <summary>
	/// Logs out, then redraws the panels at the end of the frame through waitUpdateFacebook.
	/// </summary>
	private void onFBLogoutClicked()
	{
		if (CBExternal.isAnyViewVisible()) return;

		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);

		FBAgent.Instance.Logout();
		StartCoroutine(waitUpdateFacebook());
	}

	/// <summary>
	/// Shared by the login and logout paths. After the frame ends, it redraws the Facebook panels
	/// and notifies the journey system and the main menu background controller.
	/// </summary>
	IEnumerator waitUpdateFacebook()
	{
		yield return new WaitForEndOfFrame();
		updateFacebook();
		MonoSingleton<JourneySystem>.Instance.onFBLogout();
		MonoSingleton<MainMenuControl>.Instance.m_bgController.onSuccessReturnFriendList();
	}

	/// <summary>
	/// Sets the music toggle and its ON/OFF label from the audio manager's BGM flag.
	/// </summary>
	protected void updateMusicStatus()
	{
		if(MonoSingleton<AudioManager>.Instance.m_bgmOnOff)
		{
			m_buttonMusicToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
			Util.Settk2dTextMesh(m_textMusicToggle, Language.Get("UI_ON"));
		}
		else
		{
			m_buttonMusicToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
			Util.Settk2dTextMesh(m_textMusicToggle, Language.Get("UI_OFF"));
		}
	}
	
	protected void updateSoundStatus()
	{
		if(MonoSingleton<AudioManager>.Instance.m_sfxOnOff)
		{
			m_buttonSoundToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
			Util.Settk2dTextMesh(m_textSoundToggle, Language.Get("UI_ON"));
		}
		else
		{
			m_buttonSoundToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
			Util.Settk2dTextMesh(m_textSoundToggle, Language.Get("UI_OFF"));
		}
	}

	/// <summary>
	/// Redraws from the flag after toggling, so the button shows the new state.
	/// </summary>
	protected void onToggleMusic()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.ToggleBGM();
		updateMusicStatus();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
	}
	
	protected void onToggleSound()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.ToggleSFX();

		// While the game is paused, looping sounds are stopped right after the toggle.
		if (GameSystem.IsPaused)
			MonoSingleton<AudioManager>.Instance.TemporaryStopAllLoopSound();

		updateSoundStatus();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
	}

	private void RestorePurchase()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<ShopSystem>.Instance.startRestoreProcess();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
	}
	
	private void Leaderboard()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		// When not authenticated, it records 1 so the leaderboard opens after login, subscribes to
		// the login result and connects with the blocking layer up. OnGameAgentReturnLogin removes
		// the subscription.
		if (! GameAgent.Instance.getIsAuthenticated())
		{
			m_loginState = 1;
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			GameAgent.Instance.m_loginCallback += OnGameAgentReturnLogin;
			GameAgent.Instance.connect(true);
		} else {
			GameAgent.Instance.showDefaultLeaderBoardUI();
		}
	}

	private void Achievement()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		// Same flow as Leaderboard, but it records 2 so the achievements screen opens after login.
		if (! GameAgent.Instance.getIsAuthenticated())
		{
			m_loginState = 2;
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			GameAgent.Instance.m_loginCallback += OnGameAgentReturnLogin;
			GameAgent.Instance.connect(true);
		} else {
			GameAgent.Instance.showAchievementUI();
		}
	}
	
	private void MoreGames()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		GoogleAdsAgent.Instance.showMoreApps();
	}
	
	private void Credit()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Loads the credit scene first, then closes this popup.
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CREDIT, true);
		CloseThePop();
	}
	
	private void Done()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		CloseThePop();
	}

	private void SwitchLanguage()
	{
		if (CBExternal.isAnyViewVisible()) return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);

		// The language popup is inserted immediately rather than queued and slides in from the top
		// over this one.
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.LANGUAGES, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}

	/// <summary>
	/// Back is ignored while a CBExternal view is visible; otherwise the base popup handles it.
	/// </summary>
	public override void OnBackPressed()
	{
		if (CBExternal.isAnyViewVisible()) return;
		base.OnBackPressed();
	}

	/// <summary>
	/// Unsubscribes from m_loginCallback first, so each connect triggers this handler only once. A
	/// successful login continues to checkGooglePlayLogin, and a failed one lowers the blocking
	/// layer.
	/// </summary>
	private void OnGameAgentReturnLogin(bool _isLogin)
	{
		GameAgent.Instance.m_loginCallback -= OnGameAgentReturnLogin;

		if (_isLogin)
		{
			GameSystem.Instance.GameSave.checkGooglePlayLogin(OnGPlayLoginCheck);
		} else {
			GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		}
	}

	/// <summary>
	/// Lowers the blocking layer, then shows the found-data dialog or opens the screen recorded in
	/// m_loginState. State 0 opens nothing, and the state is not reset here.
	/// </summary>
	private void OnGPlayLoginCheck(bool _replaceData)
	{
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);

		if (_replaceData)
		{
			GameSystem.Instance.GameSave.SetFoundNewDataDialog();
		} else {
			if (m_loginState == 1)
			{
				GameAgent.Instance.showDefaultLeaderBoardUI();
			} else if (m_loginState == 2) {
				GameAgent.Instance.showAchievementUI();
			}
		}
	}
}
