/*
 * Tests check that the effect system reuses ended pooled effects. They call the background layers'
 * update methods directly with chosen values and read back positions and alpha. They also check
 * that switching language swaps the title font, spacing, offsets and logo art when localization
 * runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The effect system's pooled effects, the background layers and the languages' fonts and sprites.</summary>
public class EffectAndLanguageTests : GameTest
{
	static ScreenManager Screen { get { return ScreenManager.Instance; } }

	[Fact]
	public void AnEndedEffectIsHandedOutAgainAndAPlayingOneIsNot()
	{
		var effects = Find<EffectSystem>("EffectSystem");
		Run(0.1f);
		// Effects are placed at z -1, and a second call while the first still plays adds a second
		// child.
		effects.CreateFishDie(new Vector3(1f, 2f, 0f), true, 1);
		GameObject first = effects.transform.GetChild(0).gameObject;
		Assert.Equal(new Vector3(1f, 2f, -1f), first.transform.position);
		effects.CreateFishDie(Vector3.zero, true, 1);
		Assert.Equal(2, effects.transform.childCount);

		Run(2.1f);
		Assert.False(first.activeSelf);
		// The ended first effect is handed out again at the new place, so no third child appears.
		effects.CreateFishDie(new Vector3(3f, 0f, 0f), true, 1);
		Assert.True(first.activeSelf);
		Assert.Equal(3f, first.transform.position.x);
		Assert.Equal(2, effects.transform.childCount);
	}

	[Fact]
	public void ARewardIconFliesAtItsPaceAndGoesJustAfterArriving()
	{
		Run(0.1f);
		float time = EffectSystem.Instance.CreateRewardEffect(Vector3.zero, new Vector3(0f, 40f, 0f), GlobalDefination.MissionRewardType.COIN);
		// The returned 2.2 s matches when the icon goes: it is still there at 2.1 s, at the target
		// with z -48, and gone by 2.3 s.
		Assert.Equal(2.2f, time, 3);
		GameObject coin = GameObject.Find("coinFly(Clone)");
		Run(2.1f);
		Assert.Equal(new Vector3(0f, 40f, -48f), coin.transform.position);
		Assert.True(coin.activeSelf);
		Run(0.2f);
		Assert.False(coin.activeSelf);
		// No icon flies for a life.
		Assert.Equal(0f, EffectSystem.Instance.CreateRewardEffect(Vector3.zero, Vector3.up, GlobalDefination.MissionRewardType.LIFE));
	}

	[Fact]
	public void ACloudDriftsLeftAndComesBackPastTheRightEdgeOnceFullyOff()
	{
		var cloud = Find<CloudControl>("Cloud0");
		Run(0.1f);
		float x = cloud.transform.localPosition.x;
		cloud.updateAnimation(1f);
		float moved = x - cloud.transform.localPosition.x;
		// moved, 0.2 to 0.5 per call, is reused below as the step.
		Assert.InRange(moved, 0.2f, 0.5f);

		// Half of its 2-unit width still shows: it moves on.
		cloud.transform.localPosition = new Vector3(Screen.Left - 0.9f, 3f, 5f);
		cloud.updateAnimation(1f);
		Assert.Equal(Screen.Left - 0.9f - moved, cloud.transform.localPosition.x, 3);
		// After one more step its right edge, Left + 0.1 - moved, is past the left edge, so this
		// call wraps it to Right + 1 and then moves it.
		cloud.updateAnimation(1f);
		Assert.Equal(Screen.Right + 1f - moved, cloud.transform.localPosition.x, 3);
	}

	[Fact]
	public void TheFishLayerScrollsWithThePlayerFadesInAndWrapsAtTheScreenEnds()
	{
		var layer = Find<FishParallaxScrolling>("FishLayer1");
		var sprite = layer.GetComponent<tk2dSprite>();
		Run(0.1f);
		Assert.Equal(0f, sprite.color.a);
		float y = layer.transform.localPosition.y;
		layer.updateFunc(new Vector3(0f, -70f, 0f), 10f);
		// One call lowers y by 12 × smoothDeltaTime and brings alpha from 0 to 0.5.
		Assert.Equal(y - 12f * Time.smoothDeltaTime, layer.transform.localPosition.y, 4);
		Assert.Equal(0.5f, sprite.color.a, 4);

		layer.transform.localPosition = new Vector3(0f, Screen.Bottom - 0.1f, 7f);
		layer.updateFunc(Vector3.zero, 0f);
		// Below the bottom the layer wraps to the top; with -1, from the top it wraps to the
		// bottom, and alpha is kept.
		Assert.Equal(Screen.Top, layer.transform.localPosition.y, 4);
		layer.updateFunc(Vector3.zero, -1f);
		Assert.Equal(Screen.Bottom, layer.transform.localPosition.y, 4);
		Assert.Equal(0.5f, sprite.color.a, 4);
	}

	[Fact]
	public void TheTitleAndLogoTakeTheLanguagesFontAndArtWhenTheSceneLoadsAgain()
	{
		var title = Find<tk2dTextMesh>("TitleText");
		Assert.Equal("TitleFont_EN", title.font.name);
		Assert.Equal(0f, title.Spacing);

		// As the language popup does: the language, then the scene again.
		Language.SwitchLanguage(LanguageCode.KO);
		SceneManager.LoadScene(Player.SceneBuilder.FirstScene);
		Run(0.1f);
		title = Find<tk2dTextMesh>("TitleText");
		Assert.Equal("TitleFont_KO", title.font.name);
		// Korean text gets its own font and 0.1 spacing, and the logo takes the Korean sprite
		// collection.
		Assert.Equal(0.1f, title.Spacing, 4);
		var logo = Find<tk2dSprite>("Logo");
		Assert.Equal("LogoSprites_KO", logo.Collection.name);
		Assert.Equal("ui_logo", logo.CurrentSprite.name);

		// Offsets count from the text's own values however often it is localized.
		Language.SwitchLanguage(LanguageCode.ZH);
		title.GetComponent<tk2dLocalizedFont>().LocalizeAsset();
		title.GetComponent<tk2dLocalizedFont>().LocalizeAsset();
		Assert.Equal("TitleFont_ZH", title.font.name);
		Assert.Equal(new Vector3(48f, 48f, 1f), title.scale);
		Assert.Equal(-170f, title.transform.localPosition.y, 4);

		// An unknown font name gives null.
		Assert.Null(MultiLanguageSetting.Instance.getFontData("NoSuchFont"));
	}
}
