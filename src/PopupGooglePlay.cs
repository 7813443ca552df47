/*
 * A sign-in popup that dims the achievement and leaderboard buttons while signed out and switches
 * between sign-in and sign-out. Tapping sign-in subscribes onLogined to GameAgent's login callback
 * and disables the sign-in collider. That disabled collider is what CloseThePop checks before
 * unsubscribing. After a successful login, the save system checks the account's data before the
 * signed-in layout is shown.
 */
using UnityEngine;
using System.Collections;

public class PopupGooglePlay : PopupBase {

	public tk2dUIDimItem m_achievementBtnDim;
	public tk2dUIDimItem m_leaderboardBtnDim;
	public BoxCollider m_achievmeentBtnCollider;
	public BoxCollider m_leaderboardBtnCollider;
	
	public BoxCollider m_googleplayBtnCollider;
	public tk2dTextMesh m_gplayText;

	public override void ReadyThePop(){
		base.ReadyThePop();
		refresh();
		// If a login is already running when the pop opens, listen for its result as well, with the
		// button off as after a tap, so CloseThePop stops listening.
		if( GameAgent.Instance.m_authenticating ){
			GameAgent.Instance.m_loginCallback += onLogined;
			m_googleplayBtnCollider.enabled = false;
		}
	}

	/// <summary>
	/// _forceSignedIn forces the signed-in layout even while getIsAuthenticated is still false.
	/// </summary>
	private void refresh( bool _forceSignedIn = false){
		if( GameAgent.Instance.getIsAuthenticated() || _forceSignedIn ){
			m_achievementBtnDim.releaseDim();
			m_leaderboardBtnDim.releaseDim();
			m_achievmeentBtnCollider.enabled = true;
			m_leaderboardBtnCollider.enabled = true;
			Util.Settk2dTextMesh(m_gplayText, Language.Get("UI_SIGN_OUT", "in_game"));
		}else{
			m_achievementBtnDim.setDim();
			m_leaderboardBtnDim.setDim();
			m_achievmeentBtnCollider.enabled = false;
			m_leaderboardBtnCollider.enabled = false;
			Util.Settk2dTextMesh(m_gplayText, Language.Get("UI_SIGN_IN", "in_game"));
		}
	}

	private void onAchievementClicked(){
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.SFX_BUTTON_CLICK );
		GameAgent.Instance.showAchievementUI();
	}

	private void onLeaderboardClicked(){
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.SFX_BUTTON_CLICK );
		GameAgent.Instance.showDefaultLeaderBoardUI();
	}
	
	/// <summary>
	/// Signing out refreshes at once. Signing in waits for the callback, and the collider stays off
	/// so a second tap cannot start another login.
	/// </summary>
	private void onGooglePlayClicked(){
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.SFX_BUTTON_CLICK );

		if( GameAgent.Instance.getIsAuthenticated()){
			GameAgent.Instance.logout();
			refresh();
		}else{
			GameAgent.Instance.m_loginCallback += onLogined;
			m_googleplayBtnCollider.enabled = false;
			GameAgent.Instance.connect(true);
		}


	}

	/// <summary>
	/// Unsubscribes first so each login result is handled once; the rest runs a frame later in a
	/// coroutine.
	/// </summary>
	void onLogined( bool _success ){
		GameAgent.Instance.m_loginCallback -= onLogined;
		StartCoroutine(onLoginedSuccess(_success));
	}

	System.Collections.IEnumerator onLoginedSuccess( bool _success ){

		yield return new WaitForEndOfFrame();

		if( _success ){
			GameSystem.Instance.GameSave.checkGooglePlayLogin( onGPlayLoginChecked );
		}else{
			m_googleplayBtnCollider.enabled = true;
			refresh();
		}
	}

	/// <summary>
	/// If the save check wants to replace local data, the found-new-data dialog takes over and the
	/// sign-in button stays disabled. Otherwise the signed-in layout is forced, whatever
	/// getIsAuthenticated returns.
	/// </summary>
	void onGPlayLoginChecked( bool _replaceData ){
		if( _replaceData ){
			GameSystem.Instance.GameSave.SetFoundNewDataDialog();
		}else{
			m_googleplayBtnCollider.enabled = true;
			refresh(true);	
		}
	}

	public override void CloseThePop(){
		if( m_googleplayBtnCollider.enabled == false ){
			GameAgent.Instance.m_loginCallback -= onLogined;
		}
		base.CloseThePop();
	}


}
