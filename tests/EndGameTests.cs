using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static GlobalDefination;

/// <summary>The end of a round: the end-of-round screen, its rewards and records, and its buttons.</summary>
public class EndGameTests : GameTest
{
	/// <summary>
	/// Returns whatever the command writes; a refused tap comes back ending in "takes no touch
	/// now".
	/// </summary>
	static string Exec(string line) { return Player.Program.Execute(line); }

	/// <summary>
	/// Find asserts that the object exists and is active, so a missing label fails here with its
	/// name rather than with a null reference.
	/// </summary>
	static string Text(string name) { return Find<tk2dTextMesh>(name).FormattedText; }

	// A round in the level: it dives for the given seconds until a wall weapon turns it back up.
	static void Play(float dive, params string[] lines)
	{
		GameSystem.Instance.LoadScene(GameScene.CORALBAY);
		// The short run lets the scene's objects come up before the setup commands look them up.
		Run(0.1f);
		foreach (string line in lines) Exec(line);
		Run(dive);
		Exec("WallWeapon.OnTriggerEnter Mine");
	}

	// Runs until ready, at most a minute; answers the unlock screens seen meanwhile.
	static HashSet<string> Until(Func<bool> ready)
	{
		var unlocks = new HashSet<string>();
		// The loop stops on the first step where ready holds, or after 3600 steps; it does not
		// fail on timeout, so the asserts that follow report the failure.
		for (int i = 0; i < 3600 && !ready(); i++)
		{
			// The set keeps each unlock type once, though the same screen is seen on many steps.
			foreach (UnlockBase u in UnityEngine.Object.FindObjectsOfType<UnlockBase>()) unlocks.Add(u.GetType().Name);
			EngineHost.Step();
		}
		return unlocks;
	}

	// Until the screen has shown the round (its buttons lead on): a round more this session.
	static HashSet<string> Shown(int rounds = 1) { return Until(() => GameSystem.Instance.m_gameCount == rounds); }

	static void SignIn()
	{
		// The short run after connect lets the sign-in finish before the round, so the leaderboard
		// and achievement calls at the end of the round go through.
		GameAgent.Instance.connect(true);
		Run(0.1f);
	}

	[Fact]
	public void ARoundEndsWithItsScoreGoldDepthAndFishAndPaysTheBankThenAVideoAddsHalf()
	{
		SignIn();
		const string round = "call GameDataManager.DataCurrentGame.";
		Play(1f, round + "addFishKill z1_C_001S", round + "addFishKill z1_C_001S", round + "addFishKill z1_R_001M",
			"set GameDataManager.DataCurrentGame.GoldEarnCurrentGame 120", round + "setGameScoreCurrentGame 1500",
			"set GameDataManager.DataCurrentGame.TotalObstacleFishKillCount 4");
		// By this point the screen is up but still counting, which is why the buttons refuse taps
		// and the bank holds only the 120 gold picked up.
		Run(1f);
		var end = UnityEngine.Object.FindObjectOfType<PopupEndGame>();
		Assert.Equal("1,500", Text("m_totalScoreText"));
		Assert.Equal("32 m", Text("m_totalDepthMeterText"));
		// Two new species were killed; the kill count is 3 fish plus the 4 obstacle kills set
		// above, so 7.
		Assert.Equal("2", Text("m_numNewText"));
		Assert.Equal("7", Text("m_numKillText"));
		Assert.Equal(120, GameDataManager.GoldEarnBank);
		Assert.EndsWith("takes no touch now\n", Exec("tap HomeButton"));
		FishCard[] cards = end.m_scrollableArea.contentContainer.GetComponentsInChildren<FishCard>();
		// The rare fish is listed first even though it was killed after the two commons.
		Assert.Equal(new[] { "z1_R_001M", "z1_C_001S" }, cards.Select(c => c.m_fishSprite.CurrentSprite.name));
		Assert.Equal(new[] { "Rare", "x1", "x2" }, new[] { cards[0].m_rarityText, cards[0].m_killText, cards[1].m_killText }.Select(t => t.FormattedText));
		Assert.True(cards.All(c => c.m_newTag.activeSelf) && !cards[1].m_rarityTag.gameObject.activeSelf);

		Shown();
		Assert.True(end.m_badgeResultSprite.gameObject.activeSelf && end.m_bestDepthSprite.gameObject.activeSelf);
		// The bank is the sum of the detail lines at 82: 7 + 600 + 120 = 727.
		Assert.Equal(727, GameDataManager.GoldEarnBank);
		Assert.Equal("727", Text("m_rewardText"));
		Assert.Equal(2, GameDataManager.getFishKillDataFromMap(GameMap.CORALBAY)["z1_C_001S"].m_killCount);
		Assert.Equal(1500, GameDataManager.getBestZoneScore(GameMap.CORALBAY).score);
		Assert.Equal(32, GameDataManager.getBestDepth(GameMap.CORALBAY));
		Assert.Equal(1500, PlayGamesPlatform.Instance.BestScores["YOUR_CORALBAY_LEADERBOARD_ID"]);
		Assert.Equal(1500, PlayGamesPlatform.Instance.BestScores["YOUR_TOTAL_LEADERBOARD_ID"]);
		Assert.Equal(7, PlayGamesPlatform.Instance.Progress("YOUR_OBMEVEL_COUNT_ACHIEVEMENT_ID"));
		Assert.Equal(32L, GameDataManager.PlayerLevelExperience);

		Exec("tap DetailsButton");
		Assert.Equal("+7\n+600\n+120\n+0\n+0", Text("m_rewardDetailText"));
		Exec("tap VideoAdsButton");
		Run(1f);
		// Half of 727 is 363.5; the video pays 364.
		Assert.Equal(727 + 364, GameDataManager.GoldEarnBank);
		Assert.Equal("+7\n+600\n+120\n+0\n+364", Text("m_rewardDetailText"));
		// A second video on the same screen is refused.
		Assert.EndsWith("takes no touch now\n", Exec("tap VideoAdsButton"));
		Restart();
		// The restart proves the video's gold was saved along with the round's.
		Assert.Equal(727 + 364, GameDataManager.GoldEarnBank);
	}

