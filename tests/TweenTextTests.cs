using System.Globalization;
using Player;
using UnityEngine;
using Xunit;

/// <summary>The texts that tween (a blinking prompt, numbers that count up) and the absorber card's light.</summary>
public class TweenTextTests : GameTest
{
	// The numbers are written with the phone's culture; these tests read them in the invariant one.
	public TweenTextTests() { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

	[Fact]
	public void TapToContinueFadesToDimAndBackEveryHalfSecond()
	{
		var text = Find<tk2dTextMesh>("TapToContinue");
		Assert.Equal(1f, text.color.a);
		Run(0.5f);
		Assert.Equal(0.3f, text.color.a, 2);
		Run(0.5f);
		Assert.Equal(1f, text.color.a, 2);
	}

	[Fact]
	public void BlinkRunsWhilePausedStopsWhileHiddenAndRestartsOpaque()
	{
		var text = Find<tk2dTextMesh>("TapToContinue");
		Time.timeScale = 0f;
		Run(0.25f);
		Assert.Equal(0.475f, text.color.a, 3);
		text.gameObject.SetActive(false);
		Run(0.5f);
		Assert.Equal(0.475f, text.color.a, 3);
		text.gameObject.SetActive(true);
		Assert.Equal(1f, text.color.a);
		Run(0.5f);
		Assert.Equal(0.3f, text.color.a, 2);
	}

	[Fact]
	public void ScoreCountsUpInWholeStepsWithOnePopAndEndsOnTheTarget()
	{
		var score = Find<tk2dTextLongTween>("ScoreText");
		Vector3 size = score.m_textMesh.scale;
		Run(0.1f);
		Program.Execute("set ScoreText.m_toNumber 1500");
		Run(EngineHost.FrameTime);
		// 40% of the gap (600), shown one ahead; the first step pops the text to twice its size.
		Assert.Equal("601", score.m_textMesh.text);
		Assert.InRange(score.m_textMesh.scale.x, size.x * 1.9f, size.x * 2f);
		Run(EngineHost.FrameTime);
		Assert.Equal("961", score.m_textMesh.text);
		Run(0.5f);
		Assert.Equal("1,500", score.m_textMesh.text);
		Assert.Equal(size, score.m_textMesh.scale);
	}

	[Fact]
	public void RewardCountsUpToTheWholePartOfItsTarget()
	{
		var reward = Find<tk2dTextNumberTween>("RewardText");
		Program.Execute("set RewardText.m_toNumber 2500.5");
		Run(EngineHost.FrameTime);
		Assert.Equal("1,001", reward.m_textMesh.text);
		Run(1f);
		Assert.Equal("2,500", reward.m_textMesh.text);
	}

	[Fact]
	public void ALowerTargetIsNotCountedDownButCommitShowsIt()
	{
		Program.Execute("set ScoreText.m_toNumber 1500");
		Program.Execute("set RewardText.m_toNumber 80.9");
		Run(1f);
		Program.Execute("set ScoreText.m_toNumber 250");
		Program.Execute("set RewardText.m_toNumber 20");
		Run(1f);
		Assert.Equal("1,500", Find<tk2dTextMesh>("ScoreText").text);
		Assert.Equal("80", Find<tk2dTextMesh>("RewardText").text);
		Program.Execute("ScoreText.Commit");
		Program.Execute("RewardText.Commit");
		Assert.Equal("250", Find<tk2dTextMesh>("ScoreText").text);
		Assert.Equal("20", Find<tk2dTextMesh>("RewardText").text);
	}

	[Fact]
	public void AbsorberLightFadesInHoldsASecondThenFadesOutAndHides()
	{
		Assert.Null(GameObject.Find("AbsorberLight"));
		Program.Execute("call AbsorberLight.setLightOn");
		var light = Find<CardPassiveAbsorberLight>("AbsorberLight");
		Assert.Equal(0f, light.m_light.color.a);
		Run(0.3f);
		Assert.Equal(Color.white, light.m_light.color);
		Run(1.1f);
		Assert.InRange(light.m_light.color.a, 0.1f, 0.9f);
		Run(0.3f);
		Assert.False(light.gameObject.activeSelf);
		Assert.Equal(0f, light.m_light.color.a);
	}

	[Fact]
	public void AbsorberLightStaysLitWhileRetriggeredAndSwitchesAtOnceWithoutFades()
	{
		Program.Execute("call AbsorberLight.setLightOn");
		var light = Find<CardPassiveAbsorberLight>("AbsorberLight");
		// A trigger while lit restarts the one-second hold.
		Run(1f);
		light.setLightOn();
		Run(0.6f);
		Assert.Equal(Color.white, light.m_light.color);
		// A trigger during the fade-out fades back in.
		Run(0.55f);
		Assert.InRange(light.m_light.color.a, 0.1f, 0.9f);
		light.setLightOn();
		Run(0.3f);
		Assert.Equal(Color.white, light.m_light.color);
		// Without the fades it goes out, and comes on, at once.
		light.setLightOff(false);
		Assert.False(light.gameObject.activeSelf);
		Assert.Equal(0f, light.m_light.color.a);
		light.setLightOn(false);
		Assert.True(light.gameObject.activeSelf);
	}
}
