using System;
using System.Linq;
using UnityEngine;

namespace Player
{
	// The popups and unlock screens (prefabs: assets outside the scene) as the editor sets them, and the
	// plugin agent that shows the alert box. The unlock system is a scene object (its singleton is not
	// kept across loads), so each scene has its own. Popups are laid out in world units, as they slide by
	// the screen's height.
	public static partial class SceneBuilder
	{
		static void BuildPopups(PopupSystem p)
		{
			Blanks.Object<PluginAgent>("PluginAgent");
			AsAssets(() =>
			{
				p.m_popupAlertDialog = Popup<PopupAlertDialog>("PopupAlertDialog", d =>
				{
					Say(d.m_title, 1.2f);
					Say(d.m_body, 0.4f);
					PopButton(d, d.m_btn1, "DialogButton1", "OnButton1Clicked", new Vector3(-1f, -1f, 0f), d.m_btn1Text);
					PopButton(d, d.m_btn2, "DialogButton2", "OnButton2Clicked", new Vector3(1f, -1f, 0f), d.m_btn2Text);
				}).gameObject;
				p.m_popupInstantUnlockBasic = Popup<PopupInstantUnlockBasic>("PopupInstantUnlockBasic", b => InstantUnlock(b)).gameObject;
				p.m_popupInstantUnlock = Popup<PopupInstantUnlock>("PopupInstantUnlock", u =>
				{
					InstantUnlock(u);
					PopButton(u, u.m_buttonInstantUnlock, "UnlockButton", "OnClickInstantUnlock", new Vector3(1f, -1.5f, 0f), u.m_buttonInstantUnlockText);
				}).gameObject;
				p.m_popupJourneyEndGate = Popup<PopupJourneyEndGate>("PopupJourneyEndGate", g =>
				{
					Say(Message(PopMain(g)), 1f, "Thanks for playing! More levels are coming.");
					PopButton(g, null, "FeedbackButton", "onFeedbackClick", new Vector3(-1f, -1f, 0f)).text = "Feedback";
					PopButton(g, null, "CloseButton", "CloseThePop", new Vector3(1f, -1f, 0f)).text = "Close";
				}).gameObject;
				p.m_popupRemoveActive = Popup<PopupRemoveActive>("PopupRemoveActive", r =>
				{
					Say(Message(PopMain(r)), 1f, "Remove the active card?");
					YesNo(r);
				}).gameObject;
				p.m_popupSwitchLanguage = Popup<PopupSwitchLanguages>("PopupSwitchLanguages", SwitchLanguages).gameObject;
				p.m_popupNotiClaim = Popup<PopupNotiClaim>("PopupNotiClaim", n =>
				{
					Say(n.m_popMsg, 0.5f);
					PopButton(n, null, "ClaimButton", "onClicked", new Vector3(0f, -1f, 0f)).text = "Claim";
				}).gameObject;
				p.m_popupTutorialTV = Popup<PopupTVUI>("PopupTVUI", TutorialTV).gameObject;
				p.m_popupUpdateVersion = Popup<PopupUpdateVersion>("PopupUpdateVersion", u =>
				{
					Say(u.m_title, 1.2f);
					Say(u.m_msg, 0.4f);
					YesNo(u);
				}).gameObject;
				BuildEndGame(p);
			});
			Part<UnlockSystem>("UnlockSystem", null, Vector3.zero, unlock => AsAssets(() =>
			{
				unlock.m_unlockRankUp = Popup<UnlockRankUp>("UnlockRankUp", r =>
				{
					SpriteNumber(r.m_rankNumber, 0.6f);
					Say(r.m_rankTextMsg, -0.6f);
				}).gameObject;
				unlock.m_unlockMasterHunter = Popup<UnlockMaster>("UnlockMaster", m =>
					Say(Message(PopMain(m)), 0f, "You are a master hunter!")).gameObject;
				// The purchases' screens: the item's icon over its name or the amount bought.
				unlock.m_unlockIAPMoney = UnlockIAP("UnlockIAPMoney", "ui_icon_coin", null);
				unlock.m_unlockIAPDoubleCoin = UnlockIAP("UnlockIAPDoubleCoin", "ui_icon_double_coin", "Double coins!");
				unlock.m_unlockIAPEnergyCap = UnlockIAP("UnlockIAPEnergyCap", "ui_icon_energy_cap", "More energy!");
				unlock.m_unlockIAPGhost = UnlockIAP("UnlockIAPGhost", "ui_icon_ghost", "Ghost mine!");
				unlock.m_unlockIAPHunterPack = UnlockIAP("UnlockIAPHunterPack", "ui_icon_hunter_pack", "Hunter pack!");
				CollectionUnlocks(unlock);
				BuildCardPopups(p, unlock);
			}));
			BuildInGamePopups(p);
		}