	[Fact]
	public void LevelUpsQueueTheirUnlocksAndTheRankBonusMultiplierAndPremiumCoinRaiseTheRound()
	{
		GameDataManager.PlayerLevel = 5;
		GameDataManager.PlayerLevelExperience = 480;
		GameDataManager.PremiumDoubleCoin = PremiumRewardDoubleCoin.DOUBLE;
		Play(1f, "call GameDataManager.DataCurrentGame.setGameScoreCurrentGame 1000", "set GameDataManager.DataCurrentGame.GoldEarnCurrentGame 100",
			"call m_comboSystem.setExtraMultiplier 1", "LifeBank.CosumeIt");
		HashSet<string> unlocks = Shown();
		// The 1,000 score doubled by the x2 multiplier and raised 50% by the rank bonus gives
		// 3,000.
		Assert.Equal("3,000", Text("m_totalScoreText"));
		Assert.Equal("Rank bonus +50%", Text("m_scoreRankText"));
		Assert.Contains(GAAgent.Instance.SentEvents, e => e.category == "EndGame" && e.action == "Multiplier" && e.label == "x2");
		Assert.Equal(6, GameDataManager.PlayerLevel);
		// Both unlock screens come from the one level-up from rank 5 to 6, queued and shown during
		// the wait.
		Assert.Equal(new[] { "UnlockRankUp", "UnlockZone" }, unlocks.OrderBy(n => n));
		Assert.Contains(1, CardSystem.Instance.m_passiveSlotUnlock);
		// The gold picked up and the level's 500, then all of it once more for the premium coin.
		Assert.Equal(1200, GameDataManager.GoldEarnBank);
		// The detail lines here are the gold doubled, 200, and the level reward doubled, 1,000:
		// together the 1,200 in the bank.
		Assert.Equal("+0\n+0\n+200\n+1,000\n+0", UnityEngine.Object.FindObjectOfType<PopupEndGame>().m_rewardDetailText.FormattedText);
		Assert.Equal("5/5", Text("m_lifeNumberText"));

		// From rank 6 a best score asks for a rating before the menu.
		Exec("tap HomeButton");
		Run(2f);
		Assert.Equal("Enjoying the dive?", UnityEngine.Object.FindObjectOfType<PopupAlertDialog>().m_title.FormattedText);
		// The rating dialog holds the scene in the level until it is answered.
		Assert.Equal(GameScene.CORALBAY, GameSystem.Instance.CurrentScene);
		Exec("tap DialogButton1");
		Run(1f);
		Assert.Equal(GameScene.MAIN_MENU, GameSystem.Instance.CurrentScene);
		// Answering the dialog records the rate-us preference as 1.
		Assert.Equal(1, PlayerPrefs.GetInt(RATE_US_PREF_KEY, 0));
	}

