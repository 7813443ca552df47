/*
 * Checks the root game system outside a round: the gold and gem banks and their labels, gem
 * purchases, rejection of an edited save, the life timer, pausing, scene loads and the shop and
 * credits buttons. Each test starts from the fresh game and data folder set up by GameTest;
 * Restart reloads the same data to check what is kept. Labels are read through hierarchy paths
 * such as "GoldBank/m_goldBankText".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The game's root system: banks and their widgets, lives, pausing, scenes and saved data.</summary>
public class GameSystemTests : GameTest
{
	/// <summary>
	/// The path is searched as a hierarchy, and a missing object throws here because the result is
	/// not checked.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<tk2dTextMesh>().text; }

	[Fact]
	public void BanksReachTheirWidgetsAndLastIntoTheNextRun()
	{
		Run(0.1f);
		// The command line and the static call both reach the bank; one is used for gold and the
		// other for gems.
		Player.Program.Execute("GameSystem.AddGoldToGoldBank 1500");
		GameSystem.AddGemToGemBank(12, true);
		Assert.Equal("1,500", Text("GoldBank/m_goldBankText"));
		Assert.Equal("12", Text("GemBank/m_text"));

		Restart();
		Run(0.1f);
		Assert.Equal("1,500", Text("GoldBank/m_goldBankText"));
		Assert.Equal(12, GameDataManager.GemEarnBank);
		// With 1,500 already in the bank, adding MAX_COIN still leaves exactly MAX_COIN.
		GameSystem.AddGoldToGoldBank(GlobalDefination.MAX_COIN);
		Assert.Equal(GlobalDefination.MAX_COIN, GameDataManager.GoldEarnBank);
	}

	[Fact]
	public void BuyingWithTooFewGemsIsRefused()
	{
		GameSystem.AddGemToGemBank(5);
		Assert.False(GameSystem.BuyItemWithGameGem(6));
		Assert.Equal(5, GameDataManager.GemEarnBank);
		// Spending exactly the whole balance is allowed and leaves 0.
		Assert.True(GameSystem.BuyItemWithGameGem(5));
		Assert.Equal(0, GameDataManager.GemEarnBank);
		Assert.Equal("0", Text("GemBank/m_text"));
	}

	[Fact]
	public void TamperedSaveIsDroppedForNewData()
	{
		GameSystem.AddGoldToGoldBank(100);
		// Quitting writes the save to the preferences so it can be edited before the next start.
		Application.Quit();
		string saved = PlayerPrefs.GetString("GAME_SAVE_DATA");
		PlayerPrefs.SetString("GAME_SAVE_DATA", saved.Replace("\"m_playerLevel\":1", "\"m_playerLevel\":50"));
		PlayerPrefs.Save();
		Player.SceneBuilder.Start();
		// The 100 gold is lost with the edited save, so the game starts from new data.
		Assert.Equal(0, GameDataManager.GoldEarnBank);
		Assert.Equal(1, GameDataManager.PlayerLevel);
	}

	[Fact]
	public void LivesAreSpentAndRefilledByTheTimer()
	{
		var life = Find<LifeToolkit>("LifeBank");
		Assert.True(life.CosumeIt());
		Assert.True(life.CosumeIt());
		Run(0.1f);
		Assert.Equal("3/5", Text("LifeBank/m_lifeNumberText"));
		// After 0.1 s the timer shows 05:59, so a life comes every six minutes; 719.9 s is 0.1 s
		// short of two of those.
		Assert.Equal("05:59", Text("LifeBank/m_timerText"));

		// The anchor saved when the lives dropped from full is moved back, as if 719.9 s had passed:
		// one life comes at once, the next when the clock reaches the round's end.
		GameDataManager.PlayerGameLife.LastTimerRecord = DateTime.UtcNow.AddSeconds(-719.9).ToBinary().ToString();
		// The timer's stored anchor is a DateTime.ToBinary value written as a string, and
		// updateFromStart recounts the lives from it.
		life.updateFromStart();
		Assert.Equal("4/5", Text("LifeBank/m_lifeNumberText"));
		// The real clock must pass the remaining 0.1 s, so the thread sleeps rather than only
		// stepping the engine.
		System.Threading.Thread.Sleep(200);
		Run(0.1f);
		Assert.Equal("5/5", Text("LifeBank/m_lifeNumberText"));
		Assert.Equal("FULL", Text("LifeBank/m_timerText"));
		// The static LifeBank is the same component the scene holds.
		Assert.Same(life, GameSystem.LifeBank);
	}

	[Fact]
	public void PauseStopsTheLevelAndResumeStartsIt()
	{
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CORALBAY);
		Run(0.5f);
		Transform bullet = GameObject.Find("Bullet").transform;
		Transform mine = GameObject.Find("Mine").transform;
		// The positions are read after the pause call, so the checks compare against the moment
		// the pause began.
		GameSystem.setPause(true);
		Vector3 bulletAt = bullet.position, mineAt = mine.position;
		Run(1f);
		Assert.True(GameSystem.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(bulletAt, bullet.position);
		Assert.Equal(mineAt, mine.position);

		GameSystem.setResume(true);
		Run(0.5f);
		// While the level runs, the bullet moves up and the mine moves down.
		Assert.True(bullet.position.y > bulletAt.y);
		Assert.True(mine.position.y < mineAt.y);
		GameSystem.setPause(false);
		// The pause flag and the time scale are restored by separate calls; both are checked
		// after.
		GameSystem.setTimeScaleResume();
		Assert.False(GameSystem.IsPaused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SceneLoadKeepsTheSystemsAndSetsTheMapAndMusic()
	{
		GameSystem system = GameSystem.Instance;
		Player.Program.Execute("GameSystem.LoadScene FROZEN");
		Run(0.1f);
		Assert.Equal("FROZEN", SceneManager.GetActiveScene().name);
		// The scene load keeps the same GameSystem instance and never adds a second one.
		Assert.Same(system, GameSystem.Instance);
		Assert.Equal(GlobalDefination.GameScene.FROZEN, system.CurrentScene);
		Assert.Equal(GlobalDefination.GameMap.FROZEN, system.GetCurrentFishMap());
		Assert.Equal("bgm_in_game", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GameSystem>());
	}

	[Fact]
	public void BankShopButtonsGoToTheShopSceneOrOpenTheLevelsShop()
	{
		// In the menu the gem bank's shop button changes to the SHOP scene on its GEM page.
		Player.Program.Execute("tap GemBank/ShopButton");
		Run(1f);
		Assert.Equal("SHOP", SceneManager.GetActiveScene().name);
		Assert.Equal(GlobalDefination.ShopSelectionPage.GEM, GameSystem.ShopSelectionPaging);

		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.BLUEHOLE);
		Run(0.1f);
		// In a level the gold bank stays in the scene, opening the buy-coin popup and setting the
		// COIN page.
		Player.Program.Execute("GoldBank.GoToShop");
		Assert.Equal(GlobalDefination.ShopSelectionPage.COIN, GameSystem.ShopSelectionPaging);
		Assert.NotNull(GameObject.Find("PopupBuyCoin(Clone)"));
	}

	[Fact]
	public void CreditsScrollUnderTheTopBarAndGoHomeToTheMap()
	{
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CREDIT);
		Run(0.1f);
		var credits = CreditManager.Instance;
		// Both the visible area and the content are longer by 100 than the screen and the measured
		// content.
		Assert.Equal(Screen.height + 100f, credits.m_scrollableArea.VisibleAreaLength);
		Assert.Equal(credits.m_scrollableArea.MeasureContentLength() + 100f, credits.m_scrollableArea.ContentLength);
		// The menu state is set to BOOST first so that Home can be seen to set it to MAP.
		GameSystem.Instance.MenuState = MainMenuState.BOOST;
		credits.Home();
		Run(1f);
		Assert.Equal("MAIN_MENU", SceneManager.GetActiveScene().name);
		Assert.Equal(MainMenuState.MAP, GameSystem.Instance.MenuState);
	}
}
