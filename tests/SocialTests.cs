/*
 * Exercises the Facebook agent, the Play Games path through GameAgent and GServiceBase, the game
 * service and ads demo scenes, and iCloud change messages. Offline sets GAME_NETWORK to
 * NotReachable. Every test that sets it undoes it in finally, so later tests run online, and
 * GAME_PLATFORM is handled the same way for iOS. Restart checks what carries into the next run,
 * and the checks read scores and the shown UI from PlayGamesPlatform.Instance.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>The social agents (Facebook, Play Games through GameAgent and its service), their demo screens and iCloud.</summary>
public class SocialTests : GameTest
{
	/// <summary>
	/// A null value deletes the variable, so Offline(false) leaves nothing set.
	/// </summary>
	static void Offline(bool offline) { Environment.SetEnvironmentVariable("GAME_NETWORK", offline ? "NotReachable" : null); }

	/// <summary>
	/// Loads the scene by text command and runs 0.1 s before looking up the demo script.
	/// </summary>
	static gameservicedemoscript OpenDemo(string scene = Player.SceneBuilder.GameServiceDemoScene)
	{
		Player.Program.Execute("load " + scene);
		Run(0.1f);
		return Find<gameservicedemoscript>(Player.SceneBuilder.GameServiceDemoScene);
	}

	[Fact]
	public void FacebookLoginKeepsTheUserAndPictureIntoTheNextRun()
	{
		// 0.2 s after Login, the callback has reported true, the agent's name matches the SDK's,
		// and the user's friend entry has an 80-wide profile picture.
		Run(0.1f);
		bool? logined = null;
		FBAgent.Instance.Login(r => logined = r);
		Run(0.2f);
		Assert.True(logined);
		Assert.Equal(FB.UserName, FBAgent.Instance.UserName);
		Assert.Equal(80, FBAgent.Instance.getFriendById(FB.UserId).m_profileMat.mainTexture.width);

		// After Restart the user id is back without a new login. Logout clears the name and token
		// expiry, and the next run starts logged out.
		Restart();
		Run(0.2f);
		Assert.Equal(FB.UserId, FBAgent.Instance.UserId);
		FBAgent.Instance.Logout();
		Assert.Equal(string.Empty, FBAgent.Instance.UserName);
		Assert.Null(FBAgent.Instance.TokenExpires);
		Restart();
		Run(0.2f);
		Assert.False(FBAgent.Instance.isFBLogined);
	}

	[Fact]
	public void FacebookLoginFailsAtOnceOffline()
	{
		Offline(true);
		try
		{
			bool? logined = null;
			// Offline, Login answers false within the call itself, with no Run.
			FBAgent.Instance.Login(r => logined = r);
			Assert.False(logined);
		}
		finally { Offline(false); }
	}

	[Fact]
	public void FacebookLoginBeforeTheSdkIsReadyLogsInOnceItIs()
	{
		bool? logined = null;
		// With no Run before it, Login still answers true within 0.2 s.
		FBAgent.Instance.Login(r => logined = r);
		Run(0.2f);
		Assert.True(logined);
	}

	[Fact]
	public void FacebookSharesInvitesAndPagesFriendsOnResume()
	{
		var fb = FBAgent.Instance;
		bool? sent = null;
		int count = -1;
		// Before any friends are fetched, an app request answers false with no recipients.
		fb.SendAppRequest("Join", "Come fishing", (ok, n) => { sent = ok; count = n; });
		Run(0.2f);
		Assert.Equal((false, 0), (sent.Value, count));

		// The friends file gets 30 entries.
		File.WriteAllText(FB.FriendsFile, Newtonsoft.Json.JsonConvert.SerializeObject(Enumerable.Range(0, 30).ToDictionary(i => "f" + i, i => "Friend " + i)));
		Player.Program.Execute("call Plugins.PostToFeedImg Fish \"A big catch\" Hunter https://example.com/p.png https://example.com/game");
		Run(0.2f);
		// The share records the name and link. It does not fetch the user's own data.
		Assert.Equal(new[] { "Fish: https://example.com/game" }, FB.SharedFeed);
		Assert.False(fb.isFBMeGet);

		// EngineHost.Pause(false) brings the friend fetch: 30 friends plus the user make 31 ids,
		// and a new request then reaches all 30.
		EngineHost.Pause(false);
		Run(0.5f);
		Assert.Equal(31, fb.FriendListIdsIncludeMe.Length);
		Assert.True(fb.m_friendGet);
		fb.SendAppRequest("Join", "Come fishing", (ok, n) => { sent = ok; count = n; });
		Run(0.2f);
		Assert.Equal((true, 30), (sent.Value, count));
	}

	[Fact]
	public void DemoScreenSignsInSubmitsAndSignsOut()
	{
		var demo = OpenDemo();
		Assert.Null(GameObject.Find("iCloudAgent"));
		// Login signs in within 0.2 s. No iCloud agent exists on this platform, and the cloud data
		// read reports NOT_SUPPORTED.
		demo.OnLoginButtonClicked();
		Run(0.2f);
		Assert.Equal("Logout", demo.m_uiLogin.text);
		Assert.Equal("Get Data from Cloud, status : NOT_SUPPORTED", demo.m_uiMsg.text);

		// The score field is set by command, and the submit records 1500 as the best score on the
		// second leaderboard id.
		Player.Program.Execute("set m_uiScoreData.text 1500");
		demo.OnSubmitScoreClicked();
		Run(0.1f);
		Assert.Equal("Submmiting Score: 1500 to Leaderboard Id: YOUR_LEADERBOARD02_ID is SUCCESS", demo.m_uiMsg.text);
		Assert.Equal(1500, PlayGamesPlatform.Instance.BestScores["YOUR_LEADERBOARD02_ID"]);
		demo.OnGetUserNameClicked();
		Assert.Equal("Account Name: Player", demo.m_uiMsg.text);
	}

	[Fact]
	public void DemoScreenIsRefusedUntilSignedIn()
	{
		var demo = OpenDemo();
		demo.m_uiScoreData.text = "10";
		// Before sign-in, score and achievement calls fail with NOT_LOGINED, and getAchievements
		// on a fresh service returns false.
		demo.OnSubmitScoreClicked();
		Assert.EndsWith("is NOT_LOGINED", demo.m_uiMsg.text);
		demo.OnUnlockAchv1Clicked();
		Assert.EndsWith("is NOT_LOGINED", demo.m_uiMsg.text);
		Assert.False(new GServiceBase().getAchievements());

		Offline(true);
		try
		{
			// Offline, login fails and the button still reads Login.
			demo.OnLoginButtonClicked();
			Run(0.2f);
			Assert.Equal("Login : FAIL", demo.m_uiMsg.text);
			Assert.Equal("Login", demo.m_uiLogin.text);
		}
		finally { Offline(false); }
	}

	[Fact]
	public void AchievementsAreReportedOnceAndLoaded()
	{
		var demo = OpenDemo();
		// Showing achievements signs in first, so the button reads Logout after 0.2 s.
		demo.OnShowAchvClicked();
		Run(0.2f);
		Assert.Equal("Logout", demo.m_uiLogin.text);
		Assert.Equal("achievements", PlayGamesPlatform.Instance.ShownUI);

		demo.OnIncrementAchv2Clicked();
		Run(0.1f);
		Assert.EndsWith("YOUR_ACHIEVEMENT02_ID is SUCCESS", demo.m_uiMsg.text);
		// A second increment is refused as ALREADY_REPORTED with no Run. The load afterwards lists
		// the achievement at 30.
		demo.OnIncrementAchv2Clicked();
		Assert.EndsWith("YOUR_ACHIEVEMENT02_ID is ALREADY_REPORTED", demo.m_uiMsg.text);
		demo.OnGetAchvClicked();
		Run(0.1f);
		Assert.Equal("Achievement Loaded: \nYOUR_ACHIEVEMENT02_ID => Completed : 30\n", demo.m_uiMsg.text);
	}

	[Fact]
	public void SignInTellsWhetherTheAccountIsTheLastOne()
	{
		var service = new GServiceBase();
		var isec = new ISec(GServiceSetting.RKey);
		// Reads the saved id file and decrypts it with ISec under GServiceSetting.RKey. A failed
		// decryption fails the test.
		Func<string> savedId = () => { string id; Assert.True(isec.TryDecrypt(File.ReadAllBytes(Path.Combine(m_dataPath, "gservice_id")), out id)); return id; };
		// The first connect saves player-1 and counts as the same account.
		service.connect(null);
		Run(0.1f);
		Assert.True(service.isSameAccount);
		Assert.Equal("player-1", savedId());

		GameAgent.Instance.logout();
		service.logout(null);
		// Signing out of both and back in as the same account keeps isSameAccount true. A
		// different Local.AccountId makes it false and overwrites the saved id.
		service.connect(null);
		Run(0.1f);
		Assert.True(service.isSameAccount);

		GameAgent.Instance.logout();
		service.logout(null);
		Local.AccountId = "player-2";
		service.connect(null);
		Run(0.1f);
		Assert.False(service.isSameAccount);
		Assert.Equal("player-2", savedId());
	}

	[Fact]
	public void AgentsOwnSignInShowsTheLeaderboardThenScoresAndKeepsCloudData()
	{
		var agent = GameAgent.Instance;
		var loads = new System.Collections.Generic.List<string>();
		agent.m_onCloudReturn += (ok, key, data) => loads.Add(ok + " " + key + " " + data);
		// Without sign-in, loadCloudData answers false for key 3 with no data, at once.
		agent.loadCloudData(3);
		Assert.Equal("False 3 ", loads.Single());

		// After the leaderboard is shown, the score submit and cloud save succeed, and the next
		// load returns the saved text.
		agent.showLeaderBoardUI("weekly");
		Run(0.1f);
		Assert.Equal("leaderboard weekly", PlayGamesPlatform.Instance.ShownUI);
		string scored = null;
		agent.m_scoreCallback += (ok, id, score) => scored = ok + " " + id + " " + score;
		agent.submitScore("weekly", 900);
		agent.saveCloudData(3, "coins=5");
		Run(0.1f);
		Assert.Equal("True weekly 900", scored);

		agent.loadCloudData(3);
		Run(0.1f);
		Assert.Equal("True 3 coins=5", loads.Last());
	}

	[Fact]
	public void CloudLoadThatCannotOpenReportsAFailure()
	{
		var agent = GameAgent.Instance;
		// connect(true) signs in first, so the failure below comes only from loading while
		// offline.
		agent.connect(true);
		Run(0.1f);
		string loaded = null;
		agent.m_onCloudReturn += (ok, key, data) => loaded = ok + " " + key + " " + data;
		Offline(true);
		try
		{
			agent.loadCloudData(3);
			Run(0.1f);
			Assert.Equal("False 3 ", loaded);
		}
		finally { Offline(false); }
	}

	[Fact]
	public void AutomaticSignInStopsAfterThreeFailures()
	{
		var agent = GameAgent.Instance;
		int failures = 0;
		agent.m_loginCallback += ok => failures += ok ? 0 : 1;
		Offline(true);
		try
		{
			// Five connect calls end with four failure callbacks and a stored attempt count of 3.
			agent.connect(true);
			for (int i = 0; i < 4; i++) { Run(0.1f); agent.connect(); }
			Run(0.1f);
			Assert.Equal(4, failures);
			Assert.Equal(3, PlayerPrefs.GetInt("GplaySignInAttemptCount"));
		}
		finally { Offline(false); }
	}

	[Fact]
	public void AdsDemoButtonsAnswerOnTheNextFrame()
	{
		Player.Program.Execute("load " + Player.SceneBuilder.GoogleAdsDemoScene);
		Run(0.2f);
		var demo = Find<GoogleAdsDemoScript>(Player.SceneBuilder.GoogleAdsDemoScene);
		// The press command replies with this text when no drawn button has the label.
		Assert.Equal("No button labelled Play on screen\n", Player.Program.Execute("press Play"));
		// Each answer appears in the drawn labels only after a 0.1 s Run.
		Player.Program.Execute("press Show Interstitials");
		Run(0.1f);
		Assert.Contains("\"Interstitials Ads [Default] - True\"", GUILayout.Drawn(demo));
		Player.Program.Execute("press Show Video Ads");
		Run(0.1f);
		Assert.Contains("\"Video Play Success??? : True\"", GUILayout.Drawn(demo));
		GUILayout.Press("Quit");
		Run(0.1f);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ICloudChangesFromOtherDevicesReachTheDemoOnIOS()
	{
		// With the platform set to iOS, the demo takes the external change message and shows the
		// changed key and new value in its message line and save field.
		Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
		try
		{
			var demo = OpenDemo();
			Player.Program.Execute("iCloudAgent.KeyValueStoreDidChangeExternally 3.1.4.3.5.coinHello");
			Assert.Equal("Account Change: [iCloudString] [key:coin] [new:Hello]", demo.m_uiMsg.text);
			Assert.Equal("Hello", demo.m_uiSaveData.text);
		}
		finally { Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
	}
}
