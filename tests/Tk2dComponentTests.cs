/*
 * Tests for the menu's tk2d components and the Util helpers, run against the live menu scene. Find
 * fetches a component by object name, Run advances time, and Blanks.Object spawns a new object
 * after applying its setup lambda. Each test asserts state either straight after a call or after a
 * timed Run.
 */
using Player;
using UnityEngine;
using Xunit;

/// <summary>The menu's tk2d components.</summary>
public class Tk2dComponentTests : GameTest
{
	[Fact]
	public void HintArrowSwingsBetweenItsTwoAngles()
	{
		Transform arrow = Find<RotateHint>("HintIcon").m_sprite.transform;
		// One frame in, the arrow reads 345, which is -15 as an unsigned Euler angle; 0.45 s later
		// it has swung to +15.
		Run(EngineHost.FrameTime);
		Assert.Equal(345f, arrow.localEulerAngles.z, 2);
		Run(0.45f);
		Assert.Equal(15f, arrow.localEulerAngles.z, 2);
	}

	[Fact]
	public void PlayButtonDimsWhileHeldAndComesBackOnUITimeWhilePaused()
	{
		var item = Find<tk2dUIItem>("PlayButton");
		var sprite = item.GetComponent<tk2dSprite>();
		Run(0.1f);
		// With timeScale at zero, game time stops, so the dim and undim below can only complete if
		// the tween runs on UI time.
		Time.timeScale = 0f;
		item.Press();
		Run(0.05f);
		// Midway through the tween, red lies between white (1) and the held gray (0.6).
		Assert.InRange(sprite.color.r, 0.61f, 0.99f);
		Run(0.1f);
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f), sprite.color);
		item.Release();
		Run(0.05f);
		Assert.InRange(sprite.color.r, 0.61f, 0.99f);
		Run(0.1f);
		Assert.Equal(Color.white, sprite.color);
	}

	[Fact]
	public void HeldDimStaysThroughPressesUntilReleased()
	{
		var dim = Blanks.Object<tk2dUIDimItem>("HomeMask", d => d.onDownScale = Color.gray);
		var sprite = dim.GetComponent<tk2dSprite>();
		Run(0.1f);
		dim.setDim();
		// A click after setDim must not lift the dim; only releaseDim does, and it restores white
		// at once without needing a frame.
		dim.uiItem.SimulateClick();
		Run(0.2f);
		Assert.Equal(dim.onDownScale, sprite.color);
		dim.releaseDim();
		Assert.Equal(Color.white, sprite.color);
		dim.uiItem.Press();
		Run(0.2f);
		Assert.Equal(dim.onDownScale, sprite.color);
	}

	[Fact]
	public void EditorHelperFitsCollidersToTheItemsOwnMeshes()
	{
		var row = Find<ShopListBaseItem>("ShopRow");
		var rowBox = row.GetComponent<BoxCollider>();
		// The buy button sticks out on the right, but has its own collider and is left out.
		Assert.Equal(new Vector3(500f, 140f, 1f), rowBox.size);
		Assert.Equal(Vector3.zero, rowBox.center);
		Assert.Equal(new Vector3(120f, 60f, 1f), row.m_actionButtonObj.GetComponent<BoxCollider>().size);

		var item = row.GetComponent<tk2dUIItem>();
		item.editorExtraBounds = new[] { row.m_actionButtonObj.transform };
		tk2dUIItemHelper.FixColliderBounds(item);
		// The row spans -250 to 250 and the button reaches 280, so the union is 530 wide, and its
		// center moves 15, half the 30 overhang.
		Assert.Equal(new Vector3(530f, 140f, 1f), rowBox.size);
		Assert.Equal(new Vector3(15f, 0f, 0f), rowBox.center);
	}

	[Fact]
	public void StoreBadgeTakesTheAndroidSpriteUnlessItHasNone()
	{
		Run(0.1f);
		Assert.Equal("ui_badge_googleplay", Find<tk2dSprite>("StoreBadge").CurrentSprite.name);
		var keeps = Blanks.Object<tk2dOSToogleSprite>("OtherBadge", b => b.m_sprite.SetSprite("ui_badge_appstore"));
		Run(0.1f);
		Assert.Equal("ui_badge_appstore", keeps.m_sprite.CurrentSprite.name);
	}

	[Fact]
	public void UIAnchorsFollowTheTaggedUICameraToTheScreensEdges()
	{
		Run(0.1f);
		Camera ui = GameObject.FindWithTag("tk2dUICamera").GetComponent<Camera>();
		Assert.Same(ui, Find<tk2dCameraAnchor>("UIAnchorTop").AnchorCamera);
		Assert.Equal(new Vector3(0f, 480f, 0f), GameObject.Find("UIAnchorTop").transform.position);
		Assert.Equal(new Vector3(0f, -480f, 0f), GameObject.Find("UIAnchorBottom").transform.position);

		// A tag that matches no camera leaves the anchor with a null camera instead of failing.
		var lost = Blanks.Object<tk2dSetUICamera>("LostAnchor", a => a.m_uiCameraTag = "NoSuchCamera");
		Assert.Null(lost.GetComponent<tk2dCameraAnchor>().AnchorCamera);
	}

	[Fact]
	public void CollectionListsRewindTogether()
	{
		var list = Find<CollectionScrollContent>("CollectionList");
		tk2dUIScrollableArea cards = list.m_scrollContentList[0], rewards = list.m_scrollContentList[1];
		int scrolled = 0;
		cards.OnScroll += a => scrolled++;
		cards.Value = 1f;
		rewards.Value = 0.5f;
		// Value 1 scrolls the cards to their full 440; Value 0.5 moves the rewards to 80, half of
		// a 160 range.
		Assert.Equal(440f, cards.contentContainer.transform.localPosition.y, 3);
		Assert.Equal(80f, rewards.contentContainer.transform.localPosition.y, 3);

		Program.Execute("CollectionList.ResetScrollPosition");
		Assert.Equal(0f, cards.contentContainer.transform.localPosition.y);
		Assert.Equal(0f, rewards.contentContainer.transform.localPosition.y);
		// Only the cards are counted: one event from setting Value, one from the reset.
		Assert.Equal(2, scrolled);
	}

	class SharkRow : ShopListBaseItem
	{
		protected override void Init()
		{
			SetName("Great White Shark");
			SetItemSprite("shop_shark");
			SetDescriptionText("Bites through every shield");
			SetActionButtonText("BUY");
		}
	}

	[Fact]
	public void ShopRowSetsItsLabelsInFullFromInit()
	{
		// With the description label nulled, Init must still set the other labels.
		var row = Blanks.Object<SharkRow>("SharkRow", r => { r.m_itemDesc = null; });
		Run(0.1f);
		Assert.Equal("Great White Shark", row.m_itemName.FormattedText);
		Assert.Equal("shop_shark", row.m_itemSprite.CurrentSprite.name);
		Assert.Equal("BUY", row.m_actionButtonText.text);
	}

	[Fact]
	public void UtilReadsJsonArraysAndShrinksWideSprites()
	{
		Assert.Equal(new[] { 1, 2, 3 }, Util.readData<int>("[1, 2, 3]"));
		// A truncated array returns null rather than throwing.
		Assert.Null(Util.readData<int>("[1, 2"));
		Assert.Equal(-7, Util.decryptInt(Util.encryptInt(-7)));

		var sprite = Find<tk2dSprite>("StoreBadge");
		Assert.Equal(new Vector3(2.8f / 120f, 2.8f / 120f, 1f), Util.FishSpriteScaleRatio(sprite));
		sprite.scale = new Vector3(2f, 1f, 1f);
		// Doubling the x scale doubles the width from 120 to 240, and z reports 0.
		Assert.Equal(new Vector3(240f, 40f, 0f), Util.Gettk2dSpriteSize(sprite.gameObject));
	}

	[Fact]
	public void UtilPicksByWeightHashesAndSizesTexts()
	{
		UnityEngine.Random.InitState(7);
		int[] picks = new int[3];
		// With a fixed seed and weights 1, 0, 3, index 0 lands near a quarter of 4000 and the zero
		// weight is never picked.
		for (int i = 0; i < 4000; i++) picks[Util.Choose(new[] { 1f, 0f, 3f })]++;
		Assert.Equal(0, picks[1]);
		Assert.InRange(picks[0], 850, 1150);
		Assert.Equal(1, Util.Choose(new[] { 0, 2 }));
		Assert.Equal(-1, Util.Choose(new int[0]));

		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Util.getMd5Hash("abc"));
		// The check ignores case, so an uppercase hex digest still matches.
		Assert.True(Util.verifyMd5Hash("abc", "900150983CD24FB0D6963F7D28E17F72"));
		Assert.False(Util.verifyMd5Hash("abd", "900150983cd24fb0d6963f7d28e17f72"));

		var text = Find<tk2dTextMesh>("UIAnchorBottom/PlayButton/Label");
		text.maxChars = 2;
		// maxChars of 2 is smaller than the text, yet the whole string shows, so the helper must
		// grow the limit.
		Util.Settk2dTextMesh(text, "CONTINUE");
		Assert.Equal("CONTINUE", text.FormattedText);
	}
}
