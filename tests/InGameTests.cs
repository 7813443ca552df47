using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static GlobalDefination;
using Object = UnityEngine.Object;
using Type = PopupSystem.PopupWindowType;

/// <summary>The round's popups (pause, revive, the robot's video offer, the chips lock) and the settings.</summary>
public class InGameTests : GameTest
{
	/// <summary>
	/// A tap that is refused or finds no button writes a message, so requiring empty output makes
	/// every tap in these tests one that landed.
	/// </summary>
	static void Tap(string name) { Assert.Equal(string.Empty, Player.Program.Execute("tap " + name)); }

	static T Open<T>(Type type) where T : PopupBase
	{
		// The cast throws if the popup system returns another popup type for this window.
		return (T)PopupSystem.Instance.OpenPop(type, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
	}

	static void PlayLevel()
	{
		GameSystem.Instance.LoadScene(GameScene.CORALBAY);
		Run(1f);
	}

	[Fact]
	public void PauseStopsTheLevelTheCountdownResumesItOnRealTimeAndHomeGoesToTheMenu()
	{
		PlayLevel();
		Transform mine = PlayerControlSystem.Instance.m_transform;
		Tap("PauseButton");
		Run(1f);
		float y = mine.position.y;
		Assert.True(GameSystem.IsPaused);
		Assert.Equal(0f, Time.timeScale);

		Tap("ResumeButton");
		Run(0.7f);
		var counter = Object.FindObjectOfType<ReadyCounter>();
		// At 0.7 s the countdown shows 3, and after 2 s more it shows 1 while the mine has not
		// moved, since the time scale is still 0.
		Assert.Equal("3", counter.m_counterText.text);
		Assert.True(PlayerControlSystem.Instance.m_mineIndicator.activeSelf);
		Run(2f);
		Assert.Equal("1", counter.m_counterText.text);
		Assert.Equal(y, mine.position.y);
		Run(1f);
		// The Unity equality check treats the destroyed counter as null.
		Assert.True(counter == null);
		Assert.False(GameSystem.IsPaused || PlayerControlSystem.Instance.m_mineIndicator.activeSelf);
		Run(0.5f);
		Assert.True(mine.position.y < y);

		Tap("PauseButton");
		Run(1f);
		Tap("HomeButton");
		Run(3f);
		Assert.Equal(GameScene.MAIN_MENU, GameSystem.Instance.CurrentScene);
		// Leaving from the pause menu lands on the BOOST state with the time scale back at 1.
		Assert.Equal(MainMenuState.BOOST, GameSystem.Instance.MenuState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameSystem.IsPaused);
	}

	[Fact]
	public void ReviveWithTooFewGemsOffersTheGemPackAndWithEnoughPaysAndResumesAfterTheCountdown()
	{
		PlayLevel();
		bool revived = false;
		var revive = Open<PopupRevive>(Type.REVIVE);
		revive.SetReviveTime(2);
		revive.SetCallback(() => revived = true, null);
		Run(0.6f);
		Assert.Equal(0f, Time.timeScale);
		// The revive costs 3 gems: the bank goes from 5 to 2 below.
		Assert.Equal("3", revive.m_reviveValueText.text);

		Tap("ReviveButton");
		Run(1.2f);
		var shop = Object.FindObjectOfType<PopUpNoEnough>();
		Assert.Equal(ShopPremiumType.GEM_PACK_1, shop.m_consumableType[0]);
		Assert.Equal("Pouch of Gems", shop.m_items[0].m_itemName.text);
		// Tapping the pack does not change the gem bank, which is still 0 after the popup is
		// closed.
		Tap("BuyPack1");
		Run(0.2f);
		Tap("NoEnoughCloseButton");
		Run(1.2f);
		Assert.Equal(0, GameDataManager.GemEarnBank);

		GameSystem.AddGemToGemBank(5);
		Tap("ReviveButton");
		Run(1.5f);
		Assert.Equal(2, GameDataManager.GemEarnBank);
		// After paying, the game stays paused and the callback waits for the countdown.
		Assert.True(GameSystem.IsPaused && !revived);
		Run(2.5f);
		Assert.True(revived);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheRobotsVideoOfferPaysItsRewardOnceTheVideoHasPlayed()
	{
		Run(0.1f);
		// The fixed seed keeps the random reward choice the same on each run.
		UnityEngine.Random.InitState(3);
		var pop = Open<PopupVideoAds>(Type.VIDEO_ADS);
		bool? watched = null;
		pop.setCallback(true, w => watched = w);
		Run(0.6f);
		Assert.Equal("ui_icon_coin", pop.m_rewardPic.CurrentSprite.name);
		// The first two characters of the amount label are skipped, and the thousands separator is
		// accepted when parsing.
		int amount = int.Parse(pop.m_rewardAmount.text.Substring(2), System.Globalization.NumberStyles.AllowThousands);
		Assert.Contains(amount, ROBOT_GOLD_REWARDS);

		Tap("WatchButton");
		Run(0.2f);
		Assert.True(watched);
		// The claim button takes the watch button's place once the video has played.
		Assert.True(pop.m_btnClaim.activeSelf && !pop.m_btnWatch.activeSelf);
		Tap("VideoClaimButton");
		Run(0.6f);
		Assert.True(pop == null);
		// The bank started empty, so it holds just the reward.
		Assert.Equal(amount, GameDataManager.GoldEarnBank);
	}

	[Fact]
	public void OfflineTheVideoOfferSaysThereIsNoVideoAndItsOkSaysNo()
	{
		Environment.SetEnvironmentVariable("GAME_NETWORK", "NotReachable");
		try
		{
			// The game is restarted with the offline variable in place.
			Restart();
			Run(0.1f);
			var pop = Open<PopupVideoAds>(Type.VIDEO_ADS);
			bool? watched = null;
			pop.setCallback(true, w => watched = w);
			Run(0.6f);
			Tap("WatchButton");
			Run(0.6f);
			Assert.Equal(Language.Get("POP_MSG_NO_VIDEO"), Object.FindObjectOfType<PopupAlertDialog>().m_body.text);
			Tap("DialogButton1");
			Run(1f);
			// Dismissing the alert reports the video as not watched and closes the offer.
			Assert.False(watched);
			Assert.True(pop == null);
		}
		finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
	}

	[Fact]
	public void ChipsLockSendsToTheCardShopUntilEveryCardIsOwnedThenSpendsThem()
	{
		CardSystem cards = CardSystem.Instance;
		cards.addCardAmount("P_a_01", 2);
		var pop = Open<PopupJourneyChipsLock>(Type.JOURNEY_CHIPS_LOCK);
		pop.setLock(JourneyLevelLock.LOCK_1);
		Run(0.6f);
		// Only the third of the first three chips lacks its card, shown with the grey sprite.
		Assert.Equal(new[] { false, false, true }, pop.m_chipsLocks.Take(3).Select(c => c.m_missingMark.activeSelf));
		Assert.Equal("P_b_01_grey", pop.m_chipsLocks[2].m_sprite.CurrentSprite.name);

		Tap("UnlockChipsButton");
		Run(1.2f);
		Assert.Equal("Not enough cards", Object.FindObjectOfType<PopupBuyCard>().m_title.text);
		// The card is added while the buy-card popup is open; closing it brings the lock popup
		// back with the mark refreshed.
		cards.addCardAmount("P_b_01", 1);
		Tap("CloseButton");
		Run(1.2f);
		Assert.False(pop.m_chipsLocks[2].m_missingMark.activeSelf);
		Tap("UnlockChipsButton");
		Run(0.6f);
		Assert.True(pop == null);
		// The unlock spends all three cards added, so the two counts fall from 3 to 0.
		Assert.Equal(0, cards.getCardAmount("P_a_01") + cards.getCardAmount("P_b_01"));
	}

	[Fact]
	public void SettingsTogglesLastToTheNextRunRestoreFindsNothingAndCreditsLoad()
	{
		Tap("SettingsButton");
		Run(0.6f);
		Tap("MusicButton");
		Tap("SoundButton");
		Assert.False(AudioManager.Instance.m_bgmOnOff || AudioManager.Instance.m_sfxOnOff);
		var log = new StringWriter();
		TextWriter was = Console.Error;
		// Standard error is swapped for a buffer so the restore result can be read, and the
		// finally puts it back even when the tap fails.
		Console.SetError(log);
		try
		{
			Tap("RestoreButton");
			Run(0.2f);
		}
		finally { Console.SetError(was); }
		Assert.Contains("0 restored", log.ToString());

		Restart();
		Tap("SettingsButton");
		Run(0.6f);
		var settings = Object.FindObjectOfType<PopupSettings>();
		Assert.Equal("OFF", settings.m_textMusicToggle.text);
		// After the restart the toggles still show off, so both settings were saved.
		Assert.True(settings.m_buttonSoundToggle.m_object.activeSelf);
		Tap("LanguageButton");
		Run(1.2f);
		Assert.NotNull(Object.FindObjectOfType<PopupSwitchLanguages>());
		Tap("CloseButton");
		Run(1.2f);
		Tap("CreditButton");
		Run(3f);
		Assert.Equal(GameScene.CREDIT, GameSystem.Instance.CurrentScene);
	}

	[Fact]
	public void FacebookLoginGivesItsFreeGoldOnceAndLeaderboardSignsInToPlayGamesFirst()
	{
		Tap("SettingsButton");
		Run(0.6f);
		var settings = Object.FindObjectOfType<PopupSettings>();
		Assert.Equal("2,000", settings.m_loginFreeGold.text);
		Tap("FacebookLoginButton");
		Run(1f);
		Assert.True(FBAgent.Instance.isFBLogined && settings.m_fbLogoutPart.activeSelf);
		Assert.Equal(2000, GameDataManager.GoldEarnBank);
		// The flag records that the login bonus was paid.
		Assert.True(GameDataManager.getIsFreeGoldGive(FreeGoldType.FB_LOGIN));

		Tap("FacebookLogoutButton");
		Run(0.2f);
		Assert.False(settings.m_loginFreeGoldObj.activeSelf);
		// After logout the free-gold offer is hidden and the login text sits at x 0.
		Assert.Equal(0f, settings.m_loginText.localPosition.x);
		Tap("FacebookLoginButton");
		Run(1f);
		Assert.True(FBAgent.Instance.isFBLogined);
		// The second login pays nothing; the bank stays at 2,000.
		Assert.Equal(2000, GameDataManager.GoldEarnBank);

		Tap("LeaderboardButton");
		Run(1f);
		Assert.True(GameAgent.Instance.getIsAuthenticated());
		// The leaderboard button signs in to Play Games before showing the leaderboard.
		Assert.Equal("leaderboard", PlayGamesPlatform.Instance.ShownUI);
	}

	[Fact]
	public void ANewInstallLoadsTheFacebookCopyWithItsLoginBonusAlreadyPaid()
	{
		Tap("SettingsButton");
		Run(0.6f);
		Tap("FacebookLoginButton");
		Run(1f);
		Application.Quit();
		// Deleting these three files from the data folder leaves the game as on a new install,
		// with only the Facebook-side copy left.
		foreach (string file in new[] { "playerprefs.json", "facebook_session.json", "parse-current-user.json" }) File.Delete(Path.Combine(m_dataPath, file));
		Player.SceneBuilder.Start();
		Tap("SettingsButton");
		Run(0.6f);
		Tap("FacebookLoginButton");
		Run(1f);
		// The dialog offers the copy found at login, and the first button loads it.
		Tap("DialogButton1");
		Run(3f);
		// The bank is 2,000, not 4,000: the copy's flag stops the bonus being paid again.
		Assert.Equal(2000, GameDataManager.GoldEarnBank);
		Assert.True(GameDataManager.getIsFreeGoldGive(FreeGoldType.FB_LOGIN));
	}

	[Fact]
	public void SettingsShareInvitesTheFriendsListedInTheDataFolder()
	{
		// The friends file is a JSON map from user id to name.
		File.WriteAllText(Facebook.Unity.FB.FriendsFile, "{\"2001\": \"Ann\", \"2002\": \"Bob\"}");
		Tap("SettingsButton");
		Run(0.6f);
		Tap("FacebookLoginButton");
		Run(1f);
		JourneySystem.Instance.checkFacebookFriendList();
		// m_friendIds is private, so it is read by reflection; it lists the player's own id first,
		// then the file's ids in order.
		var friendIds = typeof(JourneySystem).GetField("m_friendIds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Equal(new[] { Facebook.Unity.FB.UserId, "2001", "2002" }, (System.Collections.Generic.List<string>)friendIds.GetValue(JourneySystem.Instance));

		var log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try
		{
			Tap("ShareButton");
			Run(0.2f);
		}
		finally { Console.SetError(error); }
		// The share goes to the two friends, not to the player.
		Assert.Contains("sent to 2 friends", log.ToString());
	}

	[Fact]
	public void GooglePlayPopupSignsInAndOutAndItsScreensWaitForTheSignIn()
	{
		Tap("GooglePlayButton");
		Run(0.6f);
		var pop = Object.FindObjectOfType<PopupGooglePlay>();
		// The achievement and leaderboard buttons stay off until sign-in.
		Assert.False(pop.m_achievmeentBtnCollider.enabled || pop.m_leaderboardBtnCollider.enabled);
		Assert.Equal("Sign in", pop.m_gplayText.text);
		Tap("GooglePlaySignButton");
		Run(0.5f);
		Assert.True(GameAgent.Instance.getIsAuthenticated() && pop.m_achievmeentBtnCollider.enabled);
		Assert.Equal("Sign out", pop.m_gplayText.text);
		Tap("GPAchievementButton");
		Assert.Equal("achievements", PlayGamesPlatform.Instance.ShownUI);
		Tap("GPLeaderboardButton");
		Assert.Equal("leaderboard", PlayGamesPlatform.Instance.ShownUI);
		Tap("GooglePlaySignButton");
		Assert.False(GameAgent.Instance.getIsAuthenticated() || pop.m_leaderboardBtnCollider.enabled);
		Assert.Equal("Sign in", pop.m_gplayText.text);
	}

	[Fact]
	public void AGooglePlayPopupClosedWhileASignInRunsHearsItNoMore()
	{
		GameAgent.Instance.connect(true);
		// The popup is closed before the sign-in started by connect can finish.
		Open<PopupGooglePlay>(Type.GOOGLE_PLAY).CloseThePop();
		var log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try { Run(1f); }
		finally { Console.SetError(error); }
		Assert.True(GameAgent.Instance.getIsAuthenticated());
		// The log is checked so that a callback left by the closed popup would show up.
		Assert.DoesNotContain("m_loginCallback exist", log.ToString());
	}

	[Fact]
	public void ASaveThatAnotherDeviceMadeIsOfferedAtSignInAndLoadedOnYes()
	{
		Tap("GooglePlayButton");
		Run(0.6f);
		Tap("GooglePlaySignButton");
		Run(0.5f);
		GameSystem.AddGoldToGoldBank(700);
		// The save text taken with 700 more gold is stored as the cloud copy, and the 700 is taken
		// back so the local data differs.
		string other = GameDataManager.getSaveText();
		GameSystem.AddGoldToGoldBank(-700);
		GameAgent.Instance.saveCloudData(0, other);
		Run(0.2f);
		Tap("GooglePlaySignButton");
		// The two taps sign out and then in again, which finds the stored copy.
		Tap("GooglePlaySignButton");
		Run(1.2f);
		Assert.Equal(Language.Get("POP_MSG_FOUND_DATA", "in_game"), Object.FindObjectOfType<PopupAlertDialog>().m_body.text);
		Tap("DialogButton1");
		Run(3f);
		Assert.Equal(700, GameDataManager.GoldEarnBank);
		// Loading the copy updates both the bank and its label, and closes the Google Play popup.
		Assert.Equal("700", Find<GoldBankToolkit>("GoldBank").m_goldBankText.text);
		Assert.Null(Object.FindObjectOfType<PopupGooglePlay>());
	}
}
