using System;
using System.Linq;
using UnityEngine;
using static GlobalDefination;

namespace Player
{
	// The fish collection: FishManager and the analytics agent, kept across scene loads; the COLLECTION
	// scene, a page per map (rows of the map's fish, the map's final reward, its mission rows); and the
	// unlock screens of weapons and utilities, zones, a zone's completed collection and its final
	// reward's info.
	public static partial class SceneBuilder
	{
		static readonly GameMap[] CollectionMaps = { GameMap.CORALBAY, GameMap.HAZARD, GameMap.FROZEN, GameMap.BLUEHOLE };

		static void BuildCollectionSystems()
		{
			Blanks.Object<FishManager>("FishManager");
			Blanks.Object<GAAgent>("GAAgent");
		}

		static void CollectionUnlocks(UnlockSystem unlock)
		{
			var utilities = EngineHost.CreateAsset("UtilitySprites", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			utilities.spriteDefinitions = Enum.GetNames(typeof(ShopUtility)).Select(u => Sprite("unlock_utility_" + u.ToLowerInvariant(), 2f, 2f)).ToArray();
			unlock.m_unlockWeapon = Popup<UnlockWeapon>("UnlockWeapon", w =>
			{
				w.m_shopUtility = utilities;
				w.m_weaponSprite.transform.localPosition = new Vector3(0f, 0.6f, 0f);
				Say(w.m_weaponName, -0.6f);
			}).gameObject;
			unlock.m_unlockZone = Popup<UnlockZone>("UnlockZone", z =>
			{
				z.m_spriteLogo.transform.localPosition = new Vector3(0f, 0.6f, 0f);
				Say(z.m_zoneName, -0.6f);
			}).gameObject;
			unlock.m_unlockZoneReward = Popup<UnlockZoneComplete>("UnlockZoneComplete", z =>
			{
				z.m_itemPic.gameObject.AddComponent<tk2dSprite>();
				z.m_itemPic.transform.localPosition = new Vector3(0f, 0.8f, 0f);
				Say(z.m_itemTitle, -0.2f);
				Say(z.m_itemDesc, -0.7f).scale = new Vector3(0.2f, 0.2f, 1f);
			}).gameObject;
			// The reward's info stays until it is closed.
			unlock.m_unlockFinalCollectionRewardInfo = Popup<UnlockFinalCollectionInfo>("UnlockFinalCollectionInfo", i =>
			{
				i.m_goForNext = false;
				FinalReward(i.m_info, 0.01f);
				PopButton(i, null, "CloseButton", "CloseThePop", new Vector3(0f, -1.6f, 0f)).text = "Close";
			}).gameObject;
		}

		// A final reward's icon (the power item's animation) over its name, description and state; the
		// shine stays behind the icon while the reward is had. In pixels times unit.
		static void FinalReward(CollectionFinalReward r, float unit)
		{
			r.m_icon.gameObject.AddComponent<tk2dSprite>();
			r.m_icon.transform.localPosition = new Vector3(0f, 100f * unit, 0f);
			r.m_shineEffect.AddComponent<tk2dSprite>().SetSprite("fx_shine");
			r.m_shineEffect.transform.localPosition = new Vector3(0f, 100f * unit, 1f);
			foreach (var (t, y) in new[] { (r.m_titleText, 20f), (r.m_descText, -20f), (r.m_statusText, -60f) })
			{
				t.anchor = TextAnchor.MiddleCenter;
				t.scale = new Vector3(24f * unit, 24f * unit, 1f);
				t.maxChars = 64;
				t.transform.localPosition = new Vector3(0f, y * unit, 0f);
			}
		}

		static bool BuildCollection(string scene)
		{
			if (scene != GameScene.COLLECTION.ToString()) return false;
			var camera = new GameObject("UICamera");
			camera.tag = "tk2dUICamera";
			camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			camera.AddComponent<tk2dCamera>();
			camera.AddComponent<tk2dUIManager>();
			var fishSprites = EngineHost.CreateAsset("FishSprites", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			fishSprites.spriteDefinitions = CollectionMaps.SelectMany(m => FishManager.Instance.getZoneFishData(m).Keys).Select(f => Sprite(f, 120, 80)).ToArray();

			// A page per map, side by side; each scrolls down its fish, reward and missions.
			Part<CollectionScrollContent>("HunterLog", null, Vector3.zero, log => log.m_scrollContentList = CollectionMaps.Select((map, i) =>
				Blanks.Object<tk2dUIScrollableArea>("Collection_" + map, a => CollectionPage(a, map, fishSprites), log.transform)).ToList());

			// The card ("chip") collection: every card in the catalogue, found or not, with its use count.
			Transform chips = new GameObject("Chips").transform;
			chips.localPosition = new Vector3(0f, 300f, 0f);
			CardData[] cards = MonoSingleton<CardSystem>.Instance.getAllCardsInfoInOrder();
			for (int i = 0; i < cards.Length; i++)
				Blanks.Object<CollectionCardItem>(cards[i].id, c => c.transform.localPosition = new Vector3(-250f + 100f * (i % 6), -120f * (i / 6), 0f), chips).setCardInfo(cards[i]);

			return true;
		}

		// A map's page: its name, rows of four fish slots, the final reward, and a mission row for each
		// rarity that has missions, showing the fish to hunt.
		static void CollectionPage(tk2dUIScrollableArea page, GameMap map, tk2dSpriteCollectionData fishSprites)
		{
			int index = Array.IndexOf(CollectionMaps, map);
			page.transform.localPosition = new Vector3(640f * index, 400f, 0f);
			Transform content = page.contentContainer.transform;
			Part<tk2dTextMesh>("Title", content, Vector3.zero, t => { t.anchor = TextAnchor.MiddleCenter; t.scale = new Vector3(36f, 36f, 1f); Util.Settk2dTextMesh(t, Language.Get(map.ToString())); });
			string[] fishes = FishManager.Instance.getZoneFishData(map).Keys.ToArray();
			float y = -100f;
			for (int r = 0; r * 4 < fishes.Length; r++, y -= 160f)
			{
				var row = Blanks.Object<CollectionListRowItem>(map + "_Row" + r, rowItem => rowItem.m_totalCard = Enumerable.Range(0, 4).Select(i =>
					Blanks.Object<CollectionListItem>(r * 4 + i < fishes.Length ? fishes[r * 4 + i] : "Empty" + i, c =>
					{
						c.transform.localPosition = new Vector3(-225f + 150f * i, 0f, 0f);
						c.m_mapId = map;
						c.m_fishName = c.name;
						c.m_sprite.SetSprite(fishSprites, 0);
						c.m_nameText.transform.localPosition = new Vector3(0f, -55f, 0f);
						c.m_killText.transform.localPosition = new Vector3(0f, -80f, 0f);
						foreach (tk2dTextMesh t in new[] { c.m_nameText, c.m_killText }) { t.anchor = TextAnchor.MiddleCenter; t.scale = new Vector3(18f, 18f, 1f); }
					}, rowItem.transform).gameObject).ToList(), content);
				row.transform.localPosition = new Vector3(0f, y, 0f);
				for (int i = fishes.Length - r * 4; i < 4; i++) row.SetCardActiveAt(i, false);
			}
			Blanks.Object<CollectionFinalReward>(map + "_Reward", f =>
			{
				f.m_mapId = map;
				f.transform.localPosition = new Vector3(0f, y - 60f, 0f);
				FinalReward(f, 1f);
			}, content);
			FishRarity[] missions = { FishRarity.RARE, FishRarity.UNIQUE, FishRarity.SPECIAL };
			for (int m = 0; m < missions.Length; m++)
			{
				var row = Blanks.Object<MissionListRowItem>(map + "_" + missions[m], r =>
				{
					r.transform.localPosition = new Vector3(0f, y - 300f - 140f * m, 0f);
					r.m_tagSprite.transform.localPosition = new Vector3(-250f, 30f, 0f);
					r.m_tagText.transform.SetParent(r.m_tagSprite.transform, false);
					r.m_descText.transform.localPosition = new Vector3(0f, 30f, 0f);
					foreach (tk2dTextMesh t in new[] { r.m_tagText, r.m_descText }) { t.anchor = TextAnchor.MiddleCenter; t.scale = new Vector3(20f, 20f, 1f); }
					r.m_totalCard = Enumerable.Range(0, MISSION_FISH_NUMBER).Select(i => Blanks.Object<MissionFishCard>("Fish" + i, c =>
					{
						c.transform.localPosition = new Vector3(-150f + 100f * i, -30f, 0f);
						c.m_fishSprite.SetSprite(fishSprites, "ui_mission_fish_empty");
					}, r.transform)).ToList();
				}, content);
				row.SetRarity(missions[m]);
				row.SetFishSprite(fishSprites, FishManager.Instance.getZoneFishData(map).Values.Where(f => f.type == missions[m]).Select(f => f.sprite_name).Take(MISSION_FISH_NUMBER).ToArray());
			}
			page.VisibleAreaLength = 800f;
			page.ContentLength = 300f - y + 140f * missions.Length;
		}
	}
}
