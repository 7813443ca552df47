using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using UnityEngine;

using Parse;

/// <summary>
/// Singleton component that owns all backend account calls. Each callback is invoked at most once
/// per call and then nulled, and the callback's string is an error text except where noted.
/// </summary>
public class PFAgent : MonoBehaviour {

	// This agent answers with a code and a message (ParseAgent's onPFDelegate also carries Parse's code).
	public delegate void onPFDelegate(PFCode _code, string _message);

	protected static PFAgent m_instance = null;
	protected PFSetting m_setting = null;

	/// <summary>
	/// Direct Access to the instance of this class
	/// while the instance as a singleton
	/// </summary>
	public static PFAgent Instance
	{
		get
		{
			// This only logs; it still returns null if createInstanceIfNeed has not run yet.
			if(m_instance == null)
				Debug.LogException(new Exception(typeof(PFAgent) +" Class not Instantiated"));
			return m_instance;
		}
	}


	/// <summary>
	/// Only the first call builds the instance. Later calls with other keys are ignored.
	/// </summary>
	public static void createInstanceIfNeed(string _applicationId, string _dotNetKey)
	{
		if(m_instance == null)
		{
			// An existing "PFPlugins" object is reused, so the component joins whatever else lives
			// there.
			GameObject go = GameObject.Find ("PFPlugins");
			if( go == null ) go = new GameObject("PFPlugins");

			m_instance = go.AddComponent<PFAgent>(); 
			m_instance.init(_applicationId, _dotNetKey);
		}
	}


	private void init(string _applicationId, string _dotNetKey)
	{
		var parseInitBehaviour = m_instance.gameObject.AddComponent<ParseInitializeBehaviour>();
		parseInitBehaviour.applicationID = _applicationId;
		parseInitBehaviour.dotnetKey = _dotNetKey;

		ParseClient.Initialize(new ParseClient.Configuration
		                       {
					                WindowsKey = _dotNetKey,
					                ApplicationId = _applicationId
					            }
							  );

		ParseUser.EnableRevocableSessionAsync();

		// Every coroutine here runs on this component, so it must survive scene loads or pending
		// callbacks would never fire.
		DontDestroyOnLoad( gameObject );

		// make sure the PFSetting object exists
		m_setting = new PFSetting();
		// if the user still in use, load it from the prefs
		m_setting.loadSettingFromPrefs();
	}

	#region Properties
	public bool IsCurrentUserAvailable
	{
		get
		{
			// This only reflects the locally cached user and does not show the session is still
			// valid on the server.
			return !(ParseUser.CurrentUser == null);
		}
	}

	public string SessionToken
	{
		get
		{
			return m_setting.m_secTok;
		}
	}

	public string FacebookId
	{
		get
		{
			return m_setting.m_fbId;
		}
	}

	public string UserObjId
	{
		get
		{
			return m_setting.m_objId;
		}
	}

	/// <summary>
	/// Determines whether or not the device have either 3G or WIFI connection.
	/// </summary>
	/// <returns><c>true</c> if this instance has connetion via 3G/WIFI; otherwise, <c>false</c>.</returns>
	public bool IsConnectionReachable
	{
		get
		{
			// This reflects the device's network state only, not whether the backend answers.
			return !(Application.internetReachability == NetworkReachability.NotReachable);
		}
	}

	public bool IsLinkedFB
	{
		get
		{
			if( ParseUser.CurrentUser == null ) return false;
			return ParseFacebookUtils.IsLinked(ParseUser.CurrentUser);
		}
	}

	public bool isUserDataAuthenticated
	{
		get
		{
			if( ParseUser.CurrentUser == null ) return false;
			return ParseUser.CurrentUser.IsAuthenticated;
		}
	}

	/// <summary>
	/// Gets the current user login data.
	/// Format:   [version];[sessionToken];[objectId];[fbId]
	/// 
	/// it saves ;[Vertion], trying to future ready
	/// </summary>
	/// <value>The login data.</value>
	public string LoginData
	{
		get
		{
			return m_setting.getLoginData();
		}
	}

	/// <summary>
	/// Sets the current user login data.
	/// Format:   [version];[sessionToken];[objectId];[facebookId]
	/// version is always start with "0;", in case of these is future changing
	/// </summary>
	/// <param name="_data">Data.</param>
	public void setLoginData(string _data)
	{
		m_setting.setLoginData(_data);
	}

