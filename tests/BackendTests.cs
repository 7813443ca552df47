using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Parse;
using UnityEngine;
using Xunit;
using static Parse.ParseException;

/// <summary>The Parse agent and its demo screen over the Parse stand-in's server.</summary>
public class BackendTests : GameTest
{
	/// <summary>
	/// Every call goes through the shared instance, so the current user carries from one call to
	/// the next within a test.
	/// </summary>
	static ParseAgent Agent { get { return ParseAgent.Instance; } }

	// Steps frames until done: the agent's answers come on worker threads, as on a device.
	static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		// Each pass runs 0.02 and sleeps a millisecond so worker threads can answer; after 3000 ms
		// the loop stops and the assert fails with "no answer".
		while (!done() && clock.ElapsedMilliseconds < 3000) { Run(0.02f); Thread.Sleep(1); }
		Assert.True(done(), "no answer");
	}

	static (PFCode, ErrorCode) Answer(Action<onPFDelegate> call)
	{
		(PFCode, ErrorCode)? answer = null;
		// The message is dropped; only code and error are compared.
		call((code, error, message) => answer = (code, error));
		Until(() => answer.HasValue);
		return answer.Value;
	}

	static (PFCode, ErrorCode, T) Cloud<T>(Action<onPFCloudDelegate<T>> call)
	{
		(PFCode, ErrorCode, T)? answer = null;
		call((code, error, message, data) => answer = (code, error, data));
		Until(() => answer.HasValue);
		return answer.Value;
	}

	/// <summary>
	/// The expected strings below, such as field "..." and quoted messages, are the format Shows
	/// reports for the named object.
	/// </summary>
	static string Screen(string name) { return Player.SceneBuilder.Shows(GameObject.Find(name)); }

	static void Shown(string name, string text) { Until(() => Screen(name) == text); }

	static void Type(params string[] lines)
	{
		// Execute returns an empty string for a line that succeeds, so any other output fails the
		// test; each line gets Run(0.1f) before the next.
		foreach (string line in lines) { Assert.Equal(string.Empty, Player.Program.Execute(line)); Run(0.1f); }
	}

	[Fact]
	public void DemoScreenSignsUpSavesDataAndFindsItNextRun()
	{
		Type("load ParseDemo", "set m_usernameField.text bob", "set m_passwordField.text secret", "ParseDemo.OnSignUpClicked");
		// Success is reported with ErrorCode.OtherCause throughout these tests.
		Shown("m_message", "\"Sign Up Result: SUCCESS, Parse Err Code: OtherCause, message: Get Data Directly: \"");
		Assert.Equal("field \"" + ParseUser.CurrentUser.ObjectId + "\"", Screen("m_objectIdField"));
		Type("set m_dataField.text hello", "ParseDemo.OnSaveDataClicked");
		Shown("m_message", "\"Save Data Result: SUCCESS, Parse Err Code: OtherCause, message: \"");
		Type("ParseDemo.OnGetServerDateClicked");
		Assert.StartsWith("\"Server Date Result: SUCCESS", Screen("m_message"));

		// Loaded again after Restart, the screen shows the saved data at once without a login, so
		// session and data outlived the run.
		Restart();
		Type("load ParseDemo");
		Assert.Equal("\"Get Data Directly: hello\"", Screen("m_message"));
		Type("ParseDemo.OnLogoutClicked");
		Shown("m_objectIdField", "field \"\"");
		Type("set m_usernameField.text bob", "set m_passwordField.text secret", "ParseDemo.OnLoginClicked");
		Shown("m_message", "\"Login Result: SUCCESS, Parse Err Code: OtherCause, message: Get Data Directly: hello\"");
	}

	[Fact]
	public void DemoScreenSwitchesLoginMethodAndLinksFacebook()
	{
		// Dropdown value 1 hides m_normalLoginObj; sign-up still yields a user id, and value 2
		// with a Facebook id then links it.
		Type("load ParseDemo", "set m_loginMethodDropDown.value 1", "ParseDemo.OnSignUpClicked");
		Assert.False(GameObject.Find("m_normalLoginObj"));
		Until(() => Screen("m_userIdField") != "field \"\"");
		Type("set m_loginMethodDropDown.value 2", "set m_fbIdField.text fb1", "set m_fbAccessTokenField.text token", "ParseDemo.OnLinkedClicked");
		Shown("m_userIdField", "field \"fb1\"");
		// FunctionList value 2 swaps m_dataField for m_userId1Field.
		Type("set FunctionList.value 2");
		Assert.True(GameObject.Find("m_userId1Field") && !GameObject.Find("m_dataField"));
	}

	[Fact]
	public void SignUpAndLogInErrorsComeWithTheServersCode()
	{
		Assert.Equal((PFCode.SUCCESS, ErrorCode.OtherCause), Answer(cb => Agent.signUp("bob", "secret", "bob@mail", cb)));
		Assert.Equal((PFCode.USER_ALREADY_LOGIN, ErrorCode.OtherCause), Answer(cb => Agent.signIn("bob", "secret", cb)));
		Assert.Equal(PFCode.SUCCESS, Answer(Agent.logoutCurrentUser).Item1);
		Assert.Equal((PFCode.USER_NO_LOGIN, ErrorCode.OtherCause), Answer(Agent.logoutCurrentUser));
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.UsernameTaken), Answer(cb => Agent.signUp("bob", "other", null, cb)));
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.EmailTaken), Answer(cb => Agent.signUp("ann", "other", "bob@mail", cb)));
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.ObjectNotFound), Answer(cb => Agent.signIn("bob", "wrong", cb)));
		// An empty password is refused as MISSING_CREDENTIAL rather than with a server ErrorCode,
		// unlike the wrong password above.
		Assert.Equal((PFCode.MISSING_CREDENTIAL, ErrorCode.OtherCause), Answer(cb => Agent.signIn("bob", "", cb)));
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.InvalidSessionToken), Answer(cb => Agent.signInWithSessionToken("r:gone", cb)));
		Assert.False(Agent.IsCurrentUserAvailable);
	}

	[Fact]
	public void AccountsOfOtherServicesSignUpLogInAndLinkOnce()
	{
		Assert.Equal(PFCode.SUCCESS, Answer(cb => Agent.signUpGPGames("g1", "token", cb)).Item1);
		Assert.Equal("g1", Agent.getLinkedID(ParseAccountType.GOOGLE_PLAY_GAMES));
		Assert.Equal(PFCode.SUCCESS, Answer(cb => Agent.linkUserXiaoMi("x1", true, "token", cb)).Item1);
		Assert.True(Agent.isUserLinked(ParseAccountType.XIAO_MI));
		// One XiaoMi account links per user: a second is refused until unlink, after which
		// getLinkedID returns an empty string.
		Assert.Equal((PFCode.USER_ALREADY_LINKED, ErrorCode.OtherCause), Answer(cb => Agent.linkUserXiaoMi("x2", true, "token", cb)));
		Assert.Equal(PFCode.SUCCESS, Answer(Agent.unlinkUserXiaoMi).Item1);
		Assert.Equal(string.Empty, Agent.getLinkedID(ParseAccountType.XIAO_MI));
		string first = Agent.UserId;
		Answer(Agent.logoutCurrentUser);

		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.ObjectNotFound), Answer(cb => Agent.signInGPGames("g2", "token", cb)));
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.AccountAlreadyLinked), Answer(cb => Agent.signUpGPGames("g1", "token", cb)));
		// EMPTY_CREDENTIAL for g1 under Google Play Games, where it is linked, but SUCCESS for the
		// same id under Facebook, where it isn't.
		Assert.Equal(PFCode.EMPTY_CREDENTIAL, Answer(cb => Agent.checkAccountIsNull(ParseAccountType.GOOGLE_PLAY_GAMES, "g1", cb)).Item1);
		Assert.Equal(PFCode.SUCCESS, Answer(cb => Agent.checkAccountIsNull(ParseAccountType.FACEBOOK, "g1", cb)).Item1);
		Assert.Equal(PFCode.SUCCESS, Answer(cb => Agent.signInGPGames("g1", "token", cb)).Item1);
		// Signing in with g1 returns the user it was signed up with.
		Assert.Equal(first, Agent.UserId);

		Answer(Agent.logoutCurrentUser);
		Answer(Agent.signUpAnonymous);
		// g1 can't be linked to a second, anonymous user while the first holds it.
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.AccountAlreadyLinked), Answer(cb => Agent.linkUserGPGames("g1", "token", cb)));
	}

	[Fact]
	public void CloudFunctionsAnswerFromTheServersData()
	{
		var time = Cloud<string>(Agent.getServerTime);
		Assert.Equal(PFCode.SUCCESS, time.Item1);
		// The server time must parse and lie within the last minute, compared in UTC.
		Assert.InRange(DateTime.Parse(time.Item3).ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);

		Answer(cb => Agent.signUpFacebook("fb9", "token", cb));
		string facebookUser = Agent.UserId;
		Assert.Equal(PFCode.SUCCESS, Answer(Agent.extendSessionToken).Item1);
		Answer(Agent.logoutCurrentUser);
		Answer(cb => Agent.signUp("bob", "secret", null, cb));
		Agent.setUserData("data", "mine");
		Answer(Agent.saveUserData);

		Assert.Equal(new[] { "facebook" }, Cloud<string[]>(cb => Agent.checkAccountLinkage(facebookUser, cb)).Item3);
		// The answer maps secondaryId to the user holding fb9 and primary.<key> to the current
		// user's value for each asked key.
		var check = Cloud<Dictionary<string, object>>(cb => Agent.checkMergeAccount(Agent.UserId, "fb9", new[] { "data" }, cb));
		Assert.Equal(facebookUser, check.Item3["secondaryId"]);
		Assert.Equal("mine", check.Item3["primary.data"]);
		Assert.Equal(PFCode.SUCCESS, Answer(cb => Agent.mergeAccount(Agent.UserId, facebookUser, new Dictionary<string, object> { { "data", "merged" } }, cb)).Item1);
		// A second merge of the same pair fails with OBJECT_NOT_FOUND.
		Assert.Equal(PFCode.OBJECT_NOT_FOUND, Answer(cb => Agent.mergeAccount(Agent.UserId, facebookUser, null, cb)).Item1);
		// The merge changes the server's copy; getUserData sees "merged" only after
		// syncCurrentUser.
		Answer(Agent.syncCurrentUser);
		Assert.Equal("merged", Agent.getUserData("data"));
		Assert.True(Agent.isUserLinked(ParseAccountType.FACEBOOK));

		// An unknown cloud function gives ScriptFailed with null data.
		Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.ScriptFailed, null), Cloud<string>(cb => Agent.callCloudFunction("noSuchFunction", null, cb)));
	}

	[Fact]
	public void CloudFunctionErrorStatusReachesTheCaller()
	{
		var linkage = Cloud<string[]>(cb => Agent.checkAccountLinkage("nobody", cb));
		// A cloud function's own error status arrives as CLOUDFUNC_ERROR carrying the server's
		// ErrorCode.
		Assert.Equal((PFCode.CLOUDFUNC_ERROR, ErrorCode.ObjectNotFound), (linkage.Item1, linkage.Item2));
	}

	[Fact]
	public void OfflineCallsFail()
	{
		// Offline, agent calls fail with NO_CONNECTION but cloud calls with PF_ERRORCODE and
		// ConnectionFailed.
		Environment.SetEnvironmentVariable("GAME_NETWORK", "NotReachable");
		try
		{
			Assert.Equal((PFCode.NO_CONNECTION, ErrorCode.OtherCause), Answer(cb => Agent.signIn("bob", "secret", cb)));
			var linkage = Cloud<string[]>(cb => Agent.checkAccountLinkage("someone", cb));
			Assert.Equal((PFCode.PF_ERRORCODE, ErrorCode.ConnectionFailed), (linkage.Item1, linkage.Item2));
		}
		finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
	}

	/// <summary>
	/// PFAgent's callback takes only a code and a message.
	/// </summary>
	static (PFCode, string) Said(Action<PFAgent.onPFDelegate> call)
	{
		(PFCode, string)? answer = null;
		call((code, message) => answer = (code, message));
		Until(() => answer.HasValue);
		return answer.Value;
	}

	[Fact]
	public void OlderAgentSignsInAnonymouslyAndKeepsItsLoginData()
	{
		var agent = PFAgent.Instance;
		Assert.Equal(PFCode.SUCCESS, Said(cb => agent.SignInAsAnonymous(cb)).Item1);
		string token = agent.SessionToken, user = agent.UserObjId;
		// LoginData joins fields with semicolons: 0, the session token, the user id and an empty
		// last field.
		Assert.Equal("0;" + token + ";" + user + ";", agent.LoginData);
		Assert.True(ParseUser.CurrentUser.ACL.PublicReadAccess);
		Assert.Equal("Parse user " + user, Screen("PFPlugins"));
		// Before linking, GetUserAuthData gives CLOUDFUNC_ERROR with the server's message; after
		// LinkUserToFB it gives the Facebook id.
		Assert.Equal((PFCode.CLOUDFUNC_ERROR, "facebook is not authorized here!"), Said(agent.GetUserAuthData));
		Assert.Equal(PFCode.SUCCESS, Said(cb => agent.LinkUserToFB("fb5", "token", DateTime.Now.AddDays(1), cb)).Item1);
		Assert.Equal((PFCode.SUCCESS, "fb5"), Said(agent.GetUserAuthData));

		Restart();
		agent = PFAgent.Instance;
		// After Restart the new instance is already signed in, so logging in with the token is
		// refused.
		Assert.Equal(PFCode.USER_ALREADY_LOGIN, Said(cb => agent.LoginWithSessionToken(token, cb)).Item1);
		Assert.Equal(PFCode.SUCCESS, Said(agent.LogoutCurrentUser).Item1);
		Assert.Equal(PFCode.USER_NO_LOGIN, Said(agent.SyncCurrentUser).Item1);
		// The sessions are revocable (the agent enables them): logging out ended this one.
		Assert.Equal(PFCode.INVALID_SESSION_TOKEN, Said(cb => agent.LoginWithSessionToken(token, cb)).Item1);
		Assert.Equal(PFCode.SUCCESS, Said(cb => agent.SignInFB("fb5", "token", DateTime.Now.AddDays(1), cb)).Item1);
		// Facebook sign-in finds the same user, now linked, but leaves SessionToken empty.
		Assert.Equal((user, string.Empty, "fb5"), (agent.UserObjId, agent.SessionToken, agent.FacebookId));
		Assert.Equal(PFCode.SUCCESS, Said(agent.DeleteCurrentUser).Item1);
		Assert.False(agent.IsCurrentUserAvailable);
	}

	[Fact]
	public void OlderAgentForgetsADeletedUserNextRun()
	{
		Assert.Equal(PFCode.SUCCESS, Said(cb => PFAgent.Instance.SignInAsAnonymous(cb)).Item1);
		Assert.Equal(PFCode.SUCCESS, Said(PFAgent.Instance.DeleteCurrentUser).Item1);
		Restart();
		// Deleting the user also clears the saved login data, so the next run finds empty fields.
		Assert.Equal("0;;;", PFAgent.Instance.LoginData);
	}
}
