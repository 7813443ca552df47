/*
 * Wraps the Parse SDK for a Unity game in a single MonoBehaviour that callers reach through the
 * static Instance, and creating that instance also initializes the Parse client. Most public
 * operations (sign-up, sign-in, linking, unlinking, saving and logging out the user) share one
 * shape. Guard checks for connection, signed-in state, link state and non-empty credentials report
 * a failure to the caller's callback and return; otherwise the SDK call runs and checkTaskComplete
 * turns its task into a PFCode. Task-based calls report from a ContinueWith continuation, while
 * cloud functions and the user fetch are polled from coroutines, so their callbacks come from
 * Unity's frame loop. Shared state is the static instance, the Parse current user and the settings
 * object loaded in init.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Parse;
using UnityEngine;
using System.Threading.Tasks;

public class ParseAgent : MonoBehaviour {
	/// <summary>
	/// Holds the one registered agent. Only createInstanceIfNeed assigns it, and only after
	/// AddComponent has returned, which lets the new component's own Awake see null and survive.
	/// </summary>
	protected static ParseAgent m_instance;
	/// <summary>
	/// Built and filled from saved preferences in init. LoginData and setLoginData read it
	/// directly, so they need an agent obtained through Instance or createInstanceIfNeed; on an
	/// agent that never ran init it is null.
	/// </summary>
	protected ParseDefinition	m_setting;

	/// <summary>
	/// Reading Instance brings the whole Parse stack up: the first read creates the component,
	/// initializes the client and loads settings, and later reads return that same component.
	/// </summary>
	public static ParseAgent Instance{
		get{
			if(m_instance == null){
				createInstanceIfNeed();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Calling this again does nothing once an agent is registered, because the whole body sits
	/// behind the null check.
	/// </summary>
	public static void createInstanceIfNeed(){
		if(m_instance == null){
			// An existing object with this name is reused, so the agent is attached beside
			// whatever is already on it instead of creating a second object.
			GameObject _gameObject = GameObject.Find("ParseInitializeBehaviour");
			if(_gameObject == null)
				_gameObject = new GameObject("ParseInitializeBehaviour");
			// On an active object AddComponent runs Awake at once; m_instance is still null at
			// that moment, so Awake leaves this new component alone, and only then is it
			// registered here.
			m_instance = _gameObject.AddComponent<ParseAgent>();
			// The server set chosen in ParseSetting supplies the application id, key and server
			// address passed to init below.
			ParseServerSet _set = ParseSetting.CurrentServerSet;
			if (ParseSetting.isLogging) {
				Debug.Log ("Use Set Name: " + _set.name);
			}
			m_instance.init(_set.appId, _set.dotNetKey, _set.server);
		}
	}


	//	use only if instance is in scene
	void Awake(){
		// Awake never registers the component. A ParseAgent that wakes while another is already
		// registered destroys its whole game object, so only the registered agent remains; one
		// that wakes with nothing registered is kept but is neither registered nor initialized
		// here.
		if(m_instance != null)
			Destroy(this.gameObject);
	}


	/// <summary>
	/// Order matters: the client is configured before the platform hooks start or any Parse call
	/// runs, and settings are loaded last so m_setting exists before LoginData is used.
	/// </summary>
	void init(string _applicationId, string _dotNetKey, string _serverUrl){
		// The key from the server set goes into the configuration's WindowsKey field.
		ParseClient.Initialize(new ParseClient.Configuration {
			ApplicationId = _applicationId,
			WindowsKey = _dotNetKey,
			Server = _serverUrl
		});

		// Runs only after Initialize above, so the hooks start against a configured client.
		ParseInitializeBehaviour.startPlatformHooks (this);

		// Keeps the agent alive across scene loads. Without this, a scene change would destroy the
		// singleton, and the next Instance read would build and initialize a new one.
		DontDestroyOnLoad (this.gameObject);

		m_setting = new ParseDefinition();
		m_setting.loadSettingFromPrefs();
	}


	/// <summary>
	/// True whenever the SDK has a current user, whether or not that user's data is authenticated
	/// or loaded.
	/// </summary>
	public bool IsCurrentUserAvailable {
		get {
			return ParseUser.CurrentUser != null;
		}
	}

	/// <summary>
	/// Only Unity's reachability flag is checked: any network type counts as reachable, and the
	/// Parse server itself is not contacted.
	/// </summary>
	public bool IsConnectionReachable{
		get{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}

	/// <summary>
	/// No current user reads as not authenticated, so checkIsUserAuthenticated also fails when
	/// nobody is signed in.
	/// </summary>
	public bool IsUserDataAuthenticated{
		get {
			if (ParseUser.CurrentUser == null) {
				return false;
			}
			return ParseUser.CurrentUser.IsAuthenticated;
		}
	}

	/// <summary>
	/// Same null rule as above, here reporting whether the current user's fields have been loaded.
	/// </summary>
	public bool IsUserDataAvailable{
		get{
			if(ParseUser.CurrentUser == null){
				return false;
			}
			return ParseUser.CurrentUser.IsDataAvailable;
		}
	}

	// ================================================================================================================
	// Internal Function
	// ================================================================================================================
	protected bool checkHasInternet(onPFDelegate _callback){
		// Each check helper either reports one failure to the callback and returns false, or
		// returns true silently. Callers use them as one-line guards that stop at the first
		// failure. A null callback turns the helper into a plain test.
		if (! IsConnectionReachable) {
			if (_callback != null) {
				_callback (PFCode.NO_CONNECTION, ParseException.ErrorCode.OtherCause,
					"No Internet Connection");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fails with USER_NO_LOGIN when there is no current user; used before operations that act on
	/// that user.
	/// </summary>
	protected bool checkIsUserLogin(onPFDelegate _callback){
		if (! IsCurrentUserAvailable) {
			if (_callback != null) {
				_callback (PFCode.USER_NO_LOGIN, ParseException.ErrorCode.OtherCause,
					"User no Login");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// The opposite of checkIsUserLogin: sign-up and sign-in call it and stop with
	/// USER_ALREADY_LOGIN while any user is signed in.
	/// </summary>
	protected bool checkIsNoUser(onPFDelegate _callback){
		if (IsCurrentUserAvailable) {
			if (_callback != null) {
				_callback (PFCode.USER_ALREADY_LOGIN, ParseException.ErrorCode.OtherCause,
					"User already Login");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fails with USER_DATA_NOT_AUTHENTICATED both for an unauthenticated user and for no user at
	/// all.
	/// </summary>
	protected bool checkIsUserAuthenticated(onPFDelegate _callback){
		if (!IsUserDataAuthenticated) {
			if (_callback != null) {
				_callback (PFCode.USER_DATA_NOT_AUTHENTICATED, ParseException.ErrorCode.OtherCause,
					"User Data Not Authenticated");
			}
			return false;
		}
		return true;
	}


	// Login Link
	protected bool checkIsUserLinked(ParseAccountType _type, onPFDelegate _callback){
		// isUserLinked returns false when nobody is signed in, so in that case this fails with
		// USER_NOT_LINKED rather than USER_NO_LOGIN.
		if(! isUserLinked(_type)){
			if(_callback != null){
				_callback(PFCode.USER_NOT_LINKED, ParseException.ErrorCode.OtherCause,
					"User Not Linked to " + _type.ToString());
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Passes when nobody is signed in, because isUserLinked is false then; the link methods run
	/// checkIsUserLogin first to catch that case.
	/// </summary>
	protected bool checkIsUserUnlinked(ParseAccountType _type, onPFDelegate _callback){
		if(isUserLinked(_type)){
			if(_callback != null){
				_callback(PFCode.USER_ALREADY_LINKED, ParseException.ErrorCode.OtherCause,
					"User already Linked to " + _type.ToString());
			}
			return false;
		}
		return true;
	}
	// ================================================================================================================
	// End Internal Function
	// ================================================================================================================


	// ================================================================================================================
	// General
	// ================================================================================================================
	public void syncConfigFile(onPFDelegate _callback){
		// Fetches the server config. The callback carries only a status; the fetched config itself
		// is not passed on.
		if (! checkHasInternet(_callback)) 			return;

		try {
			// The callback runs inside the task continuation rather than from a Unity frame, so it
			// need not run on Unity's main thread.
			ParseConfig.GetAsync().ContinueWith(

				tsk=>{
					// These starting values are always overwritten through checkTaskComplete's out
					// parameters, so the callback never receives them as they stand.
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);		
		}
	}

	public ParseConfig currentParseConfig{
		get{
			return ParseConfig.CurrentConfig;
		}
	}
	// ================================================================================================================
	// End General
	// ================================================================================================================


	// ================================================================================================================
	// Sign Up
	// ================================================================================================================
	public void signUp(string _user, string _password, string _email, onPFDelegate _callback){
		// Guards run in the order internet, no signed-in user, credentials, and each failure ends
		// the call after one callback.
		if (! checkHasInternet(_callback))			return;

		if (! checkIsNoUser(_callback))				return;

		// Username and password must both be non-empty; otherwise the call stops here with
		// MISSING_CREDENTIAL before any user object is built.
		if (String.IsNullOrEmpty (_user) || String.IsNullOrEmpty(_password)) {
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Username cannot be null/empty");
			return;
		}

		ParseUser _newUser = new ParseUser ();
		_newUser.Username = _user;
		_newUser.Password = _password;
		// Email is optional: null or empty leaves the field unset on the new user.
		if (! string.IsNullOrEmpty (_email)) {
			_newUser.Email = _email;
		}

		try {
			// The callback receives only the status, with no user object, so callers read the
			// outcome through the agent's properties.
			_newUser.SignUpAsync().ContinueWith(
				tsk=>{					
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);
					// Sign UP Not Response Result
					if(_callback != null)
						_callback(_code, _exCode, _error);					
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// Anonymous sign-up takes no credentials, so only the connection and no-user guards apply.
	/// </summary>
	public void signUpAnonymous(onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		try{
			ParseAuthUtils.SignUpAnonymousAsync().ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// Overload that passes a caller-supplied anonymous id; a null or empty id fails with
	/// MISSING_CREDENTIAL.
	/// </summary>
	public void signUpAnonymous(string _id, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_id)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause, 
				"Anonymous Id is null");
			return;
		}
		try{
			ParseAuthUtils.SignUpAnonymousAsync(_id).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}



	/// <summary>
	/// Facebook sign-up needs both the account id and the access token to be non-empty.
	/// </summary>
	public void signUpFacebook(string _id, string _accesstoken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if (String.IsNullOrEmpty (_id) || String.IsNullOrEmpty(_accesstoken)) {
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Facebook Login Credentials");
			return;
		}

		try{
			ParseAuthUtils.SignUpFacebookAsync(_id, _accesstoken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// Same pattern as the Facebook sign-up, with Google Play Games credentials.
	/// </summary>
	public void signUpGPGames(string _id, string _accesstoken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_accesstoken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Google Play Games Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.SignUpGPGamesAsync(_id, _accesstoken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// All six Game Center values must be non-empty, and a single missing one fails with
	/// MISSING_CREDENTIAL. They are passed on in the same order.
	/// </summary>
	public void signUpGameCenter(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp,
		string _bundleIdentifier, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(	String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_publicKeyUrl) ||
			String.IsNullOrEmpty(_signature) || String.IsNullOrEmpty(_salt) ||
			String.IsNullOrEmpty(_timeStamp) || String.IsNullOrEmpty(_bundleIdentifier)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Game Center Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.SignUpGameCenterAsync(_id, _publicKeyUrl, _signature, _salt, _timeStamp, _bundleIdentifier).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// _isDebug picks the environment string handed to the Xiao Mi helper: true sends "Debug" and
	/// false sends "Release".
	/// </summary>
	public void signUpXiaoMi(string _id, bool _isDebug, string _loginToken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(	String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_loginToken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Xiao Mi Login Credentials");
			return;
		}

		try{
			ParseAuthUtils.SignUpXiaoMiAsync(_id, _isDebug == true? "Debug" : "Release", _loginToken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}
	// ================================================================================================================
	// End Sign Up
	// ================================================================================================================


	// ================================================================================================================
	// Sign In
	// ================================================================================================================
	public void signIn(string _user, string _password, onPFDelegate _callback){
		// Username and password sign-in, with the same guard order as signUp.
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if (String.IsNullOrEmpty (_user) || String.IsNullOrEmpty(_password)) {
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Username cannot be null/empty");
			return;
		}

		try {
			ParseUser.LogInAsync(_user, _password).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);					
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}

	}

	/// <summary>
	/// The anonymous id is required; an empty one fails with MISSING_CREDENTIAL before
	/// ParseAuthUtils is called.
	/// </summary>
	public void signInAnonymous(string _id, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_id)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Anonymous ID");
			return;
		}

		try{
			ParseAuthUtils.LogInAnonymousAsync(_id).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// Mirrors signUpFacebook but logs into an existing account through LogInFacebookAsync.
	/// </summary>
	public void signInFacebook(string _id, string _accesstoken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_accesstoken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Facebook Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LogInFacebookAsync(_id, _accesstoken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	public void signInGPGames(string _id, string _accesstoken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_accesstoken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Google Play Games Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LogInGPGamesAsync(_id, _accesstoken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// Same six-value check as signUpGameCenter, followed by LoginGameCenterAsync.
	/// </summary>
	public void signInGameCenter(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp,
		string _bundleIdentifier, onPFDelegate _callback){		
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_publicKeyUrl) ||
			String.IsNullOrEmpty(_signature) || String.IsNullOrEmpty(_salt) ||
			String.IsNullOrEmpty(_timeStamp) || String.IsNullOrEmpty(_bundleIdentifier)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Game Center Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LoginGameCenterAsync(_id, _publicKeyUrl, _signature, _salt, _timeStamp, _bundleIdentifier).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// _debug maps to "Debug" or "Release" exactly as in signUpXiaoMi.
	/// </summary>
	public void signInXiaoMi(string _id, bool _debug, string _loginToken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))				return;
		if (! checkIsNoUser(_callback))					return;
		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_loginToken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Xiao Mi Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LogInXiaoMiAsync(_id, _debug == true?"Debug":"Release", _loginToken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}


	/// <summary>
	/// Signs in by adopting an existing session token through ParseUser.BecomeAsync instead of
	/// credentials; an empty token stops with MISSING_CREDENTIAL.
	/// </summary>
	public void signInWithSessionToken(string _sessionToken, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		if(String.IsNullOrEmpty(_sessionToken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Session Token Empty!");
			return;
		}

		try {
			ParseUser.BecomeAsync(_sessionToken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);					
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}

	}

	/// <summary>
	/// Generic sign-in for any account type. ParseDefinition.convertParseTypeToString turns the
	/// enum into the provider name, and _data is passed as the auth data without any field checks
	/// here.
	/// </summary>
	public void signIn(ParseAccountType _type, Dictionary<string, object> _data, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsNoUser(_callback))				return;
		try{
			ParseAuthUtils.LogInWithAuthDataAsync(ParseDefinition.convertParseTypeToString(_type),
				_data).ContinueWith(

					tsk=>{
						string _error = string.Empty;
						ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
						PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

						if(_callback != null)
							_callback(_code, _exCode, _error);
					}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}
	// ================================================================================================================
	// End Sign In
	// ================================================================================================================


	// ================================================================================================================
	// Link User
	// ================================================================================================================
	public void linkUserFacebook(string _id, string _accesstoken, onPFDelegate _callback){
		// Link methods check login first, then internet, then that this provider is not already
		// linked, and finally the credentials.
		if (! checkIsUserLogin(_callback))			return;
		if (! checkHasInternet(_callback))			return;
		if (! checkIsUserUnlinked(ParseAccountType.FACEBOOK, _callback))		return;

		if (String.IsNullOrEmpty (_id) || String.IsNullOrEmpty(_accesstoken)) {
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Facebook Login Credentials");
			return;
		}

		try{
			ParseAuthUtils.LinkFacebookAsync(_id, _accesstoken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);
					// Any non-success result also starts an unlink of the lowercased FACEBOOK
					// provider name. That unlink is not awaited and its outcome is not reported;
					// the callback still receives the link's own result.
					if(_code != PFCode.SUCCESS){
						ParseAuthUtils.UnlinkWithAuthProviderAsync((ParseAccountType.FACEBOOK).ToString().ToLower());
					}

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// A failed link here is reported without any follow-up unlink.
	/// </summary>
	public void linkUserGPGames(string _id, string _accesstoken, onPFDelegate _callback){
		if (! checkIsUserLogin(_callback))			return;
		if (! checkHasInternet(_callback))			return;
		if (! checkIsUserUnlinked(ParseAccountType.GOOGLE_PLAY_GAMES, _callback))		return;

		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_accesstoken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Google Play Games Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LinkGPGamesAsync(_id, _accesstoken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	public void linkUserGameCenter(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp,
		string _bundleIdentifier, onPFDelegate _callback){
		if (! checkIsUserLogin(_callback))			return;
		if (! checkHasInternet(_callback))			return;
		if (! checkIsUserUnlinked(ParseAccountType.GAME_CENTER, _callback))		return;

		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_publicKeyUrl) ||
			String.IsNullOrEmpty(_signature) || String.IsNullOrEmpty(_salt) ||
			String.IsNullOrEmpty(_timeStamp) || String.IsNullOrEmpty(_bundleIdentifier)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Game Center Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LinkGameCenterAsync(_id, _publicKeyUrl, _signature, _salt, _timeStamp, _bundleIdentifier).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	public void linkUserXiaoMi(string _id, bool _debug, string _loginToken, onPFDelegate _callback){
		if (! checkIsUserLogin(_callback))			return;
		if (! checkHasInternet(_callback))			return;
		if (! checkIsUserUnlinked(ParseAccountType.XIAO_MI, _callback))		return;

		if(String.IsNullOrEmpty(_id) || String.IsNullOrEmpty(_loginToken)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"Missing Xiao Mi Login Credentials");
			return;
		}
		try{
			ParseAuthUtils.LinkXiaoMiAsync(_id, _debug == true?"Debug":"Release", _loginToken).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}

	/// <summary>
	/// Generic link: checks internet, then login. No already-linked check or credential check is
	/// done here, and _data goes through as the auth data.
	/// </summary>
	public void linkUser(ParseAccountType _type, Dictionary<string, object> _data, onPFDelegate _callback){
		if (! checkHasInternet(_callback))			return;
		if (! checkIsUserLogin(_callback))			return;
		try{
			ParseAuthUtils.LinkWithAuthDataAsync(ParseDefinition.convertParseTypeToString(_type),
				_data).ContinueWith(

					tsk=>{
						string _error = string.Empty;
						ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
						PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

						if(_callback != null)
							_callback(_code, _exCode, _error);
					}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}
	// ================================================================================================================
	// End Link User
	// ================================================================================================================


	// ================================================================================================================
	// UnLink User
	// ================================================================================================================
	public void unlinkUserFacebook(onPFDelegate _callback){
		// Each per-provider unlink wrapper first requires an existing link, which also fails with
		// USER_NOT_LINKED when nobody is signed in, then hands off to unlinkUser.
		if (! checkIsUserLinked(ParseAccountType.FACEBOOK, _callback))		return;
		unlinkUser(ParseAccountType.FACEBOOK, _callback);
	}

	public void unlinkUserGPGames(onPFDelegate _callback){
		if (! checkIsUserLinked(ParseAccountType.GOOGLE_PLAY_GAMES, _callback))		return;
		unlinkUser(ParseAccountType.GOOGLE_PLAY_GAMES, _callback);
	}

	public void unlinkUserGameCenter(onPFDelegate _callback){
		if (! checkIsUserLinked(ParseAccountType.GAME_CENTER, _callback))		return;
		unlinkUser(ParseAccountType.GAME_CENTER, _callback);
	}

	public void unlinkUserXiaoMi(onPFDelegate _callback){
		if (! checkIsUserLinked(ParseAccountType.XIAO_MI, _callback))		return;
		unlinkUser(ParseAccountType.XIAO_MI, _callback);
	}


	/// <summary>
	/// Called directly, no link check is made: only login and internet are checked before the
	/// provider is unlinked.
	/// </summary>
	public void unlinkUser(ParseAccountType _type, onPFDelegate _callback){
		if (! checkIsUserLogin(_callback))			return;
		if (! checkHasInternet(_callback) )			return;

		try{
			ParseAuthUtils.UnlinkWithAuthProviderAsync(ParseDefinition.convertParseTypeToString(_type)).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}
	// ================================================================================================================
	// End UnLink User
	// ================================================================================================================


	// ================================================================================================================
	// Checking Function
	// ================================================================================================================
	public bool isUserLinked(ParseAccountType _type){
		// Answers false without calling ParseAuthUtils when nobody is signed in.
		if (!IsCurrentUserAvailable)
			return false;
		return ParseAuthUtils.IsCurrentUserLinked(ParseDefinition.convertParseTypeToString(_type));
	}

	/// <summary>
	/// Maps each supported account type to its id getter; any other enum value yields an empty
	/// string, not null.
	/// </summary>
	public string getLinkedID(ParseAccountType _type){
		switch(_type){
			case ParseAccountType.ANONYMOUS:
				return ParseAuthUtils.GetAnonymousID();
			case ParseAccountType.GAME_CENTER:
				return ParseAuthUtils.GetGameCenterID();
			case ParseAccountType.GOOGLE_PLAY_GAMES:
				return ParseAuthUtils.GetGPGamesID();
			case ParseAccountType.FACEBOOK:
				return ParseAuthUtils.GetFacebookID();
			case ParseAccountType.XIAO_MI:
				return ParseAuthUtils.GetXiaoMiID();
			default:
				return String.Empty;
		}

	}
	// ================================================================================================================
	// End Checking Function
	// ================================================================================================================


	public string UserId{
		// Requires a current user: with none, reading ObjectId from the null CurrentUser throws
		// NullReferenceException instead of returning null.
		get{
			return ParseUser.CurrentUser.ObjectId;
		}
	}

	/// <summary>
	/// Login data comes from the settings object loaded in init, not from the Parse user.
	/// </summary>
	public string LoginData{
		get{
			return m_setting.getLoginData();
		}
	}

	/// <summary>
	/// Passes the string to the settings object; how it is stored is decided by ParseDefinition.
	/// </summary>
	public void setLoginData(string _data){
		m_setting.setLoginData(_data);
	}

	/// <summary>
	/// Runs ParseAuthUtils.CheckAccountIsNull for the type's provider name and the id. Only a
	/// connection and a non-empty id are required, not a signed-in user.
	/// </summary>
	public void checkAccountIsNull(ParseAccountType _type, string _id, onPFDelegate _callback){
		if(! checkHasInternet(_callback))			return;
		if(String.IsNullOrEmpty(_id)){
			_callback(PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.OtherCause,
				"ID is null/empty");
			return;
		}
		try{
			ParseAuthUtils.CheckAccountIsNull(ParseDefinition.convertParseTypeToString(_type), _id).ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);
					// A completed task is refined by its boolean: Result false turns SUCCESS into
					// EMPTY_CREDENTIAL, and true keeps SUCCESS. Failed or cancelled tasks keep the
					// code from checkTaskComplete and Result is not read, since reading Result on
					// a faulted task throws.
					if(_code == PFCode.SUCCESS){
						_code = tsk.Result == false? PFCode.EMPTY_CREDENTIAL : PFCode.SUCCESS;
					}

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}


	public void syncCurrentUser(onPFDelegate _callback){
		if(! checkHasInternet(_callback))			return;
		if(! checkIsUserLogin(_callback))			return;

		// The fetch is polled from a coroutine, so this callback is delivered from Unity's frame
		// loop, unlike the ContinueWith-based methods.
		StartCoroutine( SyncCurrentUser_enumerator(_callback) );
	}

	/// <summary>
	/// Waits about ten seconds for the current user's fetch: it checks for completion, then waits
	/// one second, up to ten times.
	/// </summary>
	IEnumerator SyncCurrentUser_enumerator(onPFDelegate _callback){
		int counter = 0;
		ParseException.ErrorCode _parseError = ParseException.ErrorCode.OtherCause;

		var task = ParseUser.CurrentUser.FetchAsync();
		// Trace: a fetch done after 3.5 s is seen on the check after the fourth wait, with counter
		// at 4, so the normal result path runs. A fetch still running after the tenth wait leaves
		// counter at 10.
		while( (!task.IsCompleted) && (counter < 10)) {

			yield return new WaitForSeconds(1.0f);
			counter++;
		}
		// A timeout is reported as PF_CANCELLED with OtherCause. Only the wait stops; the fetch
		// task itself is not cancelled here.
		if(counter >= 10){
			if(_callback != null){
				_callback(PFCode.PF_CANCELLED, _parseError, "Timeout Task Cancelled");
			}
		}else{
			string _error;
			// _parseError is overwritten by the out parameter here, so its initial value reaches
			// the callback only on timeout.
			PFCode _code = checkTaskComplete(task, out _parseError, out _error);

			if(_callback != null){
				_callback(_code, _parseError, _error);
			}
		}
	}

	/// <summary>
	/// Runs the extendSessionToken cloud function through callCloudCoroutine and expects a
	/// dictionary result with status and message entries.
	/// </summary>
	public void extendSessionToken(onPFDelegate _callback){
		if(! checkHasInternet(_callback))			return;
		if(! checkIsUserLogin(_callback))			return;

		StartCoroutine(callCloudCoroutine<Dictionary<string, object>>("extendSessionToken", null,
			(PFCode _code, ParseException.ErrorCode _parseErrCode, string _error, Dictionary<string, object> _content) =>{

				if(_code == PFCode.SUCCESS){
					if (ParseSetting.isLogging) {
						Debug.Log ("CloudCode=> Func Name: extendSessionToken");
					}
					// status is unboxed as long, so the result must carry it as a 64-bit integer.
					// 0 means success, and message becomes the callback's text. Any other value is
					// cast straight to ParseException.ErrorCode and reported as CLOUDFUNC_ERROR;
					// for example, status 5 arrives as (ErrorCode)5.
					if((long)_content["status"] == 0){
						_code = PFCode.SUCCESS;
						_error = _content["message"].ToString();
					}else{
						_code = PFCode.CLOUDFUNC_ERROR;
						_parseErrCode = (ParseException.ErrorCode)(long)_content["status"];
						_error = _content["message"].ToString();
					}
				}

				if(_callback != null)
					_callback(_code, _parseErrCode, _error);
			}
		));
	}


	/// <summary>
	/// No login or connection check is made here. An empty id fails at once with MissingObjectId
	/// and an empty array, not null.
	/// </summary>
	public void checkAccountLinkage(string _objectId, onPFCloudDelegate<string[]> _callback){
		if (String.IsNullOrEmpty (_objectId)) {
			_callback (PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.MissingObjectId, 
				"User Id Field is Null", new string[0]);
			return;
		}

		Dictionary<string, object> dataIn = new Dictionary<string, object> ();
		dataIn.Add ("userId", _objectId);

		StartCoroutine(callCloudCoroutine<Dictionary<string, object>>("CheckAccountLinkage", dataIn,
			(PFCode _code, ParseException.ErrorCode _parseErrCode, string _error, Dictionary<string, object> _content) =>{
				// Starts empty, so the callback always gets an array; on failure it stays empty.
				List<string> _connectedAccounts = new List<string>();
				if(_code == PFCode.SUCCESS){
					if (ParseSetting.isLogging) {
						Debug.Log ("CloudCode=> Func Name: checkAccountLinkage");
					}
					if((long)_content["status"] == 0){
						_code = PFCode.SUCCESS;
						// message must be a list whose items are all strings; each is copied, in
						// order, into the returned array.
						List<object> _objConnectedAccounts = (List<object>)_content["message"];

						foreach(object _type in _objConnectedAccounts){
							_connectedAccounts.Add((string)_type);
						}

					}else{
						_code = PFCode.CLOUDFUNC_ERROR;
						_parseErrCode = (ParseException.ErrorCode)(long)_content["status"];
						_error = _content["message"].ToString();
					}
				}

				_callback(_code, _parseErrCode, _error, _connectedAccounts.ToArray());
			}
		));
	}
		
	/// <summary>
	/// Both ids must be non-empty, and a failure reports MissingObjectId with a null dictionary.
	/// _dataColumns is forwarded as columnDatas without a check, null included.
	/// </summary>
	public void checkMergeAccount(string _objectId, string _facebookId, string[] _dataColumns, onPFCloudDelegate<Dictionary<string,object>> _callback){
		if (String.IsNullOrEmpty (_objectId)) {
			_callback (PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.MissingObjectId, 
				"User Id is Null", null);
			return;
		}

		if (String.IsNullOrEmpty (_facebookId)) {
			_callback (PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.MissingObjectId, 
				"Facebook Id is Null", null);
			return;
		}


		Dictionary<string, object> dataIn = new Dictionary<string, object> ();
		dataIn.Add ("userId", _objectId);
		dataIn.Add ("facebookId", _facebookId);
		dataIn.Add ("columnDatas", _dataColumns);

		StartCoroutine(callCloudCoroutine<Dictionary<string, object>>("CheckAccountMerge", dataIn,
			(PFCode _code, ParseException.ErrorCode _parseErrCode, string _error, Dictionary<string, object> _content) =>{
				// Non-null even on failure, so once the cloud call has run, callers get an empty
				// dictionary rather than null.
				Dictionary<string, object> _returnedData = new Dictionary<string, object>();
				if(_code == PFCode.SUCCESS){
					if (ParseSetting.isLogging) {
						Debug.Log ("CloudCode=> Func Name: CheckAccountMerge.");
					}
					// Here status maps straight onto PFCode through Enum.ToObject, which accepts
					// any boxed integral type. Only a value equal to PFCode.SUCCESS makes message
					// the returned dictionary; any other value puts message's text in _error.
					_code = (PFCode)(Enum.ToObject(typeof(PFCode), _content["status"]));
					if(_code == PFCode.SUCCESS){
						_returnedData = (Dictionary<string, object>)_content["message"];
					}else{						
						_error = _content["message"].ToString();
					}
				}

				_callback(_code, _parseErrCode, _error, _returnedData);
			}
		));
	}


	/// <summary>
	/// Primary and secondary ids must be non-empty; newData is sent as is under the data key.
	/// </summary>
	public void mergeAccount(string _primaryId, string _secondaryId, Dictionary<string, object> newData, onPFDelegate _callback){
		if (String.IsNullOrEmpty (_primaryId)) {
			_callback (PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.MissingObjectId, 
				"Primary Id is Null");
			return;
		}

		if (String.IsNullOrEmpty (_secondaryId)) {
			_callback (PFCode.MISSING_CREDENTIAL, ParseException.ErrorCode.MissingObjectId, 
				"Secondary Id is Null");
			return;
		}

		Dictionary<string, object> dataIn = new Dictionary<string, object> ();
		dataIn.Add ("primaryId", _primaryId);
		dataIn.Add ("secondaryId", _secondaryId);
		dataIn.Add ("data", newData);


		StartCoroutine(callCloudCoroutine<Dictionary<string, object>>("MergeAccount", dataIn,
			(PFCode _code, ParseException.ErrorCode _parseErrCode, string _error, Dictionary<string, object> _content) =>{
				if(_code == PFCode.SUCCESS){
					if (ParseSetting.isLogging) {
						Debug.Log ("CloudCode=> Func Name: MergeAccount");
					}
					// As in checkMergeAccount, the cloud status becomes the PFCode itself, and
					// message is copied to the text whatever the status.
					_code = (PFCode)(Enum.ToObject(typeof(PFCode), _content["status"]));
					_error = _content["message"].ToString();
				}

				_callback(_code, _parseErrCode, _error);
			}
		));
	}

	/// <summary>
	/// Passes a null callback to checkHasInternet only to test the connection, because this
	/// callback has the four-argument cloud shape. The failure is then reported here with a null
	/// result.
	/// </summary>
	public void getServerTime(onPFCloudDelegate<string> _callback){
		if(! checkHasInternet(null)){
			if(_callback != null){
				_callback(PFCode.NO_CONNECTION, ParseException.ErrorCode.OtherCause,
					"No Internet Connection", null);
			}
			return;
		}		
		callCloudFunction<string>("getServerTime", new Dictionary<string, object>(), _callback);
	}

	// ================================================================================================================
	// Session Management
	// ================================================================================================================
	public bool setUserData<T>(string _key, T _data){
		// Changes only the locally held current user; nothing reaches the server until
		// saveUserData succeeds. Returns false with no callback when offline, signed out or not
		// authenticated, and true once the value is stored under the key.
		if(! IsConnectionReachable)						return false;
		if(! IsCurrentUserAvailable)					return false;
		if(! IsUserDataAuthenticated)					return false;

		// ParseObject.Add throws for a key that is already present, so an existing key is
		// overwritten through the indexer instead.
		if(ParseUser.CurrentUser.ContainsKey(_key))
			ParseUser.CurrentUser[_key] = _data;
		else
			ParseUser.CurrentUser.Add(_key, _data);
		return true;
	}

	/// <summary>
	/// Pushes the current user's pending changes, such as those from setUserData. It has the same
	/// three preconditions, each reported with its own PFCode.
	/// </summary>
	public void saveUserData(onPFDelegate _callback){
		if(! checkHasInternet(_callback))					return;
		if(! checkIsUserLogin(_callback))					return;
		if(! checkIsUserAuthenticated(_callback))			return;

		try{
			ParseUser.CurrentUser.SaveAsync().ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}


	public object	getUserData(string _key){
		// Reads the locally cached value without a server call. Null comes back for a failed
		// precondition, for a missing key and for a key stored as null, so callers cannot tell
		// these apart.
		if(! IsConnectionReachable)						return null;
		if(! IsCurrentUserAvailable)					return null;
		if(! IsUserDataAuthenticated)					return null;
		if(! ParseUser.CurrentUser.ContainsKey(_key))	return null;

		return ParseUser.CurrentUser[_key];
	}


	/// <summary>
	/// Logout still requires a connection and a signed-in user.
	/// </summary>
	public void logoutCurrentUser(onPFDelegate _callback){
		if(! checkHasInternet(_callback))					return;
		if(! checkIsUserLogin(_callback))					return;

		try{
			ParseUser.LogOutAsync().ContinueWith(
				tsk=>{
					string _error = string.Empty;
					ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
					PFCode _code = checkTaskComplete(tsk, out _exCode, out _error);

					if(_callback != null)
						_callback(_code, _exCode, _error);
				}
			);
		}catch(Exception ex){
			if(_callback != null)
				_callback(PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message);
		}
	}
	// ================================================================================================================
	// End Session Management
	// ================================================================================================================


	// ================================================================================================================
	// CLOUD CODE
	// ================================================================================================================
	public void callCloudFunction<T>(string _cloudFuncName, Dictionary<string, object> _dataIn, onPFCloudDelegate<T> _callback){
		// Fails fast with NO_CONNECTION and default(T) when offline; otherwise the work happens in
		// callCloudCoroutine.
		if (! IsConnectionReachable) {
			if (_callback != null) {
				_callback (PFCode.NO_CONNECTION, ParseException.ErrorCode.OtherCause, "No Internet", default(T));
			}
			return;
		}
		StartCoroutine (callCloudCoroutine<T> (_cloudFuncName, _dataIn, _callback));
	}
	/// <summary>
	/// The call is started inside try/catch but waited on outside it, because C# forbids yield
	/// return inside a try block that has a catch clause. A synchronous throw is reported as
	/// TRY_CATCH_ERROR, leaves _funcTask null and ends the coroutine below.
	/// </summary>
	protected IEnumerator callCloudCoroutine<T>(string _cloudFuncName, Dictionary<string, object> _dataIn, onPFCloudDelegate<T> _callback){
		// function cursor
		Task<T> _funcTask = null;
		try{
			_funcTask = ParseCloud.CallFunctionAsync<T> (_cloudFuncName, _dataIn);
		}catch(Exception ex){
			if (_callback != null) {
				_callback (PFCode.TRY_CATCH_ERROR, ParseException.ErrorCode.OtherCause, ex.Message, default(T));
			}
		}

		if(_funcTask == null){
			yield break;
		}

		// Polls once per frame with no time limit, unlike the ten-second wait in
		// SyncCurrentUser_enumerator.
		while(! _funcTask.IsCompleted){
			yield return null;
		}

		string _error = string.Empty;
		ParseException.ErrorCode _exCode = ParseException.ErrorCode.OtherCause;
		PFCode _code = checkTaskComplete(_funcTask, out _exCode, out _error);
		T _data = default(T);
		// Result is read only after success; on failure the callback gets default(T), for example
		// null for a dictionary.
		if(_code == PFCode.SUCCESS){
			if (ParseSetting.isLogging) {
				Debug.Log ("CloudCode=> Func Name: " + _cloudFuncName + ", Result: " + _funcTask.Result.ToString ());
			}
			_data = _funcTask.Result;
		}

		_callback (_code, _exCode, _error, _data);
	}
	// ================================================================================================================
	// END CLOUD CODE
	// ================================================================================================================


	// ================================================================================================================
	// General Function
	// ================================================================================================================
	public static PFCode checkTaskComplete(Task task, out ParseException.ErrorCode _pErrCode, out string errorMsg){
		// Converts a finished task into a PFCode plus an SDK error code and message. Faulted is
		// checked before cancelled, and success means neither.
		errorMsg = string.Empty;
		_pErrCode = ParseException.ErrorCode.OtherCause;
		// A faulted task with no exception, or with no inner exceptions, yields PF_NO_EXCEPTION
		// with OtherCause and an empty message.
		if (task.IsFaulted) {
			if(task.Exception == null){
				Debug.LogWarning("[ParseAgent]Exception");
				return PFCode.PF_NO_EXCEPTION;
			}
			if(task.Exception.InnerExceptions == null){
				Debug.LogWarning("[ParseAgent]InnerExceptions");
				return PFCode.PF_NO_EXCEPTION;
			}
			if(task.Exception.InnerExceptions.Count == 0){
				Debug.LogWarning("[ParseAgent]InnerExceptions Count = 0");
				return PFCode.PF_NO_EXCEPTION;
			}
			try{
				// Only the first inner exception is read, and it must be a ParseException; any
				// other type makes the cast throw, and the catch turns that into PF_NO_EXCEPTION.
				_pErrCode = ((ParseException)(task.Exception.InnerExceptions [0])).Code;
				errorMsg = ((ParseException)(task.Exception.InnerExceptions [0])).Message;
				return PFCode.PF_ERRORCODE;
			}catch(Exception ex){
				Debug.LogWarning("[ParseAgent]Parsing Inner Exception Fail with Message: " + ex.Message);
				return PFCode.PF_NO_EXCEPTION;
			}
		} else if (task.IsCanceled) {
			// Cancellation keeps OtherCause and sets a fixed message.
			errorMsg = "Task Cancelled.";
			return PFCode.PF_CANCELLED;
		} else {
			return PFCode.SUCCESS;
		}
	}
	// ================================================================================================================
	// End General Function
	// ================================================================================================================
}
