using System;
using System.Linq;
using UnityEngine;
using static GlobalDefination;

namespace Player
{
	// The end of a round: the end-of-round popup (a prefab on PopupSystem, in world units) with its four
	// layers, its buttons (dimmed until the round has been shown), the round's fish cards, the cards
	// used, the collection button and the Facebook panel; the maps' fish sprites on GameSystem; and in a
	// level the UI camera and the coin effects that the popup's rewards fly with.
	public static partial class SceneBuilder
	{
		static void BuildEndGame(PopupSystem p)
		{
			if (GameSystem.Instance.m_fishSpriteCollections.Length == 0)
				GameSystem.Instance.m_fishSpriteCollections = Array.ConvertAll((GameMap[])Enum.GetValues(typeof(GameMap)), map =>
				{
					TextAsset data = Resources.Load<TextAsset>("GameData/Fish/" + map);
					return Sprites("FishSprites_" + map, data == null ? new tk2dSpriteDefinition[0] : Util.readData<FishData>(data.text).Select(f => Sprite(f.sprite_name, 120, 80)).ToArray());
				});
			p.m_popupEndGame = Popup<PopupEndGame>("PopupEndGame", EndGame).gameObject;
		}

		// Layer 1 the score and its rank bonus, layer 3 the best badges, layer 2 the rest of the round
		// (multiplier, depth, reward, fish, collection, Facebook), layer 4 the cards used; the buttons
		// along the bottom.
		static void EndGame(PopupEndGame e)
		{
			Transform l1 = At(e.m_layer1, PopMain(e), 0f, 0f).transform, l2 = At(e.m_layer2, PopMain(e), 0f, 0f).transform, l3 = At(e.m_layer3, PopMain(e), 0f, 0f).transform, l4 = At(e.m_layer4, PopMain(e), 0f, 0f).transform;
			At(e.m_totalScoreText, l1, 0f, 0f);
			Say(e.m_totalScoreText, 3.9f, "0").scale = new Vector3(0.5f, 0.5f, 1f);
			UnityEngine.Object.DestroyImmediate(e.m_totalScoreTextTween.gameObject);
			e.m_totalScoreTextTween = e.m_totalScoreText.gameObject.AddComponent<tk2dTextLongTween>();
			e.m_totalScoreTextTween.m_textMesh = e.m_totalScoreText;
			At(e.m_scoreRankText, l1, 0f, 0f);
			Say(e.m_scoreRankText, 3.4f);
			At(e.m_badgeResultSprite, l3, -2.3f, 3.9f).GetComponent<tk2dBaseSprite>().SetSprite("ui_badge_best_score");
			At(e.m_bestDepthSprite, l3, -2.3f, 2.8f).GetComponent<tk2dBaseSprite>().SetSprite("ui_badge_best_depth");

			SpriteNumber(e.m_scoreMultiplierObject, 3.9f);
			At(e.m_scoreMultiplierObject, l2, 2.3f, 3.9f);
			At(e.m_totalDepthMeterText, l2, 0f, 0f);
			Say(e.m_totalDepthMeterText, 2.8f);
			At(e.m_rewardText, l2, 0f, 0f);
			Say(e.m_rewardText, 2f, "0");
			e.m_rewardText.gameObject.AddComponent<tk2dTextNumberTween>().m_textMesh = e.m_rewardText;
			At(e.m_star, l2, -1f, 2f).GetComponent<tk2dBaseSprite>().SetSprite("ui_icon_star");
			At(e.m_videoCoinFlyTrans, l2, 0f, 2f);
			At(e.m_playerLevelCoinFlyTrans, l2, 0f, 4.4f);
			At(e.m_rewardDetailObj, l2, 0f, 0.6f).AddComponent<tk2dSprite>().SetSprite("ui_reward_detail");
			Say(e.m_rewardDetailText, 0f).maxChars = 128;
			e.m_rewardDetailText.transform.SetParent(e.m_rewardDetailObj.transform, false);
			At(e.m_numNewText, l2, -1.5f, 1.2f);
			At(e.m_numKillText, l2, 1.5f, 1.2f);
			foreach (tk2dTextMesh t in new[] { e.m_numNewText, e.m_numKillText }) { t.anchor = TextAnchor.MiddleCenter; t.scale = new Vector3(0.3f, 0.3f, 1f); }

			// The round's fish, a card each, side by side in a row that scrolls; cards are 3.84 apart
			// from m_initXPos in the row's own units, shown at 0.4.
			tk2dUIScrollableArea fish = e.m_scrollableArea;
			At(fish, l2, 0f, 0.2f).localScale = new Vector3(0.4f, 0.4f, 1f);
			fish.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
			fish.VisibleAreaLength = 16f;
			UnityEngine.Object.DestroyImmediate(e.m_prefabCard);
			e.m_prefabCard = FishCardPrefab().gameObject;

			EndCollectionButton(e.m_endUICollection, l2);
			FacebookPanel(e.m_fbPlayerPanel, l2);

			CardItem card = CardItemPrefab();
			e.m_cardsUsed = Enumerable.Range(0, 5).Select(i =>
			{
				CardItem c = UnityEngine.Object.Instantiate(card, l4);
				c.name = "UsedCard" + i;
				c.transform.localPosition = new Vector3(-2.4f + 1.2f * i, -2.7f, 0f);
				c.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				return c;
			}).ToArray();

			// The buttons: each holds its dim on itself.
			var buttons = new[]
			{
				(e.m_buttonHome, e.m_buttonHomeMask, "HomeButton", "BackToHome", "Home", new Vector3(-2.4f, -3.9f, 0f)),
				(e.m_buttonPlay, e.m_buttonPlayMask, "RetryButton", "Restart", "Retry", new Vector3(-0.8f, -3.9f, 0f)),
				(e.m_buttonStore, e.m_buttonStoreMask, "StoreButton", "GoToShop", "Shop", new Vector3(0.8f, -3.9f, 0f)),
				(e.m_buttonVideoAds, e.m_buttonVideoAdsMask, "VideoAdsButton", "VideoAds", "x1.5", new Vector3(2.4f, -3.9f, 0f)),
				(e.m_buttonDetails, e.m_buttonDetailsMask, "DetailsButton", "Details", "?", new Vector3(2.3f, 2f, 0f)),
			};
			var masks = buttons.Select(b =>
			{
				PopButton(e, b.Item1, b.Item3, b.Item4, b.Item6).text = b.Item5;
				UnityEngine.Object.DestroyImmediate(b.Item2.gameObject);
				return Dim(b.Item1);
			}).ToArray();
			e.m_buttonHomeMask = masks[0];
			e.m_buttonPlayMask = masks[1];
			e.m_buttonStoreMask = masks[2];
			e.m_buttonVideoAdsMask = masks[3];
			e.m_buttonDetailsMask = masks[4];

			// The new cards' badge on the shop button, which leads to the shop's card packs.
			UnityEngine.Object.DestroyImmediate(e.m_shopBadge.gameObject);
			e.m_shopBadge = Part<PowerCardBadgeManager>("ShopBadge", e.m_buttonStore.transform, new Vector3(0.4f, 0.3f, -0.1f), b =>
			{
				b.m_selection = ShopSelectionPage.UTILITY;
				b.m_badgeObj = Part<tk2dSprite>("Badge", b.transform, Vector3.zero, s => s.SetSprite("ui_badge_new")).gameObject;
				b.m_badgeText = Say(Part<tk2dTextMesh>("Count", b.m_badgeObj.transform, Vector3.zero, t => { }), 0f);
				b.m_badgeObj.SetActive(false);
			});
		}

