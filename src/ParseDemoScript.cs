/*
 * Drives a demo screen that exercises the ParseAgent singleton: sign-up, login, logout, account
 * linking, user data, cloud functions and account merging. Button handlers read the input fields
 * for the login method picked in the dropdown and pass them to ParseAgent, along with one of the
 * completion callbacks. The callbacks never touch the UI directly. They write a status line into
 * msg and may raise m_needUpdateLogin or m_needFetchData. FixedUpdate then runs the panel refresh
 * or the data fetch once per raised flag, and Update copies msg into m_message every frame, so the
 * last writer of msg is what the user sees.
 */
using Parse;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParseDemoScript : MonoBehaviour
{
    /// <summary>
    /// Shows the status text. Update overwrites it from msg each frame, so any text assigned here
    /// directly is lost on the next frame.
    /// </summary>
    public Text m_message;


    public InputField m_objectIdField;  // obj id
    public InputField m_userIdField;    // account linked id of current.

    /// <summary>
    /// Its options are filled in Start from the LoginMethod names, and each change is routed to
    /// OnLoginMethodChanged.
    /// </summary>
    public Dropdown m_loginMethodDropDown;

    public GameObject m_normalLoginObj;
    public InputField m_usernameField;
    public InputField m_passwordField;

    public GameObject m_anonymousObj;
    public InputField m_anonymousIDField;

    public InputField m_sessionTokenIDField;

    public GameObject m_facebookObj;
    public InputField m_fbIdField;
    public InputField m_fbAccessTokenField;

    public GameObject m_gpgamesObj;
    public InputField m_gpgamesIdField;
    public InputField m_gpgamesAccessTokenField;

    public GameObject m_gcenterObj;
    public InputField m_gcenterIdField;
    public InputField m_gcenterPKUrlField;
    public InputField m_gcenterSigField;
    public InputField m_gcenterSaltField;
    public InputField m_gcenterTimeStampField;
    public InputField m_gcenterBundleIDField;

    public GameObject m_xiaomiObj;
    public InputField m_xiaomiIdField;
    public InputField m_xiaomiLoginTokenField;
    /// <summary>
    /// Its isOn state is passed as the boolean argument to every sign-up, sign-in and link call for
    /// this provider.
    /// </summary>
    public Toggle m_xiaomiDebug;

    public InputField m_dataField;
    /// <summary>
    /// These two id fields are shared by the merge check, the merge and the linkage check. The
    /// linkage check reads only the first one.
    /// </summary>
    public InputField m_userId1Field;
    public InputField m_userId2Field;

    public GameObject m_dataObj;
    public GameObject m_cloudObj;
    public GameObject m_mergeObj;

    /// <summary>
    /// Chooses which credential panel is visible and which ParseAgent call each button makes. It is
    /// set only in Start and OnLoginMethodChanged.
    /// </summary>
    protected LoginMethod m_loginMethod;
    /// <summary>
    /// Set by callbacks and consumed by FixedUpdate, which calls UpdateLoginMethod and then clears
    /// it.
    /// </summary>
    protected bool m_needUpdateLogin;
    /// <summary>
    /// Set by callbacks and consumed by FixedUpdate, which calls OnFetchDataClicked before clearing
    /// it. OnFetchDataClicked reads it to decide between appending to msg and replacing it.
    /// </summary>
    protected bool m_needFetchData;

    /// <summary>
    /// Shared status buffer. Every handler and callback writes it, and only Update reads it.
    /// </summary>
    private string msg = string.Empty;

    // Use this for initialization
    void Start () {

        // ParseAgent.Instance is used by every handler, so the instance has to exist before the
        // flags below cause FixedUpdate to call into it.
        ParseAgent.createInstanceIfNeed();

        // The dropdown index is later cast straight to LoginMethod. That works only if this list
        // is the dropdown's only content and the enum values run 0, 1, 2 and so on in name order.
        m_loginMethodDropDown.AddOptions(new List<string>(System.Enum.GetNames(typeof(LoginMethod))));
        m_loginMethodDropDown.onValueChanged.AddListener(OnLoginMethodChanged);

        m_loginMethod = LoginMethod.Normal;
        // Forces the first FixedUpdate to show the Normal panel and fill the id fields.
        m_needUpdateLogin = true;

        // When a user session is already present at start, its data is fetched on the first
        // FixedUpdate without a button press.
        if (ParseAgent.Instance.IsCurrentUserAvailable)
        {
            m_needFetchData = true;
        }
    }

    /// <summary>
    /// The order is fixed: the login panel is refreshed before data is fetched. Each flag is
    /// cleared only after its work runs, so OnFetchDataClicked still sees m_needFetchData as true.
    /// </summary>
    void FixedUpdate()
    {
        if( m_needUpdateLogin)
        {
            UpdateLoginMethod();
            m_needUpdateLogin = false;
        }

        if (m_needFetchData)
        {
            OnFetchDataClicked();
            m_needFetchData = false;
        }
    }

    void onConfigFileSynced(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        // Only reports whether the result equals SUCCESS, so the error code and message are
        // dropped.
        msg = string.Format("Config Sync Result: {0}", _result == PFCode.SUCCESS);
    }

    /// <summary>
    /// Sign-up, login and logout change the current user, so both the login panel and the data are
    /// refreshed. Link and unlink refresh only the panel, a successful sync refreshes only the data,
    /// and save refreshes neither.
    /// </summary>
    void onSignUpDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "Sign Up Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: "+ _msg;
        m_needUpdateLogin = true;
        m_needFetchData = true;

    }

    void onLoginDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "Login Result: " + _result + ", Parse Err Code: "+_parseErrorCode + ", message: " + _msg;
        m_needUpdateLogin = true;
        m_needFetchData = true;
    }

    void onLogoutDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "Logout Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg;
        m_needUpdateLogin = true;
        m_needFetchData = true;
    }

    void onSyncUserDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "SyncUser Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg;
        if (_result == PFCode.SUCCESS)
        {
            m_needFetchData = true;
        }
    }

    void onSaveDataDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "Save Data Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg;
    }

    void onLinkedDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "Linked Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg;
        m_needUpdateLogin = true;
    }

    void onUnlinkedDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = "Unlink Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg;
        m_needUpdateLogin = true;
    }

    /// <summary>
    /// A result equal to default(PFCode), the enum's zero value, is shown as "Account is Null". Any
    /// other result is shown by its enum name.
    /// </summary>
    void onCheckAccountNullReturned(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = string.Format("Check Account Null Result: {0}, Parse Err Code: {1}, Message: {2}", _result == default(PFCode) ? "Account is Null" : _result.ToString(), _parseErrorCode, _msg);
    }

    void onServerDateDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg,string _date)
    {
        // A null date gives DateTime.MinValue. A string that cannot be parsed throws
        // FormatException, and then msg keeps its previous text.
        System.DateTime _serverDate = System.Convert.ToDateTime(_date);
        msg = "Server Date Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg + ", date: " + _serverDate;
    }

    void onServerUserIdDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg, string _id)
    {
        msg = "Server Date Result: " + _result + ", Parse Err Code: " + _parseErrorCode + ", message: " + _msg + ", id: " + _id;
    }

    void onCreateAnnoymousDone(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg )
    {
        msg = string.Format("Create Annoymous Result: {0}, Parse Err Code: {1}, message: {2}", _result.ToString(), _parseErrorCode.ToString(), _msg);
    }

    void onExtendSessionBack( PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = string.Format("Extend Session Token Result: {0}, Parse Err Code: {1}, message: {2}", _result.ToString(), _parseErrorCode.ToString(), _msg);
    }

    void onCheckLinkageBack(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg, string[] authTypes)
    {
        // authTypes must not be null, because string.Join throws on a null array. An empty array
        // gives an empty Content.
        msg = string.Format("Check Linkage Result: {0}, Parse Err Code: {1}, message: {2}, Content: {3}", _result.ToString(), _parseErrorCode.ToString(), _msg, string.Join(",",authTypes));
    }

    /// <summary>
    /// Writes one "key: value" line per returned entry under the header. A null dictionary leaves
    /// only the header, and a null value in the dictionary would throw at ToString.
    /// </summary>
    void onCheckMergeBack(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg, Dictionary<string ,object> data)
    {
        msg = string.Format("Check Linkage Result: {0}, Parse Err Code: {1}, message: {2}, Content:\n", _result.ToString(), _parseErrorCode.ToString(), _msg);
        if( data!= null)
        {
            foreach( KeyValuePair<string,object> _pair in data)
            {
                msg += _pair.Key + ": " + _pair.Value.ToString() + "\n";
            }
        }
    }

    void onMergeBack(PFCode _result, Parse.ParseException.ErrorCode _parseErrorCode, string _msg)
    {
        msg = string.Format("On Merge Result: {0}, Parse Err Code: {1}, message: {2}", _result.ToString(), _parseErrorCode.ToString(), _msg);
    }

    /// <summary>
    /// Activates exactly one credential panel for each of the six methods. It then fills the
    /// read-only id fields: the object id comes from ParseUser.CurrentUser when a user is
    /// available, and the linked id comes from the provider that matches the method.
    /// </summary>
    void UpdateLoginMethod()
    {
        m_normalLoginObj.SetActive(m_loginMethod == LoginMethod.Normal);
        m_anonymousObj.SetActive(m_loginMethod == LoginMethod.Anonymous);
        m_facebookObj.SetActive(m_loginMethod == LoginMethod.Facebook);

        m_gpgamesObj.SetActive(m_loginMethod == LoginMethod.GooglePlayGames);
        m_gcenterObj.SetActive(m_loginMethod == LoginMethod.GameCenter);

        m_xiaomiObj.SetActive(m_loginMethod == LoginMethod.XiaoMi);
        if( ParseAgent.Instance.IsCurrentUserAvailable)
        {
            // Guarded by IsCurrentUserAvailable, so CurrentUser is read only while a session
            // exists. Otherwise the field is cleared.
            m_objectIdField.text = ParseUser.CurrentUser.ObjectId;
        }
        else
        {
            m_objectIdField.text = string.Empty;
        }
       
        switch( m_loginMethod)
        {
            case LoginMethod.Normal:

                // Normal login has no linked provider id to show, so the field is cleared.
                m_userIdField.text = string.Empty;
                break;
            case LoginMethod.Anonymous:

                m_userIdField.text = ParseAgent.Instance.getLinkedID(ParseAccountType.ANONYMOUS);
                break;
            case LoginMethod.Facebook:

                m_userIdField.text = ParseAgent.Instance.getLinkedID(ParseAccountType.FACEBOOK);
                break;
            case LoginMethod.GooglePlayGames:

                m_userIdField.text = ParseAgent.Instance.getLinkedID(ParseAccountType.GOOGLE_PLAY_GAMES);
                break;
            case LoginMethod.GameCenter:

                m_userIdField.text = ParseAgent.Instance.getLinkedID(ParseAccountType.GAME_CENTER);
                break;
            case LoginMethod.XiaoMi:
                m_userIdField.text = ParseAgent.Instance.getLinkedID(ParseAccountType.XIAO_MI);
                break;
        }

    }

    public void OnLoginMethodChanged( int newOption)
    {
        // The index is cast to LoginMethod with no range check. The panel is refreshed at once
        // instead of waiting for FixedUpdate.
        m_loginMethod = (LoginMethod)newOption;
        UpdateLoginMethod();
    }

    /// <summary>
    /// Dispatches on m_loginMethod. Every branch reports through onSignUpDone, which makes
    /// FixedUpdate refresh both the panel and the data.
    /// </summary>
    public void OnSignUpClicked()
    {
        switch (m_loginMethod)
        {
            case LoginMethod.Normal:
                ParseAgent.Instance.signUp(m_usernameField.text, m_passwordField.text, string.Empty,onSignUpDone);
                break;
            case LoginMethod.Anonymous:
                // An empty anonymous id uses the overload that takes no id. Any text in the field
                // is passed as the anonymous id.
                if( string.IsNullOrEmpty(m_anonymousIDField.text))
                {
                    ParseAgent.Instance.signUpAnonymous(onSignUpDone);
                }
                else
                {
                    ParseAgent.Instance.signUpAnonymous(m_anonymousIDField.text, onSignUpDone);
                }
                break;
            case LoginMethod.Facebook:

                ParseAgent.Instance.signUpFacebook(m_fbIdField.text,m_fbAccessTokenField.text, onSignUpDone);
                break;
            case LoginMethod.GooglePlayGames:

                ParseAgent.Instance.signUpGPGames(m_gpgamesIdField.text, m_gpgamesAccessTokenField.text, onSignUpDone);
                break;
            case LoginMethod.GameCenter:

                ParseAgent.Instance.signUpGameCenter(m_gcenterIdField.text, m_gcenterPKUrlField.text, m_gcenterSigField.text, m_gcenterSaltField.text, m_gcenterTimeStampField.text, m_gcenterBundleIDField.text,onSignUpDone);
                break;
            case LoginMethod.XiaoMi:

                ParseAgent.Instance.signUpXiaoMi(m_xiaomiIdField.text, m_xiaomiDebug.isOn, m_xiaomiLoginTokenField.text, onSignUpDone);
                break;
        }
    }

    public void OnLoginClicked()
    {
        switch (m_loginMethod)
        {
            case LoginMethod.Normal:
                ParseAgent.Instance.signIn(m_usernameField.text, m_passwordField.text, onLoginDone);
                break;
            case LoginMethod.Anonymous:

                // If an anonymous id is typed, it logs in with that id. If the field is empty, the
                // anonymous branch logs in with the session token field instead.
                if( !string.IsNullOrEmpty(m_anonymousIDField.text))
                {
                    ParseAgent.Instance.signInAnonymous(m_anonymousIDField.text, onLoginDone);
                }
                else
                {
                    ParseAgent.Instance.signInWithSessionToken(m_sessionTokenIDField.text,onLoginDone);
                }
                break;
            case LoginMethod.Facebook:

                ParseAgent.Instance.signInFacebook(m_fbIdField.text,m_fbAccessTokenField.text,onLoginDone);
                break;
            case LoginMethod.GooglePlayGames:

                ParseAgent.Instance.signInGPGames(m_gpgamesIdField.text, m_gpgamesAccessTokenField.text, onLoginDone);
                break;
            case LoginMethod.GameCenter:

                ParseAgent.Instance.signInGameCenter(m_gcenterIdField.text, m_gcenterPKUrlField.text, m_gcenterSigField.text, m_gcenterSaltField.text, m_gcenterTimeStampField.text, m_gcenterBundleIDField.text, onLoginDone);
                break;
            case LoginMethod.XiaoMi:
                ParseAgent.Instance.signInXiaoMi(m_xiaomiIdField.text, m_xiaomiDebug.isOn, m_xiaomiLoginTokenField.text, onLoginDone);
                break;
        }
    }

    /// <summary>
    /// Completion comes through onLogoutDone, which raises both refresh flags so the panel and the
    /// data field are cleared.
    /// </summary>
    public void OnLogoutClicked()
    {
        ParseAgent.Instance.logoutCurrentUser(onLogoutDone);
    }

    /// <summary>
    /// Answered synchronously by isUserLinked, so no callback is involved. Normal login reaches the
    /// default branch and returns before any query.
    /// </summary>
    public void OnIsLinkedClicked()
    {
        ParseAccountType _type = ParseAccountType.FACEBOOK;
        switch (m_loginMethod)
        {
            case LoginMethod.Facebook:
                _type = ParseAccountType.FACEBOOK;
                break;
            case LoginMethod.GooglePlayGames:
                _type = ParseAccountType.GOOGLE_PLAY_GAMES;
                break;
            case LoginMethod.GameCenter:
                _type = ParseAccountType.GAME_CENTER;
                break;
            case LoginMethod.Anonymous:
                _type = ParseAccountType.ANONYMOUS;
                break;
            case LoginMethod.XiaoMi:
                _type = ParseAccountType.XIAO_MI;
                break;
            default:
                msg = "Not Supported!";
                return;
        }

        msg = string.Format("Check if Account is Linked With {0} : {1}", m_loginMethod.ToString(), ParseAgent.Instance.isUserLinked(_type));
    }

    /// <summary>
    /// Only the four external providers can be linked. Normal and Anonymous fall to "Not
    /// Supported!" and no call is made.
    /// </summary>
    public void OnLinkedClicked()
    {
        switch (m_loginMethod)
        {
            case LoginMethod.Facebook:
                ParseAgent.Instance.linkUserFacebook(m_fbIdField.text, m_fbAccessTokenField.text, onLinkedDone);
                break;
            case LoginMethod.GooglePlayGames:
                ParseAgent.Instance.linkUserGPGames(m_gpgamesIdField.text, m_gpgamesAccessTokenField.text, onLinkedDone);
                break;
            case LoginMethod.GameCenter:
                ParseAgent.Instance.linkUserGameCenter(m_gcenterIdField.text, m_gcenterPKUrlField.text, m_gcenterSigField.text, m_gcenterSaltField.text, m_gcenterTimeStampField.text, m_gcenterBundleIDField.text, onLinkedDone);
                break;
            case LoginMethod.XiaoMi:
                ParseAgent.Instance.linkUserXiaoMi(m_xiaomiIdField.text, m_xiaomiDebug.isOn, m_xiaomiLoginTokenField.text, onLinkedDone);
                break;
            default:
                msg = "Not Supported!";
                break;
        }
    }


    /// <summary>
    /// Takes no credentials and unlinks the current user from the selected provider. Normal and
    /// Anonymous are rejected the same way as in linking.
    /// </summary>
    public void OnUnlinkedClicked()
    {
        switch (m_loginMethod)
        {
            case LoginMethod.Facebook:
                ParseAgent.Instance.unlinkUserFacebook(onUnlinkedDone);
                break;
            case LoginMethod.GooglePlayGames:
                ParseAgent.Instance.unlinkUserGPGames(onUnlinkedDone);
                break;
            case LoginMethod.GameCenter:
                ParseAgent.Instance.unlinkUserGameCenter(onUnlinkedDone);
                break;
            case LoginMethod.XiaoMi:
                ParseAgent.Instance.unlinkUserXiaoMi(onUnlinkedDone);
                break;
            default:
                msg = "Not Supported!";
                break;
        }
    }

    /// <summary>
    /// Queries by the id typed in the selected provider's panel. The result text is built in
    /// onCheckAccountNullReturned.
    /// </summary>
    public void OnCheckAccountAvailableClicked()
    {
        switch (m_loginMethod)
        {
            case LoginMethod.Anonymous:
                ParseAgent.Instance.checkAccountIsNull(ParseAccountType.ANONYMOUS, m_anonymousIDField.text, onCheckAccountNullReturned);
                break;
            case LoginMethod.Facebook:
                ParseAgent.Instance.checkAccountIsNull(ParseAccountType.FACEBOOK, m_fbIdField.text, onCheckAccountNullReturned);
                break;
            case LoginMethod.GooglePlayGames:
                ParseAgent.Instance.checkAccountIsNull(ParseAccountType.GOOGLE_PLAY_GAMES, m_gpgamesIdField.text, onCheckAccountNullReturned);
                break;
            case LoginMethod.GameCenter:
                ParseAgent.Instance.checkAccountIsNull(ParseAccountType.GAME_CENTER, m_gcenterIdField.text, onCheckAccountNullReturned);
                break;
            case LoginMethod.XiaoMi:
                ParseAgent.Instance.checkAccountIsNull(ParseAccountType.XIAO_MI, m_xiaomiIdField.text, onCheckAccountNullReturned);
                break;
            default:
                msg = "Not Supported!";
                break;
        }
    }

    /// <summary>
    /// Like OnIsLinkedClicked, but it reports the linked id itself.
    /// </summary>
    public void OnGetUserIdClicked()
    {
        ParseAccountType _type;
        switch (m_loginMethod)
        {
            case LoginMethod.Anonymous:
                _type = ParseAccountType.ANONYMOUS;
                break;
            case LoginMethod.Facebook:
                _type = ParseAccountType.FACEBOOK;
                break;
            case LoginMethod.GooglePlayGames:
                _type = ParseAccountType.GOOGLE_PLAY_GAMES;
                break;
            case LoginMethod.GameCenter:
                _type = ParseAccountType.GAME_CENTER;
                break;
            case LoginMethod.XiaoMi:
                _type = ParseAccountType.XIAO_MI;
                break;
            default:
                msg = "Not Supported!";
                return;
        }


        // getLinkedID is called twice, once to test for null or empty and once for the text. An
        // empty result is reported as not linked.
        msg = "Your Linked Id: " + (string.IsNullOrEmpty(ParseAgent.Instance.getLinkedID(_type)) ? "You are not linked to current Service Yet!" : ParseAgent.Instance.getLinkedID(_type));
    }

    /// <summary>
    /// Takes no input and works on the current session. The result is reported through
    /// onExtendSessionBack.
    /// </summary>
    public void OnExtendSessionClicked()
    {
        ParseAgent.Instance.extendSessionToken(onExtendSessionBack);
    }

    /// <summary>
    /// There are three outcomes. With a user and cached data, it shows the "data" entry at once.
    /// With a user but no data, it starts a sync. With no user, it clears the field. For example, a
    /// login callback sets msg to "Login Result: ..." and m_needFetchData. FixedUpdate then calls
    /// this method while the flag is still true, so "Get Data Directly: ..." is appended after the
    /// login line rather than replacing it.
    /// </summary>
    public void OnFetchDataClicked()
    {
        string _msgTmp = "\n";
        if (ParseAgent.Instance.IsCurrentUserAvailable)
        {
            if (ParseAgent.Instance.IsUserDataAvailable)
            {
                object result = ParseAgent.Instance.getUserData("data");
                // A missing "data" entry shows an empty field rather than the text "null".
                if ( result != null)
                {
                    m_dataField.text = result.ToString();
                }
                else
                {
                    m_dataField.text = string.Empty;
                }
                
                _msgTmp = "Get Data Directly: " + m_dataField.text;
            }
            else
            {
                // No cached data yet. A successful sync sets m_needFetchData, so the next
                // FixedUpdate runs this method again and reads the synced values.
                ParseAgent.Instance.syncCurrentUser(onSyncUserDone);
                _msgTmp = "Sync User Before Get Data";
            }
            
        }
        else
        {
            m_dataField.text = string.Empty;
            _msgTmp = "Please Login Before Fetch Data";
        }

        // The flag is true only during a call from FixedUpdate. In that case the text is appended
        // to the callback's status. A direct button press replaces msg.
        if (m_needFetchData)
        {
            msg += _msgTmp;
        }
        else
        {
            msg = _msgTmp;
        }
    }

    /// <summary>
    /// The field text is set under the "data" key before saving, so the save sends the current
    /// text. msg changes only when onSaveDataDone runs.
    /// </summary>
    public void OnSaveDataClicked()
    {
        ParseAgent.Instance.setUserData<string>("data", m_dataField.text);
        ParseAgent.Instance.saveUserData(onSaveDataDone);
    }

    public void OnGetServerDateClicked()
    {
        // Placeholder text stays visible until onServerDateDone overwrites it.
        msg = "OnGetServerDateClicked";
        // Passes an empty argument dictionary. The string result reaches onServerDateDone as its
        // date parameter.
        ParseAgent.Instance.callCloudFunction<string>("getServerTime", new Dictionary<string, object>(), onServerDateDone);
    }

    public void OnGetRandomUserIdClicked()
    {
        msg = "OnGetRandomUserIdClicked";
        // Passes an empty argument dictionary. The string result reaches onServerUserIdDone as its
        // id parameter.
        ParseAgent.Instance.callCloudFunction<string>("getRandomUserId", new Dictionary<string, object>(), onServerUserIdDone);
    }

    /// <summary>
    /// Index 0 shows the data panel, 1 the cloud panel and 2 the merge panel. Any other index hides
    /// all three.
    /// </summary>
    public void OnFunctionListChanged(int newOption)
    {
        m_dataObj.SetActive(newOption == 0);
        m_cloudObj.SetActive(newOption == 1);
        m_mergeObj.SetActive(newOption == 2);
    }

    public void OnCheckMergeClicked()
    {
        msg = "OnCheckMergeClicked";
        
        // Asks about the two ids typed above for the fields "data" and "any field". The result is
        // listed by onCheckMergeBack.
        ParseAgent.Instance.checkMergeAccount(m_userId1Field.text,m_userId2Field.text,new string[] {"data","any field" }, onCheckMergeBack);
    }

    public void OnMergeClicked()
    {
        msg = "OnMergeClicked";
        Dictionary<string, object> _data = new Dictionary<string, object>();
        // Random.Range with int bounds excludes the maximum, so the merged "data" value is a
        // string from "0" to "179".
        _data.Add("data",Random.Range(0,180).ToString());
        ParseAgent.Instance.mergeAccount(m_userId1Field.text, m_userId2Field.text, _data, onMergeBack);
    }

    public void OnCheckLinkageClicked()
    {
        msg = "OnCheckLinkageClicked";
        ParseAgent.Instance.checkAccountLinkage(m_userId1Field.text,onCheckLinkageBack);
    }

    public void OnQuitClicked()
    {
        // Application.Quit has no effect while running inside the Unity editor.
        Application.Quit();
    }

    // Update is called once per frame
    void Update () {

        // Runs every frame, so callbacks only need to assign msg. Whatever wrote msg last is
        // displayed.
        m_message.text = msg;
    }
}