	public PFSetting getSettingFromLoginData(string _data)
	{
		PFSetting setting = new PFSetting();
		setting.setLoginData(_data);
		return setting;
	}

	/// <summary>
	/// Sets the new login data.
	/// </summary>
	/// <param name="_secTok">Sec tok.</param>
	/// <param name="_objId">Object identifier.</param>
	/// <param name="_fbId">Facebook identifier.</param>
	public void setNewLoginData(string _secTok, string _objId, string _fbId)
	{
		m_setting.saveNewSetting(_secTok, _objId, _fbId);
	}

	/// <summary>
	/// Saves the login data to prefs.
	/// </summary>
	public void saveLoginData()
	{
		m_setting.Save();
	}

	#endregion

	#region Facebook TOOL
	/// <summary>
	/// On success this stores an empty session token, the user's object id and _fbId. The user's
	/// ACL is then replaced with owner access plus public read.
	/// </summary>
	public void SignInFB(string _fbId, string _fbToken, DateTime _tokenExpireTime, onPFDelegate _callback)
	{
		StartCoroutine( enumerator_SignInFB (_fbId, _fbToken, _tokenExpireTime, _callback) );
	}

	private IEnumerator enumerator_SignInFB(string _fbId, string _fbToken, DateTime _tokenExpireTime, onPFDelegate _callback)
	{
		Task<ParseUser> tsk = null;
		try
		{
			tsk = ParseFacebookUtils.LogInAsync(_fbId, _fbToken, _tokenExpireTime);
		}
		catch(Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			while(!tsk.IsCompleted) yield return null;
			string _errorMsg = string.Empty;
			PFCode _code = checkTaskComplete(tsk, out _errorMsg);
			if( _code == PFCode.SUCCESS )
			{
				// The session token is stored empty here, so LoginData after a Facebook sign-in
				// carries no token.
				m_setting.saveNewSetting(string.Empty, ParseUser.CurrentUser.ObjectId, _fbId);
				ParseUser.CurrentUser.ACL = new ParseACL(ParseUser.CurrentUser);
				ParseUser.CurrentUser.ACL.PublicReadAccess = true;
				// The ACL save is not awaited, so the callback can fire before the ACL is stored.
				ParseUser.CurrentUser.SaveAsync();
			}
			if( _callback != null ) { _callback(_code, _errorMsg); _callback=null; }
		}
		else
		{
			if( _callback != null ) { _callback(PFCode.OTHER_CAUSE, "Task Not Created"); _callback=null; }
		}
	}
	
	public void LinkUserToFB(string _fbId, string _fbToken, DateTime _tokenExpireTime, onPFDelegate _callback)
	{
		StartCoroutine( enumerator_LinkUserToFB(_fbId, _fbToken, _tokenExpireTime, _callback) );
	}

	public IEnumerator enumerator_LinkUserToFB(string _fbId, string _fbToken, DateTime _tokenExpireTime, onPFDelegate _callback)
	{
		Task tsk = null;
		try
		{
			tsk = ParseFacebookUtils.LinkAsync(ParseUser.CurrentUser, _fbId, _fbToken, _tokenExpireTime);
		}
		catch(Exception e)
		{
			Debug.Log("Parse Link Exception Error: ");
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			while(!tsk.IsCompleted) yield return null;
			string _errorMsg = string.Empty;
			Debug.Log("Parse Link Complete");
			PFCode _code = checkTaskComplete(tsk, out _errorMsg);
			if( _code == PFCode.SUCCESS )
			{
				// Only the Facebook id changes; the stored token and object id are kept.
				m_setting.setFbId(_fbId);
				m_setting.Save();
			}
			Debug.Log("ParseFB Util Link Sync " + _errorMsg);
			if( _callback != null ) { _callback(_code, _errorMsg); _callback=null; }
		}
	}

	/// <summary>
	/// Unlinks the user from F.
	/// trigger not async class, no response provided.
	/// </summary>
	public void UnlinkUserFromFB()
	{
		// This returns at once and no result or failure is reported.
		ParseFacebookUtils.UnlinkAsync(ParseUser.CurrentUser);
	}

	#endregion

	#region User Data Handler

