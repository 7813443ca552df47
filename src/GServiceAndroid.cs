/*
 * Adapts a GPGClient to the GServiceBase contract, turning the client's boolean or string events
 * into GSCode callbacks. The constructor wires every client event to a private handler, and
 * setupClient configures the client and starts a silent sign-in. Each asynchronous request (login,
 * cloud load, cloud save, auth code) keeps its caller's callback in a field until the matching
 * event arrives. The handler invokes that callback and then clears it. Whether to attempt the
 * silent sign-in is kept in PlayerPrefs, so a logout carries over to the next launch.
 */
using System;
using UnityEngine;
using Evmevan.GPG.Android;

public class GServiceAndroid : GServiceBase
{
    private const string SIGN_IN_ATTEMPT = "GplaySignInAttemptCount";
    /// <summary>
    /// PlayerPrefs key whose value 0 (or absence) allows silent sign-in, while 1 marks that the
    /// player signed out or a login failed.
    /// </summary>
    private const string SIGN_IN_STATE = "GplayNowSignIn";

    protected Action<GSCode> m_onCloudSavedReturn = null;
	protected Action<GSCode, string> m_onCloudDataReturn = null;
	protected Action<GSCode, string> m_onRequestAuthCodeReturn = null;
	
	private GPGClient m_client;

	/// <summary>
	/// Handlers are attached before setupClient can start any sign-in, so no early result is
	/// missed.
	/// </summary>
	public GServiceAndroid() : base()
	{
		m_client = new GPGClient();
		m_client.OnSignInResult += onSignInResult;
		m_client.OnRequestAuthCodeResult += onRequestAuthCode;
        m_client.OnReadDataResult += onLoadGameDone;
        m_client.OnWriteDataResult += onSaveGameDone;
		m_client.OnAchievementDataResult += onGetAchievementResult;
	}
	
	public override void setupClient()
	{
		// The auth-code request flag is set before configure() is called, so it is in place when
		// the client is configured.
		if(GServiceSetting.isEnableAuthDataRetrieve)
		{
			m_client.setRequestServerAuthCode();
		}
		
        m_client.configure();
        
		// Passes true unless the stored flag is 1, for example after an earlier logout.
		m_client.signInSilently(checkNeedAutoLogin());
	}

    public override void connect(Action<GSCode> _callback)
    {
        // A call made while a sign-in is pending gets LOGGING_IN at once and is not queued, so
        // that caller never hears the final result.
        if (isLoggingIn)
        {
            if (_callback != null)
                _callback(GSCode.LOGGING_IN);
            return;
        }

        if (isLogined)
        {
            if (_callback != null)
                _callback(GSCode.SUCCESS);
            return;
        }
          
        m_isLoggingIn = true;
        // Callbacks accumulate in the multicast delegate until onLoginResult invokes them all once
        // and clears it.
        if (_callback != null)
            m_loginCallback += _callback;
        m_client.signIn();
    }

	/// <summary>
	/// Reached through onSignInResult. If no callback is registered (silent sign-in or
	/// connect(null)), the auto-login flag is left unchanged.
	/// </summary>
	protected override void onLoginResult(bool _success)
	{
		base.onLoginResult(_success);

		if(m_loginCallback != null)
		{
			if(_success)
			{
				checkSameAccount();
				m_loginCallback(GSCode.SUCCESS);
				setAutoLoginNextTime(true);
			}
			else
			{
				m_loginCallback(GSCode.FAIL);
                setAutoLoginNextTime(false);
			}
			
			m_loginCallback = null;
		}
	}
	
	public override bool isLogined
	{
		get
		{
			return m_client.isSignedIn();
		}
	}
	
	/// <summary>
	/// Pending cloud callbacks are dropped, so later load or save results find null and are
	/// ignored.
	/// </summary>
	public override void logout(Action<GSCode> _callback)
	{
		m_client.signOut();
		resetLogin();
		setAutoLoginNextTime(false);
		
		m_onCloudDataReturn  = null;
		m_onCloudSavedReturn = null;
		
		if(_callback != null)
			_callback(GSCode.SUCCESS);
	}
	
