/*
 * Tests reach CardSystem through its singleton and press named objects with Tap, which sends "tap
 * <name>" to the player's command program. They read results from the stock in m_cardAmounts, from
 * prefs after Restart, from the opened popups and from the player's powers once a level loads.
 * Owned sums the held amounts, so a stock of {A:2, B:1} counts 3 cards. Grades run 3 for A, 2 for
 * B and 1 for C, as the pack test's sorted grades 1, 1, 2, 3 show.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using static GlobalDefination;

/// <summary>The power cards: the catalogue, packs and exchanges, the stock as saved, the card popups and
/// unlock screens, selling, the badge and the powers a round starts with.</summary>
public class CardTests : GameTest
{
	static CardSystem Cards { get { return CardSystem.Instance; } }

	static string Tap(string name) { return Player.Program.Execute("tap " + name); }

	static int Owned() { return Cards.m_cardAmounts.Values.Sum(); }

	[Fact]
	public void CatalogueHoldsEveryPowerAndSortsPassivesFirst()
	{
		CardData[] all = Cards.getAllCardsInfoInOrder();
		// Every CardPowerType value appears in the catalogue, and the order puts passives first
		// and actives last.
		Assert.Equal(Enum.GetValues(typeof(CardPowerType)).Length, all.Select(c => c.power_type).Distinct().Count());
		Assert.False(all[0].active);
		Assert.True(all[all.Length - 1].active);
		Assert.Equal(7.5f, Cards.getCardFromId("P_b_01").power_var);
		Assert.Null(Cards.getCardFromId("nope"));
		Assert.Equal(new[] { "P_a_01", "P_a_01", "P_c_01", "P_c_01" }, Cards.getIntroFreeCards().Select(c => c.id));
	}

	[Fact]
	public void PacksAndExchangesDrawByGradeFromThePlayersZone()
	{
		// A fixed seed makes the random draws repeat from run to run.
		UnityEngine.Random.InitState(7);
		// A pack's quotas: one active, one grade A, one grade B, the rest grade C passives.
		CardData[] pack = Cards.buyCards(5, 1, 1, 1);
		Assert.Equal(new[] { true, false, false, false, false }, pack.Select(c => c.active));
		Assert.Equal(new[] { 1, 1, 2, 3 }, pack.Skip(1).Select(c => c.grade).OrderBy(g => g));
		// Buying only returns the cards; the stock stays empty.
		Assert.Empty(Cards.m_cardAmounts);

		// Three grade C cards mostly give three grade C passives (Util.Choose over 0/.../5/10/85).
		string[] passives = Cards.convertToPassiveCards(1);
		Assert.Equal(new[] { 1, 1, 1 }, passives.Select(id => Cards.getCardFromId(id).grade));
		// A new player's zone has no grade A active, so AAA gives a grade B one.
		CardData active = Cards.getCardFromId(Cards.convertToActiveCard(3, 3, 3));
		// AAA is three grade 3 inputs; the result is a grade 2 active whose drop zone is at most
		// 1.
		Assert.True(active.active && active.grade == 2 && active.drop_zone <= 1);
	}

	[Fact]
	public void StockAndRunningActiveLastAcrossARestartAndAnOldRecordRebuildsFoundCards()
	{
		Cards.addCardAmount("A_b_01", 2);
		Cards.addCardAmount("P_a_01", 1);
		// "-1" marks an empty slot. Using the passive takes its only copy and removes its key. The
		// active falls from 2 to 1 and becomes the running active, with its timer more than 590 s
		// ahead after the restart.
		Cards.useCards(new[] { "A_b_01", "P_a_01", "-1", "-1", "-1" }, true);
		Assert.False(Cards.m_cardAmounts.ContainsKey("P_a_01"));
		// The game is saved first, because Restart reads it back from prefs.
		GameSystem.Instance.GameSave.SaveGame();
		Restart();
		Assert.Equal(1, Cards.getCardAmount("A_b_01"));
		Assert.Equal(1, Cards.getCardUsedAmount("P_a_01"));
		Assert.Equal("A_b_01", Cards.m_currentActiveId);
		Assert.True(new DateTime(Cards.m_currentActiveTimer) > DateTime.UtcNow.AddSeconds(590));
		Assert.True(Cards.getCardIsFound("P_a_01"));

		// A record saved by version 2.1.0 has no found list: it is made from the stock and the uses.
		string json = PlayerPrefs.GetString("GAME_SAVE_DATA");
		var data = JsonConvert.DeserializeObject<GameDataManager.SaveData>(json);
		// A tick value that is not a number loads as timer -1. The found list is rebuilt as P_c_01
		// from the stock and P_a_01 from the uses.
		data.m_cards = "{\"ActiveId\":\"-1\",\"ActiveTicks\":\"x\",\"CardAmounts\":{\"P_c_01\":3},\"CardUsedCounts\":{\"P_a_01\":4},\"UnlockGift\":true}";
		json = JsonConvert.SerializeObject(data);
		Application.Quit();
		PlayerPrefs.SetString("GAME_SAVE_DATA", json);
		// The hash is taken over the edited JSON, so the record and the hash stored beside it
		// match.
		PlayerPrefs.SetString("GAME_SAVE_HASH", Util.getMd5Hash(json));
		PlayerPrefs.Save();
		// Starts the game again from the edited prefs.
		Player.SceneBuilder.Start();
		Assert.Equal(new[] { "P_a_01", "P_c_01" }, Cards.m_foundCards.OrderBy(id => id));
		Assert.Equal(-1, Cards.m_currentActiveTimer);
		Assert.True(Cards.m_unlockGift);
	}

	[Fact]
	public void ASoldCardPaysGoldAndLeavesTheInventoryWhenTheLastGoes()
	{
		Cards.addCardAmount("P_c_03", 2);
		GameSystem.Instance.LoadScene(GameScene.MAIN_MENU);
		Run(0.1f);
		Tap("P_c_03");
		Run(0.6f);
		var pop = UnityEngine.Object.FindObjectOfType<PopupCardInfo>();
		Assert.Equal("Multiplier Plus", pop.m_info.m_cardInfoTitleText.text);
		Assert.Equal("30", pop.m_txtSellPrice.text);

		// Selling pays 30 gold a card. The first sale leaves x1; the second brings the bank to 60,
		// disables the sell button and removes the card's item.
		Tap("SellButton");
		Assert.Equal(30, GameDataManager.GoldEarnBank);
		Assert.Equal("x1", Find<CardItem>("P_c_03").m_amountText.text);
		Tap("SellButton");
		Assert.Equal(60, GameDataManager.GoldEarnBank);
		Assert.False(pop.m_btnSellCollider.enabled);
		Assert.Null(GameObject.Find("P_c_03"));
		Tap("CloseButton");
		Run(0.6f);
		// Both the gold and the stock last through the restart.
		Restart();
		Assert.Equal(60, GameDataManager.GoldEarnBank);
		Assert.Equal(0, Cards.getCardAmount("P_c_03"));
	}

	[Fact]
	public void CardsChosenForARoundSetThePlayersPowersWhenTheLevelStarts()
	{
		foreach (string id in new[] { "A_a_01", "P_a_02", "P_b_03", "P_e_02", "P_c_02" })
			Cards.addCardAmount(id, 1);
		Cards.useCards(new[] { "A_a_01", "P_a_02", "P_b_03", "P_e_02", "P_c_02" }, true);
		GameSystem.Instance.LoadScene(GameScene.CORALBAY);
		Run(0.1f);
		var player = PlayerControlSystem.Instance;
		Assert.Equal(2f, player.m_giantMineSize);
		Assert.Equal(0.1f, player.m_absorberRate);
		Assert.Equal("mimic_absorber", player.m_transform.GetComponent<MineSetup>().m_body.CurrentSprite.name);
		Assert.Equal(1.5f, GameDataManager.DataCurrentGame.m_expMultiplier);
		Assert.True(Find<CardPassiveAbsorberLight>("m_absorberLight").m_light.color.a > 0f);
		Assert.Equal(PowerSystem.Instance.m_minePowerContainer, Find<CardPassiveBlade>("EngineBlade(Clone)").transform.parent);
		// The tiny mine shrinks, and the saw that rides on it grows to keep its size.
		Run(1.2f);
		Assert.Equal(0.8f, player.m_transform.localScale.x, 3);
		Assert.Equal(1.25f, Find<SawSetup>("Saw").transform.localScale.x, 3);

		// In the tutorial the multiplier is back to 1 rather than the round's 1.5.
		GameSystem.Instance.LoadScene(GameScene.TUTORIAL);
		Run(0.1f);
		Assert.Equal(2, PlayerControlSystem.Instance.m_shield);
		Assert.Equal(3, PowerSystem.Instance.m_lightningStreak);
		Assert.Equal(1f, GameDataManager.DataCurrentGame.m_expMultiplier);
	}

	[Fact]
	public void GiftForAnOldPlayerIntroducesTheCardsThenOpensAFreePack()
	{
		// At the starting level the check calls back at once and opens no popup. At level 12 it
		// opens the intro and then a pack of 6, and it calls back only after Continue.
		int done = 0;
		Cards.setCheckGiveFreeCards();
		Cards.checkGiveFreeCards(() => done++);
		Assert.Equal(1, done);
		Assert.False(PopupSystem.Instance.HasPopStack());

		GameDataManager.PlayerLevel = 12;
		Cards.setCheckGiveFreeCards();
		Cards.checkGiveFreeCards(() => done++);
		Run(0.6f);
		Assert.Equal("Power cards are here! Take a free pack to start.", UnityEngine.Object.FindObjectOfType<PopupCardIntro>().m_sloganText.text);
		Tap("OkButton");
		Run(1.2f);
		var free = UnityEngine.Object.FindObjectOfType<PopupFreeCard>();
		Assert.Equal("Card Pack", free.m_shopTitle.text);
		Assert.Equal("6 cards", free.m_shopMsg.text);
		Tap("OpenButton");
		Run(0.6f);
		Assert.Equal(6, Owned());
		Assert.True(Cards.m_unlockGift);
		Assert.Equal(1, done);
		Tap("ContinueButton");
		Run(0.6f);
		Assert.Equal(2, done);
	}

	[Fact]
	public void BadgeCountsTheNewCardsAndPopsInWhenItAppears()
	{
		Assert.False(Find<PowerCardBadgeManager>("CardBadge").m_badgeObj.activeSelf);
		Cards.addCardAmount("P_a_01", 3);
		Cards.addCardAmount("P_b_01", 1);
		Cards.addCardAmount("P_c_01", 1);
		// The badge shows 2, the ids still held after the use: P_a_01 and P_b_01. Counting amounts
		// would give 4, and P_c_01, put in a slot, is not counted.
		Cards.useCards(new[] { "-1", "P_c_01", "-1", "-1", "-1" }, false);
		GameSystem.Instance.LoadScene(GameScene.MAIN_MENU);
		Run(1 / 60f);
		var badge = Find<PowerCardBadgeManager>("CardBadge");
		Assert.Equal("2", badge.m_badgeText.text);
		// One frame in, the badge has just appeared near scale 0. By 0.16 s it is between 0.6 and
		// 1.3, which allows overshoot, and by 0.36 s it rests at 1.
		Assert.InRange(badge.m_badgeObj.transform.localScale.x, 0f, 0.1f);
		Run(0.15f);
		Assert.InRange(badge.m_badgeObj.transform.localScale.x, 0.6f, 1.3f);
		Run(0.2f);
		Assert.Equal(Vector3.one, badge.m_badgeObj.transform.localScale);
	}

	[Fact]
	public void RoundsCardsShowInRowsWithTheirInfoAndAVideoGivesOneMore()
	{
		// Video ads are set up so the video button can grant a card.
		GoogleAdsAgent.Instance.initVideoAds();
		Run(0.1f);
		GameDataManager.DataCurrentGame.m_cardAmount = 5;
		Cards.generateEndGameCards();
		Run(0.6f);
		var pop = UnityEngine.Object.FindObjectOfType<UnlockCards>();
		Assert.Equal("You got 5 cards!", pop.m_text.text);
		Assert.Equal(300f, pop.m_bg.dimensions.y);
		CardItem[] items = pop.m_cardMain.GetComponentsInChildren<CardItem>();
		// Any active card leads the rows.
		Assert.True(items[0].m_cardData.active || items.All(i => !i.m_cardData.active));
		Assert.Equal(5, Owned());

		Tap("CardItem(Clone)");
		Run(0.6f);
		Assert.Equal(items[0].m_cardData.id, pop.m_cardInfoUI.m_cardInfoImg.CurrentSprite.name);
		Tap("m_cardInfoObj");
		Run(0.6f);
		Assert.False(pop.m_cardInfoObj.activeSelf);

		// The video grants one more card: both the stock and the title go from 5 to 6.
		Tap("VideoButton");
		Run(0.2f);
		Assert.Equal(6, Owned());
		Assert.Equal("You got 6 cards!", pop.m_text.text);
		Tap("ContinueButton");
		Run(0.6f);
		Assert.True(pop == null);
	}

	[Fact]
	public void CardInfoShowsTheCardInTheLanguageAndAnUnfoundOneGreyed()
	{
		Language.SwitchLanguage(LanguageCode.KO);
		Run(0.1f);
		// The window opens through UnlockSystem, its texts come from the Korean sheet, and it
		// closes itself within 3.6 s.
		var info = (UnlockCardInfo)Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_CARD_INFO);
		info.setCardInfo(Cards.getCardFromId("A_b_02"), true);
		Assert.Equal("블래스터 연속", info.m_info.m_cardInfoTitleText.text);
		Assert.Equal("연속 사냥이 폭발을 일으켜요.", info.m_info.m_cardInfoDescText.text);
		Assert.Equal("^CFED500FFB 등급", info.m_info.m_cardInfoGradeText.text);
		Assert.Equal("A_b_02", info.m_info.m_cardInfoImg.CurrentSprite.name);
		// Shown as not found, the card gets the not-found text and its _grey sprite.
		info.setCardInfo(Cards.getCardFromId("A_b_02"), false);
		Assert.Equal("아직 발견하지 못했어요", info.m_info.m_cardInfoDescText.text);
		Assert.Equal("A_b_02_grey", info.m_info.m_cardInfoImg.CurrentSprite.name);
		Run(3.6f);
		Assert.True(info == null);
	}

	[Fact]
	public void CardPacksAreBoughtWithGemsInTheShopOrWhereCardsAreShort()
	{
		const string buy = "UtilityList/m_scrollableArea/contentContainer/CardRow(Clone)/m_actionButtonObj";
		GameSystem.Instance.LoadScene(GameScene.SHOP);
		Run(0.2f);
		GameSystem.AddGemToGemBank(30);
		Tap(buy);
		// At the starting level the tap buys nothing, so the 30 gems stay.
		Assert.Equal(30, GameDataManager.GemEarnBank);

		GameDataManager.PlayerLevel = 3;
		Tap(buy);
		Run(0.6f);
		// At level 3 one pack costs 10 gems and gives 3 cards.
		Assert.Equal(20, GameDataManager.GemEarnBank);
		Assert.Equal(3, Owned());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UnlockCards>());

		// Where cards are short, the bought ones go to whoever asked.
		CardData[] got = null;
		var pop = (PopupBuyCard)PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_CARD);
		pop.m_onSuccessPurchaseCards += c => got = c;
		Assert.Equal("Big Card Pack 50", pop.m_packButtons[2].GetComponentInChildren<tk2dTextMesh>().text);
		// PackButton1 also costs 10 gems and hands its 3 cards to m_onSuccessPurchaseCards. The
		// stock stays at 3, even through the restart, so these cards do not go into it here.
		Tap("PackButton1");
		Assert.Equal(3, got.Length);
		Assert.Equal(10, GameDataManager.GemEarnBank);
		Assert.Equal(3, Owned());
		Restart();
		Assert.Equal(3, Owned());
	}
}
