/*
 * Builds the shop: BuildShopSystems makes the ShopSystem and the ColorSetting, and BuildShop fills
 * the SHOP scene. BuildShop first makes the ShopSprites collection and a pixel UI camera. It then
 * builds the row prefabs and gives each to a list. ShopRow lays out a row's picture, name, price
 * and buy button; ExtendRow adds the openable parts on top of that, and ShopList places a list and
 * hands it its row prefab. ShopSprites must be set before any of these helpers run, because they
 * all take their sprites from it.
 */
using System;
using UnityEngine;

namespace Player
{
	// The shop: ShopSystem and the UI's colours, kept across scene loads; the SHOP scene with the premium
	// packs' list and, a page to the right, the utility tab (utilities, then card packs), under a top bar
	// with the banks. The lists make their rows from the row prefabs when they start.
	public static partial class SceneBuilder
	{
		static void BuildShopSystems()
		{
			Blanks.Object<ShopSystem>("ShopSystem");
			Blanks.Object<ColorSetting>("ColorSetting", c =>
			{
				// The i-th colour pairs with the i-th tag in the order Enum.GetValues returns
				// them, which is sorted by the tags' underlying values.
				c.m_colorTags = (ColorTag[])Enum.GetValues(typeof(ColorTag));
				c.m_colors = new[]
				{
					Color.white, new Color(0.5f, 0.5f, 0.5f), Color.white, new Color(1f, 0.4f, 0.4f), new Color(1f, 0.85f, 0.2f),
					new Color(1f, 0.85f, 0.2f), new Color(0.4f, 0.9f, 1f), new Color(1f, 0.45f, 0.55f),
				};
			});
		}

		/// <summary>
		/// BuildShop sets this on each SHOP build, and ShopList, ShopRow and ExtendRow all read it.
		/// </summary>
		static tk2dSpriteCollectionData ShopSprites;