		static void AsAssets(Action make)
		{
			bool was = EngineHost.CreatingAssets;
			EngineHost.CreatingAssets = true;
			try { make(); }
			finally { EngineHost.CreatingAssets = was; }
		}

		// A popup or unlock screen: its panel (m_popMain) holds everything but the backdrop, which starts
		// clear and dims when it opens.
		static T Popup<T>(string name, Action<T> set) where T : Component
		{
			T c = Blanks.Prefab<T>(name);
			Transform main = PopMain(c);
			main.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_popup_panel");
			var black = (tk2dBaseSprite)typeof(T).GetField("m_popBlackBg").GetValue(c);
			black.SetSprite("ui_black");
			black.color = Color.clear;
			var bg = (GameObject)typeof(T).GetField("m_popBg").GetValue(c);
			foreach (Transform child in c.transform.Cast<Transform>().ToArray())
				if (child != main && child.gameObject != bg && child != black.transform) child.SetParent(main, false);
			set(c);
			return c;
		}

		static tk2dTextMesh Message(Transform panel) { return Part<tk2dTextMesh>("Message", panel, Vector3.zero, t => { }); }

		static Transform PopMain(Component popup) { return ((GameObject)popup.GetType().GetField("m_popMain").GetValue(popup)).transform; }

		// A centred text of the panel.
		static tk2dTextMesh Say(tk2dTextMesh t, float y, string text = null)
		{
			t.anchor = TextAnchor.MiddleCenter;
			t.scale = new Vector3(0.3f, 0.3f, 1f);
			t.transform.localPosition = new Vector3(0f, y, 0f);
			t.maxChars = 64;
			if (text != null) Util.Settk2dTextMesh(t, text);
			return t;
		}

		// A button on the panel that sends the popup's method when tapped; gives its label.
		static tk2dTextMesh PopButton(Component popup, tk2dUIItem item, string name, string method, Vector3 position, tk2dTextMesh label = null)
		{
			if (item == null) item = Part<tk2dUIItem>(name, PopMain(popup), position, i => { });
			item.name = name;
			item.transform.SetParent(PopMain(popup), false);
			item.transform.localPosition = position;
			item.sendMessageTarget = popup.gameObject;
			item.SendMessageOnClickMethodName = method;
			if (label == null) label = Part<tk2dTextMesh>("Label", item.transform, Vector3.zero, t => { });
			label.transform.SetParent(item.transform, false);
			Say(label, 0f);
			(item.GetComponent<tk2dSprite>() ?? item.gameObject.AddComponent<tk2dSprite>()).SetSprite("ui_btn_popup");
			item.gameObject.AddComponent<BoxCollider>();
			tk2dUIItemHelper.FixColliderBounds(item);
			return label;
		}

		static void YesNo(PopupBase popup)
		{
			PopButton(popup, null, "YesButton", "OnYesClicked", new Vector3(-1f, -1f, 0f)).text = "Yes";
			PopButton(popup, null, "NoButton", "OnNoClicked", new Vector3(1f, -1f, 0f)).text = "No";
		}

		// The level to reach, in number sprites, over the item's line, and a close button.
		static void InstantUnlock(PopupInstantUnlockBasic b)
		{
			SpriteNumber(b.m_levelNumber, 0.8f);
			Say(b.m_description, -0.2f);
			PopButton(b, null, "CloseButton", "CloseThePop", new Vector3(-1f, -1.5f, 0f)).text = "Close";
		}

