/*
 * Wraps Unity's Social API for sign-in, leaderboards and achievements, and keeps a local cache of
 * achievement progress. A call to connect runs Social authentication. On success it calls
 * checkSameAccount, then onLoginResult, then every queued login callback once, in that order. A
 * leaderboard or achievement screen asked for while signed out is saved as a pending action code,
 * and onLoginResult opens it after the next successful sign-in. On iOS, setupClient routes iCloud
 * key-value change notices from iCloudAgent into the m_oniCloudDataExternalChanged event as text.
 * Cloud-save, auth-data and reset methods only report NOT_SUPPORTED here, and subclasses can
 * override them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine;

public class GServiceBase
{
    /// <summary>
    /// Passed through EvmevanUtils.make64 in checkSameAccount to form the name of the file that
    /// holds the last signed-in account id.
    /// </summary>
    private const string LOGIN_ID = "gservice_id";

    /// <summary>
    /// Set by connect when authentication starts and cleared by onLoginResult and resetLogin. While
    /// it is true, connect answers LOGGING_IN instead of starting another authentication.
    /// </summary>
    protected bool m_isLoggingIn;
    protected int m_loginAction;
    protected string m_leaderboardId;
    protected bool m_isSameAccount;

    /// <summary>
    /// Maps achievement id to progress. getAchievements, setAchievementsFromNative and successful
    /// reports fill it, reportAchievement reads it to skip reports that are not higher, and
    /// resetLogin empties it.
    /// </summary>
    protected Dictionary<string, double> m_achievementList;

    protected ISec m_isec;

    /// <summary>
    /// Multicast delegate: every queued handler is invoked once with the login code, and then the
    /// whole list is dropped.
    /// </summary>
    protected System.Action<GSCode> m_loginCallback;

    public GServiceBase()
    {
        // The dictionary must exist before resetLogin runs, because resetLogin clears it.
        m_achievementList = new Dictionary<string, double>();
        m_isec = new ISec(EvmevanUtils.get64(GServiceSetting.RKey));
        resetLogin();
    }

    /// <summary>
    /// On iOS the service hears iCloud's key-value store change on other devices.
    /// </summary>
    public virtual void setupClient()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            iCloudAgent.Instance.ExternalChanges = onICloudChanged;
            UnityEngine.Object.DontDestroyOnLoad(iCloudAgent.Instance.gameObject);
        }
    }

    // The values come as text, as the demo screen shows them.
    void onICloudChanged(iCloudExternalChange _change)
    {
        // When nothing is subscribed, the change is dropped without being converted.
        if (null == m_oniCloudDataExternalChanged) { return; }

        iCloudDataChanged _data = new iCloudDataChanged();
        _data.Reason = _change.Reason;
        // A null NewValue stays null, and any other value is turned into text with ToString, so an
        // int 5 becomes "5".
        _data.ChangedValues = Array.ConvertAll(_change.ChangedKeyValues, (iCloudKeyValueChange _c) => new iCloudString() { key = _c.Key, newValue = (null == _c.NewValue) ? null : _c.NewValue.ToString() });
        m_oniCloudDataExternalChanged(_data);
    }

    public event Action<IAchievement[]> m_onAchievementLoaded;

    /// <summary>
    /// Raised on iOS when iCloud's key-value store changes on other devices (setupClient).
    /// </summary>
    public event Action<iCloudDataChanged> m_oniCloudDataExternalChanged;

    public void invokeAchievementLoaded(IAchievement[] _achievements)
    {
        if (m_onAchievementLoaded != null)
            m_onAchievementLoaded(_achievements);
    }

    public virtual void connect(System.Action<GSCode> _callback)
    {
        // Three cases. A login in progress answers LOGGING_IN and does not queue the callback. An
        // account already signed in answers SUCCESS at once. Otherwise authentication starts.
        if (isLoggingIn)
        {
            if (_callback != null)
                _callback(GSCode.LOGGING_IN);
        }
        else if (isLogined)
        {
            if (_callback != null)
                _callback(GSCode.SUCCESS);
        }
        else
        {
            m_isLoggingIn = true;

            // Only this path queues the callback. To hear the result of a login that is already
            // running, use addExtraLoginCallback.
            if (_callback != null)
                m_loginCallback += _callback;

            Social.localUser.Authenticate((bool success) =>
                {
                    GSCode code;

                    if (success)
                    {
                        if (GServiceSetting.isLogging)
                            Debug.Log("Social.localUser.Authenticate SUCCESS");
                        // Runs before onLoginResult and the callbacks, so isSameAccount is already
                        // current when they read it.
                        checkSameAccount();
                        code = GSCode.SUCCESS;
                    }
                    else
                    {
                        if (GServiceSetting.isLogging)
                            Debug.Log(" Social.localUser.Authenticate FAIL");
                        code = GSCode.FAIL;
                    }

                    // Clears m_isLoggingIn and runs any pending screen action before the queued
                    // callbacks are invoked.
                    onLoginResult(success);

                    if (m_loginCallback != null)
                    {
                        m_loginCallback(code);
                        m_loginCallback = null;
                        if (code == GSCode.FAIL)
                        {
                            m_isLoggingIn = false;
                        }
                    }

                });
        }
    }

    public void addExtraLoginCallback(System.Action<GSCode> _callback)
    {
        m_loginCallback += _callback;
    }

    public void removeExtraLoginCallback(System.Action<GSCode> _callback)
    {
        m_loginCallback -= _callback;
    }

    public bool isSameAccount { get { return m_isSameAccount; } }

    /// <summary>
    /// Reads Social.Active directly, so every "already signed in" check in this class follows
    /// Unity's authentication state.
    /// </summary>
    public virtual bool isLogined { get { return Social.Active.localUser.authenticated; } }

    public bool isLoggingIn { get { return m_isLoggingIn; } }

    /// <summary>
    /// Returns an empty string when signed out. checkSameAccount compares and saves this value.
    /// </summary>
    public virtual string getAccountId()
    {
        if (isLogined)
            return Social.localUser.id;
        return string.Empty;
    }

    public virtual bool getXMState()
    {
        return false;
    }

    public virtual void getAuthData(Action<GSCode, string> _callback)
    {
        if (_callback != null)
            _callback(GSCode.NOT_SUPPORTED, "Editor Not Supported!");
    }

    public virtual string getAccountName()
    {
        if (isLogined)
            return Social.localUser.userName;
        return string.Empty;
    }

    public virtual void showDefaultLeaderBoardUI()
    {
        if (isLogined)
            Social.ShowLeaderboardUI();
        else
        {
            // Action codes: 1 is the default leaderboard, 2 is a leaderboard by m_leaderboardId, 3
            // is achievements, and -1 is none. It is set before connect, where a login may end.
            m_loginAction = 1;
            // The pending action runs from onLoginResult only on a successful sign-in. A failed
            // attempt leaves it set, so it can still fire on a later success unless resetLogin
            // clears it first.
            connect(null);
        }
    }

    /// <summary>
    /// In the base class this method does nothing, so pending action 2 has no visible effect unless
    /// a subclass overrides it.
    /// </summary>
    public virtual void showLeaderBoardUI(string _id)
    {
    }

    public virtual void showAchievementUI()
    {
        if (isLogined)
            Social.ShowAchievementsUI();
        else
        {
            m_loginAction = 3;
            connect(null);
        }
    }

    public virtual void submitScore(string _id, long _score, System.Action<GSCode, string, long> _scoreCallback)
    {
        if (isLogined)
        {
            Social.ReportScore(_score, _id, (bool success) =>
                {
                    if (_scoreCallback != null)
                        _scoreCallback(success ? GSCode.SUCCESS : GSCode.FAIL, _id, _score);
                });
        }
        else
        {
            // When signed out, no score is sent and the callback gets NOT_LOGINED straight away.
            if (_scoreCallback != null)
                _scoreCallback(GSCode.NOT_LOGINED, _id, _score);
        }
    }

    public virtual bool getAchievements()
    {
        if (isLogined)
        {
            Social.Active.LoadAchievements((IAchievement[] achvs) =>
                {
                    if (GServiceSetting.isLogging)
                        Debug.Log(string.Format("Load Achievements Count: {0}", achvs.Length));
                    for (int i = 0; i < achvs.Length; i++)
                    {
                        // Loaded values overwrite cached ones for the same id. Cached ids that are
                        // missing from the loaded set stay as they were.
                        if (m_achievementList.ContainsKey(achvs[i].id))
                            m_achievementList[achvs[i].id] = achvs[i].percentCompleted;
                        else
                            m_achievementList.Add(achvs[i].id, achvs[i].percentCompleted);
                    }
                    invokeAchievementLoaded(achvs);
                });
            // True only means the load was requested. The results arrive later through
            // m_onAchievementLoaded.
            return true;
        }
        else
        {
            Debug.LogWarning("getAchievements during Not Logined Account!");
            return false;
        }
    }

    public virtual void reportAchievement(string _achvId, double _percent, System.Action<GSCode, string> _achvCallback)
    {
        if (isLogined)
        {
            // The fraction is scaled to a percentage before it is compared and reported, so 0.5
            // becomes 50, and this scaled value is what gets cached after a successful report.
            _percent *= 100;
            Debug.Log("m_achievementList Contains: " + m_achievementList.ContainsKey(_achvId));
            foreach (var entry in m_achievementList)
            {
                Debug.LogFormat("{0} : {1}", entry.Key, entry.Value);
            }

            if (m_achievementList.ContainsKey(_achvId))
            {
                // No report is sent unless the new value is strictly higher. For example, with 50
                // cached, an input of 0.4 becomes 40, and the callback gets ALREADY_REPORTED.
                if (m_achievementList[_achvId] >= _percent)
                {
                    if (_achvCallback != null)
                        _achvCallback(GSCode.ALREADY_REPORTED, _achvId);
                    return;
                }
                else
                {

                    Social.ReportProgress(_achvId, _percent, (bool success) =>
                        {
                            if (success)
                                setAchievementProgress(_achvId, _percent);

                            if (_achvCallback != null)
                                _achvCallback(success ? GSCode.SUCCESS : GSCode.FAIL, _achvId);
                        });
                }
            }
            else
            {
                // An id that is not in the cache is always reported.
                Social.ReportProgress(_achvId, _percent, (bool success) =>
                    {
                        if (success)
                            setAchievementProgress(_achvId, _percent);

                        if (_achvCallback != null)
                            _achvCallback(success ? GSCode.SUCCESS : GSCode.FAIL, _achvId);
                    });
            }
        }
        else
        {
            if (_achvCallback != null)
                _achvCallback(GSCode.NOT_LOGINED, _achvId);
        }
    }

    /// <summary>
    /// Called only after a successful report, so the cache never holds progress the service has
    /// rejected.
    /// </summary>
    private void setAchievementProgress(string _achvId, double _percent)
    {
        if (m_achievementList.ContainsKey(_achvId))
            m_achievementList[_achvId] = _percent;
        else
            m_achievementList.Add(_achvId, _percent);
    }

    public virtual void resetAchievement(System.Action<GSCode> _callback)
    {
        if (_callback != null)
            _callback(GSCode.NOT_SUPPORTED);
    }



    protected virtual void setAchievementsFromNative(string _content)
    {
        
        // Expects groups of four comma-separated fields: id, percent parsed with the invariant
        // culture, a completed flag parsed by bool.Parse, and a date in the form "yyyy MM dd HH mm
        // ss".
        string[] contents = _content.Split(',');
        
        // Integer division drops a trailing incomplete group, so 9 fields make 2 achievements.
        Achievement[] achvs = new Achievement[contents.Length / 4];
        for (int i = 0; i < achvs.Length; i++)
        {
            try {

                achvs[i] = new Achievement(contents[i * 4], double.Parse(contents[i * 4 + 1], CultureInfo.InvariantCulture));
                achvs[i].SetCompleted(bool.Parse(contents[i * 4 + 2]));
                achvs[i].SetLastReportedDate(DateTime.ParseExact(contents[i * 4 + 3], "yyyy MM dd HH mm ss", CultureInfo.InvariantCulture));
                // Unlike getAchievements, this never overwrites a value that is already cached.
                if (!m_achievementList.ContainsKey(achvs[i].id))
                    m_achievementList.Add(achvs[i].id, achvs[i].percentCompleted);

            }
            catch (Exception ex)
            {
                // A group that fails to parse is logged, and its array slot may be left null or
                // only partly set. The other groups are still processed, and the whole array is
                // still passed to the event.
                Debug.LogException(ex);
            }
        }
        invokeAchievementLoaded(achvs);
     
    }

    public virtual void saveCloudData(string _slotKey, string _data, System.Action<GSCode> _callback)
    {
        if (_callback != null)
            _callback(GSCode.NOT_SUPPORTED);
    }

    public virtual void loadCloudData(string _key, Action<GSCode, string> _callback)
    {
        if (_callback != null)
            _callback(GSCode.NOT_SUPPORTED, null);
    }

    public virtual void deleteAllCloudData(System.Action<GSCode> _callback)
    {
        if (_callback != null)
            _callback(GSCode.NOT_SUPPORTED);
    }

    /// <summary>
    /// Clears only local state and runs onLoginResult(false). No Social call is made here, and the
    /// callback always gets SUCCESS.
    /// </summary>
    public virtual void logout(System.Action<GSCode> _callback)
    {
        resetLogin();
        onLoginResult(false);
        if (_callback != null)
            _callback(GSCode.SUCCESS);
    }

    protected void resetLogin()
    {
        m_achievementList.Clear();
        m_isLoggingIn = false;
        m_isSameAccount = false;
        m_leaderboardId = string.Empty;
        // -1 means no pending screen action.
        m_loginAction = -1;
    }

    protected virtual void onLoginResult(bool _success)
    {
        m_isLoggingIn = false;
        if (_success)
        {
            // By this point the user is signed in, so the show methods open the UI directly rather
            // than calling connect again.
            if (m_loginAction == 1)
                showDefaultLeaderBoardUI();
            else if (m_loginAction == 2)
                showLeaderBoardUI(m_leaderboardId);
            else if (m_loginAction == 3)
                showAchievementUI();
            m_loginAction = -1;

            // The automatic achievement load runs only after a successful login, and only when the
            // setting turns it on.
            if (GServiceSetting.isAutoRetrieveAchievement)
                getAchievements();
        }
    }


    /// <summary>
    /// Compares the current account id with the id saved from the last login, then saves the
    /// current id for the next comparison.
    /// </summary>
    protected void checkSameAccount()
    {
        string _userID = getAccountId();

        byte[] buf = null;
        string fileName = EvmevanUtils.make64(LOGIN_ID);
        string savedId = string.Empty;

        // If the file cannot be read, the result is false and nothing is written. A read that
        // yields a null buffer counts as the same account.
        if (EvmevanUtils.ReadFromFile(fileName, out buf))
        {
            if (buf == null)
            {
                m_isSameAccount = true;
            }
            else
            {
                // decrypt
                if (m_isec.TryDecrypt(buf, out savedId))
                {
                    // If decryption fails, the result is false, which treats the login as a
                    // different account.
                    m_isSameAccount = _userID == savedId;
                }
                else
                {
                    m_isSameAccount = false;
                }
            }

            // encrypt
            try
            {
                // The current id is written after every readable check, so the next login is
                // compared with this one. An encryption or save failure is only logged, and the
                // result already set is kept.
                buf = m_isec.Encrypt(_userID);
                EvmevanUtils.SaveToFile(fileName, buf);
            }
            catch (Exception e)
            {
                Debug.LogError("checkSameAccount Encryption Fail!\n" + e.Message);
            }

        }
        else
        {
            m_isSameAccount = false;
        }

        if (GServiceSetting.isLogging)
            Debug.Log("Check Same Account : " + m_isSameAccount);
    }
}
