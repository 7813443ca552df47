/*
 * Wraps Google Play Games sign-in, leaderboards, achievements and saved-game storage in one Unity
 * component, created on demand on a "Plugins" GameObject and kept across scene loads. Only on
 * Android does init mark it runnable; elsewhere the public entry points that check m_runnable
 * return early. setupClient must run before connect to configure and activate the platform.
 * connect then authenticates, counting attempts in PlayerPrefs, and on success opens any UI
 * request queued in m_loginAction. Score and achievement results are packed into pipe-separated
 * strings, parsed back, and passed to public events. Cloud saves and loads open a snapshot named
 * by an integer key, and loads report through m_onCloudReturn with a 15-second open timeout.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Video;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class GameAgent : MonoBehaviour {

	#region Constance

	/// <summary>
	/// PlayerPrefs key for the number of non-forced sign-in attempts made while the last sign-in
	/// had failed; forced or post-success connects and logout reset it to 0.
	/// </summary>
	private const string SIGN_IN_ATTEMPT 	= "GplaySignInAttemptCount";
	/// <summary>
	/// PlayerPrefs key holding 1 after a successful sign-in (also the default when absent) and 0
	/// after a failed sign-in or logout.
	/// </summary>
	private const string SIGN_IN_STATE 		= "GplayNowSignIn";

	#endregion

	#region Public Fields

	/// <summary>
	/// Set from the start of connect until onLoginResult runs; while true, connect won't start
	/// again and the account getters return false or empty.
	/// </summary>
	public bool m_authenticating { get; private set; }

	#endregion

	#region Protected Fields

	protected static GameAgent m_instance;
	protected AndroidJavaObject m_pluginObject;
	protected string m_userId;
	/// <summary>
	/// Starts true and is only updated when m_checkAccount is set; m_userId lives only in memory,
	/// so the first success after launch always keeps it true.
	/// </summary>
	protected bool m_isSameAccount;
	protected bool m_checkAccount;
	protected bool m_savingFile;
	protected int m_maxAttemptCount;
	protected bool m_runnable;
	protected bool m_logging;
	/// <summary>
	/// Pending UI after login: -1 none, 1 default leaderboard, 2 the leaderboard in
	/// m_leaderboardId, 3 achievements.
	/// </summary>
	protected int m_loginAction;
	protected string m_leaderboardId;
	/// <summary>
	/// Key of the load in flight, or -1; the timeout and open-failure paths report it because they
	/// have no snapshot to read the key from.
	/// </summary>
	protected int m_cloudKey;
	protected byte[] m_pendingSaveData;
	/// <summary>
	/// Time.time at the last successful save open; starting at 0, the first save adds the whole
	/// session so far.
	/// </summary>
	protected float m_playtimeSaved;

	#endregion

	public event Action<bool> m_loginCallback;
	public event Action<bool, string, Int64> m_scoreCallback;
	public event Action<bool, string> m_achievementCallback;
	/// <summary>
	/// Arguments are success, key and the loaded string, which is null on failure.
	/// </summary>
	public event Action<bool, int, string> m_onCloudReturn;

	#region Static Singleton

	public static GameAgent Instance {
		get {
			if ( null == m_instance ) {
				createInstanceIfNeed();
			}

			return m_instance;
		}
	}

	/// <summary>
	/// Reuses an existing "Plugins" GameObject if one exists, so the component joins it instead of
	/// a new object.
	/// </summary>
	public static void createInstanceIfNeed() {
		if ( null == m_instance ) {
			GameObject pluginsObject	= GameObject.Find("Plugins");

			if ( null == pluginsObject ) {
				pluginsObject			= new GameObject("Plugins");
			}

			m_instance					= pluginsObject.AddComponent<GameAgent>();
			m_instance.init();
		}
	}

	public static bool getIsInitialized() {
		return m_instance != null;
	}

	#endregion

	#region Protected Method : Core

	/// <summary>
	/// DontDestroyOnLoad keeps the singleton and its event subscribers alive across scene changes.
	/// </summary>
	void init() {
		m_runnable 						= false;
		m_authenticating				= false;
		m_logging						= false;
		m_loginAction					= -1;
		m_cloudKey						= -1;
		m_leaderboardId 				= string.Empty;

		m_loginCallback					= null;

		DontDestroyOnLoad(gameObject);

		if ( Application.platform == RuntimePlatform.Android ) {
			m_runnable					= true;
			m_userId					= string.Empty;
			m_isSameAccount				= true;
			m_savingFile				= false;
		}
	}

	#endregion


	#region Public Method Interface

	/// <summary>
	/// Saved games are enabled only when _withCloudData is true; saveCloudData and loadCloudData
	/// depend on that.
	/// </summary>
	public void setupClient(bool _withCloudData, bool _logEnable, bool _autoSignIn, int _maxAttemptCount, bool _checkAccount) {

		if ( false == m_runnable ) {
			return;
		}
		Debug.Log("Running setup client!! " +
		          "WithCloud: " + _withCloudData +
		          ", logEnable: " + _logEnable +
		          ", autoSignIn: " + _autoSignIn +
		          ", max Attempt: " + _maxAttemptCount +
		          ", checkAccount: " + _checkAccount);

		m_logging					= _logEnable;
		m_checkAccount				= _checkAccount;
		m_maxAttemptCount			= _maxAttemptCount;

		PlayGamesClientConfiguration.Builder builder	= new PlayGamesClientConfiguration.Builder();

		if ( _withCloudData ) {
			builder.EnableSavedGames();
		}

		PlayGamesPlatform.InitializeInstance(builder.Build());
		
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled				= _logEnable;
		
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
	}

	public void connect(bool _force = false) {

		// Already signed in or mid-authentication means nothing to do, which keeps the attempt
		// counter from moving.
		if ( !m_runnable || m_authenticating || Social.Active.localUser.authenticated )	{ return; }
		if ( m_logging ) { Debug.Log("Connect with Force: " + _force); }

		m_authenticating							= true;
		m_loginAction								= -1;
		m_leaderboardId								= string.Empty;

		int _signedState							= PlayerPrefs.GetInt(SIGN_IN_STATE, 1);
		int _tryCount								= PlayerPrefs.GetInt(SIGN_IN_ATTEMPT, 0);

		if ( m_logging ) {
			Debug.Log(" _tryCount: " + _tryCount);
			Debug.Log(" m_authenticating: " + m_maxAttemptCount);
		}

		// With max 3 and a stored failure, a count of 3 stops here without authenticating, while a
		// count of 1 becomes 2; forcing or a stored success resets the count to 0.
		if ( _force || _signedState == 1 ) {
			_tryCount								= 0;
		}
		else {
			if ( _tryCount >= m_maxAttemptCount ) {
				m_authenticating					= false;
				return;
			}
			else {
				_tryCount++;
			}
		}

		// Stored before authenticating so failed attempts add up across launches until a success
		// or a forced connect.
		PlayerPrefs.SetInt(SIGN_IN_ATTEMPT, _tryCount);
		Social.localUser.Authenticate( (bool success) => {
				if(success) {
					Debug.Log("Social.localUser.Authenticate SUCCESS");
					if ( m_checkAccount ) {
						string _id			= Social.localUser.id;

						// The comparison needs an earlier id, so a first sign-in never flips the
						// flag.
						if ( !string.IsNullOrEmpty(m_userId) ) {
							m_isSameAccount	= ( _id == m_userId );
						}

						m_userId			= _id;
						Debug.Log("Check Account Now: " + m_isSameAccount);
					}

					PlayerPrefs.SetInt(SIGN_IN_STATE, 1);
					onLoginResult(string.Empty);
				}
				else {
					PlayerPrefs.SetInt(SIGN_IN_STATE, 0);
					Debug.Log(" Social.localUser.Authenticate FAIL");
					onLoginResult("Can't Login!");
				}
			});
	}

	public bool isSameAccount() {

		if ( !m_runnable || m_authenticating )		{ return false; }

		return m_isSameAccount;
	}

	public bool getIsAuthenticated() {

		return Social.Active.localUser.authenticated;
	}
	public string getAccountId() {

		if ( !m_runnable || m_authenticating )		{ return string.Empty; }

		if (Social.localUser.authenticated) {
			return Social.localUser.id;
		} else {
			return string.Empty;
		}
	}
	public string getAccountName() {
		if ( !m_runnable || m_authenticating )		{ return string.Empty; }

		if (Social.localUser.authenticated) {
			return Social.localUser.userName;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// When signed out, this forces a login and queues action 1; it is set after connect because
	/// connect clears m_loginAction.
	/// </summary>
	public void showDefaultLeaderBoardUI() {

		if ( !m_runnable )							{ return; }

		if ( !Social.Active.localUser.authenticated ) {
			connect(true);
			m_loginAction							= 1;
		}
		else {
			Social.ShowLeaderboardUI();
		}
	}

	public void showLeaderBoardUI(string _id) {

		if ( !m_runnable )							{ return; }

		if ( !Social.Active.localUser.authenticated ) {
			connect(true);
			m_loginAction							= 2;
			m_leaderboardId							= _id;
		}
		else {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(_id);
		}
	}

	public void showAchievementUI() {

		if ( !m_runnable )							{ return; }
		
		if ( !Social.Active.localUser.authenticated ) {
			connect(true);
			m_loginAction							= 3;
		}
		else {
			Social.ShowAchievementsUI();
		}
	}

	public void submitScore(string _id, Int64 _score) {

		if ( !m_runnable || !Social.Active.localUser.authenticated )	{ return; }
		
		Social.ReportScore(_score, _id, ( bool success) => {
			if ( null != m_scoreCallback ) {
				if ( success ) {
					// Encodes success as "0|" + reason + "|" + id + "|" + score, e.g.
					// "0||board|1200", which onSubmitScore splits back into fields.
					onSubmitScore(string.Format("{0}|{1}|{2}|{3}", "0", string.Empty, _id, _score));
				}
				else {
					onSubmitScore(string.Format("{0}|{1}|{2}|{3}", "1", "Submit Error!", _id, _score));
				}
			}
		});
	}
	
	public void submitAchievement(string _achievementId) {
		
		if ( !m_runnable ||
		    	!Social.Active.localUser.authenticated ) {
			return;
		}

		Social.ReportProgress(_achievementId, 100f, (bool success) => {
			if ( null != m_achievementCallback ) {
				if ( success ) {
					onSubmitAchievement(string.Format("{0}|{1}|{2}", "0", string.Empty, _achievementId));
				}
				else {
					onSubmitAchievement(string.Format("{0}|{1}|{2}", "1", "Achievement Error!", _achievementId));
				}
			}
		});
	}

	public void submitIncrementAchievement(string _achievementId, float _steps) {

		if ( !m_runnable ||
			!Social.Active.localUser.authenticated ) {
			return;
		}

		// Steps are truncated toward zero: 2.9 sends 2, and anything below 1 sends nothing and
		// fires no callback.
		int _stepCount				= (int)_steps;

		if ( _stepCount > 0 ) {
			PlayGamesPlatform.Instance.IncrementAchievement(_achievementId, _stepCount, (bool success) => {
				if ( null != m_achievementCallback ) {
					if ( success ) {
						onSubmitAchievement(string.Format("{0}|{1}|{2}", "0", string.Empty, _achievementId));
					}
					else {
						onSubmitAchievement(string.Format("{0}|{1}|{2}", "1", "Achievement Error!", _achievementId));
					}
				}
			});
		}
	}

	public void resetAchievement() {
		
		if ( !m_runnable ||
			!Social.Active.localUser.authenticated ) {
			return;
		}

		// Only logs; no reset request is made.
		Debug.Log("reset Achievement is not available on Android Currently!");
	}
	/// <summary>
	/// Only one save runs at a time: m_savingFile blocks new saves until the write callback, a
	/// failed open or a throwing commit clears it.
	/// </summary>
	public void saveCloudData(int _key, string _data) {
		if ( !m_runnable ||
			string.IsNullOrEmpty(_data) ||
		    m_savingFile ||
			!Social.Active.localUser.authenticated ) {

			return;
		}

		m_savingFile				= true;

		if ( m_logging ) { Debug.Log("saveCloudData Key: " + _key + ", data: " + _data); }
		// Raw UTF-16 char bytes, read back by GetString.
		m_pendingSaveData			= GetBytes(_data);
		ISavedGameClient _savedGame	= PlayGamesPlatform.Instance.SavedGame;

		_savedGame.OpenWithManualConflictResolution(
			_key.ToString(),
			DataSource.ReadCacheOrNetwork,
			false,
			(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData) => {

				if ( m_logging ) { Debug.Log("Conflict get on Save!"); }
				// Conflicts are resolved by keeping the original snapshot metadata.
				resolver.ChooseMetadata(original);
		},
			(SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if (status == SavedGameRequestStatus.Success) {
					TimeSpan _totalPlaytime		= game.TotalTimePlayed;
					// Time.time is the number of seconds since the app started; only the part since
					// the last save is added. A stored 1h plus 600 s since then gives 1h10m.
					_totalPlaytime				= _totalPlaytime.Add(TimeSpan.FromSeconds( Time.time - m_playtimeSaved));
					m_playtimeSaved				= Time.time;
					SaveGame(game, m_pendingSaveData, _totalPlaytime);
					m_pendingSaveData			= null;
				}
				else {
					// A failed open clears the busy flag so the next save can try again.
					m_savingFile				= false;
					if ( m_logging ) { Debug.Log("error happens : " + status.ToString()); }
				}
		});

	}

	/// <summary>
	/// Clears every subscriber of the cloud event, not one handler.
	/// </summary>
	public void resetCloudReturnCallback() {

		m_onCloudReturn				= null;
	}

	public void loadCloudData(int _key) {

		if ( !m_runnable ) { return; }

		m_cloudKey					= _key;

		if ( !Social.Active.localUser.authenticated ) {
			if ( null != m_onCloudReturn ) {
				m_onCloudReturn.Invoke(false, _key, null);
			}
			m_cloudKey				= -1;
		}
		else {
			OpenSavedGame(_key.ToString());
		}
	}

	#endregion


	/// <summary>
	/// Commits the data with the accumulated play time; OnSavedGameWritten clears m_savingFile when
	/// the write finishes.
	/// </summary>
	void SaveGame (ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) {

		if ( m_logging ) { Debug.Log("SaveGameNow"); }

		ISavedGameClient _savedGame			= PlayGamesPlatform.Instance.SavedGame;
		SavedGameMetadataUpdate.Builder builder;

		builder								= new SavedGameMetadataUpdate.Builder();
		builder								= builder.WithUpdatedPlayedTime(totalPlaytime);
		SavedGameMetadataUpdate updatedMetadata	= builder.Build();

		try {
			_savedGame.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
		}
		catch {
			// If CommitUpdate throws, no write callback will clear the flag, so it is cleared
			// here.
			m_savingFile				= false;
		}

	}

	public void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) {

		m_savingFile				= false;

		if (m_logging) {

			if ( null == game ) {
				Debug.Log("game Meta Data is null!");
			}
			else {
				Debug.Log("game Meta Data now is : " + game.IsOpen);
			}

			if (status == SavedGameRequestStatus.Success) {
				Debug.Log("Save Game Success!");
			}
			else {
				Debug.Log("Save Game Fail: " + status.ToString());
			}
		}
	}

	public void OpenSavedGame (string filename) {

		ISavedGameClient _savedGame					= PlayGamesPlatform.Instance.SavedGame;
		_savedGame.OpenWithManualConflictResolution(
			filename,
			DataSource.ReadCacheOrNetwork,
			false,
			(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData) => {

			if ( m_logging ) { Debug.Log("Conflict get on Open!"); }
			resolver.ChooseMetadata(original);
		},
		OnSavedGameOpened);

		// If OnSavedGameOpened does not run within 15 seconds, onTimeOut reports a failed load for
		// m_cloudKey.
		Invoke("onTimeOut", 15f);
	}

	void onTimeOut() {

		if ( m_logging ) { Debug.Log("on Time Out!"); }

		if ( null != m_onCloudReturn ) {
			m_onCloudReturn.Invoke(false, m_cloudKey, null);
		}
		m_cloudKey									= -1;
	}

	private void OnSavedGameOpened (SavedGameRequestStatus status, ISavedGameMetadata game) {

		// Cancelling the timer first stops a late timeout from firing a second result for the same
		// load.
		if ( IsInvoking("onTimeOut") ) {
			CancelInvoke("onTimeOut");
		}

		if (status == SavedGameRequestStatus.Success) {

			ISavedGameClient _savedGame				= PlayGamesPlatform.Instance.SavedGame;

			_savedGame.ReadBinaryData(
				game,
				(SavedGameRequestStatus readStatus,	byte[] data) => {

					if (readStatus == SavedGameRequestStatus.Success) {
						string _returnString		= GetString(data);
						if ( m_logging ) { Debug.Log("onReadDataDone: " + _returnString); }

						if ( null != m_onCloudReturn ) {
							// The key comes back from the snapshot filename, which loadCloudData
							// built from the int key; m_cloudKey is reset only when a subscriber
							// exists.
							m_onCloudReturn.Invoke(true, int.Parse(game.Filename), _returnString);
							m_cloudKey				= -1;
						}
					}
					else {
						if ( m_logging ) { Debug.Log("error happens : " + readStatus.ToString()); }

						if ( null != m_onCloudReturn ) {
							m_onCloudReturn.Invoke(false, int.Parse(game.Filename), null);
							m_cloudKey				= -1;
						}
					}
			});
		}
		else {
			if ( null != m_onCloudReturn ) {
				m_onCloudReturn.Invoke(false, m_cloudKey, null);
				m_cloudKey				= -1;
			}
			if ( m_logging ) { Debug.Log("error happens : " + status.ToString()); }
		}
	}

	/// <summary>
	/// Both PlayerPrefs values go to 0, so a later non-forced connect starts counting attempts.
	/// </summary>
	public void logout() {

		if ( !m_runnable ) { return; }

		PlayGamesPlatform.Instance.SignOut();
		m_cloudKey							= -1;
		m_loginAction						= -1;
		PlayerPrefs.SetInt(SIGN_IN_ATTEMPT, 0);
		PlayerPrefs.SetInt(SIGN_IN_STATE, 0);
	}

	/// <summary>
	/// An empty error string means success; any other string is a failure.
	/// </summary>
	void onLoginResult(string _error) {
		m_authenticating				= false;
		if ( _error == string.Empty ) {
			// Now authenticated, the show methods open the UI directly instead of queuing again.
			if ( m_loginAction == 1 ) {
				showDefaultLeaderBoardUI();
			}
			else if ( m_loginAction == 2 ) {
				showLeaderBoardUI(m_leaderboardId);
			}
			else if ( m_loginAction == 3 ) {
				showAchievementUI();
			}
		}

		if ( null != m_loginCallback ) {
			Debug.Log("m_loginCallback exist: " + m_loginCallback.GetInvocationList().Length);
			// A throwing subscriber is caught so the login flow still completes.
			try {
				m_loginCallback((_error == string.Empty));
			}
			catch {
				Debug.LogWarning("Login Call back is Null: " + ( null == m_loginCallback.Target ));
			}
		}
	}

	/// <summary>
	/// Expects the four fields built in submitScore: status, reason, id and score.
	/// </summary>
	void onSubmitScore(string _data) {
		string[] _fields				= _data.Split('|');
		bool _success					= ( _fields[0] == "0" );
		string _reason					= _fields[1];
		string _key						= _fields[2];
		Int64 _userScore				= Int64.Parse(_fields[3]);

		if ( m_logging ) { Debug.Log(string.Format("Submit {0} to {1} is {2} for reason {3}", _userScore, _key, _success, _reason)); }

		if ( null != m_scoreCallback ) {
			m_scoreCallback(_success, _key, _userScore);
		}
	}

	/// <summary>
	/// Expects the three fields built by the achievement reports: status, reason and id.
	/// </summary>
	void onSubmitAchievement(string _data) {
		string[] _fields				= _data.Split('|');
		bool _success					= ( _fields[0] == "0" );
		string _reason					= _fields[1];
		string _achievementId			= _fields[2];

		if ( m_logging ) { Debug.Log(string.Format("Report Achievement {0} : {1} - {2}", _achievementId, _success, _reason)); }

		if ( null != m_achievementCallback ) {
			m_achievementCallback(_success, _achievementId);
		}
	}

	void onResetAchievement(bool _result) {

		if (m_logging) { Debug.Log("Reset Achievement: " + _result); }
	}

	private byte[] GetBytes(string str) {
		// Each char takes two bytes, so "ab" gives 4 bytes.
		byte[] bytes			= new byte[str.Length * sizeof(char)];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}
	
	private string GetString(byte[] bytes) {
		try{
			// An odd byte count makes the copy larger than the char buffer, so BlockCopy throws
			// and null is returned.
			char[] chars				= new char[bytes.Length / sizeof(char)];
			System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			return new string(chars);
		}
		catch{
			Debug.Log("error in GetString");
			return null;
		}
	}
}