	[Fact]
	public void ButtonsSkipTheShowThenLeaveForTheBoostMenuTheShopOrTheMap()
	{
		// A screen without the best depth badge shows the round all the same.
		PopupSystem.Instance.m_popupEndGame.GetComponent<PopupEndGame>().m_bestDepthSprite = null;
		Play(0.5f, "call GameDataManager.DataCurrentGame.addFishKill z1_C_001S", "set GameDataManager.DataCurrentGame.GoldEarnCurrentGame 50");
		// The retry tap waits only until the button takes touches, so it lands while the round is
		// still being shown.
		Until(() => GameObject.Find("RetryButton") != null && GameObject.Find("RetryButton").GetComponent<Collider>().enabled);
		Exec("tap RetryButton");
		Shown();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupEndGame>());
		// The second part of the test plays without a sign-in, and the 351 reward is checked after
		// the skipped show.
		Assert.Equal("351", Text("m_rewardText"));
		Exec("tap RetryButton");
		Run(2f);
		Assert.Equal((GameScene.MAIN_MENU, MainMenuState.BOOST), (GameSystem.Instance.CurrentScene, GameSystem.Instance.MenuState));

		int rounds = 1;
		// Each pair is a button, the scene it leads to, and whether ads are shown on arrival.
		foreach (var (button, scene, ads) in new[] { ("StoreButton", GameScene.SHOP, false), ("HomeButton", GameScene.MAIN_MENU, true) })
		{
			Play(0.5f);
			// The pre-increment makes the wait match the session's total, which counts the retry
			// round too.
			Shown(++rounds);
			Exec("tap " + button);
			Run(2f);
			Assert.Equal((scene, ads), (GameSystem.Instance.CurrentScene, GameSystem.Instance.m_showAds));
		}
		Assert.Equal(MainMenuState.MAP, GameSystem.Instance.MenuState);
		Assert.Equal(ShopSelectionPage.UTILITY, GameSystem.ShopSelectionPaging);
		// ShopSelectionPaging is static on GameSystem, so it is put back to NONE here rather than
		// left on the shop's page.
		GameSystem.ShopSelectionPaging = ShopSelectionPage.NONE;
	}

	[Fact]
	public void FacebookSignsInFromTheScreenToShowTheBestScoreAndOfflineNoVideoPlays()
	{
		// The variable takes the game's network offline until the finally clears it.
		Environment.SetEnvironmentVariable("GAME_NETWORK", "NotReachable");
		try
		{
			Play(0.5f, "call GameDataManager.DataCurrentGame.setGameScoreCurrentGame 800");
			Run(1f);
			// Sign-in is refused while the screen is still counting the round.
			Assert.EndsWith("takes no touch now\n", Exec("tap FacebookLoginButton"));
			Shown();
			int bank = GameDataManager.GoldEarnBank;
			var end = UnityEngine.Object.FindObjectOfType<PopupEndGame>();
			Exec("tap VideoAdsButton");
			Run(1f);
			Assert.Equal("No video is available right now. Please try again later.", UnityEngine.Object.FindObjectOfType<PopupAlertDialog>().m_body.FormattedText);
			// The end screen is hidden while the alert is up and comes back when the alert is
			// dismissed.
			Assert.False(end.gameObject.activeSelf);
			Exec("tap DialogButton1");
			Run(1f);
			Assert.True(end.gameObject.activeSelf);
			Assert.Equal(bank, GameDataManager.GoldEarnBank);
		}
		finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
		// Online again, the same button now signs in and fills the player panel with the round's
		// 800.
		Exec("tap FacebookLoginButton");
		Run(0.5f);
		FacebookPlayerPanel panel = UnityEngine.Object.FindObjectOfType<PopupEndGame>().m_fbPlayerPanel;
		Assert.Equal("800", panel.m_scoreText.FormattedText);
		Assert.Equal(FBAgent.Instance.UserName, panel.m_nameText.FormattedText);
	}
}