	#region ASYNC METHODS
	/// <summary>
	/// Sets the user data. 
	/// if connection via parse is failed and unable to load it, user data will be cache. 
	/// unless restart the game before refresh connection to parse or login with another user, 
	/// You will get current user data via GetUserData no matter connection already recover or not.
	/// Best combination will be:
	/// clear user data cache -> login account -> read user data
	/// </summary>
	/// <returns><c>true</c> if the data was set; otherwise, <c>false</c>.</returns>
	public bool SetUserData<T>(string _key, T _data)
	{
		// This changes the cached user only; nothing reaches the server until a later save.
		if(IsConnectionReachable == false)
		{
			return false;
		}
		
		if(IsCurrentUserAvailable == false)
		{
			return false;
		}
		
		if(isUserDataAuthenticated == false)
		{
			return false;
		}

		ParseUser.CurrentUser[_key] = _data;
		return true;
	}

	/// <summary>
	/// Without passing value, save it only.
	/// 
	/// for those registering user data instead of others
	/// only use when others fail
	/// </summary>
	public void SaveUserData()
	{
		if(IsConnectionReachable == false)
		{
			return;
		}
		
		if(IsCurrentUserAvailable == false)
		{
			return;
		}
		
		if(isUserDataAuthenticated == false)
		{
			return;
		}
		
		ParseUser.CurrentUser.SaveAsync();
		
		return;
	}
	
