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
	public static class SceneBuilder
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
			if (scene == ObmevelHunter.SceneManager.LOADING_SCENE)
			{
				Blanks.Object<SelfRotate>("LoadingIcon", c => c.velocity = 90f);
				return;
			}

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
		}

		// "Audio/sfx_button_click.wav" for Audio.SFX_BUTTON_CLICK.
		static string[] AudioPaths<T>(T[] ids)
		{
			return Array.ConvertAll(ids, id => "Audio/" + id.ToString().ToLowerInvariant() + ".wav");
		}

		/// <summary>What an object shows on screen, for the player's screen print.</summary>
		public static string Shows(GameObject go)
		{
			var audio = go.GetComponent<AudioManager>();
			if (audio != null)
				return "music " + (audio.m_bgmOnOff ? "on" : "off") + ", sound " + (audio.m_sfxOnOff ? "on" : "off")
					+ string.Concat(go.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => ", playing " + s.clip.name));
			return string.Empty;
		}
	}
}
