/*
 * Plays journey levels and checks the in-level goal panel, the saved best score with its cards,
 * and the player info bar's level and experience tweens. PlayLevel sets JourneySystem's current
 * level and loads the journey scene. PlayRound equips cards and sets a score through the command
 * line before ending the round with the wall-weapon trigger. Restart between rounds checks that
 * the best score is loaded from the saved data.
 */
using System;
using UnityEngine;
using Xunit;
using static GlobalDefination;

/// <summary>The journey level's goal panel and best score, and the player's info bar with its level.</summary>
public class JourneyTests : GameTest
{
	static JourneyManager PlayLevel(int level)
	{
		JourneySystem.Instance.CurrentLevel = level;
		GameSystem.Instance.LoadScene(GameScene.JOURNEY);
		Run(0.1f);
		// The manager is read after the short run, once the loaded scene has set it up.
		return JourneyManager.Instance;
	}

	[Fact]
	public void GoalPanelShowsTheGoalAndTicksItWhenTheBabyFishAreSaved()
	{
		JourneyManager journey = PlayLevel(7);
		JourneyInGameInfo info = journey.m_gameInfo;
		Assert.Equal("Level 7", info.m_currentLevelLabel.text);
		Assert.Equal("8,000", info.m_txtScoreRequire.text);
		Assert.Equal(new[] { "Save", "Baby fish", "3" }, new[] { info.m_passType.m_txtPassLabel.text, info.m_passType.m_txtPassName.text, info.m_passType.m_txtPassAmount.text });
		// A level with a pass type has the 250-tall background; level 1 below, without one, has
		// 115.
		Assert.Equal(new Vector2(510f, 250f), info.m_sliceSpriteBg.dimensions);
		// The panel slides down from the top edge, stays a while, then goes back up.
		Run(0.3f);
		// At 0.3 s the panel is down at -2.4; after 3 s more it is back at 0.
		Assert.Equal(-2.4f, info.m_moveContent.localPosition.y, 3);
		Run(3f);
		Assert.Equal(0f, info.m_moveContent.localPosition.y, 3);

		JourneyInGameTick tick = journey.m_passTick;
		Assert.Equal(0f, tick.transform.localPosition.x);
		// A fish kill does not count toward the baby-fish goal; only the third baby fish ticks it.
		Player.Program.Execute("JourneyManager.addItemCollect z1_C_001S");
		journey.addItemCollect("item_baby_fish");
		journey.addItemCollect("item_baby_fish");
		Run(0.5f);
		Assert.False(tick.m_tick.gameObject.activeSelf);
		journey.addItemCollect("item_baby_fish");
		Run(0.6f);
		Assert.True(tick.m_tick.gameObject.activeSelf);
		Assert.Equal(2.2f, tick.transform.localPosition.x, 3);
		// Completing the goal moves the tick to x 2.2 and brings the panel down again.
		Assert.Equal(-2.4f, info.m_moveContent.localPosition.y, 3);
	}

