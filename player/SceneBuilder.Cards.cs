using UnityEngine;

namespace Player
{
	// The power cards: CardSystem, kept across scene loads (the game's data load reads the player's cards
	// into it, so it comes before GameSystem); the card popups and unlock screens; the menu's card
	// inventory and badge; a level's card powers. Popups are in world units, the menu in pixels.
	public static partial class SceneBuilder
	{
		static void BuildCardSystem()
		{
			Blanks.Object<CardSystem>("CardSystem");
		}

		static void BuildCardPopups(PopupSystem p, UnlockSystem unlock)
		{
			p.m_popupCardInfoPanel = Popup<PopupCardInfo>("PopupCardInfo", c =>
			{
				CardInfo(c.m_info);
				Say(c.m_txtAmount, -1f);
				Say(c.m_txtSellPrice, -1.4f);
				Object.DestroyImmediate(c.m_btnSellCollider.gameObject);
				tk2dUIItem sell = c.m_btnSellDimItem.gameObject.AddComponent<tk2dUIItem>();
				PopButton(c, sell, "SellButton", "onSellClicked", new Vector3(-1f, -2f, 0f)).text = "Sell";
				Object.DestroyImmediate(c.m_btnSellDimItem.uiItem.gameObject);
				c.m_btnSellDimItem.uiItem = sell;
				c.m_btnSellDimItem.onDownScale = new Color(0.6f, 0.6f, 0.6f);
				c.m_btnSellCollider = sell.GetComponent<BoxCollider>();
				PopButton(c, null, "CloseButton", "CloseThePop", new Vector3(1f, -2f, 0f)).text = "Close";
			}).gameObject;
			p.m_popupCardIntro = Popup<PopupCardIntro>("PopupCardIntro", c =>
			{
				Say(c.m_sloganText, 0.5f);
				PopButton(c, null, "OkButton", "CloseThePop", new Vector3(0f, -1f, 0f)).text = "OK";
			}).gameObject;
			p.m_popupFreeCard = Popup<PopupFreeCard>("PopupFreeCard", f =>
			{
				Say(f.m_popTitle, 1.2f);
				f.m_shopIcon.transform.localPosition = new Vector3(0f, 0.6f, 0f);
				Say(f.m_shopTitle, 0f);
				Say(f.m_shopMsg, -0.4f);
				PopButton(f, null, "OpenButton", "onClicked", new Vector3(0f, -1.2f, 0f)).text = "Open";
			}).gameObject;
			p.m_popupBuyCard = Popup<PopupBuyCard>("PopupBuyCard", b =>
			{
				Say(b.m_title, 1.2f);
				b.m_packButtons = new tk2dUIItem[3];
				for (int i = 0; i < 3; i++)
					b.m_packButtons[i] = PopButton(b, null, "PackButton" + (i + 1), "onPackClicked", new Vector3(0f, 0.4f - 0.7f * i, 0f)).transform.parent.GetComponent<tk2dUIItem>();
				PopButton(b, null, "CloseButton", "CloseThePop", new Vector3(0f, -1.8f, 0f)).text = "Close";
			}).gameObject;

			unlock.m_unlockInGameCards = Popup<UnlockCards>("UnlockCards", u =>
			{
				u.m_bg.SetSprite("ui_card_bg");
				Say(u.m_text, 3f);
				PopButton(u, u.m_continue.gameObject.AddComponent<tk2dUIItem>(), "ContinueButton", "ClosePopUp", new Vector3(0f, -3.5f, 0f), u.m_btnText);
				u.m_moreObj.SetActive(false);
				u.m_startPos = new Vector3(-4.65f, 0f, 0f);
				Object.DestroyImmediate(u.m_prefab);
				u.m_prefab = CardItemPrefab().gameObject;
				PopButton(u, u.m_videoBtn.AddComponent<tk2dUIItem>(), "VideoButton", "VideoAds", Vector3.zero).text = "+1";
				u.m_videoBtn.SetActive(false);
				// The card's info over the cards; a tap puts it away.
				u.m_cardInfoObj.transform.SetParent(PopMain(u), false);
				tk2dUIItem info = u.m_cardInfoObj.AddComponent<tk2dUIItem>();
				info.sendMessageTarget = u.gameObject;
				info.SendMessageOnClickMethodName = "onCardInfoClicked";
				u.m_cardInfoTweenTransform.SetParent(u.m_cardInfoObj.transform, false);
				u.m_cardInfoUI.transform.SetParent(u.m_cardInfoTweenTransform, false);
				CardInfo(u.m_cardInfoUI);
				u.m_cardInfoObj.SetActive(false);
			}).gameObject;
			unlock.m_unlockCardInfo = Popup<UnlockCardInfo>("UnlockCardInfo", u => CardInfo(u.m_info)).gameObject;
		}