		// Moves a part to its layer at x, y.
		static Transform At(Component c, Transform layer, float x, float y) { return At(c.gameObject, layer, x, y).transform; }
		static GameObject At(GameObject go, Transform layer, float x, float y)
		{
			go.transform.SetParent(layer, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		static tk2dUIDimItem Dim(tk2dUIItem item)
		{
			tk2dUIDimItem dim = item.gameObject.AddComponent<tk2dUIDimItem>();
			dim.uiItem = item;
			dim.onDownScale = new Color(0.6f, 0.6f, 0.6f);
			return dim;
		}

		// A fish's card: its frame, the fish, its rarity's tag, its kills and the "new" tag; in the row's
		// units.
		static FishCard FishCardPrefab()
		{
			FishCard c = Blanks.Prefab<FishCard>("FishCard");
			c.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_fish_card");
			c.m_fishSprite.transform.localPosition = new Vector3(0f, 0.3f, -0.1f);
			c.m_rarityTag.transform.localPosition = new Vector3(-1.1f, 1.4f, -0.2f);
			c.m_rarityText.transform.SetParent(c.m_rarityTag.transform, false);
			c.m_killText.transform.localPosition = new Vector3(0f, -1.4f, -0.1f);
			foreach (tk2dTextMesh t in new[] { c.m_rarityText, c.m_killText }) { t.anchor = TextAnchor.MiddleCenter; t.scale = new Vector3(0.6f, 0.6f, 1f); }
			c.m_newTag.AddComponent<tk2dSprite>().SetSprite("ui_tag_new");
			c.m_newTag.transform.localPosition = new Vector3(1.2f, 1.4f, -0.2f);
			return c;
		}

		// The map's collection: the final reward's icon under its lock, the fish found of the map and
		// its bar; a tap shows the reward's info.
		static void EndCollectionButton(EndUICollectionButton b, Transform layer)
		{
			b.name = "EndUICollection";
			At(b, layer, 0f, -1f);
			UnityEngine.Object.DestroyImmediate(b.m_collider.gameObject);
			b.m_collider = b.gameObject.AddComponent<BoxCollider>();
			b.m_collider.size = new Vector3(4f, 0.8f, 1f);
			tk2dUIItem item = b.gameObject.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = b.gameObject;
			item.SendMessageOnClickMethodName = "onFinalCollectionRewardClicked";
			b.m_rewardItems.gameObject.AddComponent<tk2dSprite>();
			b.m_rewardItems.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
			b.m_lock.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_lock");
			b.m_lock.transform.localPosition = new Vector3(-1.5f, 0f, -0.1f);
			b.m_progressBar.SetSprite("ui_collection_bar");
			Say(b.m_textMesh, 0f);
		}

		// Signed in: the player's name and best score on the map; signed out: the sign-in button.
		static void FacebookPanel(FacebookPlayerPanel f, Transform layer)
		{
			f.name = "FacebookPanel";
			At(f, layer, 0f, -1.8f);
			f.m_nameText.transform.SetParent(f.m_playerObj.transform, false);
			f.m_scoreText.transform.SetParent(f.m_playerObj.transform, false);
			Say(f.m_nameText, 0f).transform.localPosition = new Vector3(-1f, 0f, 0f);
			Say(f.m_scoreText, 0f).transform.localPosition = new Vector3(1f, 0f, 0f);
			tk2dUIItem login = f.m_loginButton;
			login.name = "FacebookLoginButton";
			login.sendMessageTarget = f.gameObject;
			login.SendMessageOnClickMethodName = "onLoginClicked";
			login.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_btn_facebook");
			Say(Part<tk2dTextMesh>("Label", login.transform, Vector3.zero, t => { }), 0f, "Facebook");
			login.gameObject.AddComponent<BoxCollider>();
			tk2dUIItemHelper.FixColliderBounds(login);
			UnityEngine.Object.DestroyImmediate(f.m_loginButtonMask.gameObject);
			f.m_loginButtonMask = Dim(login);
		}

		// A level's UI camera, the effects that fly the popups' coins, and the ads' video asked for, as
		// the game's start would.
		static void BuildEndGameLevel()
		{
			var camera = new GameObject("UICamera");
			camera.tag = "tk2dUICamera";
			camera.AddComponent<Camera>().orthographicSize = 4.8f;
			camera.AddComponent<tk2dCamera>();
			camera.AddComponent<tk2dUIManager>();
			Part<EffectSystem>("EffectSystem", null, Vector3.zero, e =>
			{
				e.m_coinFly = Blanks.Prefab<ParticleAnimatorAutoDeactivateDuration>("CoinFly").gameObject;
				e.m_gemFly = Blanks.Prefab<ParticleAnimatorAutoDeactivateDuration>("GemFly").gameObject;
			});
			GoogleAdsAgent.Instance.initVideoAds();
		}
	}
}