		static bool BuildShop(string scene)
		{
			// Returning false lets Build go on to its next scene builder.
			if (scene != GlobalDefination.GameScene.SHOP.ToString()) return false;
			ShopSprites = EngineHost.CreateAsset("ShopSprites", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			ShopSprites.spriteDefinitions = new[]
			{
				Sprite("ui_shop_row", 600, 120), Sprite("ui_shop_topbar", 640, 120), Sprite("ui_btn_buy", 140, 60), Sprite("ui_shop_max", 80, 40),
				Sprite("ui_tag_new", 60, 30), Sprite("ui_arrow_more", 30, 20), Sprite("ui_lamp1_on", 30, 30), Sprite("ui_lamp1_off", 30, 30),
				Sprite(GlobalDefination.UI_COIN_ICON, 40, 40), Sprite(GlobalDefination.UI_GEM_ICON, 40, 40), Sprite(GlobalDefination.UI_LIFE_ICON, 40, 40),
			};
			var camera = new GameObject("UICamera");
			camera.tag = "tk2dUICamera";
			// An orthographic size of half the screen's height makes one world unit one pixel,
			// which the pixel positions below rely on.
			camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			tk2dCamera uiCamera = camera.AddComponent<tk2dCamera>();
			camera.AddComponent<tk2dUIManager>();
			BuildBankWidgets(null);

			ShopListPremiumItem premium = ShopRow<ShopListPremiumItem>("PremiumRow");
			// The premium list sits at x 0, and the utility list at x 640, one page to the right.
			ShopList<ShopListScrollItemPremiumTab>("PremiumList", 0f, uiCamera, premium);
			ShopListUtilityItem utility = ExtendRow<ShopListUtilityItem>("UtilityRow");
			utility.m_itemLevelIndicator = new tk2dSprite[5];
			// The five lamps sit at x -100, -50, 0, 50 and 100 under the closed part, and each
			// starts with the off sprite.
			for (int i = 0; i < 5; i++)
				utility.m_itemLevelIndicator[i] = Part<tk2dSprite>("Lamp" + i, utility.m_closedGO.transform, new Vector3(-100f + 50f * i, -110f, 0f), s => s.SetSprite(ShopSprites, "ui_lamp1_off"));
			utility.m_descPointer.transform.localPosition = new Vector3(0f, -140f, 0f);
			ShopListCardItem card = ExtendRow<ShopListCardItem>("CardRow");
			card.m_newTag.SetActive(false);
			// The card row prefab is assigned through set, which runs after ShopList's common
			// settings.
			ShopList<ShopListScrollItemUtilityTab>("UtilityList", 640f, uiCamera, utility, t => t.m_itemPrefabCard = card);
			return true;
		}

		// A list under the top bar; its rows go in the scrollable area's content.
		static void ShopList<T>(string name, float x, tk2dCamera uiCamera, ShopListBaseItem row, Action<T> set = null) where T : ShopListScrollItemBase
		{
			Blanks.Object<T>(name, t =>
			{
				t.transform.localPosition = new Vector3(x, 0f, 0f);
				t.m_uiCamera = uiCamera;
				t.m_topUIBg.transform.localPosition = new Vector3(0f, -120f, 0f);
				t.m_topUIBg.AddComponent<tk2dSprite>().SetSprite(ShopSprites, "ui_shop_topbar");
				t.m_item = row;
				// Rows are made under the scrollable area's content container, so they move when
				// the list scrolls.
				t.m_itemParent = t.m_scrollableArea.contentContainer;
				t.m_scrollableArea.transform.localPosition = new Vector3(0f, 300f, 0f);
				if (set != null) set(t);
			});
		}

		// A row's prefab: its picture, name, price and buy button; a tap on the row or the button sends
		// the row's handlers.
		static T ShopRow<T>(string name) where T : ShopListBaseItem
		{
			T row = Blanks.Prefab<T>(name);
			row.m_bg.SetSprite(ShopSprites, "ui_shop_row");
			row.m_bg.dimensions = new Vector2(600f, 120f);
			row.m_itemSprite.SetSprite(ShopSprites, "ui_shop_row");
			row.m_itemSprite.transform.localPosition = new Vector3(-240f, 0f, 0f);
			row.m_itemName.transform.localPosition = new Vector3(-160f, 30f, 0f);
			row.m_priceIcon.SetSprite(ShopSprites, GlobalDefination.UI_COIN_ICON);
			row.m_priceIcon.transform.localPosition = new Vector3(-140f, -20f, 0f);
			row.m_priceText.transform.localPosition = new Vector3(-110f, -20f, 0f);
			row.m_actionButtonObj.transform.localPosition = new Vector3(220f, 0f, 0f);
			// Passing false keeps the label's local position, so the label then moves with the
			// button.
			row.m_actionButtonText.transform.SetParent(row.m_actionButtonObj.transform, false);
			row.m_actionButtonText.text = "BUY";
			tk2dUIItem buy = row.m_actionButtonObj.AddComponent<tk2dUIItem>();
			// The buy button and the row itself message the same row object, each by its own
			// handler name.
			buy.sendMessageTarget = row.gameObject;
			buy.SendMessageOnClickMethodName = "OnButtonActionClicked";
			buy.gameObject.AddComponent<tk2dSprite>().SetSprite(ShopSprites, "ui_btn_buy");
			buy.gameObject.AddComponent<BoxCollider>();
			// The collider is fitted only after the sprite is added, so its bounds come from the
			// sprite.
			tk2dUIItemHelper.FixColliderBounds(buy);
			tk2dUIItem tapRow = row.gameObject.AddComponent<tk2dUIItem>();
			tapRow.sendMessageTarget = row.gameObject;
			tapRow.SendMessageOnClickMethodName = "OnClickedItem";
			// This row collider is sized by hand to 600 by 120, the same as the background.
			row.gameObject.AddComponent<BoxCollider>().size = new Vector3(600f, 120f, 1f);
			return row;
		}

		// A row that opens to show more below it: an arrow while closed, the rest (lamps, text) while open.
		static T ExtendRow<T>(string name) where T : ShopListInGameItem
		{
			T row = ShopRow<T>(name);
			// A row 120 tall, centred at 0, has its top at +60. The open box, 220 tall and centred
			// at -50, spans +60 to -160, so the top edge stays put and the row grows downward.
			row.m_extendedY = 220f;
			row.m_originalColliderSize = new Vector3(600f, 120f, 1f);
			row.m_extendedColliderSize = new Vector3(600f, 220f, 1f);
			row.m_extendedColliderCenter = new Vector3(0f, -50f, 0f);
			row.m_openGO.AddComponent<tk2dSprite>().SetSprite(ShopSprites, "ui_arrow_more");
			row.m_openGO.transform.localPosition = new Vector3(0f, -50f, 0f);
			row.m_maxLevelDisplayObject.AddComponent<tk2dSprite>().SetSprite(ShopSprites, "ui_shop_max");
			row.m_newTag.AddComponent<tk2dSprite>().SetSprite(ShopSprites, "ui_tag_new");
			row.m_newTag.transform.localPosition = new Vector3(-280f, 40f, 0f);
			// The description and its pointer move under the closed part, so they show or hide
			// together with the lamps.
			row.m_descPointer.transform.SetParent(row.m_closedGO.transform, false);
			row.m_itemDesc.transform.SetParent(row.m_closedGO.transform, false);
			row.m_itemDesc.transform.localPosition = new Vector3(-160f, -110f, 0f);
			row.m_normalTextColor = ColorTag.SHOP_PRICE_COLOR;
			row.m_unlockTextColor = ColorTag.SHOP_UNLOCK_COLOR;
			row.m_maxTextColor = ColorTag.SHOP_MAX_COLOR;
			row.m_normalTextAnchor = TextAnchor.MiddleLeft;
			row.m_unlockTextAnchor = row.m_maxTextAnchor = TextAnchor.MiddleCenter;
			row.m_normalTextPos = new Vector3(-110f, -20f, 0f);
			// Unlock and max texts are centred at x -60, while normal prices are left-aligned at x
			// -110, beside the coin icon.
			row.m_unlockTextPos = row.m_maxTextPos = new Vector3(-60f, -20f, 0f);
			return row;
		}
	}
}