	[Fact]
	public void EachPassTypeShowsItsWordsAndIcon()
	{
		JourneyManager journey = PlayLevel(1);
		JourneyInGamePassType pass = journey.m_gameInfo.m_passType;
		Assert.Equal(new Vector2(510f, 115f), journey.m_gameInfo.m_sliceSpriteBg.dimensions);
		Assert.False(pass.gameObject.activeSelf);

		// type, var: label, name, icon (null for the combo object) and its scale.
		var cases = new (JourneyPassType, string, string, string, string, float)[]
		{
			(JourneyPassType.COMBO, "", "Make", "Combo", null, 1f),
			(JourneyPassType.FISH_NAME, "z1_C_001S", "Hunt", "Clownfish", "z1_C_001S", 0.5f),
			// A total's common icon keeps the scale that the icon before it left.
			(JourneyPassType.FISH_TOTAL, "", "Hunt", "Obmevels", "ui_objective_fish_kill", 0.5f),
			(JourneyPassType.MEDUSA_NAME, "obstacle_medusa", "Hunt", "Jellyfish", "obstacle_medusa", 1f),
			(JourneyPassType.MEDUSA_TOTAL, "", "Hunt", "Jellyfish", "ui_objective_obstacle_kill", 1f),
			(JourneyPassType.SAVE_FISH, "item_baby_fish", "Save", "Baby fish", "item_baby_fish", 1f),
		};
		// Each case writes the manager's fields directly, then updateInfo redraws the panel from
		// them.
		foreach (var (type, var, label, name, icon, scale) in cases)
		{
			journey.m_passType = type;
			journey.m_passVar = var;
			journey.m_passAmount = 12000;
			journey.m_gameInfo.updateInfo();
			Assert.Equal(new[] { label, name, "12,000" }, new[] { pass.m_txtPassLabel.text, pass.m_txtPassName.text, pass.m_txtPassAmount.text });
			Assert.Equal(icon == null, pass.m_comboType.activeSelf);
			Assert.Equal(icon != null, pass.m_spriteType.gameObject.activeSelf);
			if (icon != null) Assert.Equal(icon, pass.m_spriteType.CurrentSprite.name);
			// The scale is checked even for the combo case, where the icon is hidden.
			Assert.Equal(scale, pass.m_spriteType.scale.x, 3);
		}
		// Asked to fit, a total's icon is scaled too.
		journey.m_passType = JourneyPassType.MEDUSA_TOTAL;
		// The total type keeps its own scale at 1 in the loop; with fitting asked for it becomes
		// 0.5.
		pass.updateInfo(3.8f, true);
		Assert.Equal(0.5f, pass.m_spriteType.scale.x, 3);
	}

	// A journey round with the typed score and cards, played until the mine is back at the top.
	static void PlayRound(int level, long score, string cards)
	{
		// The cards are a comma-separated list of five slots, where -1 leaves a slot empty.
		Assert.Equal(string.Empty, Player.Program.Execute("call CardSystem.useCards " + cards + " true"));
		PlayLevel(level);
		GameDataManager.DataCurrentGame.setGameScoreCurrentGame(score);
		Player.Program.Execute("WallWeapon.OnTriggerEnter Mine");
		// Fifteen seconds is the wait for the mine to return and the round to end.
		Run(15f);
	}

	[Fact]
	public void BestScoreIsKeptWhenARoundBeatsItAndShownWithItsCards()
	{
		foreach (string card in new[] { "P_a_01", "P_c_01" }) CardSystem.Instance.addCardAmount(card, 2);
		PlayRound(3, 12000, "-1,P_a_01,-1,P_c_01,-1");
		// The round used one of the two P_a_01 cards.
		Assert.Equal(1, CardSystem.Instance.getCardAmount("P_a_01"));
		// The lower 9,000 round does not replace the saved 12,000.
		PlayRound(3, 9000, "-1,-1,-1,P_c_01,-1");
		Restart();

		HighScoreItem best = PlayLevel(3).m_highScores.m_highScore;
		Assert.Equal("Level 3", JourneyManager.Instance.m_highScores.m_txtLvl.text);
		Assert.Equal(new[] { "12,000", "Spike", DateTime.Now.ToString("yyyy-MM-dd") }, new[] { best.m_txtScore.text, best.m_txtWeapon.text, best.m_txtDate.text });
		tk2dBaseSprite[] slots = best.m_cards.m_cards;
		// Slots 1 and 3 are shown, matching the cards of the 12,000 round, not those of the later
		// round.
		Assert.Equal(new[] { false, true, false, true, false }, Array.ConvertAll(slots, s => s.gameObject.activeSelf));
		Assert.Equal("P_c_01", slots[3].CurrentSprite.name);

		// A level without one shows the empty row.
		best = PlayLevel(4).m_highScores.m_highScore;
		Assert.Equal("-", best.m_txtScore.text);
		Assert.DoesNotContain(best.m_cards.m_cards, s => s.gameObject.activeSelf);
	}

