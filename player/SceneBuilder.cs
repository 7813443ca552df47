using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Builds the scenes as Unity would load them (the scenes themselves are not written here): the
	/// objects that carry the game's scripts, with the values the editor would have set. The player and
	/// the tests both start the game through it.
	/// </summary>
	public static partial class SceneBuilder
	{
		public const string FirstScene = "MAIN_MENU";

		/// <summary>A fresh engine with the first scene loaded.</summary>
		public static void Start()
		{
			EngineHost.Reset();
			// The project's own layers (Tags and Layers settings).
			string[] layers = { "Creature", "Obstacle", "Player", "Item", "Wall" };
			layers.CopyTo(LayerMask.LayerNames, 8);
			EngineHost.SceneBuilder = Build;
			EngineHost.LoadFirstScene(FirstScene);
		}

		public static void Build(string scene)
		{
			var camera = new GameObject("MainCamera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			camera.orthographicSize = 4.8f;
			Blanks.Object<ScreenManager>("ScreenManager");
			Blanks.Object<LayerManager>("LayerManager", c =>
			{
				c.m_creature = 1 << LayerMask.NameToLayer("Creature");
				c.m_player = 1 << LayerMask.NameToLayer("Player");
				c.m_obstacleCreature = 1 << LayerMask.NameToLayer("Obstacle");
				c.m_itemCreature = 1 << LayerMask.NameToLayer("Item");
				c.m_wallCreature = 1 << LayerMask.NameToLayer("Wall");
			});

			// The sound systems, kept across scene loads; the mapper's lists as the editor fills them.
			Blanks.Object<AudioMapper>("AudioManager", m =>
			{
				m.m_audioIds = (Audio[])Enum.GetValues(typeof(Audio));
				m.m_audioPaths = AudioPaths(m.m_audioIds);
				m.m_musicIds = (Music[])Enum.GetValues(typeof(Music));
				m.m_musicPaths = AudioPaths(m.m_musicIds);
				m.m_loopAudioIds = (LoopAudio[])Enum.GetValues(typeof(LoopAudio));
				m.m_loopAudioPaths = AudioPaths(m.m_loopAudioIds);
				m.gameObject.AddComponent<AudioManager>();
			});

			// The mask that closes over the screen before a scene change (the black backdrop then covers
			// the load) and opens when the next scene comes; it starts hidden at its smallest.
			Blanks.Object<CameraTransition>("CameraTransition", c =>
			{
				c.m_transitionTransform.SetParent(c.m_transitionObject.transform, false);
				c.m_transitionBigScale = new Vector3(16f, 16f, 1f);
				c.m_blackBg.SetActive(false);
				c.m_transitionObject.SetActive(false);
			}, camera.transform);
			BuildSystems();
			if (BuildParseDemo(scene)) return;
			if (scene == ObmevelHunter.SceneManager.LOADING_SCENE)
			{
				Blanks.Object<SelfRotate>("LoadingIcon", c => c.velocity = 90f);
				return;
			}
			if (BuildGameScene(scene)) return;
			if (BuildShop(scene)) return;
			if (BuildDemoScene(scene)) return;
			if (BuildCollection(scene)) return;

			// The water behind the menu: scrolling textures and a surface that ripples on a tap.
			Blanks.Object<TextureOffsetControl>("WaterBackground", c =>
			{
				c.gameObject.AddComponent<MeshRenderer>();
				c.m_offsetSpeed = new Vector2(0.05f, 0f);
			});
			Blanks.Object<TextureOffsetControlAdvanced>("WaterCaustics", c =>
			{
				c.gameObject.AddComponent<MeshRenderer>();
				c.m_offsetSpeed = new Vector2(0f, 0.1f);
			});
			Blanks.Object<WaterVertexModTest>("WaterSurface", c =>
			{
				var vertices = new List<Vector3>();
				for (int row = 0; row < 2; row++)
					for (int i = 0; i < 9; i++) vertices.Add(new Vector3(i * 0.8f - 3.2f, row, 0f));
				c.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = vertices.ToArray() };
			});
			Blanks.Object<WaterWaveControl>("WaterWave");
			Blanks.Object<ParticleAnimatorIgnoreTimeScale>("Bubbles", c => c.gameObject.AddComponent<ParticleSystem>());
			Blanks.Object<SelfRotate>("LoadingIcon", c => c.velocity = 90f);

			// A burst of sparks that go when their particles end; the holder goes once it is empty.
			Blanks.Object<DestroyObjectAtChildCount>("Fireworks", c =>
			{
				for (int i = 0; i < 2; i++)
					Blanks.Object<ParticleTimeAutoDestruct>("Spark" + i, s => s.GetComponent<ParticleSystem>().duration = 2f, c.transform);
			});
			Blanks.Object<ParticleAnimatorAutoDeactivateDuration>("Flash", c => c.m_time = 3f);

			// A journey goal's row, which slides back into place and ticks its goal when the goal is met.
			Blanks.Object<JourneyInGameTick>("JourneyTick", c =>
			{
				UnityEngine.Object.DestroyImmediate(c.m_myTransform.gameObject);
				c.m_myTransform = c.transform;
				c.transform.localPosition = new Vector3(2f, -3f, 0f);
			});
			BuildMenuUI();
			BuildMenuCards();
			BuildBankWidgets(null);
			BuildEffectsAndLanguages();
			BuildPlayerInfoMenu();
			BuildMenuSettings();

			// --- Texts that tween, and a card's light ---
			// A "tap to continue" that blinks; the end game's score and reward, counting up to the target
			// that the game sets (m_toNumber); the absorber card's light, resting hidden and clear.
			Transform bottom = GameObject.Find("UIAnchorBottom").transform;
			Part<TapToContinueBlink>("TapToContinue", bottom, new Vector3(0f, 100f, 0f), b => Label(b.gameObject, "TAP TO CONTINUE"));
			Transform top = GameObject.Find("UIAnchorTop").transform;
			Part<tk2dTextLongTween>("ScoreText", top, new Vector3(0f, -140f, 0f), t =>
			{
				t.m_textMesh = Label(t.gameObject, "0");
				t.m_tweenScale = true;
			});
			Part<tk2dTextNumberTween>("RewardText", top, new Vector3(0f, -200f, 0f), t => t.m_textMesh = Label(t.gameObject, "0"));
			var light = new GameObject("AbsorberLight");
			light.SetActive(false);
			var absorber = light.AddComponent<CardPassiveAbsorberLight>();
			absorber.m_light = light.AddComponent<tk2dSprite>();
			absorber.m_light.SetSprite(UISprites, "fx_absorber_light");
			absorber.m_light.color = new Color(1f, 1f, 1f, 0f);
		}

		// A centred label of the menu's size on the object.
		static tk2dTextMesh Label(GameObject go, string text)
		{
			var mesh = go.AddComponent<tk2dTextMesh>();
			mesh.anchor = TextAnchor.MiddleCenter;
			mesh.scale = new Vector3(30f, 30f, 1f);
			Util.Settk2dTextMesh(mesh, text);
			return mesh;
		}

		// The UI's sprites (the art itself can't be had here): names and sizes in pixels.
		static tk2dSpriteCollectionData UISprites;

		// The menu's tk2d UI: a pixel camera for the UI, with anchors at the screen's top and bottom
		// edges, the buttons on them, the collection's scroll lists and a shop row.
		static void BuildMenuUI()
		{
			UISprites = EngineHost.CreateAsset("UISprites", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			UISprites.spriteDefinitions = new[]
			{
				Sprite("ui_btn_play", 200, 80), Sprite("ui_icon_hint", 48, 48),
				Sprite("ui_badge_appstore", 120, 40), Sprite("ui_badge_googleplay", 120, 40), Sprite("ui_card_frame", 100, 140),
				Sprite("ui_shop_row", 500, 120), Sprite("ui_btn_buy", 120, 60),
			};

			var uiCamera = new GameObject("UICamera");
			uiCamera.tag = "tk2dUICamera";
			uiCamera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			uiCamera.AddComponent<tk2dCamera>();
			uiCamera.AddComponent<tk2dUIManager>();

			Transform top = Anchor("UIAnchorTop", TextAnchor.UpperCenter);
			Part<tk2dOSToogleSprite>("StoreBadge", top, new Vector3(200f, -60f, 0f), b =>
			{
				b.m_sprite = b.gameObject.AddComponent<tk2dSprite>();
				b.m_sprite.SetSprite(UISprites, "ui_badge_appstore");
				b.m_defaultName = b.m_iosName = "ui_badge_appstore";
				b.m_androidName = "ui_badge_googleplay";
			});

			Transform bottom = Anchor("UIAnchorBottom", TextAnchor.LowerCenter);
			Part<tk2dUIItem>("PlayButton", bottom, new Vector3(0f, 200f, 0f), item =>
			{
				Button(item, "ui_btn_play", "PLAY");
				var dim = item.gameObject.AddComponent<tk2dUIDimItemMobile>();
				dim.uiItem = item;
				dim.onDownScale = new Color(0.6f, 0.6f, 0.6f);
			});
			Part<RotateHint>("HintIcon", bottom, new Vector3(0f, 300f, 0f), h =>
				h.m_sprite = Part<tk2dSprite>("Arrow", h.transform, Vector3.zero, s => s.SetSprite(UISprites, "ui_icon_hint")));

			Part<CollectionScrollContent>("CollectionList", null, Vector3.zero, c => c.m_scrollContentList = new List<tk2dUIScrollableArea>
			{
				ScrollList("CardList", c.transform, 6), ScrollList("RewardList", c.transform, 4),
			});

			// A shop row: tapping the row or its buy button sends the base row's handlers.
			Blanks.Object<ShopListBaseItem>("ShopRow", row =>
			{
				row.transform.localPosition = new Vector3(0f, -100f, 0f);
				row.m_bg.SetSprite(UISprites, "ui_shop_row");
				row.m_bg.dimensions = new Vector2(500f, 120f);
				row.m_itemName.text = "Item";
				row.m_itemSprite.SetSprite(UISprites, "ui_card_frame");
				row.m_priceIcon.SetSprite(UISprites, "ui_badge_googleplay");
				row.m_priceText.text = "0";
				row.m_itemSprite.transform.localPosition = new Vector3(-180f, 0f, 0f);
				row.m_actionButtonObj.transform.localPosition = new Vector3(220f, 0f, 0f);
				row.m_actionButtonText.transform.SetParent(row.m_actionButtonObj.transform, false);
				tk2dUIItem buy = row.m_actionButtonObj.AddComponent<tk2dUIItem>();
				buy.sendMessageTarget = row.gameObject;
				buy.SendMessageOnClickMethodName = "OnButtonActionClicked";
				Button(buy, "ui_btn_buy", "BUY", row.m_actionButtonText);
				tk2dUIItem tapRow = row.gameObject.AddComponent<tk2dUIItem>();
				tapRow.sendMessageTarget = row.gameObject;
				tapRow.SendMessageOnClickMethodName = "OnClickedItem";
				row.gameObject.AddComponent<BoxCollider>();
				tk2dUIItemHelper.FixColliderBounds(tapRow);
			});
		}

		// ---- Effects, background layers and the languages' fonts and sprites ----

		// The effect system with its effect prefabs (assets outside the scene), the clouds and the
		// fish layer that their controllers move, and a text and a sprite that take the current
		// language's font and sprite collection.
		static void BuildEffectsAndLanguages()
		{
			Part<EffectSystem>("EffectSystem", null, Vector3.zero, e =>
			{
				foreach (var f in typeof(EffectSystem).GetFields())
				{
					string name = f.Name.Substring(2);
					if (f.FieldType == typeof(GameObject[])) f.SetValue(e, new[] { Effect(name + "S"), Effect(name + "M"), Effect(name + "L") });
					else if (f.FieldType != typeof(GameObject)) continue;
					// The coin, gem and fuel icons fly for as long as EffectSystem tells them.
					else if (f.Name.EndsWith("Fly") || f.Name == "m_fuelConsumeEffect") f.SetValue(e, Blanks.Prefab<ParticleAnimatorAutoDeactivateDuration>(name).gameObject);
					else f.SetValue(e, Effect(name));
				}
			});

			// The background's art, in world units.
			var backSprites = EngineHost.CreateAsset("BackgroundSprites", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			backSprites.spriteDefinitions = new[] { Sprite("bg_cloud", 2f, 1f), Sprite("bg_fish_school", 6.4f, 3f) };
			Transform clouds = new GameObject("Clouds").transform;
			for (int i = 0; i < 3; i++)
				Part<CloudControl>("Cloud" + i, clouds, new Vector3(-2f + 2f * i, 3.8f - 0.6f * i, 5f), c =>
				{
					c.gameObject.AddComponent<tk2dSprite>().SetSprite(backSprites, "bg_cloud");
					c.m_minSpeed = 0.2f;
					c.m_maxSpeed = 0.5f;
				});
			Transform fish = new GameObject("FishParallax").transform;
			for (int i = 0; i < 2; i++)
				Part<FishParallaxScrolling>("FishLayer" + i, fish, new Vector3(0f, -2f + 4f * i, 6f + i), c =>
				{
					c.gameObject.AddComponent<tk2dSprite>().SetSprite(backSprites, "bg_fish_school");
					c.m_speed = 0.5f + 0.5f * i;
				});

			// Each language's font and logo art (blank placeholders named after the language).
			MultiLanguageAssets[] languages = Array.ConvertAll((LanguageCode[])Enum.GetValues(typeof(LanguageCode)), code => new MultiLanguageAssets
			{
				m_code = code,
				m_fonts = new[] { EngineHost.CreateAsset("TitleFont_" + code, typeof(tk2dFontData)).GetComponent<tk2dFontData>() },
				m_spriteCollections = new[] { EngineHost.CreateAsset("LogoSprites_" + code, typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>() },
			});
			foreach (var l in languages) l.m_spriteCollections[0].spriteDefinitions = new[] { Sprite("ui_logo", 300, 120) };
			Part<MultiLanguageSetting>("MultiLanguageSetting", null, Vector3.zero, m =>
			{
				m.m_fontNames = new[] { "TitleFont" };
				m.m_spriteCollectionNames = new[] { "LogoSprites" };
				m.m_languages = languages;
			});
			Transform top = GameObject.Find("UIAnchorTop").transform;
			Part<tk2dLocalizedFont>("TitleText", top, new Vector3(0f, -160f, 0f), f =>
			{
				f.localizeTarget = f.GetComponent<tk2dTextMesh>();
				f.localizeTarget.text = "TITLE";
				f.localizeTarget.anchor = TextAnchor.MiddleCenter;
				f.localizeTarget.scale = new Vector3(40f, 40f, 1f);
				f.fontName = "TitleFont";
				// Korean glyphs sit a little wider apart, Chinese ones larger and lower.
				f.m_data = new[]
				{
					new tk2dLocalizeTextMeshData { m_lcode = LanguageCode.KO, m_spacing = 0.1f },
					new tk2dLocalizeTextMeshData { m_lcode = LanguageCode.ZH, m_offsetScale = new Vector3(8f, 8f, 0f), m_offsetPos = new Vector3(0f, -10f, 0f) },
				};
			});
			Part<tk2dLocalizedSprite>("Logo", top, new Vector3(0f, -260f, 0f), s =>
			{
				s.localizeTarget = s.gameObject.AddComponent<tk2dSprite>();
				s.localizeTarget.SetSprite(languages[0].m_spriteCollections[0], "ui_logo");
				s.sName = "LogoSprites";
			});
		}

		// An effect's prefab: particles that switch their instance off when they end, so that the
		// spawn system hands it out again.
		static GameObject Effect(string name)
		{
			var p = Blanks.Prefab<ParticleTimeAutoDestruct>(name);
			p.OnlyDeactivate = true;
			p.GetComponent<ParticleSystem>().duration = 2f;
			return p.gameObject;
		}

		// ---- end of effects, background layers and languages ----

		static tk2dSpriteDefinition Sprite(string name, float width, float height) { return new tk2dSpriteDefinition { name = name, size = new Vector2(width, height) }; }

		// An object made as the editor leaves it: the component, its values given by set, then woken.
		static T Part<T>(string name, Transform parent, Vector3 position, System.Action<T> set) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			T c = go.AddComponent<T>();
			set(c);
			go.SetActive(true);
			return c;
		}

		// An anchor that tk2dSetUICamera points at the UI camera when it wakes.
		static Transform Anchor(string name, TextAnchor point)
		{
			return Part<tk2dSetUICamera>(name, null, Vector3.zero, a =>
			{
				a.m_uiCameraTag = "tk2dUICamera";
				a.GetComponent<tk2dCameraAnchor>().AnchorPoint = point;
			}).transform;
		}

		// A button's sprite and label, and the box collider that the editor's helper fits around them.
		static void Button(tk2dUIItem item, string sprite, string label, tk2dTextMesh text = null)
		{
			item.gameObject.AddComponent<tk2dSprite>().SetSprite(UISprites, sprite);
			if (text == null) text = Part<tk2dTextMesh>("Label", item.transform, Vector3.zero, t => { });
			text.anchor = TextAnchor.MiddleCenter;
			text.scale = new Vector3(30f, 30f, 1f);
			text.text = label;
			text.Commit();
			item.gameObject.AddComponent<BoxCollider>();
			tk2dUIItemHelper.FixColliderBounds(item);
		}

		// A list that scrolls a column of cards; the editor gives its visible and content lengths.
		static tk2dUIScrollableArea ScrollList(string name, Transform parent, int cards)
		{
			return Blanks.Object<tk2dUIScrollableArea>(name, a =>
			{
				for (int i = 0; i < cards; i++)
					Part<tk2dSprite>("Card" + i, a.contentContainer.transform, new Vector3(0f, -70f - 140f * i, 0f), s => s.SetSprite(UISprites, "ui_card_frame"));
				a.VisibleAreaLength = 400f;
				a.ContentLength = 140f * cards;
			}, parent);
		}

		// "Audio/sfx_button_click.wav" for Audio.SFX_BUTTON_CLICK.
		static string[] AudioPaths<T>(T[] ids)
		{
			return Array.ConvertAll(ids, id => "Audio/" + id.ToString().ToLowerInvariant() + ".wav");
		}

		/// <summary>What an object shows on screen, for the player's screen print.</summary>
		public static string Shows(GameObject go)
		{
			string ui = ShowsUI(go); if (ui != null) return ui;
			var text = go.GetComponent<tk2dTextMesh>();
			if (text != null) return "\"" + text.FormattedText + "\"" + (text.font != null ? " in " + text.font.name : string.Empty) + (text.color != Color.white ? " tinted " + text.color : string.Empty);
			var sprite = go.GetComponent<tk2dBaseSprite>();
			if (sprite != null && sprite.CurrentSprite != null)
				return "[" + sprite.CurrentSprite.name + "]" + (go.GetComponent<tk2dLocalizedSprite>() != null ? " from " + sprite.Collection.name : string.Empty) + (sprite.color != Color.white ? " tinted " + sprite.color : string.Empty);
			var audio = go.GetComponent<AudioManager>();
			if (audio != null)
				return "music " + (audio.m_bgmOnOff ? "on" : "off") + ", sound " + (audio.m_sfxOnOff ? "on" : "off")
					+ string.Concat(go.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => ", playing " + s.clip.name));
			return ShowsSocial(go);
		}
	}
}
