using UnityEngine;

namespace Player
{
	// The game's own systems, kept across scene loads, and the scenes other than the menu: the levels
	// and the credits. The menu's bank widgets are here too.
	public static partial class SceneBuilder
	{
		// In every scene, as a copy of the systems' prefab would be: a later copy destroys itself.
		static void BuildSystems()
		{
			BuildBackend();
			BuildCardSystem();
			Blanks.Object<GameSystem>("GameSystem", g => g.m_uiBlockLayer.SetActive(false));
			Part<PopupSystem>("PopupSystem", null, Vector3.zero, p =>
			{
				BuildPopups(p);
			});
			BuildShopSystems();
			BuildSocial();
			BuildCollectionSystems();
			BuildJourneySystems();
		}

		// The gold, gem and life widgets, with the shop buttons that the gold and gem ones carry.
		static void BuildBankWidgets(Transform parent)
		{
			Blanks.Object<GoldBankToolkit>("GoldBank", g => ShopButton(g.gameObject, "GoToShop"), parent);
			Blanks.Object<GemToolkit>("GemBank", g => ShopButton(g.gameObject, "GoToShop"), parent);
			Blanks.Object<LifeToolkit>("LifeBank", l => l.m_refillEnergyEffect.SetActive(false), parent);
		}

		static void ShopButton(GameObject bank, string message)
		{
			var item = Part<tk2dUIItem>("ShopButton", bank.transform, Vector3.zero, i => i.gameObject.AddComponent<BoxCollider>());
			item.sendMessageTarget = bank;
			item.SendMessageOnClickMethodName = message;
		}

		static bool BuildGameScene(string scene)
		{
			if (scene == GlobalDefination.GameScene.CREDIT.ToString())
			{
				BuildCredits();
				return true;
			}
			GlobalDefination.GameScene level;
			if (!System.Enum.TryParse(scene, out level) || !((int)level <= (int)GlobalDefination.GameScene.BLUEHOLE
				|| level == GlobalDefination.GameScene.JOURNEY || level == GlobalDefination.GameScene.TUTORIAL))
				return false;
			BuildLevel();
			BuildInGameLevel();
			BuildJourneyLevel(level);
			return true;
		}

		// A level: the player's mine and its powers, the depth background, clouds, a wall weapon and a
		// bullet, with the bank widgets on top; LevelControlManager starts the dive.
		static void BuildLevel()
		{
			Blanks.Object<LevelControlManager>("LevelControlManager", l => l.m_maxMeter = 1000f);
			var player = Blanks.Object<PlayerControlSystem>("PlayerControlSystem", p =>
			{
				var mine = Blanks.Object<MineSetup>("Mine", m =>
				{
					m.m_transform = m.transform;
					m.m_burstAnimator.gameObject.SetActive(false);
					m.gameObject.AddComponent<SphereCollider>();
					m.m_collider = m.GetComponent<SphereCollider>();
					m.gameObject.AddComponent<GameObjectIdentity>().Identity = ObjectIdentity.FISHING_HOOK;
				}, p.transform);
				mine.SetBodySprite("mine_body");
				p.m_transform = mine.transform;
				Blanks.Object<MineShieldSetup>("Shield", s => s.m_shieldBreakAnimator.gameObject.SetActive(false), mine.transform);
				Blanks.Object<RotateAround>("Orb", r =>
				{
					r.rotateAroundTarget = mine.gameObject;
					r.velocity = 180f;
					r.transform.localPosition = new Vector3(1f, 0f, 0f);
				}, mine.transform);
			});
			Blanks.Object<PowerSystem>("PowerSystem", p =>
			{
				p.m_minePowerContainer.SetParent(player.m_transform, false);
				p.m_torpedoPowerContainer.SetParent(player.m_transform, false);
				BuildCardPowers(p);
			});
			Blanks.Object<SawSetup>("Saw", s => { s.m_diveSaw.SetActive(false); s.m_floatSaw.SetActive(false); });
			Blanks.Object<CardPassiveBlade>("PassiveBlade", b => { b.m_diveOffset = new Vector3(0f, -0.5f, 0f); b.m_floatOffset = new Vector3(0f, 0.5f, 0f); });
			Blanks.Object<PowerBase>("Weapon");

			Blanks.Object<BackgroundColorControl>("Background", b =>
			{
				b.m_bgColors = new[] { new Color(0.2f, 0.6f, 0.9f), new Color(0.1f, 0.3f, 0.6f), new Color(0.02f, 0.05f, 0.2f) };
				b.m_darkGradientBackground.gameObject.SetActive(false);
				var fish = Blanks.Object<FishParallaxScrolling>("ParallaxFish", f => { f.m_speed = 0.5f; f.gameObject.AddComponent<tk2dSprite>(); }, b.m_fishParallaxBackground.transform);
				b.m_fishParallaxBackground.m_fishParallaxs = new[] { fish };
			});
			Blanks.Object<CloudController>("Clouds", c =>
			{
				c.transform.localPosition = new Vector3(0f, 3f, 0f);
				c.m_clouds = new[]
				{
					Blanks.Object<CloudControl>("Cloud0", cl => { cl.m_minSpeed = cl.m_maxSpeed = 0.5f; cl.gameObject.AddComponent<tk2dSprite>(); }, c.transform),
					Blanks.Object<CloudControl>("Cloud1", cl => { cl.m_minSpeed = cl.m_maxSpeed = 0.8f; cl.gameObject.AddComponent<tk2dSprite>(); }, c.transform),
				};
			});

			Blanks.Object<WallWeaponBehaviour>("WallWeapon", w => w.gameObject.AddComponent<BoxCollider>().isTrigger = true);
			var boundary = new GameObject("BulletBoundary");
			boundary.tag = CameraCollider.m_cameraBulletBoundary;
			boundary.AddComponent<BoxCollider>();
			Blanks.Object<Bullet>("Bullet", b =>
			{
				b.velocity = 0.05f;
				b.gameObject.AddComponent<BulletNoOffsetScreen>();
			});
			Blanks.Object<RepeatCoroutine>("RepeatTimer");
			BuildBankWidgets(null);
			BuildEndGameLevel();
		}

		// The credits: a list that scrolls under the top bar, and the way home.
		static void BuildCredits()
		{
			Blanks.Object<CreditManager>("CreditManager", c =>
			{
				c.m_uiCamera.GetComponent<Camera>().orthographicSize = Screen.height / 2f;
				c.m_topUIBg.transform.localPosition = new Vector3(0f, 100f, 0f);
				for (int i = 0; i < 12; i++)
				{
					var line = Part<tk2dTextMesh>("Line" + i, c.m_scrollableArea.contentContainer.transform, new Vector3(0f, -60f * i, 0f), t => { });
					line.scale = new Vector3(30f, 30f, 1f);
					line.text = "Credit " + (i + 1);
					line.Commit();
				}
			});
		}
	}
}
