/*
 * Loads the shop scene and checks the utility rows' names, prices, lamps and open or closed
 * heights, buying utility levels from the gold bank, and the premium buy path when the store has
 * no key. OpenShop returns the utility list's item parent, whose children are the rows in order.
 * Utilities and PremiumBuy are hierarchy paths for tap commands and Find.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop scene's lists, buying with the banks, and the premium packs' in-app purchases.</summary>
public class ShopTests : GameTest
{
	const string Utilities = "UtilityList/m_scrollableArea/contentContainer/";
	const string PremiumBuy = "PremiumList/m_scrollableArea/contentContainer/PremiumRow(Clone)/m_actionButtonObj";

	/// <summary>
	/// Throws NullReferenceException if the row has no child of that name.
	/// </summary>
	static string Text(Component row, string child) { return row.transform.Find(child).GetComponent<tk2dTextMesh>().text; }

	// A tap on the first premium pack's buy button, and the frame on which the store answers.
	static void BuyPremium()
	{
		Player.Program.Execute("tap " + PremiumBuy);
		Run(0.1f);
	}

	static Transform OpenShop()
	{
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.SHOP);
		Run(0.2f);
		return Find<ShopListScrollItemUtilityTab>("UtilityList").m_itemParent.transform;
	}

	[Fact]
	public void ShopListsItsItemsAndKeepsOneRowOpen()
	{
		// Six rows: engine first, tank second and the small card pack fourth. Closed rows sit 120
		// apart, and a row locked by rank shows its rank where the price goes.
		Transform rows = OpenShop();
		Assert.Equal(6, rows.childCount);
		Transform engine = rows.GetChild(0), tank = rows.GetChild(1), pack = rows.GetChild(3);
		Assert.Equal("Engine", Text(engine, "m_itemName"));
		Assert.Equal("500", Text(engine, "m_priceText"));
		Assert.Equal("Rank 4", Text(tank, "m_priceText"));
		Assert.Equal("Small Card Pack", Text(pack, "m_itemName"));
		Assert.Equal("Rank 3", Text(pack, "m_priceText"));
		Assert.Equal(-120f, tank.localPosition.y - engine.localPosition.y);
		Assert.Equal("$0.99", Find<tk2dTextMesh>(PremiumBuy + "/m_actionButtonText").text);

		// Opening a row pushes the rows below it down; opening the next closes it again.
		Player.Program.Execute("tap " + Utilities + "UtilityRow(Clone)");
		// An open row's collider grows to 220 and pushes the next row 100 lower. Tapping that next
		// row shrinks this one back to 120.
		Assert.Equal(220f, engine.GetComponent<BoxCollider>().size.y);
		Assert.Equal(-220f, tank.localPosition.y - engine.localPosition.y);
		Assert.True(engine.GetComponent<ShopListUtilityItem>().m_closedGO.activeSelf);
		tank.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(120f, engine.GetComponent<BoxCollider>().size.y);
		Assert.Equal(220f, tank.GetComponent<BoxCollider>().size.y);
		Assert.Equal(-120f, tank.localPosition.y - engine.localPosition.y);
	}

	[Fact]
	public void UtilityLevelsAreBoughtWithTheBankAndRefusedWhenShort()
	{
		Transform rows = OpenShop();
		var engine = rows.GetChild(0).GetComponent<ShopListUtilityItem>();
		string buy = "tap " + Utilities + "UtilityRow(Clone)/m_actionButtonObj";
		// With no gold the buy is refused: the engine stays at NONE and a buy-coin popup opens.
		Player.Program.Execute(buy);
		Assert.Equal(GlobalDefination.PowerLevel.NONE, GameSystem.Instance.GetShopUtilityLevel(GlobalDefination.ShopUtility.ENGINE));
		Assert.NotNull(GameObject.Find("PopupBuyCoin(Clone)"));

		// 600 gold buys level 1 for 500, leaving 100. The row then shows the next price and one
		// lit lamp.
		GameSystem.AddGoldToGoldBank(600);
		Player.Program.Execute(buy);
		Assert.Equal(100, GameDataManager.GoldEarnBank);
		Assert.Equal("1,500", Text(engine, "m_priceText"));
		Assert.Equal("ui_lamp1_on", engine.m_itemLevelIndicator[0].CurrentSprite.name);
		Assert.Equal("ui_lamp1_off", engine.m_itemLevelIndicator[1].CurrentSprite.name);

		// A locked utility sells nothing; a full one shows its top.
		GameSystem.AddGoldToGoldBank(5000);
		// The tank row is locked, so the bank stays at 100 + 5000 = 5100.
		rows.GetChild(1).GetComponent<ShopListUtilityItem>().OnButtonActionClicked();
		Assert.Equal(5100, GameDataManager.GoldEarnBank);
		GameSystem.Instance.SetShopUtilityLevel(GlobalDefination.ShopUtility.ENGINE, GlobalDefination.PowerLevel.LEVEL_5);
		engine.updateData();
		Assert.Equal("MAX", Text(engine, "m_priceText"));
		// After Restart, GameDataManager reads back the level set through GameSystem.
		Restart();
		Assert.Equal(GlobalDefination.PowerLevel.LEVEL_5, GameDataManager.getShopUtilityLevel(GlobalDefination.ShopUtility.ENGINE));
	}

	[Fact]
	public void StoreWithoutItsKeyIsNotSetUpAndSellsNothing()
	{
		IAPCode? code = null;
		string message = null;
		var iap = new IAPAndroid();
		// Without a store key, init answers through its callback with INITIALIZATION_INCOMPLETE.
		iap.init("player", new List<IAP> { new IAP { identifier = "gem_pack_1", consumable = true } }, (c, m) => { code = c; message = m; });
		Assert.Equal(IAPCode.INITIALIZATION_INCOMPLETE, code);
		Assert.Equal("GPlay Key is EMPTY!", message);

		OpenShop();
		// The premium tap then adds no gems and leaves the UI block layer off, with the shop's IAP
		// manager still not initialised.
		BuyPremium();
		Assert.False(ShopSystem.Instance.IAPManager.IsInitialized);
		Assert.Equal(0, GameDataManager.GemEarnBank);
		Assert.False(GameSystem.Instance.m_uiBlockLayer.activeSelf);
	}
}