	public override string getAccountId()
	{
		if(isLogined)
		{
			return m_client.getPlayerId();
		}
		// An empty string signals that no account is signed in.
		return string.Empty;
	}
	
	public override string getAccountName()
	{
		return m_client.getPlayerName();
	}
	
	public override void showDefaultLeaderBoardUI()
	{
		if(isLogined)
		{
			m_client.showLeaderboard();
		}
		else
		{
			// When not signed in, this starts a sign-in and records the requested UI in
			// m_loginAction: 1 for the default leaderboard, 2 for a given board (with
			// m_leaderboardId), and 3 for achievements.
			connect(null);
			m_loginAction = 1;
		}
	}

	public override void showLeaderBoardUI(string _id)
	{
		if(isLogined)
		{
			m_client.showLeaderboard(_id);
		}
		else
		{
			connect(null);
			m_loginAction = 2;
			m_leaderboardId = _id;
		}
	}

	public override void showAchievementUI()
	{
		if (isLogined)
		{
			m_client.showAchievementBoard();
		}
		else
		{
			connect(null);
			m_loginAction = 3;
		}
	}

	protected bool checkNeedAutoLogin()
	{
		// A missing key reads as 0, so a fresh install attempts silent sign-in.
		return (PlayerPrefs.GetInt(SIGN_IN_STATE, 0) == 0);
	}
	
	protected void setAutoLoginNextTime(bool _onOff)
	{
		// The stored value is inverted: true writes 0 and false writes 1.
		PlayerPrefs.SetInt(SIGN_IN_STATE, (_onOff) ? 0 : 1);
	}

	/// <summary>
	/// Returns only whether a request was sent. The data arrives later through
	/// onGetAchievementResult.
	/// </summary>
	public override bool getAchievements ()
	{
		if (isLogined)
        {
            m_client.getAchievements();
			return true;
        }

        Debug.LogWarning("getAchievements during Not Logined Account!");
		return false;
	}
	
	/// <summary>
	/// A null callback makes this a no-op. A new request replaces any auth-code callback still
	/// pending.
	/// </summary>
	public override void getAuthData(Action<GSCode, string> _callback)
	{
		if(_callback == null)
			return;
			
		if(!isLogined)
		{
			_callback(GSCode.NOT_LOGINED, "Not Logged In");
			return;
		}
		
		if(!GServiceSetting.isEnableAuthDataRetrieve)
		{
			_callback(GSCode.AUTH_DISABLED, "Auth Data Retrieval Disabled");
			return;
		}
		
		m_onRequestAuthCodeReturn = _callback;

        m_client.getServerAuthCode();
	}

	/// <summary>
	/// SUCCESS is reported as soon as the score is handed to the client, without waiting for a
	/// confirmed result.
	/// </summary>
	public override void submitScore(string _id, long _score, Action<GSCode, string, long> _scoreCallback)
    {
		if (isLogined)
        {
            m_client.submitScore(_id, _score);

            if (_scoreCallback != null)
                _scoreCallback(GSCode.SUCCESS, _id, _score);
        }
        else
		{
            if (_scoreCallback != null)
                _scoreCallback(GSCode.NOT_LOGINED, _id, _score);
		}
    }

	public override void reportAchievement(string _achvId, double _percent, Action<GSCode, string> _achvCallback)
    {
        if (isLogined)
        {
            // The fraction is scaled to a percentage, for example 0.5 becomes 50.0 before the cast
            // to float.
            _percent *= 100.0;
            m_client.submitAchievement(_achvId, (float)_percent);

            if (_achvCallback != null)
                _achvCallback(GSCode.SUCCESS, _achvId);
        }
        else
		{
			if (_achvCallback != null)
				_achvCallback(GSCode.NOT_LOGINED, _achvId);
		}
    }

	public override void loadCloudData(string _key, Action<GSCode, string> _callback)
	{
		// Only one load may be in flight, and a second call returns without ever invoking its
		// callback.
		if(m_onCloudDataReturn != null)
			return;
			
		if(_callback == null)
			return;
		
		m_onCloudDataReturn = _callback;
		m_client.loadData(_key);
	}
		
