/*
 * Opens popups and unlock screens through PopupSystem, UnlockSystem, PluginAgent and text
 * commands, then taps buttons by object name. The checks cover texts, sprites, callbacks, playing
 * sounds and the order in which queued, following and immediate windows show. Small helpers cast
 * the window OpenPop returns, send tap commands and return their replies, and read playing clips
 * and sprite names. A closed window is checked with == null, which Unity's overloaded equality
 * makes true once the object is destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GlobalDefination;
using Type = PopupSystem.PopupWindowType;

/// <summary>The popups and unlock screens, opened as the game and the player open them.</summary>
public class PopupTests : GameTest
{
	static PopupSystem Pops { get { return PopupSystem.Instance; } }

	/// <summary>
	/// A window of another type fails here with InvalidCastException. By default the popup is
	/// queued and shown directly.
	/// </summary>
	static T Open<T>(Type type, PopInsertType insert = PopInsertType.QUEUE, PopUpMethod method = PopUpMethod.DIRECT) where T : PopupBase
	{
		return (T)Pops.OpenPop(type, insert, method);
	}

	/// <summary>
	/// Returns the command's text reply, for example the refusal when the named object takes no
	/// touch.
	/// </summary>
	static string Tap(string name) { return Player.Program.Execute("tap " + name); }

	static bool Playing(string clip)
	{
		// True only when some AudioSource on the manager is playing a clip of that name.
		return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
	}

	// The sprites of a sprite number, in order.
	static string[] Shown(ComboSpriteNumber n)
	{
		// Sprites come in hierarchy order, so level 12 gives num_1 and then num_2.
		return n.m_mainTransform.GetComponentsInChildren<tk2dSprite>().Select(s => s.CurrentSprite.name).ToArray();
	}

	[Fact]
	public void DialogBoxShowsItsTextsAndItsButtonClosesItAndCallsBack()
	{
		int called = 0;
		// The dialog gets 0.6 s to open. Its body is the localised text for the key, and with one
		// button given, the second stays hidden.
		PluginAgent.Instance.callDialogBox("Oops", Language.Get("POP_MSG_NO_VIDEO"), "OK", () => called++);
		Run(0.6f);
		var dialog = Object.FindObjectOfType<PopupAlertDialog>();
		Assert.Equal("Oops", dialog.m_title.FormattedText);
		Assert.Equal("No video is available right now. Please try again later.", dialog.m_body.FormattedText);
		Assert.Equal("OK", dialog.m_btn1Text.FormattedText);
		Assert.False(dialog.m_btn2.gameObject.activeSelf);

		// The tap runs the callback once. After 0.6 s the dialog is destroyed and no popup is
		// running.
		Tap("DialogButton1");
		Run(0.6f);
		Assert.Equal(1, called);
		Assert.True(dialog == null);
		Assert.False(Pops.IsPopRunning);
	}

	[Fact]
	public void PopupsTakeTheirTurnsAndSlideInWhileTheGameIsPaused()
	{
		// Paused first, so the slide checks below show that popups still move while the game is
		// paused.
		GameSystem.setPause(true);
		var first = Open<PopupRemoveActive>(Type.REMOVE_ACTIVE, PopInsertType.QUEUE, PopUpMethod.MOVE_TOP_CENTER);
		var queued = Open<PopupJourneyEndGate>(Type.JOURNEY_END_GATE, PopInsertType.QUEUE, PopUpMethod.MOVE_TOP_CENTER);
		// RIGHT_AFTER_THIS puts this popup ahead of the queued one, so the closes below show
		// first, then next, then queued.
		var next = Open<PopupUpdateVersion>(Type.UPDATE_VERSION, PopInsertType.RIGHT_AFTER_THIS, PopUpMethod.MOVE_TOP_CENTER);
		Run(0.1f);
		Transform panel = first.m_popMain.transform;
		// At 0.1 s the top-centre slide is partway down, 1 to 10 units up. By 0.55 s it rests at
		// zero.
		Assert.InRange(panel.localPosition.y, 1f, 10f);
		Assert.False(queued.gameObject.activeSelf || next.gameObject.activeSelf);
		Run(0.45f);
		Assert.Equal(Vector3.zero, panel.localPosition);

		// A dialog at once: the popup on screen slides away, and comes back when the dialog closes.
		PluginAgent.Instance.callDialogBox("", "Wait", "OK", null, true);
		Run(1.1f);
		Assert.False(first.gameObject.activeSelf);
		Tap("DialogButton1");
		Run(0.6f);
		Assert.True(first.gameObject.activeSelf);

		// Closing each opens the one right after, then the queue's.
		Tap("NoButton");
		Run(0.6f);
		Assert.True(first == null);
		Assert.True(next.gameObject.activeSelf && !queued.gameObject.activeSelf);
		Tap("NoButton");
		Run(0.6f);
		Assert.True(queued.gameObject.activeSelf);
		Tap("CloseButton");
		Run(0.6f);
		Assert.False(Pops.IsPopRunning || Pops.HasPopStack());
	}

	[Fact]
	public void LanguagePopupSwitchesTheLanguageAndReloadsTheScene()
	{
		// Applying the language in use only closes the popup.
		Player.Program.Execute("PopupSystem.OpenPop LANGUAGES");
		Tap("ApplyButton");
		Assert.Null(Object.FindObjectOfType<PopupSwitchLanguages>());

		Player.Program.Execute("PopupSystem.OpenPop LANGUAGES");
		var pop = Object.FindObjectOfType<PopupSwitchLanguages>();
		// The flag of the language in use refuses the tap and replies with this text.
		Assert.Equal("FlagEN takes no touch now\n", Tap("FlagEN"));
		Tap("FlagKO");
		// The highlight moves onto the tapped flag, 0.1 lower in z, and the old flag's collider is
		// enabled again.
		Assert.Equal(Find<Transform>("FlagKO").position + new Vector3(0f, 0f, -0.1f), pop.m_highlight.position);
		Assert.True(Find<BoxCollider>("FlagEN").enabled);
		// Applying a different language closes the popup and reloads the scene, so after 0.5 s the
		// title uses the Korean font.
		Tap("ApplyButton");
		Run(0.5f);
		Assert.Equal(LanguageCode.KO, Language.CurrentLanguage());
		Assert.Null(Object.FindObjectOfType<PopupSwitchLanguages>());
		Assert.Equal("TitleFont_KO", Find<tk2dTextMesh>("TitleText").font.name);
	}

	[Fact]
	public void InstantUnlockShowsTheLevelAndItemAndItsButtonUnlocks()
	{
		var pop = Open<PopupInstantUnlock>(Type.INSTANT_UNLOCK);
		pop.SetLevelRequiredToUnlock(12);
		pop.SetUnlockItemName(Language.Get("SAW", "shop"));
		pop.SetUnlockPrice("50");
		int unlocked = 0;
		pop.m_onClickInstantUnlockButton = () => unlocked++;
		// The digits pop in one after the other.
		Assert.Equal(new[] { "num_1", "num_2" }, Shown(pop.m_levelNumber));
		// The second digit starts at zero scale and reaches full size by 0.4 s.
		Assert.Equal(Vector3.zero, pop.m_levelNumber.m_mainTransform.GetChild(1).localScale);
		Run(0.4f);
		Assert.Equal(Vector3.one, pop.m_levelNumber.m_mainTransform.GetChild(1).localScale);
		Assert.Equal("Reach this level to unlock Saw.", pop.m_description.FormattedText);
		Assert.Equal("50", pop.m_buttonInstantUnlockText.FormattedText);

		// With no Run, one tap calls the handler once and closes the popup.
		Tap("UnlockButton");
		Assert.Equal(1, unlocked);
		Assert.True(pop == null);
	}

	[Fact]
	public void UpdateVersionOpensTheStoreAndQuitsOrCloses()
	{
		var pop = Open<PopupUpdateVersion>(Type.UPDATE_VERSION);
		pop.setPopUpInfo("New version", "Update now?");
		Assert.Equal("Update now?", pop.m_msg.FormattedText);
		// No closes the popup at once. Yes opens the store page and asks the engine host to quit.
		Tap("NoButton");
		Assert.True(pop == null);

		Open<PopupUpdateVersion>(Type.UPDATE_VERSION);
		Tap("YesButton");
		Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void RemoveActiveReportsTheChoiceAndTheEndGateOpensTheStore()
	{
		var remove = Open<PopupRemoveActive>(Type.REMOVE_ACTIVE);
		bool? answer = null;
		remove.m_OnActionReturned = yes => answer = yes;
		// Yes reports true through m_OnActionReturned and closes the popup in the same tap.
		Tap("YesButton");
		Assert.True(answer);
		Assert.True(remove == null);

		var gate = Open<PopupJourneyEndGate>(Type.JOURNEY_END_GATE);
		// Feedback opens the store page but leaves the gate open. Only Close removes it.
		Tap("FeedbackButton");
		Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
		Tap("CloseButton");
		Assert.True(gate == null);
	}

	[Fact]
	public void TutorialTVTypesItsStoryAsTheMineSinksAndClosesOnlyAfterTheEel()
	{
		var tv = Open<PopupTVUI>(Type.TUTORIAL_TV);
		string story = Language.Get("TUTORIAL_TV_MSG", "in_game");
		// The mine sinks a unit a second; typing starts 3.5 units down.
		Run(3.6f);
		// At 3.6 s typing has begun but not finished, so the text is longer than zero and shorter
		// than the story, with the typing loop and bubble on.
		Assert.InRange(tv.m_storyText.text.Length, 1, story.Length - 1);
		Assert.True(Playing("sfx_loop_text") && tv.m_bubbleAnimator.activeSelf);
		Assert.True(tv.m_eagleWingBulletParentTransform.gameObject.activeSelf);
		Run(0.5f);
		// Half a second more finishes the text and stops the loop. Close is ignored at this point,
		// so the popup stays.
		Assert.Equal(story, tv.m_storyText.FormattedText);
		Assert.False(Playing("sfx_loop_text"));
		Tap("CloseButton");
		Assert.True(tv != null);

		// 1.5 s later the eel shows with its electric loop. Close now destroys the popup and stops
		// that sound.
		Run(1.5f);
		Assert.True(tv.m_eelSprite.gameObject.activeSelf && Playing("sfx_loop_item_elec"));
		Tap("CloseButton");
		Assert.True(tv == null);
		Assert.False(Playing("sfx_loop_item_elec"));
	}

	[Fact]
	public void NotiClaimAddsTheGoldAndShowsIt()
	{
		var pop = Open<PopupNotiClaim>(Type.NOTI_CLAIM);
		// Claiming adds the 250 to the gold bank, closes the popup and opens an UnlockIAP screen
		// with the amount and the coin icon. That screen is gone after 3 s.
		pop.setNotiClaimInfo(250);
		Assert.Equal("Claim 250 gold for coming back!", pop.m_popMsg.FormattedText);
		Tap("ClaimButton");
		Run(0.6f);
		Assert.Equal(250, GameDataManager.GoldEarnBank);
		Assert.True(pop == null);
		var money = Object.FindObjectOfType<UnlockIAP>();
		Assert.Equal("250", money.m_textMesh.FormattedText);
		Assert.Equal(GlobalDefination.UI_COIN_ICON, money.m_icon.CurrentSprite.name);
		Run(3f);
		Assert.True(money == null);
	}

	[Fact]
	public void UnlockScreensTakeTheirTurnsOnRealTimeAndScaleInAndOut()
	{
		Run(0.1f);
		// Paused before anything opens, so every timing below runs while the game is paused.
		GameSystem.setPause(true);
		UnlockSystem unlock = UnlockSystem.Instance;
		int finished = 0;
		unlock.setFinishEvent(() => finished++);
		Player.Program.Execute("UnlockSystem.OpenPop RANK_UP");
		var rank = Object.FindObjectOfType<UnlockRankUp>();
		rank.SetRankNumber(15);
		// The money screen queues behind the rank screen.
		UnlockBase money = unlock.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY);
		Transform panel = rank.m_popMain.transform;
		// Screens scale in from zero to one within 0.6 s.
		Assert.Equal(Vector3.zero, panel.localScale);
		Run(0.6f);
		Assert.Equal(Vector3.one, panel.localScale);
		Assert.Equal(new[] { "num_1", "num_5" }, Shown(rank.m_rankNumber));
		Assert.Equal("Your score bonus is now +150%", rank.m_rankTextMsg.FormattedText);

		// One at once hides the screen on show, which comes back after it, before the queue's.
		UnlockBase ghost = unlock.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_GHOST, PopInsertType.IMMEDIATE);
		Assert.False(rank.gameObject.activeSelf);
		// At 3.45 s the ghost screen is partway through scaling out, and 0.2 s later it is gone.
		// The hidden rank screen then returns ahead of the queued money screen.
		Run(3.45f);
		Assert.InRange(ghost.m_popMain.transform.localScale.x, 0.01f, 0.99f);
		Run(0.2f);
		Assert.True(ghost == null && rank.gameObject.activeSelf && !money.gameObject.activeSelf);
		// Each remaining screen closes within 3.6 s. After the last one the finish event fires
		// once and nothing is left running.
		Run(3.6f);
		Assert.True(rank == null && money.gameObject.activeSelf);
		Run(3.6f);
		Assert.Equal(1, finished);
		Assert.False(unlock.IsPopRunning);
	}

	[Fact]
	public void MasterHunterScreenDressesTheHunterAsAMaster()
	{
		// Reloads the level so the player sprite exists. With the level set to MASTER_HUNTER_LVL,
		// the master hunter screen switches the sprite within 0.6 s.
		GameSystem.Instance.LoadScene(GameScene.CORALBAY);
		Run(0.1f);
		tk2dSprite hunter = PlayerControlSystem.Instance.m_playerChar.m_sprite;
		Assert.Equal("hunter", hunter.CurrentSprite.name);
		GameDataManager.PlayerLevel = MASTER_HUNTER_LVL;
		UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_MASTER_HUNTER);
		Run(0.6f);
		Assert.Equal("hunter_master", hunter.CurrentSprite.name);
	}
}
