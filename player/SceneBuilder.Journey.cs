using System;
using UnityEngine;

namespace Player
{
	// The journey mode and the player's info bar: the journey system (kept across scene loads); the info bar with the player's level in the menu and
	// in the levels; and in the JOURNEY level its goal panel (sliding in from the top edge), the goal's
	// tick row and the level's best score at the bottom.
	public static partial class SceneBuilder
	{
		static void BuildJourneySystems()
		{
			Blanks.Object<JourneySystem>("JourneySystem");
		}

		// The info bar, tweening up by out to leave; texts of the given size (pixels in the menu, world
		// units in a level).
		static void BuildPlayerInfo(Transform parent, Vector3 position, float out_, float textScale)
		{
			Blanks.Object<PlayerGameInfoUI>("PlayerGameInfo", p =>
			{
				p.m_outOffsetY = out_;
				p.m_content.localPosition = position;
				PlayerLevelToolkit level = p.m_playerLevelToolkit;
				level.name = "PlayerLevel";
				level.transform.SetParent(p.m_content, false);
				foreach (tk2dTextMesh t in new[] { level.m_txtLevel, level.m_txtExp })
					t.scale = new Vector3(textScale, textScale, 1f);
				level.m_txtExp.transform.localPosition = new Vector3(4f * textScale, 0f, 0f);
				level.m_expBar.transform.localPosition = new Vector3(4f * textScale, 0f, 0.1f);
				level.m_expBar.SetSprite("ui_exp_bar");
			}, parent);
		}

		static void BuildPlayerInfoMenu()
		{
			BuildPlayerInfo(GameObject.Find("UIAnchorTop").transform, new Vector3(0f, -30f, 0f), 200f, 30f);
		}

		static void BuildJourneyLevel(GlobalDefination.GameScene level)
		{
			BuildPlayerInfo(null, new Vector3(0f, 4.4f, 0f), 2f, 0.3f);
			if (level != GlobalDefination.GameScene.JOURNEY) return;
			Blanks.Object<JourneyManager>("JourneyManager", m =>
			{
				m.m_gameInfo = Blanks.Object<JourneyInGameInfo>("GoalPanel", GoalPanel, m.transform);
				m.m_passTick = Blanks.Object<JourneyInGameTick>("PassTick", t =>
				{
					t.m_myTransform = t.transform;
					t.transform.localPosition = new Vector3(2.2f, 0f, -0.1f);
					t.m_tick.gameObject.AddComponent<tk2dSprite>().SetSprite("ui_tick");
				}, m.m_gameInfo.m_passType.transform);
				m.m_highScores = Blanks.Object<JourneyHighScores>("BestScore", h =>
				{
					h.transform.localPosition = new Vector3(0f, -3.6f, 0f);
					Say(h.m_txtLvl, 0.4f);
					HighScoreItem item = h.m_highScore;
					Say(item.m_txtScore, 0f);
					Say(item.m_txtWeapon, -0.3f).transform.localPosition = new Vector3(-1.2f, -0.3f, 0f);
					Say(item.m_txtDate, -0.3f).transform.localPosition = new Vector3(1.2f, -0.3f, 0f);
					item.m_cards.transform.localPosition = new Vector3(0f, -0.8f, 0f);
					item.m_cards.m_cards = new tk2dBaseSprite[5];
					for (int i = 0; i < 5; i++)
						item.m_cards.m_cards[i] = Part<tk2dSprite>("Card" + i, item.m_cards.transform, new Vector3(-1.2f + 0.6f * i, 0f, 0f), s => { });
				}, m.transform);
			});
		}

		// The goal panel hangs from the screen's top edge; shown, its content sits 2.4 lower.
		static void GoalPanel(JourneyInGameInfo info)
		{
			info.transform.localPosition = new Vector3(0f, 4.8f, 0f);
			info.m_moveContent.localPosition = new Vector3(0f, -2.4f, -0.01f);
			foreach (Transform part in new[] { info.m_sliceSpriteBg.transform, info.m_currentLevelLabel.transform, info.m_txtScoreRequire.transform, info.m_passType.transform })
				part.SetParent(info.m_moveContent, false);
			info.m_sliceSpriteBg.SetSprite("ui_journey_panel");
			Say(info.m_currentLevelLabel, 0.9f);
			Say(info.m_txtScoreRequire, 0.5f);
			JourneyInGamePassType pass = info.m_passType;
			pass.transform.localPosition = new Vector3(0f, -0.3f, 0f);
			foreach (tk2dSpriteCollectionData blank in new[] { pass.m_fishCollectionData, pass.m_obstacleCollectionData, pass.m_itemCollectionData, pass.m_commonCollectionData })
				UnityEngine.Object.DestroyImmediate(blank.gameObject);
			pass.m_fishCollectionData = Sprites("JourneyFish", Sprite("z1_C_001S", 7.6f, 3f));
			pass.m_obstacleCollectionData = Sprites("JourneyObstacles", Sprite("obstacle_medusa", 2f, 2.4f));
			pass.m_itemCollectionData = Sprites("JourneyItems", Sprite("item_baby_fish", 1.9f, 1f));
			pass.m_commonCollectionData = Sprites("JourneyCommon", Sprite("ui_objective_fish_kill", 1.5f, 1.5f), Sprite("ui_objective_obstacle_kill", 7.6f, 4f));
			pass.m_spriteType.transform.localPosition = new Vector3(-1.6f, 0f, 0f);
			pass.m_comboType.transform.localPosition = new Vector3(-1.6f, 0f, 0f);
			pass.m_comboType.AddComponent<tk2dSprite>().SetSprite("ui_objective_combo");
			Say(pass.m_txtPassLabel, 0.3f);
			Say(pass.m_txtPassName, 0f);
			Say(pass.m_txtPassAmount, -0.3f);
		}

		static tk2dSpriteCollectionData Sprites(string name, params tk2dSpriteDefinition[] sprites)
		{
			var c = EngineHost.CreateAsset(name, typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
			c.spriteDefinitions = sprites;
			return c;
		}
	}
}