	[Fact]
	public void ExperienceRunsTheBarUpAndALevelUpShowsTheRankUpThenTheUnlocks()
	{
		PlayerLevelToolkit level = PlayerGameInfoUI.Instance.GetPlayerLevelToolkit();
		int completedFrom = 0, reward;
		level.AddExp(250, from => completedFrom = from, out reward);
		// 100 takes level 1 to 2; 150 of the 200 for level 3 remain. The data changes at once.
		Assert.Equal(GlobalDefination.PLAYER_RANKUP_REWARD, reward);
		Assert.Equal((2, 150L), (GameDataManager.PlayerLevel, GameDataManager.PlayerLevelExperience));
		Run(0.5f);
		// Half a second in, the label still shows level 1 while the bar is partway.
		Assert.Equal("1", level.m_txtLevel.text);
		Assert.InRange(level.m_expBar.ClipRect.width, 0.4f, 0.6f);
		Run(1.4f);
		Assert.Equal(new[] { "2", "150/200" }, new[] { level.m_txtLevel.text, level.m_txtExp.text });
		// 150 of 200 fills the bar to 0.75.
		Assert.Equal(0.75f, level.m_expBar.ClipRect.width, 3);
		// The callback receives 1, the level the bar started from.
		Assert.Equal(1, completedFrom);
		var rankUp = UnityEngine.Object.FindObjectOfType<UnlockRankUp>();
		Assert.Equal("Your score bonus is now +20%", rankUp.m_rankTextMsg.FormattedText);

		level.showWeaponsUnlock(new[] { PowerType.SAW });
		level.showUtilitiesUnlock(new[] { ShopUtility.BURST_TANK });
		// The weapon and utility unlocks are queued and shown one after another, each waited for
		// with 3.7 s.
		Run(3.7f);
		var weapon = UnityEngine.Object.FindObjectOfType<UnlockWeapon>();
		Assert.Equal(new[] { "mine_saw", "Saw" }, new[] { weapon.m_weaponSprite.CurrentSprite.name, weapon.m_weaponName.text });
		Run(3.7f);
		weapon = UnityEngine.Object.FindObjectOfType<UnlockWeapon>();
		Assert.Equal(new[] { "unlock_utility_burst_tank", "Burst Tank" }, new[] { weapon.m_weaponSprite.CurrentSprite.name, weapon.m_weaponName.text });

		// The last level takes no more experience.
		GameDataManager.PlayerLevel = MAX_LEVEL - 1;
		level.AddExp(1000000, null, out reward);
		Run(1.1f);
		// At the last level the million experience is dropped, leaving 0, and the rank-up reward
		// is still paid.
		Assert.Equal((MAX_LEVEL, 0L, PLAYER_RANKUP_REWARD), (GameDataManager.PlayerLevel, GameDataManager.PlayerLevelExperience, reward));
		Assert.Equal(new[] { "99", "MAX" }, new[] { level.m_txtLevel.text, level.m_txtExp.text });
	}

	[Fact]
	public void InfoBarTweensOutAndBackInWhileTheGameIsPaused()
	{
		Run(0.1f);
		PlayerGameInfoUI info = PlayerGameInfoUI.Instance;
		Vector3 shown = info.m_content.localPosition;
		// The game is paused while the bar tweens, so the tweens run with the time scale at 0.
		GameSystem.setPause(true);
		info.TweenOut(0.5f, 1f);
		// m_isShown changes at the call, before the tween moves.
		Assert.False(info.m_isShown);
		Run(0.45f);
		// Nothing has moved at 0.45 s; by 1.55 s the bar has gone up by 200.
		Assert.Equal(shown, info.m_content.localPosition);
		Run(1.1f);
		Assert.Equal(shown + new Vector3(0f, 200f, 0f), info.m_content.localPosition);
		info.TweenInMainMenu(0.2f);
		Assert.True(info.m_isShown);
		Run(0.75f);
		// Tweening in brings the bar back to where it started.
		Assert.Equal(shown, info.m_content.localPosition);
	}
}
