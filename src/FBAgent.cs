/*
 * Wraps the Facebook Unity SDK in one persistent component that logs the player in, loads their
 * own profile and then their friend list, and offers feed sharing, app invites and profile picture
 * loading. createInstanceIfNeed must run first: it attaches the component to a "Plugins" object,
 * stores the permission lists and starts SDK initialisation, and Instance only hands back what it
 * created. Login answers at once, asks for read permissions, or re-runs FB.Init, and
 * OnFBInitialized resumes a login that was waiting for the SDK. After a login, GetMe fetches /me
 * and then calls GetFriends, which follows paging links through a coroutine until no "next" link
 * remains. The getting and got flags shared by these steps stop duplicate requests, and each
 * stored callback is cleared after it fires once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Prime31;
using Facebook.Unity;

/// <summary>
/// One-shot login result; true means the SDK reported the player as logged in when the callback
/// fired.
/// </summary>
public delegate void onFBBoolReturn(bool _return);
/// <summary>
/// Invite result: a success flag plus the number of recipients, which is 0 whenever the flag is
/// false.
/// </summary>
public delegate void onFBAppRequestReturn(bool _return, int _count);

/// <summary>
/// Added to a scene object by createInstanceIfNeed rather than placed by hand, and kept alive
/// across scene loads by init.
/// </summary>
public class FBAgent : MonoBehaviour {
    // ========================================
    #region MEMBER / DELEGATE
    // ========================================
    protected static FBAgent m_instance;

    // Permission
    protected List<string> m_readPermissions;

    /// <summary>
    /// Every entry must be granted for isWritePermissionOn to be true; this class checks these
    /// permissions but never requests them.
    /// </summary>
    protected List<string> m_writePermissions;

    /// <summary>
    /// Null until a login or SDK init finds an access token, and reset to null by Logout.
    /// </summary>
    protected DateTime? m_tokenExpiresTime;

    // Myself
    protected fbUser m_user;

    // Friend
    protected Dictionary<string, fbUser> m_friendListIncludeMe;
    /// <summary>
    /// Holds the same ids as the dictionary keys, in the order they were added, so get1RandomFriend
    /// can pick one by index.
    /// </summary>
    protected List<string> m_friendListIdsIncludeMe; // for random sending

    // Delegate
    protected onFBBoolReturn m_loginCallback;
    /// <summary>
    /// Waits here until an invite result arrives; a newer SendAppRequest overwrites a callback that
    /// has not been answered yet.
    /// </summary>
    protected onFBAppRequestReturn m_appDiagCallback;

    // Share
    protected Material m_profileMat;

    #endregion MEMBER / DELEGATE


    // ========================================
    #region ACCESS METHOD
    // ========================================
    public static FBAgent Instance {
        get {
            // Only logs the problem; callers still receive null and must not use the result before
            // createInstanceIfNeed has run.
            if (m_instance == null) {
                Debug.LogException(new Exception(typeof(FBAgent) + " Class not Instantiated"));
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Later calls do nothing, so permission lists passed after the first call are ignored.
    /// </summary>
    public static void createInstanceIfNeed(string[] _readPermissions, string[] _writePermissions) {
        if (m_instance == null) {
            // Reuses an existing "Plugins" object so the component sits beside other plugin
            // objects instead of on a duplicate.
            GameObject fbObject = GameObject.Find("Plugins");
            if (fbObject == null) {
                fbObject = new GameObject("Plugins");
            }
            m_instance = fbObject.AddComponent(typeof(FBAgent)) as FBAgent;
            // init parameters
            m_instance.init(_readPermissions, _writePermissions);
        }
    }

    /// <summary>
    /// Set from the token's granted permissions after login or init, and cleared by Logout.
    /// </summary>
    public bool m_isWriteAvailable {
        get;
        private set;
    }

    /// <summary>
    /// True only after the last friend page arrives, or when a response has no "data" key.
    /// </summary>
    public bool m_friendGet {
        get;
        private set;
    }
    /// <summary>
    /// Stays true across every paging request, so GetFriends ignores new calls until the whole
    /// chain ends.
    /// </summary>
    public bool m_gettingFriend {
        get;
        private set;
    }
    /// <summary>
    /// Guards GetMe against a second /me request while one is still pending.
    /// </summary>
    public bool m_gettingSelf {
        get;
        private set;
    }

    public bool isFBLogined {
        get { return FB.IsLoggedIn; }
    }
    /// <summary>
    /// Becomes true only when a /me response succeeds.
    /// </summary>
    public bool isFBMeGet {
        get { return this.m_user != null; }
    }
    /// <summary>
    /// Empty rather than null before /me has returned, so callers can use it without a null check.
    /// </summary>
    public string UserId {
        get {
            if (this.isFBMeGet) {
                return this.m_user.m_userId;
            } else {
                return string.Empty;
            }
        }
    }
    public string UserName {
        get {
            if (this.isFBMeGet) {
                return this.m_user.m_name;
            } else {
                return string.Empty;
            }
        }
    }

    public DateTime? TokenExpires {
        get { return this.m_tokenExpiresTime; }
    }

    /// <summary>
    /// Returns a new array each time, so callers cannot change the stored list through it.
    /// </summary>
    public string[] FriendListIdsIncludeMe {
        get { return this.m_friendListIdsIncludeMe.ToArray(); }
    }
    #endregion ACCESS METHOD

    // ========================================
    #region Login
    // ========================================
    public void Login(onFBBoolReturn loginCallback) {
        // Offline: the callback receives false at once and the SDK is never called.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            this.m_loginCallback = loginCallback;
            this.returnLoginCallback(false);
            return;
        }

        // ###
        // NOT Login and NOT Permission for NON-collect Data
        // ###
        if (this.isFBLogined) {
            // Already logged in, so the callback receives true without refreshing the token time
            // or user data.
            this.m_loginCallback = loginCallback;
            this.returnLoginCallback(true);
        } else {
            // Not Login at all
            if (FB.IsInitialized) {
                this.m_loginCallback = loginCallback;
                FB.LogInWithReadPermissions(m_readPermissions, this.OnLoginReadReturn);
            } else {
                // Failed to Init, try Init Again; the login follows at its callback
                this.m_loginCallback = loginCallback;
                // The callback is kept, and OnFBInitialized calls Login again with it once the SDK
                // is ready.
                FB.Init(this.OnFBInitialized, this.OnHideUnity);
            }
        }
    }

    /// <summary>
    /// Ignores the contents of _result and checks FB.IsLoggedIn again, so a cancelled dialog and an
    /// error are both reported as false.
    /// </summary>
    private void OnLoginReadReturn(ILoginResult _result) {
        Debug.Log("Login Done : " + isFBLogined);

        if (!this.isFBLogined) {
            this.returnLoginCallback(false);
            return;
        }

        // ###
        // Get Write Permission Status
        // ###
        this.m_isWriteAvailable = this.isWritePermissionOn();

        // ###
        // Access Token Expire Time
        // ###
        this.m_tokenExpiresTime = AccessToken.CurrentAccessToken.ExpirationTime;

        // ###
        // Get ME Data
        // ###
        this.runGetMe();
        // Fires right after GetMe starts its request, so UserId may still be empty when the
        // caller's callback runs.
        this.returnLoginCallback(true);
    }

    /// <summary>
    /// Loads the shared material before any fbUser is built, so every user created later receives
    /// it.
    /// </summary>
    public void runGetMe() {
        if (m_profileMat == null) {
            this.m_profileMat = Resources.Load<Material>("Material/ProfileMaterial");
        }
        if (!this.isFBLogined) {
            return;
        }
        this.GetMe();
    }

    /// <summary>
    /// Clears the cached user, the friends and every flag, so the next login fetches fresh data;
    /// any pending login or invite callback stays stored.
    /// </summary>
    public void Logout() {
        FB.LogOut();
        this.m_user = null;
        this.m_friendListIdsIncludeMe.Clear();
        this.m_friendListIncludeMe.Clear();
        this.m_friendGet = false;
        this.m_gettingFriend = false;
        this.m_gettingSelf = false;
        this.m_isWriteAvailable = false;
        this.m_tokenExpiresTime = null;
    }

    // Permission
    public bool isWritePermissionOn() {
        // True only if each required permission appears in the token; for example, required
        // {publish_actions} against granted {public_profile} returns false, and an empty required
        // list returns true.
        List<string> currentPermissions = new List<string>(AccessToken.CurrentAccessToken.Permissions);
        for (int i = 0; i < this.m_writePermissions.Count; i++) {
            if (currentPermissions.IndexOf(this.m_writePermissions[i]) == -1) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same check as isWritePermissionOn, applied to the read list.
    /// </summary>
    public bool isReadPermissionOn() {
        List<string> currentPermissions = new List<string>(AccessToken.CurrentAccessToken.Permissions);
        for (int i = 0; i < this.m_readPermissions.Count; i++) {
            if (currentPermissions.IndexOf(this.m_readPermissions[i]) == -1) {
                return false;
            }
        }
        return true;
    }

    #endregion Login

    // ========================================
    #region POST
    public string getAccessToken() {
        // Returns an empty string rather than null when logged out.
        if (this.isFBLogined) {
            return AccessToken.CurrentAccessToken.TokenString;
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Post To Feed
    /// </summary>
    /// <param name="name"></param>
    /// <param name="description"></param>
    /// <param name="picture"></param>
    public void PostToFeedImg(string name, string description, string caption, string picture, string link) {
        if (this.isFBLogined) {
            // link and picture must be absolute URI strings, because new Uri throws for null or
            // relative input.
            FB.FeedShare(string.Empty, new Uri(link), name, caption, description, new Uri(picture), string.Empty);
        } else {
            // Not logged in: asks for a read login and shares only if it succeeds; the caller is
            // told nothing either way.
            FB.LogInWithReadPermissions(m_readPermissions, (result) => {
                if (this.isFBLogined) {
                    FB.FeedShare(string.Empty, new Uri(link), name, caption, description, new Uri(picture), string.Empty);
                }
            });
        }
    }
    #endregion POST

    // ========================================
    #region App invite
    /// <summary>
    /// App Request to App Diag
    /// </summary>
    /// <param name="callback"></param>
    public void SendAppRequest(string title, string msg, onFBAppRequestReturn callback) {
        if (!this.isFBLogined) {
            FB.LogInWithReadPermissions(m_readPermissions, (result) => {
                if (this.isFBLogined) {
                    // Stored only when this login succeeds; if it fails, the caller's callback is
                    // never invoked.
                    this.m_appDiagCallback = callback;
                    // get the friend to select
                    FB.AppRequest(
                        message: msg,
                        filters: new List<object>() { "app_non_users" },
                        maxRecipients: 0,
                        data: string.Empty,
                        title: title,
                        callback: this.OnAppInviteResult
                    );
                }
            });
        } else {
            // Already logged in: the dialog opens at once and offers only friends who do not use
            // the app.
            this.m_appDiagCallback = callback;
            // get the friend to select
            FB.AppRequest(
                message: msg,
                filters: new List<object>() { "app_non_users" },
                maxRecipients: 0,
                data: string.Empty,
                title: title,
                callback: this.OnAppInviteResult
            );
        }
    }

    /// <summary>
    /// A successful result with three ids in To gives (true, 3); a null To, such as a closed
    /// dialog, gives (false, 0).
    /// </summary>
    private void OnAppInviteResult(IAppRequestResult _result) {
        if (string.IsNullOrEmpty(_result.Error)) {
            if (_result.To == null) {
                this.returnAppInviteCallback(false, 0);
            } else {
                var recipients = new List<string>(_result.To);
                this.returnAppInviteCallback(true, recipients.Count);
            }
        } else {
            this.returnAppInviteCallback(false, 0);
        }
    }

    /// <summary>
    /// Clears the callback after calling it, so a second result cannot reach the same caller twice.
    /// </summary>
    private void returnAppInviteCallback(bool _success, int _count) {
        if (this.m_appDiagCallback != null) {
            this.m_appDiagCallback(_success, _count);
            this.m_appDiagCallback = null;
        }
    }

    #endregion App invite

    // ========================================
    #region GET USER WITH UTILS
    protected IEnumerator GetMeCoroutine() {
        // Waits until the current frame finishes rendering before starting the /me request.
        yield return new WaitForEndOfFrame();
        this.GetMe();
    }

    protected void GetMe() {
        // Skips the call if the user is already loaded or a request is already pending.
        if (this.isFBMeGet || this.m_gettingSelf) {
            return;
        }
        this.m_gettingSelf = true;
        FB.API("/me", HttpMethod.GET, (result) => {
            if (string.IsNullOrEmpty(result.Error)) {
                var _id = (string)result.ResultDictionary["id"];
                var _name = (string)result.ResultDictionary["name"];
                this.m_user = new fbUser(_id, _name, this.m_profileMat);
                // Prevents Dictionary.Add from throwing when this id is already stored.
                if (!this.m_friendListIncludeMe.ContainsKey(_id)) {
                    this.m_friendListIncludeMe.Add(_id, this.m_user);
                    this.m_friendListIdsIncludeMe.Add(_id);
                }
                // Get Friends
                this.GetFriends();
            } else {
                Debug.Log(result.Error);
            }
            // Cleared on both success and error, so a failed request can be retried later, for
            // example when the app resumes.
            this.m_gettingSelf = false;
        });
    }

    private void returnLoginCallback(bool _isLogin) {
        if (this.m_loginCallback != null) {
            this.m_loginCallback(_isLogin);
            this.m_loginCallback = null;
        }
    }
    #endregion GET USER WITH UTILS

    // ========================================
    #region Get Friend
    protected void GetFriends() {
        // Skips the call if the full list is loaded or a paging chain is already running.
        if (this.m_friendGet || this.m_gettingFriend) {
            return;
        }
        this.m_gettingFriend = true;
        // The first page comes through the SDK; any later pages are fetched by URL in
        // reQueryFriend.
        FB.API("/me/friends?fields=name,id", HttpMethod.GET, this.OnFBFriendReturn);
    }

    private void OnFBFriendReturn(IGraphResult _result) {
        if (string.IsNullOrEmpty(_result.Error)) {
            this.CheckFBFriendResult(_result.RawResult);
        } else {
            // Both flags return to false, so OnApplicationPause can start the load again.
            this.m_friendGet = false;
            this.m_gettingFriend = false;
            Debug.Log("Get Friends Error: " + _result.Error);
        }
    }

    /// <summary>
    /// Adds each new friend from the page, then decides whether to fetch the next page or mark the
    /// list as done.
    /// </summary>
    private void CheckFBFriendResult(string _rawResult) {
        var dict = _rawResult.dictionaryFromJson();
        if (dict.ContainsKey("data")) {
            // Json -> Dictionary -> Array
            var friends = dict["data"] as Prime31.JsonArray;
            for (int i = 0; i < friends.Count; i++) {
                var friend = friends[i] as Prime31.JsonObject;
                // Skips ids already stored, including the player's own id added by GetMe.
                if (!this.m_friendListIncludeMe.ContainsKey(friend["id"].ToString())) {
                    this.m_friendListIncludeMe.Add(friend["id"].ToString(), new fbUser(friend["id"].ToString(), friend["name"].ToString(), this.m_profileMat));
                    this.m_friendListIdsIncludeMe.Add(friend["id"].ToString());
                }
            }
            // Check Pageing
            if (dict.ContainsKey("paging")) {
                var paging = dict["paging"] as Prime31.JsonObject;
                if (paging.ContainsKey("next")) {
                    // m_gettingFriend stays true while the next page loads, so the chain finishes
                    // before anything else can start it.
                    StartCoroutine(this.reQueryFriend((string)paging["next"]));
                } else {
                    this.m_friendGet = true;
                    this.m_gettingFriend = false;
                    Debug.Log("Get Friend Done");
                }
            } else {
                // Data without paging information is not treated as complete, so a later resume
                // asks again.
                this.m_friendGet = false;
                this.m_gettingFriend = false;
            }
        } else {
            Debug.Log("Get Friend Done, No Data");
            this.m_friendGet = true;
            this.m_gettingFriend = false;
        }
    }

    /// <summary>
    /// Checks the download once per frame until it finishes, then hands the body to
    /// CheckFBFriendResult, which may start another page.
    /// </summary>
    private IEnumerator reQueryFriend(string _url) {
        WWW www = new WWW(_url);
        while (!www.isDone) {
            yield return null;
        }

        if (string.IsNullOrEmpty(www.error)) {
            this.CheckFBFriendResult(www.text);
        } else {
            Debug.Log("Fail with error: " + www.error);
            this.m_friendGet = false;
            this.m_gettingFriend = false;
        }
        yield break;
    }

    public fbUser get1RandomFriend() {
        // With only the player's own entry, or no entries at all, returns m_user, which is null
        // before /me succeeds.
        if (this.m_friendListIdsIncludeMe.Count <= 1) {
            return this.m_user;
        }
        // Random.Range with int arguments excludes the upper bound, so with 5 ids it picks an
        // index from 0 to 4, and the player can be chosen.
        return this.getFriendById(this.m_friendListIdsIncludeMe[UnityEngine.Random.Range(0, this.m_friendListIdsIncludeMe.Count)]);
    }

    /// <summary>
    /// An unknown id falls back to the player rather than returning null.
    /// </summary>
    public fbUser getFriendById(string _id) {
        if (this.m_friendListIncludeMe.ContainsKey(_id)) {
            return this.m_friendListIncludeMe[_id];
        }
        return this.m_user;
    }
    #endregion Get Friend
    // ========================================
    #region User As Class
    #endregion User As Class

    // ========================================
    #region Utils
    protected void init(string[] _readPermissions, string[] _writePermissions) {
        // Keeps the object across scene loads, so the cached user and friends survive.
        DontDestroyOnLoad(gameObject);
        this.m_readPermissions = new List<string>();
        // AddRange throws on a null array, so both permission arrays must be non-null.
        this.m_readPermissions.AddRange(_readPermissions);
        this.m_writePermissions = new List<string>();
        this.m_writePermissions.AddRange(_writePermissions);
        this.m_isWriteAvailable = false;
        this.m_friendGet = false;
        this.m_gettingFriend = false;
        this.m_gettingSelf = false;
        this.m_user = null;
        this.m_friendListIdsIncludeMe = new List<string>();
        this.m_friendListIncludeMe = new Dictionary<string, fbUser>();
        // Init FB
        if (!FB.IsInitialized) {
            // Skipped when the SDK is already initialized, so OnFBInitialized does not run on that
            // path.
            FB.Init(this.OnFBInitialized, this.OnHideUnity);
        }
    }

    private void OnFBInitialized() {
        if (FB.IsInitialized) {
            // Reports an app activation to the SDK after every successful init.
            FB.ActivateApp();

            // A session restored by the SDK gets the same token and /me setup as a fresh login.
            if (FB.IsLoggedIn) {
                // Get Write Permission Status
                this.m_isWriteAvailable = this.isWritePermissionOn();

                // Access Token Expire Time
                this.m_tokenExpiresTime = AccessToken.CurrentAccessToken.ExpirationTime;

                // Get ME Data
                this.runGetMe();
            }

            // A login asked for before the SDK was ready
            if (this.m_loginCallback != null) {
                // Re-enters Login, which now takes the logged-in path or the read-permission path,
                // because the SDK is initialized.
                this.Login(this.m_loginCallback);
            }
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
            // Init failed, so a waiting login gets false instead of being left pending.
            this.returnLoginCallback(false);
        }
    }

    private void OnHideUnity(bool isGameShown) {
        Debug.Log("Is game shown: " + isGameShown);
    }

    // Use for re-query friend if user stay in other page
    private void OnApplicationPause(bool _pause) {
        // On resume, only the first missing piece is fetched: /me if the user is absent, otherwise
        // the friend list if it is incomplete.
        if ((!_pause) && (this.isFBLogined) && (this.isReadPermissionOn())) {
            if (!this.isFBMeGet) {
                this.GetMe();
            } else if (!this.m_friendGet) {
                this.GetFriends();
            }
        }
    }

    /// <summary>
    /// App Request to App Diag Callback
    /// </summary>
    /// <param name="param"></param>
    private void appRequestCompleted(Dictionary<string, object> param) {
        // Sets the count to the number of entries under the "to" key, and leaves it at 0 if that
        // key is absent.
        int to_count = 0;
        foreach (KeyValuePair<string, object> kvp in param) {
            if (kvp.Key == "to") {
                to_count = (kvp.Value as Prime31.JsonArray).Count;
            }
        }
        if (this.m_appDiagCallback != null) {
            this.m_appDiagCallback(true, to_count);
            this.m_appDiagCallback = null;
        }
    }

    /// <summary>
    /// Reports (false, 0) to a waiting invite callback and clears it.
    /// </summary>
    private void appRequestFailed(P31Error error) {
        Debug.Log("appRequest fail");
        if (this.m_appDiagCallback != null) {
            this.m_appDiagCallback(false, 0);
            this.m_appDiagCallback = null;
        }
    }

    /// <summary>
    /// Splits on all listed separators and counts "to" tokens; for example, "to=1&amp;to=2" gives
    /// the keys to, 1 and 2, each mapped to 0, plus fb_total_user_sent_count set to 2.
    /// </summary>
    private Dictionary<string, object> ParseURLParams(string query) {
        var rawparams = query.Split(new char[] { '&', '/', '=', ':', '?', '%' });
        var pairs = new Dictionary<string, object>();
        int count = 0;
        for (int i = 0; i < rawparams.Length; ++i) {
            if (rawparams[i] == "to") {
                count++;
            }
            if (!pairs.ContainsKey(rawparams[i])) {
                pairs.Add(rawparams[i], 0);
            }
        }
        pairs.Add("fb_total_user_sent_count", count);
        return pairs;
    }

    public void LoadProfilePicture(string _id, Action<Texture2D> _callback) {
        // Requests an 80 by 80 picture; on error the callback is never called, so callers cannot
        // tell a failure from a pending request.
        FB.API(string.Format("/{0}/picture?height={1}&width={2}", _id, 80, 80), HttpMethod.GET, (result) => {
            if (string.IsNullOrEmpty(result.Error)) {
                if (_callback != null) {
                    _callback(result.Texture);
                }
            }
        });
    }
    #endregion Utils
}
