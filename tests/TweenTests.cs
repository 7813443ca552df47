using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The scripts that tween: the scene-change mask and the journey goal's tick.</summary>
public class TweenTests : GameTest
{
	[Fact]
	public void SceneChangeClosesTheMaskPassesTheLoadingSceneAndOpensTheNext()
	{
		// The first scene opens under a growing mask, which then hides.
		var transition = Find<CameraTransition>("CameraTransition");
		Transform mask = transition.m_transitionTransform;
		Assert.True(transition.m_transitionObject.activeSelf);
		Run(0.35f);
		Assert.Equal(12.25f, mask.localScale.x, 2);
		Run(0.4f);
		Assert.Equal(new Vector3(16f, 16f, 1f), mask.localScale);
		Assert.False(transition.m_transitionObject.activeSelf);

		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CREDIT, true);
		Run(0.35f);
		Assert.Equal(8.5f, mask.localScale.x, 2);
		Assert.Equal("MAIN_MENU", SceneManager.GetActiveScene().name);
		Run(0.4f);
		Assert.True(transition == null);
		Assert.Equal("CREDIT", SceneManager.GetActiveScene().name);
		Assert.Equal(GlobalDefination.GameScene.CREDIT, GameSystem.Instance.CurrentScene);
		Assert.Null(GameObject.Find("WaterBackground"));
		var next = Find<CameraTransition>("CameraTransition");
		Assert.True(next.m_transitionObject.activeSelf);
		Run(1f);
		Assert.False(next.m_transitionObject.activeSelf);
	}

	[Fact]
	public void ClosingWhileTheMaskOpensStopsTheOpeningFromHidingIt()
	{
		var transition = Find<CameraTransition>("CameraTransition");
		Run(0.35f);
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CREDIT, true);
		Run(0.5f);
		Assert.True(transition.m_transitionObject.activeSelf);
		Assert.InRange(transition.m_transitionTransform.localScale.x, 1.1f, 12f);
		Run(0.3f);
		Assert.Equal("CREDIT", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void JourneyTickSlidesItsRowBackAndStampsTheTick()
	{
		var tick = Find<JourneyInGameTick>("JourneyTick");
		tick.setInit();
		Assert.Equal(new Vector3(0f, -3f, 0f), tick.transform.localPosition);
		Assert.False(tick.m_tick.gameObject.activeSelf);

		tick.setTick();
		Run(0.25f);
		// Halfway through its slide the row has come a little way (it eases in), and the tick,
		// shown at 0.2 s, is still shrinking from five times its size.
		Assert.InRange(tick.transform.localPosition.x, 0.2f, 0.35f);
		Assert.True(tick.m_tick.gameObject.activeSelf);
		Assert.InRange(tick.m_tick.localScale.x, 2f, 4.5f);
		Run(0.3f);
		Assert.Equal(new Vector3(2f, -3f, 0f), tick.transform.localPosition);
		Assert.Equal(Vector3.one, tick.m_tick.localScale);
	}
}
