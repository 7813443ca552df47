/*
 * Loads the Coral Bay level and checks how its parts behave after each stretch of Run: the dive
 * and float play modes, with the blade and saw moving between the mine and torpedo containers; the
 * background colour and fish parallax, which follow depth; the mine's and shield's sprites and
 * animators; and the timers, orbs and bullets that stop while paused. Some steps go in as text
 * commands through Player.Program.Execute, such as trigger entries that name the other collider.
 */
using UnityEngine;
using Xunit;

/// <summary>A level's components, following the player's play mode and the clock.</summary>
public class LevelTests : GameTest
{
	/// <summary>
	/// Set in the constructor. Six of the tests read it for play mode, position or size changes.
	/// </summary>
	PlayerControlSystem m_player;

	/// <summary>
	/// xUnit builds a new instance for each test, so each test starts from this load. The scene
	/// runs 0.1 s before the player instance is read.
	/// </summary>
	public LevelTests()
	{
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CORALBAY);
		Run(0.1f);
		m_player = PlayerControlSystem.Instance;
	}

	[Fact]
	public void DiveTurnsBackOnAWallWeaponAndTheRoundEndsAtTheTop()
	{
		Assert.Equal(GlobalDefination.PlayerPlayMode.DIVE, m_player.CurrentPlayMode);
		Transform blade = GameObject.Find("PassiveBlade").transform;
		Assert.Same(PowerSystem.Instance.m_minePowerContainer, blade.parent);
		float y = m_player.m_transform.position.y;
		Run(1f);
		// One second of dive sinks the player exactly 3 units. The last argument compares to three
		// decimal places.
		Assert.Equal(y - 3f, m_player.m_transform.position.y, 3);

		// A bullet reaching the wall weapon leaves the mode unchanged. Only a mine turns it to
		// float, and the blade then moves to the torpedo container at local (0, 0.5, 0).
		Player.Program.Execute("WallWeapon.OnTriggerEnter Bullet");
		Assert.Equal(GlobalDefination.PlayerPlayMode.DIVE, m_player.CurrentPlayMode);
		Player.Program.Execute("WallWeapon.OnTriggerEnter Mine");
		Assert.Equal(GlobalDefination.PlayerPlayMode.FLOAT, m_player.CurrentPlayMode);
		Assert.Same(PowerSystem.Instance.m_torpedoPowerContainer, blade.parent);
		Assert.Equal(new Vector3(0f, 0.5f, 0f), blade.localPosition);

		// The clouds hold an update delegate while the round runs. One second of float reaches the
		// top, where y is held at exactly 0, the round finishes and the delegate is cleared.
		var clouds = Find<CloudController>("Clouds");
		Assert.NotNull(clouds.m_update);
		Run(1f);
		Assert.Equal(GlobalDefination.PlayerPlayMode.FINISH, m_player.CurrentPlayMode);
		Assert.Equal(0f, m_player.m_transform.position.y);
		Assert.Null(clouds.m_update);
	}

	[Fact]
	public void DepthBlendsTheBackgroundColoursAndMovesTheFish()
	{
		var background = BackgroundColorControl.Instance;
		Assert.Equal(new Vector2(4f, 4f), background.m_darkGradientBackground.dimensions);
		Transform fish = GameObject.Find("Background/m_fishParallaxBackground/ParallaxFish").transform;
		float fishY = fish.localPosition.y;
		Color top = background.m_myColorGradientBackgroundSprite.color;
		// After two seconds of dive, the gradient's blue is lower than at the start, alpha stays 1
		// and the parallax fish has moved.
		Run(2f);
		Color deeper = background.m_myColorGradientBackgroundSprite.color;
		Assert.True(deeper.b < top.b);
		Assert.Equal(1f, deeper.a);
		Assert.NotEqual(fishY, fish.localPosition.y);

		// Past the last colour the palette wraps: the last blends back into the first.
		GameSystem.setPause(false);
		// These checks come after setPause, so the colour still follows a position set directly
		// while play is paused. At -250 it is an even Lerp of the last and first colours, and at
		// -300 it is exactly the first.
		m_player.m_transform.SetY(-250f);
		Run(0.1f);
		Assert.Equal(Color.Lerp(new Color(0.02f, 0.05f, 0.2f), new Color(0.2f, 0.6f, 0.9f), 0.5f), background.m_myColorGradientBackgroundSprite.color);
		m_player.m_transform.SetY(-300f);
		Run(0.1f);
		Assert.Equal(new Color(0.2f, 0.6f, 0.9f), background.m_myColorGradientBackgroundSprite.color);
	}

	[Fact]
	public void MineSpinsAndScalesByTweensAndPlaysItsBursts()
	{
		var mine = Find<MineSetup>("Mine");
		// The tail sprite is chosen by power level.
		mine.SetTailLevel(GlobalDefination.PowerLevel.LEVEL_3);
		Assert.Equal("mine_tail_3", mine.m_tailSprite.CurrentSprite.name);
		mine.applyRotation(true);
		Run(0.25f);
		Assert.NotEqual(Vector3.zero, mine.transform.localEulerAngles);
		// The scale tween from 1 to 2 over 0.5 s ends within the 0.7 s run, with z left at 1. By
		// then the rotation started above is back at zero.
		mine.SetTweenScale(1f, 2f, 0.5f);
		Run(0.7f);
		Assert.Equal(Vector3.zero, mine.transform.localEulerAngles);
		Assert.Equal(new Vector3(2f, 2f, 1f), mine.transform.localScale);
		Assert.Equal(mine.GetBody.GetBounds().size.x, mine.BodyHalfWidth);

		// The animation name is set first. Stay then shows the burst animator's object, and End
		// hides it.
		mine.setBurstAnimationName("GiantBurst");
		mine.PlayStayBurst();
		Assert.True(mine.m_burstAnimator.gameObject.activeSelf);
		mine.PlayEndBurst();
		Assert.False(mine.m_burstAnimator.gameObject.activeSelf);
	}

	[Fact]
	public void ShieldLosesALayerAHitAndGoesWhenTheLastBreakEnds()
	{
		var shield = Find<MineShieldSetup>("Shield");
		// Each Tanking drops one layer. While a layer is left, the shield stays Tankable, and the
		// break animator's object is already off 0.1 s later.
		shield.SetShieldLayer(2);
		Assert.Equal("effect_shield_lvl2", shield.m_shield.CurrentSprite.name);
		shield.Tanking();
		Assert.True(shield.Tankable);
		Assert.Equal("effect_shield_lvl1", shield.m_shield.CurrentSprite.name);
		Run(0.1f);
		Assert.False(shield.m_shieldBreakAnimator.gameObject.activeSelf);
		Assert.True(shield.gameObject.activeSelf);
		// The last layer hides the shield sprite at once and the whole object 0.1 s later.
		shield.Tanking();
		Assert.False(shield.m_shield.gameObject.activeSelf);
		Run(0.1f);
		Assert.False(shield.gameObject.activeSelf);
	}

	[Fact]
	public void DiveSawTurnsItselfOffButTheFloatSawStays()
	{
		var saw = Find<SawSetup>("Saw");
		var sound = AudioManager.Instance;
		// The dive saw goes under the mine container and plays its loop sound. After 2.1 s both
		// the saw and the sound are off.
		saw.TurnOnSaw(false, false);
		Assert.Same(PowerSystem.Instance.m_minePowerContainer, saw.transform.parent);
		Assert.True(saw.m_diveSaw.activeSelf);
		Assert.Contains(sound.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "sfx_loop_weapon_saw");
		Run(2.1f);
		Assert.False(saw.m_diveSaw.activeSelf);
		Assert.DoesNotContain(sound.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "sfx_loop_weapon_saw");

		// Float then dive leaves the float saw on, under the torpedo container, past the dive
		// saw's 2.1 s.
		saw.TurnOnSaw(true, false);
		saw.TurnOnSaw(false, false);
		Run(2.1f);
		Assert.True(saw.m_floatSaw.activeSelf);
		Assert.Same(PowerSystem.Instance.m_torpedoPowerContainer, saw.transform.parent);

		// A smaller player gets a bigger saw, never smaller than one.
		m_player.m_onSizeChanged(1f, 0.5f, 0.2f);
		Run(0.5f);
		Assert.Equal(new Vector3(2f, 2f, 1f), saw.transform.localScale);
	}

	[Fact]
	public void FloatSawComesBackAfterItIsTurnedOff()
	{
		var saw = Find<SawSetup>("Saw");
		saw.TurnOnSaw(true, false);
		// A TurnOffSaw between two float turn-ons must not keep the second from showing the float
		// saw.
		saw.TurnOffSaw();
		saw.TurnOnSaw(true, false);
		Assert.True(saw.m_floatSaw.activeSelf);
	}

	[Fact]
	public void ABladeThatGoesNoLongerFollowsThePlayMode()
	{
		// The destroyed blade must no longer take play-mode changes, so a switch to float leaves
		// the torpedo container with no children.
		Object.DestroyImmediate(GameObject.Find("PassiveBlade"));
		m_player.setPlayMode(GlobalDefination.PlayerPlayMode.FLOAT);
		Assert.Equal(0, PowerSystem.Instance.m_torpedoPowerContainer.childCount);
	}

	[Fact]
	public void TimedPartsStopWhileThePlayIsPaused()
	{
		var repeat = Find<RepeatCoroutine>("RepeatTimer");
		int calls = 0;
		repeat.m_onCallback = () => calls++;
		// With Init(1f, 0.5f), one call comes within the first 0.6 s and a second only after
		// another unpaused second. The 2 s of pause between them add nothing.
		repeat.Init(1f, 0.5f);
		Run(0.6f);
		Assert.Equal(1, calls);
		Transform orb = GameObject.Find("Orb").transform;
		Transform bullet = GameObject.Find("Bullet").transform;
		Vector3 orbAt = orb.position, bulletAt = bullet.position;

		// While paused, the bullet keeps its position and the orb keeps its offset from the
		// player.
		GameSystem.setPause(false);
		Run(2f);
		Assert.Equal(1, calls);
		Assert.Equal(bulletAt, bullet.position);
		Assert.Equal(orbAt - m_player.m_transform.position, orb.position - m_player.m_transform.position);

		GameSystem.setResume(false);
		Run(1f);
		Assert.Equal(2, calls);
		// After one resumed second, the bullet is 0.05 × 60 = 3 units higher and the orb is 1 unit
		// from the player, at a new offset.
		Assert.Equal(bulletAt.y + 0.05f * 60f, bullet.position.y, 2);
		Assert.Equal(1f, Vector3.Distance(orb.position, m_player.m_transform.position), 2);
		Assert.NotEqual(orbAt - m_player.m_transform.position, orb.position - m_player.m_transform.position);
	}

	[Fact]
	public void BulletHidesAtTheBoundaryOnly()
	{
		// GameObject.Find returns only active objects, so the null after the boundary hit shows
		// the bullet is hidden or gone. A mine hit leaves it active.
		Player.Program.Execute("Bullet.OnTriggerEnter Mine");
		Assert.True(GameObject.Find("Bullet").activeSelf);
		Player.Program.Execute("Bullet.OnTriggerEnter BulletBoundary");
		Assert.Null(GameObject.Find("Bullet"));
	}

	/// <summary>
	/// Counts the OnChangedMode calls a PowerBase receives, to show when a power stops hearing
	/// play-mode changes.
	/// </summary>
	class ModeWatcher : PowerBase
	{
		public int m_changes;
		protected override void OnChangedMode(GlobalDefination.PlayerPlayMode mode, bool burstMode) { m_changes++; }
	}

	[Fact]
	public void PowersFollowThePlayModeUntilTheyGo()
	{
		var power = new GameObject("Power").AddComponent<ModeWatcher>();
		// The run lets the new component start before the mode change. Once it is destroyed, the
		// dive switch must not reach it, so the count stays 1.
		Run(0.1f);
		m_player.setPlayMode(GlobalDefination.PlayerPlayMode.FLOAT);
		Assert.Equal(1, power.m_changes);
		Object.DestroyImmediate(power.gameObject);
		m_player.setPlayMode(GlobalDefination.PlayerPlayMode.DIVE);
		Assert.Equal(1, power.m_changes);
	}
}
