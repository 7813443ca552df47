using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	// The popups of a round and of the settings: pause (its journey form shows the level's goal), revive
	// with the "3, 2, 1" after it (PrefabManager, kept across scene loads), the buy-gem and buy-gold
	// popups with their premium packs, the flying robot's video offer (FreeItemSystem, kept), the chips
	// lock, settings and Google Play; the level's pause button and the mine's mark; the menu's settings
	// and Google Play buttons. Popups are in world units, the menu in pixels.
	public static partial class SceneBuilder
	{
		static void BuildInGamePopups(PopupSystem p)
		{
			Blanks.Object<FreeItemSystem>("FreeItemSystem");
			ReadyCounter counter = Blanks.Prefab<ReadyCounter>("ReadyCounter");
			Say(counter.m_counterText, 0f).scale = new Vector3(1.5f, 1.5f, 1f);
			Blanks.Object<PrefabManager>("PrefabManager", m => m.m_readyCounter = counter.gameObject);
			AsAssets(() =>
			{
				p.m_popupBuyGem = NoEnough("PopupBuyGem", "Not enough gems!", ShopPremiumType.GEM_PACK_1, ShopPremiumType.GEM_PACK_2, ShopPremiumType.GEM_PACK_3);
				p.m_popupBuyCoin = NoEnough("PopupBuyCoin", "Not enough gold!", ShopPremiumType.COIN_PACK_1, ShopPremiumType.COIN_PACK_2, ShopPremiumType.COIN_PACK_3);
				p.m_popupPaused = Popup<PopupPause>("PopupPause", s => Pause(s, false)).gameObject;
				p.m_popupJourneyPaused = Popup<PopupPause>("PopupJourneyPause", s => Pause(s, true)).gameObject;
				p.m_popupRevive = Popup<PopupRevive>("PopupRevive", Revive).gameObject;
				p.m_popupVideoAds = Popup<PopupVideoAds>("PopupVideoAds", VideoAds).gameObject;
				p.m_popupJourneyChipsLock = Popup<PopupJourneyChipsLock>("PopupJourneyChipsLock", ChipsLock).gameObject;
				p.m_popupSettings = Popup<PopupSettings>("PopupSettings", Settings).gameObject;
				p.m_popupGooglePlay = Popup<PopupGooglePlay>("PopupGooglePlay", GooglePlay).gameObject;
			});
		}

		// The premium packs' rows, each with its buy button.
		static GameObject NoEnough(string name, string title, params ShopPremiumType[] packs)
		{
			return Popup<PopUpNoEnough>(name, n =>
			{
				Say(Message(PopMain(n)), 1.6f, title);
				n.m_consumableType = packs;
				n.m_items = new ShopListPremiumItem[packs.Length];
				for (int i = 0; i < packs.Length; i++)
					n.m_items[i] = Blanks.Object<ShopListPremiumItem>("PackRow" + (i + 1), r =>
					{
						r.transform.localPosition = new Vector3(0f, 0.8f - 0.8f * i, 0f);
						r.m_bg.SetSprite("ui_shop_row");
						r.m_itemSprite.transform.localPosition = new Vector3(-2f, 0f, 0f);
						Say(r.m_itemName, 0.15f).transform.localPosition = new Vector3(-0.8f, 0.15f, 0f);
						r.m_priceIcon.transform.localPosition = new Vector3(-1.1f, -0.15f, 0f);
						Say(r.m_priceText, -0.15f).transform.localPosition = new Vector3(-0.6f, -0.15f, 0f);
						r.m_actionButtonObj.name = "BuyPack" + (i + 1);
						tk2dUIItem buy = r.m_actionButtonObj.AddComponent<tk2dUIItem>();
						buy.sendMessageTarget = r.gameObject;
						buy.SendMessageOnClickMethodName = "OnButtonActionClicked";
						buy.transform.localPosition = new Vector3(1.6f, 0f, 0f);
						r.m_actionButtonText.transform.SetParent(buy.transform, false);
						Say(r.m_actionButtonText, 0f);
						buy.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_btn_buy");
						buy.gameObject.AddComponent<BoxCollider>();
						tk2dUIItemHelper.FixColliderBounds(buy);
					}, PopMain(n));
				PopButton(n, null, "NoEnoughCloseButton", "CloseThePop", new Vector3(0f, -1.8f, 0f)).text = "Close";
			}).gameObject;
		}

		// Music and sound toggles (the OFF mark shows while off), each with its ON/OFF text.
		static void Toggles(PopupSettings s, float y)
		{
			foreach (var t in new[] { Tuple.Create(s.m_buttonMusicToggle, s.m_textMusicToggle, "MusicButton", "onToggleMusic", -1.5f), Tuple.Create(s.m_buttonSoundToggle, s.m_textSoundToggle, "SoundButton", "onToggleSound", 0.5f) })
			{
				tk2dToggleButton toggle = t.Item1;
				toggle.m_object.AddComponent<tk2dSprite>().SetSprite("ui_icon_off");
				PopButton(s, toggle.gameObject.AddComponent<tk2dUIItem>(), t.Item3, t.Item4, new Vector3(t.Item5, y, 0f)).text = t.Item3 == "MusicButton" ? "Music" : "Sound";
				Say(t.Item2, y).transform.localPosition = new Vector3(t.Item5 + 1f, y, 0f);
			}
		}

		// A button made on a dim item's object, whose collider the popup switches; the blank collider goes.
		static BoxCollider DimButton(Component popup, tk2dUIDimItem dim, Collider blank, string name, string method, Vector3 position, string label)
		{
			Object.DestroyImmediate(dim.uiItem.gameObject);
			if (blank != null) Object.DestroyImmediate(blank.gameObject);
			dim.uiItem = dim.gameObject.AddComponent<tk2dUIItem>();
			dim.onDownScale = new Color(0.6f, 0.6f, 0.6f);
			PopButton(popup, dim.uiItem, name, method, position).text = label;
			return dim.GetComponent<BoxCollider>();
		}

		// The pause: the cards of the round, music and sound, resume and home (dimmed in the tutorial); the
		// journey's shows the level's goal.
		static void Pause(PopupPause s, bool journey)
		{
			Toggles(s, 0.2f);
			foreach (GameObject facebook in new[] { s.m_fbLoginPart, s.m_fbLogoutPart, s.m_loginText.gameObject, s.m_loginFreeGoldObj, s.m_loginFreeGold.gameObject })
				facebook.SetActive(false);
			s.m_inUsedPowerCards = new CardItem[5];
			for (int i = 0; i < 5; i++)
			{
				CardItem card = CardItemPrefab();
				card.name = "RoundCard" + i;
				card.transform.SetParent(PopMain(s), false);
				card.transform.localPosition = new Vector3(-2f + 1f * i, 1.4f, 0f);
				card.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
				s.m_inUsedPowerCards[i] = card;
			}
			PopButton(s, null, "ResumeButton", "Resume", new Vector3(1f, -1.2f, 0f)).text = "Resume";
			s.m_homeBtnCollider = DimButton(s, s.m_homeBtnDimItem, s.m_homeBtnCollider, "HomeButton", "Restart", new Vector3(-1f, -1.2f, 0f), "Home");
			Object.DestroyImmediate(s.m_journeyGameInfo.gameObject);
			s.m_journeyGameInfo = journey ? Blanks.Object<JourneyInGameInfo>("PauseGoalPanel", GoalPanel, PopMain(s)) : null;
		}

		// The price in gems, revive, the video's free revive (shown when a video is ready) and cancel.
		static void Revive(PopupRevive r)
		{
			r.m_popUpBackground.SetSprite("ui_popup_panel");
			r.m_popUpBackground.dimensions = new Vector2(535f, 300f);
			Say(Message(PopMain(r)), 1f, "Revive?");
			Say(r.m_reviveValueText, 0.4f);
			PopButton(r, r.m_reviveButton, "ReviveButton", "ReviveNow", new Vector3(-1f, -0.6f, 0f)).text = "Revive";
			PopButton(r, r.m_videoButton, "ReviveVideoButton", "VideoNow", new Vector3(-1f, -1.3f, 0f)).text = "Watch a video";
			r.m_videoButton.gameObject.SetActive(false);
			PopButton(r, null, "CancelReviveButton", "CancelRevive", new Vector3(1f, -0.6f, 0f)).text = "No thanks";
		}

		// The robot's reward (its art and amount), no, watch, and claim once the video has played.
		static void VideoAds(PopupVideoAds v)
		{
			v.m_gemStr = "ui_icon_gem";
			v.m_coinStr = "ui_icon_coin";
			v.m_chipStr = "ui_icon_chip";
			v.m_rewardPic.transform.localPosition = new Vector3(0f, 1f, 0f);
			Say(v.m_rewardAmount, 0.3f);
			PopButton(v, v.m_btnNo.AddComponent<tk2dUIItem>(), "VideoNoButton", "onNoClicked", new Vector3(-1f, -0.8f, 0f)).text = "No";
			PopButton(v, v.m_btnWatch.AddComponent<tk2dUIItem>(), "WatchButton", "onWatchClicked", new Vector3(1f, -0.8f, 0f)).text = "Watch";
			PopButton(v, v.m_btnClaim.AddComponent<tk2dUIItem>(), "VideoClaimButton", "onClaimClicked", new Vector3(0f, -0.8f, 0f)).text = "Claim";
			v.m_btnClaim.SetActive(false);
		}

		// A slot for each card that the lock asks for (five at most), unlock and close.
		static void ChipsLock(PopupJourneyChipsLock c)
		{
			Say(Message(PopMain(c)), 1.4f, "Unlock with cards");
			c.m_chipsLocks = new ChipsLock[5];
			for (int i = 0; i < 5; i++)
				c.m_chipsLocks[i] = Blanks.Object<ChipsLock>("Chip" + i, l =>
				{
					l.transform.localPosition = new Vector3(-2f + 1f * i, 0.4f, 0f);
					l.m_missingMark.AddComponent<tk2dSprite>().SetSprite("ui_chip_missing");
					l.m_missingMark.SetActive(false);
				}, PopMain(c));
			PopButton(c, null, "UnlockChipsButton", "OnButtonClicked", new Vector3(-1f, -1f, 0f)).text = "Unlock";
			PopButton(c, null, "ChipsCloseButton", "CloseThePop", new Vector3(1f, -1f, 0f)).text = "Close";
		}

		// Music and sound; Facebook login (with the free gold for it) or logout, and invite; languages,
		// restore purchases, leaderboard, achievements, more games, credits and done.
		static void Settings(PopupSettings s)
		{
			Toggles(s, 1.6f);
			Transform login = s.m_fbLoginPart.transform, logout = s.m_fbLogoutPart.transform;
			login.localPosition = logout.localPosition = new Vector3(1.5f, 0.9f, 0f);
			tk2dTextMesh text = s.m_loginText.gameObject.AddComponent<tk2dTextMesh>();
			PopButton(s, null, "FacebookLoginButton", "onFBLoginClicked", Vector3.zero, text).transform.parent.SetParent(login, false);
			text.text = "Login";
			s.m_loginText.localPosition = new Vector3(0.3f, 0f, 0f);
			s.m_loginFreeGoldObj.transform.SetParent(text.transform.parent, false);
			s.m_loginFreeGoldObj.transform.localPosition = new Vector3(-0.6f, 0f, 0f);
			s.m_loginFreeGoldObj.AddComponent<tk2dSprite>().SetSprite(GlobalDefination.UI_COIN_ICON);
			s.m_loginFreeGold.transform.SetParent(s.m_loginFreeGoldObj.transform, false);
			Say(s.m_loginFreeGold, -0.25f);
			PopButton(s, null, "FacebookLogoutButton", "onFBLogoutClicked", Vector3.zero).text = "Logout";
			PopMain(s).Find("FacebookLogoutButton").SetParent(logout, false);
			string[] buttons = { "Share", "onShareButtonClicked", "Language", "SwitchLanguage", "Restore", "RestorePurchase", "Leaderboard", "Leaderboard",
				"Achievement", "Achievement", "MoreGames", "MoreGames", "Credit", "Credit", "Done", "Done" };
			// Two columns, from the row of Facebook's part (which takes the second place) down.
			for (int i = 0, place = 0; i < buttons.Length / 2; i++, place += place == 0 ? 2 : 1)
				PopButton(s, null, buttons[2 * i] + "Button", buttons[2 * i + 1], new Vector3(place % 2 == 0 ? -1.5f : 1.5f, 0.9f - 0.7f * (place / 2), 0f)).text = buttons[2 * i];
		}

		// Achievements and leaderboard, dimmed until signed in, and the sign in/out button.
		static void GooglePlay(PopupGooglePlay g)
		{
			Say(Message(PopMain(g)), 1.4f, "Google Play Games");
			g.m_achievmeentBtnCollider = DimButton(g, g.m_achievementBtnDim, g.m_achievmeentBtnCollider, "GPAchievementButton", "onAchievementClicked", new Vector3(-1f, 0.4f, 0f), "Achievements");
			g.m_leaderboardBtnCollider = DimButton(g, g.m_leaderboardBtnDim, g.m_leaderboardBtnCollider, "GPLeaderboardButton", "onLeaderboardClicked", new Vector3(1f, 0.4f, 0f), "Leaderboard");
			PopButton(g, null, "GooglePlaySignButton", "onGooglePlayClicked", new Vector3(0f, -0.4f, 0f), g.m_gplayText);
			Object.DestroyImmediate(g.m_googleplayBtnCollider.gameObject);
			g.m_googleplayBtnCollider = g.m_gplayText.transform.parent.GetComponent<BoxCollider>();
			PopButton(g, null, "GPCloseButton", "CloseThePop", new Vector3(0f, -1.2f, 0f)).text = "Close";
		}

		// A level's pause button at the top right, and the mark that shows where the mine is.
		static void BuildInGameLevel()
		{
			var pause = Part<tk2dUIItem>("PauseButton", null, new Vector3(2.4f, 4.2f, 0f), i =>
			{
				i.sendMessageTarget = Object.FindObjectOfType<LevelControlManager>().gameObject;
				i.SendMessageOnClickMethodName = "onPauseClicked";
				i.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_btn_pause");
				i.gameObject.AddComponent<BoxCollider>();
			});
			tk2dUIItemHelper.FixColliderBounds(pause);
			PlayerControlSystem player = Object.FindObjectOfType<PlayerControlSystem>();
			player.m_mineIndicator.name = "MineIndicator";
			player.m_mineIndicator.transform.SetParent(player.m_transform, false);
			player.m_mineIndicator.transform.localPosition = new Vector3(0f, 0.8f, 0f);
			player.m_mineIndicator.AddComponent<tk2dSprite>().SetSprite("ui_mine_indicator");
			player.m_mineIndicator.SetActive(false);
		}

		// The menu's settings and Google Play buttons, at the top corners.
		static void BuildMenuSettings()
		{
			Transform top = GameObject.Find("UIAnchorTop").transform;
			GameObject menu = GameObject.Find("MainMenuControl");
			foreach (var b in new[] { Tuple.Create("SettingsButton", "onSettingsClicked", -280f), Tuple.Create("GooglePlayButton", "onGooglePlayClicked", 280f) })
				Part<tk2dUIItem>(b.Item1, top, new Vector3(b.Item3, -60f, 0f), i =>
				{
					i.sendMessageTarget = menu;
					i.SendMessageOnClickMethodName = b.Item2;
					Button(i, "ui_btn_" + b.Item1.ToLowerInvariant(), b.Item1.Replace("Button", string.Empty));
				});
		}
	}
}
