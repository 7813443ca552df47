/*
 * Signs Parse users up and in, and links or unlinks them, by the accounts of other services. Each
 * provider's public method builds that provider's auth data map and hands it, under the name
 * ParseDefinition gives the provider, to one shared path for its action. Sign-up and log-in both
 * first count, through CheckAccountIsNull, the users that already hold that provider id, and that
 * count decides whether the one Parse log-in call may go ahead. Linking, unlinking and the id
 * getters act on the current user.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Parse;

/// <summary>
/// Parse users by other services' accounts: each provider's auth data (named as ParseDefinition names
/// them) to sign up, log in, link and unlink with, and the linked ids of the current user. A sign-up
/// fails when an account already has that id, a log-in when none has.
/// </summary>
public class ParseAuthUtils
{
	/// <summary>
	/// Provider names are read once, when the class is first used; every auth data map is stored
	/// under them, and the query in CheckAccountIsNull builds its field path from them.
	/// </summary>
	static string ANONYMOUS		= ParseDefinition.convertParseTypeToString(ParseAccountType.ANONYMOUS);
	static string FACEBOOK		= ParseDefinition.convertParseTypeToString(ParseAccountType.FACEBOOK);
	static string GPGAMES		= ParseDefinition.convertParseTypeToString(ParseAccountType.GOOGLE_PLAY_GAMES);
	static string GAMECENTER	= ParseDefinition.convertParseTypeToString(ParseAccountType.GAME_CENTER);
	static string XIAOMI		= ParseDefinition.convertParseTypeToString(ParseAccountType.XIAO_MI);

	// ================================================================================================================
	// Auth Data
	// ================================================================================================================
	static Dictionary<string, object> anonymousData(string _id)
	{
		// Anonymous auth data holds only the id, so logging in again needs that same id.
		return new Dictionary<string, object> { { "id", _id } };
	}

	/// <summary>
	/// Facebook and Google Play Games share this shape: the account id with the access token that
	/// the service gave the player.
	/// </summary>
	static Dictionary<string, object> tokenData(string _id, string _accessToken)
	{
		return new Dictionary<string, object> { { "id", _id }, { "access_token", _accessToken } };
	}

	/// <summary>
	/// Game Center's identity fields are passed on as given, under the keys shown; the id is the
	/// field that CheckAccountIsNull looks up.
	/// </summary>
	static Dictionary<string, object> gameCenterData(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp, string _bundleId)
	{
		return new Dictionary<string, object> { { "id", _id }, { "publicKeyUrl", _publicKeyUrl }, { "signature", _signature },
			{ "salt", _salt }, { "timestamp", _timeStamp }, { "bundleId", _bundleId } };
	}

	// _environment is "Debug" or "Release": the Xiao Mi service that issued the token.
	static Dictionary<string, object> xiaomiData(string _id, string _environment, string _loginToken)
	{
		return new Dictionary<string, object> { { "id", _id }, { "environment", _environment }, { "login_token", _loginToken } };
	}

	static ParseUser currentUser()
	{
		// Link and unlink need a user to act on; with none this throws SessionMissing, and because
		// its callers are async, the error reaches the caller through the returned task rather
		// than at the call.
		if (ParseUser.CurrentUser == null)
			throw new ParseException(ParseException.ErrorCode.SessionMissing, "No user is logged in.");
		return ParseUser.CurrentUser;
	}

	static string linkedId(string _provider)
	{
		ParseUser _user = ParseUser.CurrentUser;
		Dictionary<string, object> _data;
		// No user, or no auth data under the provider, gives an empty string, so each getter below
		// answers empty for an unlinked provider.
		if (_user == null || !_user.AuthData.TryGetValue(_provider, out _data))
			return string.Empty;
		return _data["id"] as string;
	}

	// ================================================================================================================
	// Sign Up
	// ================================================================================================================
	public static Task<ParseUser> SignUpAnonymousAsync()
	{
		// A new GUID on each call, so each anonymous sign-up asks for an id that no account holds
		// yet, and the count check in the sign-up path finds none.
		return SignUpAnonymousAsync(Guid.NewGuid().ToString());
	}

	public static Task<ParseUser> SignUpAnonymousAsync(string _id)
	{
		return signUpWithAuthDataAsync(ANONYMOUS, anonymousData(_id));
	}

	public static Task<ParseUser> SignUpFacebookAsync(string _id, string _accessToken)
	{
		return signUpWithAuthDataAsync(FACEBOOK, tokenData(_id, _accessToken));
	}

	public static Task<ParseUser> SignUpGPGamesAsync(string _id, string _accessToken)
	{
		return signUpWithAuthDataAsync(GPGAMES, tokenData(_id, _accessToken));
	}

	public static Task<ParseUser> SignUpGameCenterAsync(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp, string _bundleId)
	{
		return signUpWithAuthDataAsync(GAMECENTER, gameCenterData(_id, _publicKeyUrl, _signature, _salt, _timeStamp, _bundleId));
	}

	public static Task<ParseUser> SignUpXiaoMiAsync(string _id, string _environment, string _loginToken)
	{
		return signUpWithAuthDataAsync(XIAOMI, xiaomiData(_id, _environment, _loginToken));
	}

	static async Task<ParseUser> signUpWithAuthDataAsync(string _provider, Dictionary<string, object> _authData)
	{
		// The id is counted first: one existing account stops the sign-up with
		// AccountAlreadyLinked before Parse logs in; when the count is zero, the log-in with this
		// auth data is what makes the new user.
		if (! await CheckAccountIsNull(_provider, _authData["id"] as string))
			throw new ParseException(ParseException.ErrorCode.AccountAlreadyLinked, "An account already has this " + _provider + " id.");
		return await ParseUser.LogInWithAsync(_provider, _authData);
	}

	// ================================================================================================================
	// Log In
	// ================================================================================================================
	public static Task<ParseUser> LogInAnonymousAsync(string _id)
	{
		return LogInWithAuthDataAsync(ANONYMOUS, anonymousData(_id));
	}

	public static Task<ParseUser> LogInFacebookAsync(string _id, string _accessToken)
	{
		return LogInWithAuthDataAsync(FACEBOOK, tokenData(_id, _accessToken));
	}

	public static Task<ParseUser> LogInGPGamesAsync(string _id, string _accessToken)
	{
		return LogInWithAuthDataAsync(GPGAMES, tokenData(_id, _accessToken));
	}

	public static Task<ParseUser> LoginGameCenterAsync(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp, string _bundleId)
	{
		return LogInWithAuthDataAsync(GAMECENTER, gameCenterData(_id, _publicKeyUrl, _signature, _salt, _timeStamp, _bundleId));
	}

	public static Task<ParseUser> LogInXiaoMiAsync(string _id, string _environment, string _loginToken)
	{
		return LogInWithAuthDataAsync(XIAOMI, xiaomiData(_id, _environment, _loginToken));
	}

	public static async Task<ParseUser> LogInWithAuthDataAsync(string _provider, Dictionary<string, object> _authData)
	{
		object _id;
		// The log-in checks its input before any query: null auth data, no id entry, or an id that
		// is empty or not a string throws LinkedIdMissing; for example { "id", "" } fails here.
		if (_authData == null || !_authData.TryGetValue("id", out _id) || string.IsNullOrEmpty(_id as string))
			throw new ParseException(ParseException.ErrorCode.LinkedIdMissing, "The " + _provider + " auth data has no id.");
		// A zero count means no account has this id, so the log-in fails with ObjectNotFound
		// before Parse is called; this path never makes a new account.
		if (await CheckAccountIsNull(_provider, (string)_id))
			throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No account has this " + _provider + " id.");
		return await ParseUser.LogInWithAsync(_provider, _authData);
	}

	// ================================================================================================================
	// Link, Unlink
	// ================================================================================================================
	public static Task LinkFacebookAsync(string _id, string _accessToken)
	{
		return LinkWithAuthDataAsync(FACEBOOK, tokenData(_id, _accessToken));
	}

	public static Task LinkGPGamesAsync(string _id, string _accessToken)
	{
		return LinkWithAuthDataAsync(GPGAMES, tokenData(_id, _accessToken));
	}

	public static Task LinkGameCenterAsync(string _id, string _publicKeyUrl, string _signature, string _salt, string _timeStamp, string _bundleId)
	{
		return LinkWithAuthDataAsync(GAMECENTER, gameCenterData(_id, _publicKeyUrl, _signature, _salt, _timeStamp, _bundleId));
	}

	public static Task LinkXiaoMiAsync(string _id, string _environment, string _loginToken)
	{
		return LinkWithAuthDataAsync(XIAOMI, xiaomiData(_id, _environment, _loginToken));
	}

	public static async Task LinkWithAuthDataAsync(string _provider, Dictionary<string, object> _authData)
	{
		// The provider wrappers above return this task as it is, so errors from currentUser or
		// from Parse come out only when the task is awaited.
		await currentUser().LinkWithAsync(_provider, _authData);
	}

	public static async Task UnlinkWithAuthProviderAsync(string _provider)
	{
		await currentUser().UnlinkFromAsync(_provider);
	}

	// ================================================================================================================
	// Checking
	// ================================================================================================================
	public static bool IsCurrentUserLinked(string _provider)
	{
		// False when no user is logged in, so callers need no null check.
		return ParseUser.CurrentUser != null && ParseUser.CurrentUser.IsLinked(_provider);
	}

	/// <summary>
	/// Each getter answers the current user's linked id for one provider, or empty when there is
	/// none.
	/// </summary>
	public static string GetAnonymousID()	{ return linkedId(ANONYMOUS); }
	public static string GetFacebookID()	{ return linkedId(FACEBOOK); }
	public static string GetGPGamesID()		{ return linkedId(GPGAMES); }
	public static string GetGameCenterID()	{ return linkedId(GAMECENTER); }
	public static string GetXiaoMiID()		{ return linkedId(XIAOMI); }

	/// <summary>
	/// True when no user has that provider's id linked.
	/// </summary>
	public static async Task<bool> CheckAccountIsNull(string _provider, string _id)
	{
		// Counts the users whose auth data holds this id under the provider's name; for example,
		// provider p and id 42 query the field "authData.p.id" equal to 42, and a count of 0
		// answers true.
		return await ParseUser.Query.WhereEqualTo("authData." + _provider + ".id", _id).CountAsync() == 0;
	}
}