		// A card's art, name, grade and what it does.
		static void CardInfo(CardInfoUI info)
		{
			info.m_cardInfoImg.transform.localPosition = new Vector3(0f, 1.6f, 0f);
			Say(info.m_cardInfoTitleText, 0.6f);
			Say(info.m_cardInfoGradeText, 0.2f);
			Say(info.m_cardInfoDescText, -0.3f);
		}

		// A card's item: its art on a button that dims when pressed, its count and its "new" tag.
		static CardItem CardItemPrefab()
		{
			CardItem c = Blanks.Prefab<CardItem>("CardItem");
			tk2dUIItem item = c.GetComponent<tk2dUIItem>();
			item.sendMessageTarget = c.gameObject;
			item.SendMessageOnClickMethodName = "onClicked";
			c.m_dimItem.GetComponent<tk2dSprite>().SetSprite(CardItem.EMPTY_SPRITE);
			Object.DestroyImmediate(c.m_dimItem.uiItem.gameObject);
			c.m_dimItem.uiItem = item;
			c.m_dimItem.onDownScale = new Color(0.6f, 0.6f, 0.6f);
			Say(c.m_amountText, -1.2f);
			c.m_newTag.AddComponent<tk2dSprite>().SetSprite("ui_tag_new");
			c.m_newTag.transform.localPosition = new Vector3(0.8f, 1.2f, 0f);
			c.m_newTag.SetActive(false);
			tk2dUIItemHelper.FixColliderBounds(item);
			return c;
		}

		// The menu's cards: the owned cards' rows (a tap on one opens its info) and the cards button's
		// badge, which counts the new ones.
		static void BuildMenuCards()
		{
			Transform bottom = GameObject.Find("UIAnchorBottom").transform;
			Blanks.Object<MainMenuControl>("MainMenuControl", m =>
			{
				CardInventory inventory = m.m_cardInventory;
				inventory.name = "CardInventory";
				inventory.transform.SetParent(bottom, false);
				inventory.transform.localPosition = new Vector3(-250f, 420f, 0f);
				Object.DestroyImmediate(inventory.m_itemPrefab.gameObject);
				inventory.m_itemPrefab = CardItemPrefab();
				inventory.m_itemSpacing = 110f;
				inventory.m_passiveList.localPosition = new Vector3(0f, -160f, 0f);
				m.m_bgController.name = "MenuBackground";
			});
			Part<PowerCardBadgeManager>("CardBadge", bottom, new Vector3(250f, 200f, 0f), b =>
			{
				b.m_selection = GlobalDefination.ShopSelectionPage.UTILITY;
				b.m_badgeObj = Part<tk2dSprite>("Badge", b.transform, Vector3.zero, s => s.SetSprite("ui_badge_new")).gameObject;
				var count = new GameObject("Count");
				count.transform.SetParent(b.m_badgeObj.transform, false);
				b.m_badgeText = Label(count, "0");
				b.m_badgeObj.SetActive(false);
			});
			Part<HunterLogBadgeManager>("HunterLogBadge", bottom, new Vector3(-250f, 200f, 0f), b =>
			{
				b.m_badgeObj = Part<tk2dSprite>("Badge", b.transform, Vector3.zero, s => s.SetSprite("ui_badge_new")).gameObject;
				var count = new GameObject("Count");
				count.transform.SetParent(b.m_badgeObj.transform, false);
				b.m_badgeText = Label(count, "0");
				b.m_badgeObj.SetActive(false);
			});
		}

		// A level's card powers: the absorber's light on the mine, resting hidden and clear, and the
		// engine blade's prefab.
		static void BuildCardPowers(PowerSystem p)
		{
			CardPassiveAbsorberLight light = p.m_absorberLight;
			light.transform.SetParent(p.m_minePowerContainer, false);
			light.m_light.SetSprite("fx_absorber_light");
			light.m_light.color = new Color(1f, 1f, 1f, 0f);
			light.gameObject.SetActive(false);
			p.m_engineBladePrefab = Blanks.Prefab<CardPassiveBlade>("EngineBlade");
			p.m_engineBladePrefab.gameObject.AddComponent<tk2dSprite>().SetSprite("engine_blade");
			p.m_engineBladePrefab.m_diveOffset = new Vector3(0f, -0.6f, 0f);
			p.m_engineBladePrefab.m_floatOffset = new Vector3(0f, 0.6f, 0f);
		}
	}
}
