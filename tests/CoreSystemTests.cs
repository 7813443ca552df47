/*
 * The sound tests look at AudioManager's own AudioSources: Playing lists the clips now playing,
 * and ShotLast asks whether any source's last one-shot was a given clip. Switch states and the
 * language are checked again after Restart. The camera-based screen edges and the scene singleton
 * lookup are checked on fresh objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The core systems: sound, texts, the screen's edges and scene singletons.</summary>
public class CoreSystemTests : GameTest
{
	static AudioManager Sound { get { return AudioManager.Instance; } }

	static string[] Playing() { return Sound.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray(); }

	static bool ShotLast(string clip)
	{
		return Sound.GetComponents<AudioSource>().Any(s => s.lastOneShot != null && s.lastOneShot.name == clip);
	}

	[Fact]
	public void SoundSwitchedOffInThePlayerPlaysNothingAndStaysOffNextRun()
	{
		// Music is stopped first, so only effect sounds can show in Playing.
		Sound.StopBGM();
		Sound.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		Assert.True(ShotLast("sfx_button_click"));

		// The player's command line reaches the same toggle.
		Player.Program.Execute("AudioManager.ToggleSFX");
		Sound.PlaySoundEffect(Audio.UI_LEVEL_UP);
		Sound.PlayLoopSound(LoopAudio.SFX_LOOP_TEXT);
		Assert.False(ShotLast("ui_level_up"));
		Assert.Empty(Playing());

		Restart();
		Assert.False(Sound.m_sfxOnOff);
		Assert.True(Sound.m_bgmOnOff);
	}

	[Fact]
	public void LoopsHeldForAPauseOrSwitchedOffSoundPlayOnAfterwards()
	{
		Sound.StopBGM();
		Sound.PlayLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);
		Sound.PlayLoopSound(LoopAudio.SFX_LOOP_TEXT);
		// Only loops still playing are held: the stopped text loop is not resumed, and after
		// StopAllLoopSound nothing is.
		Sound.StopLoopSound(LoopAudio.SFX_LOOP_TEXT);
		Sound.TemporaryStopAllLoopSound();
		Assert.Empty(Playing());
		Sound.ResumeAllLoopSound();
		Assert.Equal(new[] { "sfx_loop_item_elec" }, Playing());

		// Sound off holds the loops; a resume while off plays nothing, switching on plays them.
		Sound.ToggleSFX();
		Sound.ResumeAllLoopSound();
		Assert.Empty(Playing());
		Sound.ToggleSFX();
		Assert.Equal(new[] { "sfx_loop_item_elec" }, Playing());

		Sound.StopAllLoopSound();
		Sound.ResumeAllLoopSound();
		Assert.Empty(Playing());
	}

	[Fact]
	public void MusicSwitchedOffStopsAndResumesAndFadesOutWhilePaused()
	{
		Sound.PlayBGM(Music.BGM_MAIN_MENU);
		Sound.ToggleBGM();
		Assert.Empty(Playing());
		// A track asked for while music is off plays when music is switched back on.
		Sound.PlayBGM(Music.BGM_IN_GAME);
		Assert.Empty(Playing());
		Sound.ToggleBGM();
		Assert.Equal(new[] { "bgm_in_game" }, Playing());

		Time.timeScale = 0f;
		// The 0.6 s fade runs on real time: at 0.3 s the music still plays, and by 0.7 s it has
		// stopped. Toggling afterwards does not restart it.
		Sound.StopBGM(true, 0.6f);
		Run(0.3f);
		Assert.Equal(new[] { "bgm_in_game" }, Playing());
		Run(0.4f);
		Assert.Empty(Playing());
		Sound.ToggleBGM();
		Sound.ToggleBGM();
		Assert.Empty(Playing());
	}

	[Fact]
	public void TextsFollowTheChosenLanguageNextRunAndAMissingKeyAnswersItself()
	{
		Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
		Assert.Equal("ON", Language.Get("UI_ON"));
		Assert.Equal("Sign in", Language.Get("UI_SIGN_IN", "in_game"));

		Language.SwitchLanguage(LanguageCode.KO);
		Restart();
		Assert.Equal(LanguageCode.KO, Language.CurrentLanguage());
		Assert.Equal("켬", Language.Get("UI_ON"));
		Assert.Equal("톱", Language.Get(GlobalDefination.PowerType.SAW.ToString(), "shop"));

		// A missing key or a missing sheet gives back the key itself.
		Assert.Equal("NO_SUCH_KEY", Language.Get("NO_SUCH_KEY"));
		Assert.Equal("UI_ON", Language.Get("UI_ON", "no_such_sheet"));
	}

	[Fact]
	public void ScreenEdgesComeFromTheMainCamera()
	{
		// Reset leaves no scene ScreenManager. Orthographic size 6 gives a height of 12, and width
		// 8 is 12 × the aspect, here 2/3. Top is -10 + 6 = -4 and bottom -16; left is 2 - 4 = -2
		// and right 6.
		EngineHost.Reset();
		var camera = new GameObject("MainCamera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.orthographicSize = 6f;
		camera.transform.position = new Vector3(2f, -10f, -10f);
		var screen = new GameObject("ScreenManager").AddComponent<ScreenManager>();

		Assert.Same(screen, ScreenManager.Instance);
		Assert.Equal(12f, screen.Height, 4);
		Assert.Equal(6f, screen.HalfHeight, 4);
		Assert.Equal(8f, screen.Width, 4);
		Assert.Equal(-4f, screen.Top, 4);
		Assert.Equal(-16f, screen.Bottom, 4);
		Assert.Equal(-2f, screen.Left, 4);
		Assert.Equal(6f, screen.Right, 4);
	}

	[Fact]
	public void SingletonFindsTheSceneInstanceAndDropsALaterCopy()
	{
		var layers = Find<LayerManager>("LayerManager");
		Assert.Same(layers, Singleton<LayerManager>.Instance);
		Assert.Equal(11, layers.ItemLayer);
		// WallCreature is the mask for layer 12, value 4096.
		Assert.Equal(1 << 12, layers.WallCreature.value);

		var copy = new GameObject("LayerManager2").AddComponent<LayerManager>();
		// The later copy is destroyed, and Instance keeps the scene's own.
		Run(0.1f);
		Assert.True(copy == null);
		Assert.Same(layers, LayerManager.Instance);
	}
}