	private void returnReadData(GSCode code, string data)
	{
		if(m_onCloudDataReturn != null)
		{
			m_onCloudDataReturn.Invoke(code, data);
			m_onCloudDataReturn = null;
		}
	}

	public override void saveCloudData(string _slotKey, string _data, Action<GSCode> _callback)
	{
        // Null or empty data fails with BAD_INPUT before the pending-save check.
        if (string.IsNullOrEmpty(_data))
        {
            if (_callback != null)
                _callback(GSCode.BAD_INPUT);
            return;
        }

		// prevent two save request at once
		if(m_onCloudSavedReturn != null)
			return;
			
		string saveData = string.Empty;
		
		if(GServiceSetting.isCloudSaveEncrypted)
		{
			// Encryption goes through m_isec, and onLoadGameDone reverses it with TryDecryptS when
			// the same setting is on.
			saveData = m_isec.EncryptS(_data);
		}
		else
		{
			saveData = _data;
		}
		
		m_onCloudSavedReturn = _callback;
		m_client.writeData(_slotKey, saveData);
	}

	private void onSignInResult(bool result, string message)
	{
		// The flag is cleared first so that isLoggingIn is already false when the login callbacks
		// run.
		m_isLoggingIn = false;
        onLoginResult(result);
	}

	/// <summary>
	/// On success the reply is built as JSON, for example player "p1" and code "abc" give {"id":
	/// "p1","access_token": "abc"}.
	/// </summary>
	private void onRequestAuthCode(bool result, string data) 
	{
		if(m_onRequestAuthCodeReturn != null)
		{
			if(result)
			{
				// convert data to json format
				m_onRequestAuthCodeReturn(GSCode.SUCCESS, "{\"id\": \"" + m_client.getPlayerId() + "\",\"access_token\": \"" + data+ "\"}");
			}
			else
			{
				m_onRequestAuthCodeReturn(GSCode.FAIL, "Request server auth code failed.");
			}
        
			m_onRequestAuthCodeReturn = null;
		}
	}

    /// <summary>
    /// With encryption on, empty data means no save exists and yields SUCCESS with an empty string.
    /// A failed decryption yields ENCRYPTION_ERROR with whatever TryDecryptS left in decryptedData.
    /// </summary>
    private void onLoadGameDone(bool readStatus, string data)
    {
		if(readStatus)
		{
			string decryptedData = string.Empty;
			
			if(GServiceSetting.isCloudSaveEncrypted)
			{
				if(string.IsNullOrEmpty(data))
				{
					// this is when read has no save data
					returnReadData(GSCode.SUCCESS, string.Empty);
				}
				else if(m_isec.TryDecryptS(data, out decryptedData))
				{
					returnReadData(GSCode.SUCCESS, decryptedData);
				}
				else
				{
					// decrypted error
					returnReadData(GSCode.ENCRYPTION_ERROR, decryptedData);
				}
			}
			else
			{
				returnReadData(GSCode.SUCCESS, data);
			}
		}
		else
		{
			returnReadData(GSCode.FAIL, data);
		}
    }

    /// <summary>
    /// The message text is only logged. The callback receives SUCCESS or FAIL from writeStatus
    /// alone.
    /// </summary>
    private void onSaveGameDone(bool writeStatus, string data)
    {
        if(GServiceSetting.isLogging)
        {
            Debug.Log("OnSaveGameSaved: " + writeStatus + ", message: " + data);
        }
		
		if(m_onCloudSavedReturn != null)
		{
			m_onCloudSavedReturn(writeStatus ? GSCode.SUCCESS : GSCode.FAIL);
			m_onCloudSavedReturn = null;
		}
    }

    private void onGetAchievementResult(string data)
    {
        if (GServiceSetting.isLogging)
        {
            Debug.Log("onGetAchievementResult: " + data);
        }
		
		// The raw native string goes unchanged to the base class for parsing.
		setAchievementsFromNative(data);
    }
}