		static void SpriteNumber(ComboSpriteNumber n, float y)
		{
			n.transform.localPosition = new Vector3(0f, y, 0f);
			n.m_charSprite.transform.SetParent(n.m_mainTransform, false);
			n.m_charSprite.gameObject.SetActive(false);
		}

		// A flag for each language in a row, the highlight behind the chosen one, apply and close.
		static void SwitchLanguages(PopupSwitchLanguages s)
		{
			s.m_highlight.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_lang_highlight");
			LanguageCode[] codes = (LanguageCode[])Enum.GetValues(typeof(LanguageCode));
			s.m_flags = codes.Select((code, i) => Part<LangFlag>("Flag" + code, PopMain(s), new Vector3((i - (codes.Length - 1) / 2f) * 1.2f, 0.5f, 0f), f =>
			{
				f.m_code = code;
				f.m_transform = f.transform;
				f.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_flag_" + code.ToString().ToLowerInvariant());
				f.m_button = f.gameObject.AddComponent<tk2dUIItem>();
				f.m_button.sendMessageTarget = f.gameObject;
				f.m_button.SendMessageOnClickMethodName = "OnFlagClicked";
				f.gameObject.AddComponent<BoxCollider>();
				tk2dUIItemHelper.FixColliderBounds(f.m_button);
			})).ToList();
			tk2dUIDimItemAuto apply = s.m_applyDimButton;
			UnityEngine.Object.DestroyImmediate(apply.uiItem.gameObject);
			UnityEngine.Object.DestroyImmediate(s.m_applyCollider.gameObject);
			apply.uiItem = apply.gameObject.AddComponent<tk2dUIItem>();
			apply.onDownScale = new Color(0.6f, 0.6f, 0.6f);
			PopButton(s, apply.uiItem, "ApplyButton", "onApplyButtonClicked", new Vector3(-1f, -1f, 0f)).text = "Apply";
			s.m_applyCollider = apply.GetComponent<BoxCollider>();
			PopButton(s, null, "CloseButton", "CloseThePop", new Vector3(1f, -1f, 0f)).text = "Close";
		}

		// The tutorial's TV: the sea mine sinks 5 units to the power item in 5 s; the wing bullets wait
		// hidden, as do the eel and the text's bubble; a close button.
		static void TutorialTV(PopupTVUI tv)
		{
			Say(tv.m_storyText, -1.8f).maxChars = 512;
			tv.m_seaMineTransform.localPosition = new Vector3(0f, 2.5f, 0f);
			tv.m_seaMineTransform.gameObject.AddComponent<tk2dSprite>().SetSprite("mine_body");
			tv.m_seaMineTime = 5f;
			tv.m_seaMineCollideItemY = -2.5f;
			// Below this height the mine sinks; after the item it drops on by as much from its start.
			tv.m_seaMineTravelToY = 5f;
			tv.m_powerItemAnimator.transform.localPosition = new Vector3(0f, -2.5f, 0f);
			tv.m_eelSprite.SetSprite("eel");
			tv.m_eelSprite.gameObject.SetActive(false);
			tv.m_bubbleAnimator.SetActive(false);
			tv.m_eagleWingBulletParentTransform.gameObject.SetActive(false);
			tv.m_eagleWingBulletsTransform = new[] { -1f, 1f }.Select(x => Part<tk2dSprite>("WingBullet", tv.m_eagleWingBulletParentTransform, new Vector3(x, 0f, 0f), b => b.SetSprite("bullet_wing")).transform).ToArray();
			PopButton(tv, null, "CloseButton", "CloseThePop", new Vector3(2f, 3f, 0f)).text = "X";
		}

		static GameObject UnlockIAP(string name, string icon, string text)
		{
			return Popup<UnlockIAP>(name, u =>
			{
				u.m_icon.SetSprite(icon);
				u.m_icon.transform.localPosition = new Vector3(0f, 0.6f, 0f);
				Say(u.m_textMesh, -0.6f, text);
			}).gameObject;
		}
	}
}
