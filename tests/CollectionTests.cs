/*
 * Exec sends a line to the player's command program, which answers with text: a plain
 * "Class.method arg", a "call" form, or "tap name". Tests record fish kills that way or directly.
 * They then check the per-map catalogue, the kill records kept through Restart, set completion and
 * its one-time reward, the collection scene's rows and chips, the end-of-round collection button,
 * and the unlock windows with the analytics events they send.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GlobalDefination;
using Window = UnlockSystem.UnlockWindowType;

/// <summary>The fish collection: the catalogue, the player's kills, the collection scene and the unlock screens.</summary>
public class CollectionTests : GameTest
{
	static FishManager Fish { get { return FishManager.Instance; } }

	static string Exec(string line) { return Player.Program.Execute(line); }

	/// <summary>
	/// One kill of every fish of the map completes its set.
	/// </summary>
	static void KillAll(GameMap map)
	{
		foreach (string name in Fish.getZoneFishData(map).Keys) Exec("FishManager.addFishKill " + name);
	}

	static Color Tag(ColorTag tag) { return ColorSetting.Instance.getColor(tag); }

	/// <summary>
	/// Runs 0.6 s after opening, before the test reads the window.
	/// </summary>
	static T Opened<T>(Window type) where T : UnlockBase
	{
		var pop = (T)UnlockSystem.Instance.OpenPop(type);
		Run(0.6f);
		return pop;
	}

	[Fact]
	public void EachMapHasItsNamedFishOfEveryRarityAndItsPowerItem()
	{
		foreach (GameMap map in new[] { GameMap.HAZARD, GameMap.FROZEN, GameMap.CORALBAY, GameMap.BLUEHOLE })
		{
			var fishes = Fish.getZoneFishData(map).Values.ToList();
			// Each map has four distinct fish types, and in each language every name differs from
			// its key, so each fish has a text of its own.
			Assert.Equal(4, fishes.Select(f => f.type).Distinct().Count());
			foreach (LanguageCode code in new[] { LanguageCode.EN, LanguageCode.KO, LanguageCode.ZH })
			{
				Language.SwitchLanguage(code);
				Assert.All(fishes, f => Assert.NotEqual(f.sprite_name, Language.Get(f.sprite_name, "fish_name")));
			}
			Language.SwitchLanguage(LanguageCode.EN);
			// The power item is named poweritem_ plus the lowercased map, for example
			// poweritem_hazard.
			Assert.Equal("poweritem_" + map.ToString().ToLowerInvariant(), Fish.getPowerItemDataFromMap(map).ani_name);
		}
		Assert.Equal("Clownfish", Language.Get("z1_C_001S", "fish_name"));
		Assert.Empty(Fish.getZoneFishData(GameMap.JOURNEY));
	}

	[Fact]
	public void KillsAreKeptPerMapAndLastToTheNextRun()
	{
		Exec("FishManager.addFishKill z2_R_001M");
		Exec("call FishManager.addFishKill z2_R_001M");
		Exec("FishManager.addFishKill z3_C_001S");
		// An unknown fish returns false and adds no kill.
		Assert.False(Fish.addFishKill("no_such_fish"));
		Restart();
		// After the restart HAZARD holds 2 kills of z2_R_001M, FROZEN holds one of z3_C_001S and
		// CORALBAY holds none, so the total is 2 + 1 = 3.
		Assert.Equal(2, GameDataManager.getFishKillDataFromMap(GameMap.HAZARD)["z2_R_001M"].m_killCount);
		Assert.Equal(new[] { "z3_C_001S" }, GameDataManager.getFishKillDataFromMap(GameMap.FROZEN).Keys);
		Assert.Empty(GameDataManager.getFishKillDataFromMap(GameMap.CORALBAY));
		Assert.Equal(3L, GameDataManager.getTotalFishKill());
	}

	[Fact]
	public void ASetIsCompleteWithEveryFishAndShowsItsRewardOnce()
	{
		KillAll(GameMap.FROZEN);
		Assert.True(Fish.isFishSetComplete(GameMap.FROZEN));
		Assert.False(Fish.isFishSetComplete(GameMap.HAZARD));
		Assert.Equal(1, Fish.TotalCollectionRewardCount);
		// checkOnceCompleteGame is true only the first time, and that lasts through the restart
		// while the set stays complete.
		Assert.True(Fish.checkOnceCompleteGame(GameMap.FROZEN));
		Restart();
		Assert.False(Fish.checkOnceCompleteGame(GameMap.FROZEN));
		Assert.True(Fish.isFishSetComplete(GameMap.FROZEN));
	}

	[Fact]
	public void CollectionRowsShowFoundFishInColourAndTheOthersGrey()
	{
		// Found and unfound chips differ by sprite suffix, name text and kill colour.
		Exec("FishManager.addFishKill z1_C_002S");
		GameSystem.Instance.LoadScene(GameScene.COLLECTION);
		Run(0.1f);
		var found = Find<CollectionListItem>("z1_C_002S");
		Assert.Equal("z1_C_002S", found.m_sprite.CurrentSprite.name);
		Assert.Equal("Blue Tang", found.m_nameText.FormattedText);
		Assert.Equal("1", found.m_killText.FormattedText);
		Assert.Equal(Tag(ColorTag.COLLECTION_CHIP_FOUND_COLOR), found.m_killText.color);
		var other = Find<CollectionListItem>("z1_C_001S");
		Assert.Equal("z1_C_001S_grey", other.m_sprite.CurrentSprite.name);
		Assert.Equal("Not found yet", other.m_nameText.FormattedText);
		Assert.Equal(Tag(ColorTag.COLLECTION_CHIP_NOTFOUND_COLOR), other.m_killText.color);
		var lastRow = Find<CollectionListRowItem>("CORALBAY_Row1");
		// CORALBAY_Row1 is the zone's last row: it holds three fish, and the fourth slot is
		// hidden.
		Assert.Equal("z1_S_001L", lastRow.GetCardAt(2).m_fishName);
		Assert.False(lastRow.m_totalCard[3].activeSelf);
		var reward = Find<CollectionFinalReward>("CORALBAY_Reward");
		Assert.Equal("Collect every fish of this zone to unlock", reward.m_statusText.FormattedText);
		Assert.False(reward.m_shineEffect.activeSelf);
	}

	[Fact]
	public void MissionRowsShowTheirRarityAndItsFish()
	{
		GameSystem.Instance.LoadScene(GameScene.COLLECTION);
		Run(0.1f);
		var rare = Find<MissionListRowItem>("BLUEHOLE_RARE");
		Assert.Equal("ui_tag_03", rare.m_tagSprite.CurrentSprite.name);
		Assert.Equal("Rare", rare.m_tagText.FormattedText);
		Assert.Equal("Hunt the rare fish of this zone", rare.m_descText.FormattedText);
		// Two rare fish fill the first slots, and the rest show the empty sprite.
		Assert.Equal(new[] { "z4_R_001M", "z4_R_002M", "ui_mission_fish_empty", "ui_mission_fish_empty" }, rare.m_totalCard.Select(c => c.m_fishSprite.CurrentSprite.name));
		Assert.Equal("Special", Find<MissionListRowItem>("BLUEHOLE_SPECIAL").m_tagText.FormattedText);
	}

	[Fact]
	public void EndButtonCountsTheNewFishAndShowsTheZoneRewardWhenTheSetIsComplete()
	{
		Exec("FishManager.addFishKill z1_C_001S");
		GameSystem.Instance.LoadScene(GameScene.CORALBAY);
		Run(0.1f);
		foreach (string name in Fish.getZoneFishData(GameMap.CORALBAY).Keys) Exec("call GameDataManager.DataCurrentGame.addFishKill " + name);
		Exec("WallWeapon.OnTriggerEnter Mine");
		Run(0.2f);
		var button = Find<EndUICollectionButton>("EndUICollection");
		// The count starts from the one fish found before the round, 1 of the zone's 7, and counts
		// up from there.
		Assert.Equal("1/7", button.m_textMesh.FormattedText);
		// While counting, the button refuses taps and the command program reports it.
		Assert.EndsWith("takes no touch now\n", Exec("tap EndUICollection"));
		for (int i = 0; i < 600 && button.m_textMesh.FormattedText != "3/7"; i++) EngineHost.Step();
		// At 3/7 the bar is 3 / 7 ≈ 0.4286 of its width.
		Assert.InRange(button.m_progressBar.ClipRect.width, 0.42f, 0.43f);
		Run(1.8f);
		var complete = Object.FindObjectOfType<UnlockZoneComplete>();
		Assert.Equal("Complete!", button.m_textMesh.FormattedText);
		Assert.Equal("poweritem_coralbay", complete.m_itemPic.Sprite.CurrentSprite.name);
		Assert.Equal("Coral Bay Treasure", complete.m_itemTitle.FormattedText);
		Assert.Equal("The reward for collecting every fish of Coral Bay.", complete.m_itemDesc.FormattedText);
		// The button stays untouchable until the zone reward window has closed.
		Assert.False(button.m_collider.enabled);
		Run(3.5f);
		Assert.True(complete == null && button.m_collider.enabled && !button.m_lock.gameObject.activeSelf);

		// Tapped now, the button opens the unlocked final reward.
		Exec("tap EndUICollection");
		Run(0.6f);
		var info = Object.FindObjectOfType<UnlockFinalCollectionInfo>();
		Assert.Equal("Unlocked!", info.m_info.m_statusText.FormattedText);
		Assert.True(info.m_info.m_shineEffect.activeSelf);
		Exec("tap CloseButton");
		Run(0.6f);
		Assert.True(info == null);
	}

	[Fact]
	public void UnlockScreensShowTheWeaponUtilityAndZoneAndReportTheUnlocks()
	{
		Run(0.1f);
		var weapon = Opened<UnlockWeapon>(Window.UNLOCK_WEAPON);
		Exec("call UnlockWeapon(Clone).SetUnlockWeapon SAW");
		Assert.Equal("mine_saw", weapon.m_weaponSprite.CurrentSprite.name);
		Assert.Equal("Saw", weapon.m_weaponName.FormattedText);
		weapon.SetUnlockUtility(ShopUtility.BURST_TANK);
		Assert.Equal("unlock_utility_burst_tank", weapon.m_weaponSprite.CurrentSprite.name);
		Assert.Equal("UtilitySprites", weapon.m_weaponSprite.Collection.name);
		weapon.SetUnlockUtility(ShopUtility.ENGINE);
		Assert.Equal("Burst Tank", weapon.m_weaponName.FormattedText);
		Run(3.5f);

		var zone = Opened<UnlockZone>(Window.UNLOCK_ZONE);
		zone.SetUnlockZone(GameMap.HAZARD);
		Assert.Equal("unlock_zone_hazard", zone.m_spriteLogo.CurrentSprite.name);
		Assert.Equal("Hazard Sea", zone.m_zoneName.FormattedText);
		Opened<UnlockZoneComplete>(Window.UNLOCK_ZONE_COMPLETE_COLLECTION).setZone(GameMap.FROZEN);
		// The zone window and the zone-complete window each send Unlock, the shown name, GameCount
		// and 0.
		Assert.Equal(new[] { "Unlock/Hazard Sea/GameCount/0", "Unlock/Frozen Sea Treasure/GameCount/0" },
			GAAgent.Instance.SentEvents.Select(e => e.category + "/" + e.action + "/" + e.label + "/" + e.value));
	}

	[Fact]
	public void CardChipsShowWhetherFoundAndTheLogBadgeCountsFinishedSets()
	{
		var badge = Find<HunterLogBadgeManager>("UIAnchorBottom/HunterLogBadge");
		// updateStatus refreshes the badge, which counts complete sets, so one finished map shows
		// 1.
		badge.updateStatus();
		Assert.False(badge.m_badgeObj.activeSelf);
		foreach (string fish in FishManager.Instance.getZoneFishData(GameMap.FROZEN).Keys) FishManager.Instance.addFishKill(fish);
		badge.updateStatus();
		Assert.Equal("1", badge.m_badgeText.text);

		MonoSingleton<CardSystem>.Instance.addCardAmount("P_a_01", 1);
		GameSystem.Instance.LoadScene(GameScene.COLLECTION);
		Run(0.1f);
		var found = Find<CollectionCardItem>("Chips/P_a_01");
		var unknown = Find<CollectionCardItem>("Chips/A_a_01");
		Assert.Equal("P_a_01", found.m_sprite.CurrentSprite.name);
		Assert.Equal("A_a_01_grey", unknown.m_sprite.CurrentSprite.name);
		// An unfound chip's used text takes the not-found colour.
		Assert.Equal(MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.COLLECTION_CHIP_NOTFOUND_COLOR), unknown.m_txtUsed.color);
	}
}