	/// <summary>
	/// With a callback, this waits for the save and reports its result. Without one, the save is
	/// fire-and-forget.
	/// </summary>
	public void SaveUserData<T>(string _key, T _data, onPFDelegate _callback)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			return; // no connection
		}
		if(IsCurrentUserAvailable == false)
		{
			if( _callback != null ) { _callback(PFCode.USER_NO_LOGIN, "No User Available"); _callback=null; }
			return; // no user
		}
		if(isUserDataAuthenticated == false)
		{
			if( _callback != null ) { _callback(PFCode.USER_DATA_NOT_AUTHENTICATED, "User Data Not Authenticated"); _callback=null; }
			return; // has user but user not even authenticated, it is weird, perhaps connection is not recover
		}

		ParseUser.CurrentUser[_key] = _data;

		// synchronized
		if( _callback != null ) { StartCoroutine( enumerator_saveSync(_callback) ); return; }

		// async
		ParseUser.CurrentUser.SaveAsync();
	}

	/// <summary>
	/// Meant to be yielded from the caller's coroutine. isUserDataAuthenticated is false with no
	/// current user, so that case is reported as USER_DATA_NOT_AUTHENTICATED.
	/// </summary>
	public IEnumerator SaveUserDataEnumerator<T>(string _key, T _data, onPFDelegate _callback)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			yield break; // no connection
		}
		if(isUserDataAuthenticated == false)
		{
			if( _callback != null ) { _callback(PFCode.USER_DATA_NOT_AUTHENTICATED, "User Data Not Authenticated"); _callback=null; }
			yield break; // has user but user not even authenticated, it is weird, perhaps connection is not recover
		}
		
		ParseUser.CurrentUser[_key] = _data;
		
		// synchronized
		yield return StartCoroutine( enumerator_saveSync(_callback) );
	}

	private IEnumerator enumerator_saveSync(onPFDelegate _callback)
	{
		Task tsk = null;
		try
		{
			tsk = ParseUser.CurrentUser.SaveAsync();
		}
		catch(Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			while(!tsk.IsCompleted) yield return null;
			string _errorMsg = string.Empty;
			PFCode _code = checkTaskComplete(tsk, out _errorMsg);
			if( _callback != null ) { _callback(_code, _errorMsg); _callback=null; }
		}
	}

	#endregion

	#region SYNC METHODS

	#region READ
	/// <summary>
	/// Read User Data
	/// 
	/// return null of data instead  of error code
	/// </summary>
	/// <returns>The user data.</returns>
	/// <param name="_key">Key.</param>
	public object GetUserData(string _key)
	{
		if(IsConnectionReachable == false)
		{
			return null;
		}
		
		if(IsCurrentUserAvailable == false)
		{
			return null;
		}
		
		if(isUserDataAuthenticated == false)
		{
			return null;
		}

		// have key ?
		if( ParseUser.CurrentUser.ContainsKey(_key) == false )
		{
			return null;
		}

		// yes, return the data
		return ParseUser.CurrentUser[_key];
	}
	#endregion

	#endregion

	#endregion

	#region Authentication Tool
	/// <summary>
	/// Sign in as an anonymous user through cloud code
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void SignInAsAnonymous(onPFDelegate _callback, bool _force = false)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			return; // no connection
		}

		if( IsCurrentUserAvailable )
		{
			// User already login
			if( _callback != null ) { _callback(PFCode.USER_ALREADY_LOGIN, "User already Logined"); _callback=null; }
			return;
		}

		StartCoroutine( SignAnonymousCoroutine(_callback) );
	}
	/// <summary>
	/// On success, the callback's string is the Facebook id rather than an error text.
	/// </summary>
	public void GetUserAuthData(onPFDelegate _callback)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			return; // no connection
		}

		StartCoroutine( GetUserAuthDataCoroutine(_callback) );
	}

	public void LoginWithSessionToken(string _token, onPFDelegate _callback)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			return; // no connection
		}

		if( IsCurrentUserAvailable )
		{
			// User already login
			if( _callback != null ) { _callback(PFCode.USER_ALREADY_LOGIN, "User already Logined"); _callback=null; }
			return;
		}

		// BecomeAsync makes the token's user current. The token, object id and kept Facebook id
		// are saved only after it succeeds.
		syncAccountWithSessionToken(_token, _callback);
	}

	/// <summary>
	/// Syncs the current user.
	/// This is for synchronize current user data cache with parse server
	/// Return error when no current user available
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void SyncCurrentUser(onPFDelegate _callback)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			return; // no connection
		}

		if( !IsCurrentUserAvailable )
		{
			// no user logged in
			if( _callback != null ) { _callback(PFCode.USER_NO_LOGIN, "User not Logined"); _callback=null; }
			return;
		}
		
		StartCoroutine( enumerator_SyncCurrentUser(_callback) );
	}

	/// <summary>
	/// Enumerator_s the sync current user.
	/// having timeout limit, no guarantee everytime it will sycn user because
	/// of parse api does not support cancel sync progress
	/// </summary>
	/// <returns>The sync current user.</returns>
	/// <param name="_callback">Callback.</param>
	private IEnumerator enumerator_SyncCurrentUser(onPFDelegate _callback)
	{
		Task<ParseUser> tsk = null;
		try
		{
			tsk = ParseUser.CurrentUser.FetchAsync();
		}
		catch (Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			// Up to 10 waits of 0.3 s, so about 3 s, before TIMEOUT is reported.
			int counter = 0;
			while(!tsk.IsCompleted && counter < 10)
			{
				counter++;
				yield return new WaitForSeconds(0.3f);
			}

			if(tsk.IsCompleted)
			{
				string _error;
				PFCode _code = checkTaskComplete(tsk, out _error);
				if(_callback != null)
				{
					_callback(_code, _error);
					_callback = null;
				}
				else
				{
					Debug.LogWarning("No Callback provided now????");
				}
			}
			else
			{
				// time out!
				if(_callback != null) _callback(PFCode.TIMEOUT, "TimeOut!");
				// wish the complete it before exit the game
				// ignore further action
				_callback = null;
			}
		}
		else if( _callback != null )
		{
			_callback(PFCode.OTHER_CAUSE, "Task not created!");
			_callback = null;
		}
	}

	/// <summary>
	/// Logs the current user off, still maintain login data
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void LogoutCurrentUser(onPFDelegate _callback)
	{
		StartCoroutine( enumerator_LogoutParseUser(_callback));
	}

	/// <summary>
	/// The stored login data is left untouched, so the same token can be used to sign in again
	/// later.
	/// </summary>
	private IEnumerator enumerator_LogoutParseUser(onPFDelegate _callback)
	{
		Task tsk = null;
		try
		{
			tsk = ParseUser.LogOutAsync();
		}
		catch (Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			while(!tsk.IsCompleted) yield return null;
			string _error;
			PFCode _code = checkTaskComplete(tsk, out _error);
			if( _callback != null ) _callback(_code, _error);
		}
	}

	/// <summary>
	/// Clears the current user login data.
	/// </summary>
	public void ClearCurrentUserLoginData()
	{
		// This writes empty values to prefs as well, but does not log the backend user out.
		m_setting.saveNewSetting(string.Empty, string.Empty, string.Empty);
	}
		
	/// <summary>
	/// Deletes the current user.
	/// 
	/// useful when invalid_session feedback from api
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void DeleteCurrentUser(onPFDelegate _callback)
	{
		if(IsConnectionReachable == false)
		{
			if( _callback != null ) { _callback(PFCode.NO_CONNECTION, "No Internet Connection"); _callback=null; }
			return; // no connection
		}
		
		if( !IsCurrentUserAvailable )
		{
			// no user logged in
			if( _callback != null ) { _callback(PFCode.USER_NO_LOGIN, "User not Logined"); _callback=null; }
			return;
		}
		
		StartCoroutine( enumerator_DeleteCurrentUser(_callback) );
	}

	private IEnumerator enumerator_DeleteCurrentUser(onPFDelegate _callback)
	{
		Task tsk = null;
		try
		{
			tsk = ParseUser.CurrentUser.DeleteAsync();
		}
		catch(Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			while(!tsk.IsCompleted) yield return null;
			string _errorMsg= string.Empty;
			PFCode _code = checkTaskComplete(tsk, out _errorMsg);
			if( _code == PFCode.SUCCESS )
			{
				// remove them all, from the prefs too
				m_setting = new PFSetting();
				m_setting.Save();
			}
			if( _callback != null ) { _callback(_code, _errorMsg); _callback=null; }
		}
	}

	#region Authentication Tool Enumeators

	private IEnumerator SignAnonymousCoroutine(onPFDelegate _callback)
	{
		PFCode pfCode = PFCode.SUCCESS;
		Dictionary<string, object> data = new Dictionary<string, object>();
		// A new GUID on every call, so a retry never resends the same value.
		data.Add("guid", Guid.NewGuid().ToString());

		Task<string> tsk = ParseCloud.CallFunctionAsync<string>("registerAnonymousWithSession", data);
				// cloud code, attampt to create account
		while(!tsk.IsCompleted)
		{
			yield return null;
		}
			
		Dictionary<string, string> reply = null;
		try
		{

		string _errorMsg;
		pfCode = checkTaskComplete(tsk, out _errorMsg);
		if( pfCode == PFCode.SUCCESS)
		{
			// response
			string response = tsk.Result;
			
			// The reply is expected as a flat string map. A missing "sessionToken" or "objectId"
			// throws in the indexer and ends as TRY_CATCH_ERROR.
			reply = Prime31.Json.decode<Dictionary<string, string>>(response);
			// repond given error ??? though task is success
			if(reply.ContainsKey("error") == false)
			{
				// response have nothing wrong, get the user's information jobs
				m_setting.setSecTok( reply["sessionToken"] );
				m_setting.setObjId( reply["objectId"] );
					// re-sync with cloud code
					// require sync parse user for accessing current login user
				syncAccountWithSessionToken(SessionToken, _callback);
				
			}
			else
			{
				// response error
				if( _callback != null ) { _callback(PFCode.CLOUDFUNC_ERROR, reply["error"]); _callback=null; }
			}
		}
		else
		{
			// Task error, something go wrong
			if( _callback != null ) { _callback(pfCode, _errorMsg); _callback=null; }
		}
		}
		catch(Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
		}
	}

	private void syncAccountWithSessionToken(string _sessionToken, onPFDelegate _callback)
	{
		StartCoroutine( enumerator_syncAccountWithSessionToken(_sessionToken, _callback) );
	}

	private IEnumerator enumerator_syncAccountWithSessionToken(string _sessionToken, onPFDelegate _callback)
	{
		Task<ParseUser> tsk = null;
		try
		{
			tsk = ParseUser.BecomeAsync(_sessionToken);
		}
		catch(Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
			yield break;
		}
		if( tsk != null )
		{
			while(!tsk.IsCompleted) yield return null;
			string _errorMsg;
			PFCode pfCode = checkTaskComplete(tsk, out _errorMsg);
			if( pfCode == PFCode.SUCCESS)
			{
				// assigning ACL
				if(ParseUser.CurrentUser.ACL == null)
				{
					ParseUser.CurrentUser.ACL = new ParseACL(ParseUser.CurrentUser);
					ParseUser.CurrentUser.ACL.PublicReadAccess = true;
					ParseUser.CurrentUser.SaveAsync();
				}
				// save the session token to prefs
				m_setting.saveNewSetting(_sessionToken, ParseUser.CurrentUser.ObjectId, FacebookId);
			}

			if( _callback != null ) { _callback(pfCode, _errorMsg); _callback=null; }
		}
	}

	private IEnumerator GetUserAuthDataCoroutine(onPFDelegate _callback)
	{
		PFCode pfCode = PFCode.SUCCESS;
		Task<string> tsk = ParseCloud.CallFunctionAsync<string>("getCurrentUserAuthData", new Dictionary<string, object>());
		while(!tsk.IsCompleted)
		{
			yield return null;
		}

		Dictionary<string, Dictionary<string,string>> reply = null;
		try
		{
			
			string _errorMsg;
			pfCode = checkTaskComplete(tsk, out _errorMsg);
			if( pfCode == PFCode.SUCCESS)
			{
				// response
				string response = tsk.Result;
				// The reply is expected as a nested string map with the id under "facebook" then
				// "id".
				reply = Prime31.Json.decode<Dictionary<string, Dictionary<string,string>>>(response);

				if(reply.ContainsKey("facebook") == true)
				{
					// we got user id from facebook
					if(reply["facebook"].ContainsKey("id") == true)
					{
						if( _callback != null ) { _callback(PFCode.SUCCESS, reply["facebook"]["id"]); _callback=null; }
					}
					else
					{
						// facebook have no id, impossible but to prevent
						if( _callback != null ) { _callback(PFCode.CLOUDFUNC_ERROR, "Id not found!"); _callback=null; }
					}
				}
				else
				{
					// facebook is not there
					if( _callback != null ) { _callback(PFCode.CLOUDFUNC_ERROR, "facebook is not authorized here!"); _callback=null; }
				}
			}
			else
			{
				// Task error, something go wrong
				if( _callback != null ) { _callback(pfCode, _errorMsg); _callback=null; }
			}
		}
		catch(Exception e)
		{
			if( _callback != null ) { _callback(PFCode.TRY_CATCH_ERROR, e.Message); _callback=null; }
		}
	}

	#endregion

	#region Look up for error message

	/// <summary>
	/// Only valid on a finished task: an unfinished one is neither faulted nor cancelled and so
	/// reports SUCCESS.
	/// </summary>
	public static PFCode checkTaskComplete(Task task, out string errorMsg)
	{
		errorMsg = string.Empty;
		if(task.IsFaulted)
		{
			try
			{
				// The first inner exception is cast to ParseException. Any other type throws here
				// and returns TRY_CATCH_ERROR with that message.
				errorMsg = string.Format("Task Fault: {0} : {1}", ((ParseException) task.Exception.InnerExceptions[0]).Code, ((ParseException) task.Exception.InnerExceptions[0]).Message);
			}
			catch(Exception e)
			{
				Debug.LogWarning("errorMsg: " + e.Message);
				errorMsg = e.Message;
				return PFCode.TRY_CATCH_ERROR;
			}
			// The cast already succeeded above, so this re-read is the same exception.
			return mapParseErrorToPFError(((ParseException) task.Exception.InnerExceptions[0]).Code);
		}
		if(task.IsCanceled)
		{
			errorMsg = "Task Cancelled.";
			return PFCode.PF_CANCELLED;
		}
		return PFCode.SUCCESS;
	}

	private static PFCode mapParseErrorToPFError(ParseException.ErrorCode _code)
	{
		switch(_code)
		{
		case ParseException.ErrorCode.CacheMiss: 						return PFCode.CACHE_MISS;
		case ParseException.ErrorCode.CommandUnavailable: 				return PFCode.COMMAND_UNAVAILABLE;
		// Maps to the same code as the offline pre-checks, so callers cannot tell the two apart.
		case ParseException.ErrorCode.ConnectionFailed:					return PFCode.NO_CONNECTION;
		case ParseException.ErrorCode.LinkedIdMissing: 					return PFCode.LINKED_ID_MISSING;
		case ParseException.ErrorCode.MissingObjectId: 					return PFCode.MISSING_OBJECT_ID;
		case ParseException.ErrorCode.InvalidNestedKey: 				return PFCode.INVALID_NESTED_KEY;
		case ParseException.ErrorCode.InvalidPointer: 					return PFCode.INVALID_POINTER;
		case ParseException.ErrorCode.InvalidACL: 						return PFCode.INvALID_ACL;
		case ParseException.ErrorCode.InvalidChannelName: 				return PFCode.INvALID_CHANNEL_NAME;
		case ParseException.ErrorCode.InvalidClassName: 				return PFCode.INVALID_CLASSNAME;
		case ParseException.ErrorCode.InvalidKeyName: 					return PFCode.INVALID_KEY_NAME;
		case ParseException.ErrorCode.InvalidLinkedSession: 			return PFCode.INVALID_LINKED_SESSION;
		case ParseException.ErrorCode.InvalidQuery: 					return PFCode.INVALID_QUERY;
		case ParseException.ErrorCode.InvalidRoleName: 					return PFCode.INVALID_ROLENAME;
		case ParseException.ErrorCode.InvalidFileName: 					return PFCode.INVALID_FILENAME;
		case ParseException.ErrorCode.InvalidEmailAddress: 				return PFCode.INVALID_EMAIL_ADDRESS;
		case ParseException.ErrorCode.InvalidEventName:					return PFCode.INVALID_EVENT_NAME;
		case ParseException.ErrorCode.ValidationFailed: 				return PFCode.VALIDATION_FAIL;
		case ParseException.ErrorCode.ObjectNotFound: 					return PFCode.OBJECT_NOT_FOUND;
		case ParseException.ErrorCode.ObjectTooLarge: 					return PFCode.OBJECT_TOO_LARGE;
		case ParseException.ErrorCode.OperationForbidden: 				return PFCode.OPERATION_FORBIDDEN;
		case ParseException.ErrorCode.NotInitialized: 					return PFCode.NOT_INIT;
		case ParseException.ErrorCode.Timeout: 							return PFCode.TIMEOUT;
		case ParseException.ErrorCode.DuplicateValue: 					return PFCode.DUPLICATE_VALUE;
		case ParseException.ErrorCode.IncorrectType: 					return PFCode.INCORRECT_TYPE;
		case ParseException.ErrorCode.InternalServerError: 				return PFCode.INTERNAL_SERVER_ERROR;
		case ParseException.ErrorCode.ExceededQuota: 					return PFCode.EXCEEDED_QUOTA;
		case ParseException.ErrorCode.ScriptFailed: 					return PFCode.SCRIPT_FAIL;
		case ParseException.ErrorCode.PushMisconfigured: 				return PFCode.PUSH_MISCONFIGURED;
		case ParseException.ErrorCode.InvalidJSON: 						return PFCode.INVALID_JSON;
		case ParseException.ErrorCode.UnsupportedService: 				return PFCode.UNSUPPORTED_SERVICE;
		case ParseException.ErrorCode.FileDeleteFailed:					return PFCode.FILE_DELETE_FAILED;
		case ParseException.ErrorCode.RequestLimitExceeded:				return PFCode.REQUEST_LIMIT_EXCEED;
		case ParseException.ErrorCode.OtherCause: 						return PFCode.OTHER_CAUSE;
		case ParseException.ErrorCode.UsernameMissing: 					return PFCode.USERNAME_MISSING;
		case ParseException.ErrorCode.PasswordMissing:					return PFCode.PASSWORD_MISSING;
		case ParseException.ErrorCode.UsernameTaken: 					return PFCode.USERNAME_TAKEN;
		case ParseException.ErrorCode.EmailTaken: 						return PFCode.EMAIL_TAKEN;
		case ParseException.ErrorCode.EmailMissing: 					return PFCode.EMAIL_MISSING;
		case ParseException.ErrorCode.EmailNotFound: 					return PFCode.EMAIL_NOT_FOUND;
		case ParseException.ErrorCode.SessionMissing:					return PFCode.SESSION_MISSING;
		case ParseException.ErrorCode.MustCreateUserThroughSignup: 		return PFCode.MUST_CREATE_USER_THROUGH_SIGNUP;
		case ParseException.ErrorCode.AccountAlreadyLinked: 			return PFCode.USER_ALREADY_LINKED;
		case ParseException.ErrorCode.InvalidSessionToken: 				return PFCode.INVALID_SESSION_TOKEN;
		// Every code not listed ends up here.
		default: return PFCode.PF_ERRORCODE;
		}
	}

	#endregion

	#endregion

}
