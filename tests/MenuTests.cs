/*
 * Walks the front-end scenes: logo and main menu, title, level selection with its pages and
 * purchase popup, and the completion screen. Scenes.Start boots the game, Play.Load switches
 * scenes, and Contacts moves time forward between clicks. LevelSelectShown and Swipe are shared
 * setups. The first returns the level buttons; the second drags the mouse across the level select
 * and waits for it to settle.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact] // main menu
	public void MenuShowsAfterTheLogoOnceSavesSoundAndPlays()
	{
		Scenes.Start();
		// At 1 s the menu is still hidden, and by 4 s it shows at full volume.
		Contacts.Run(1);
		Assert.False(Play.Any("MenuUI").active);
		Contacts.Run(3);
		Assert.True(Play.Any("MenuUI").active);
		Assert.False(Play.Any("NewsBtn").active);
		Assert.Equal(1, AudioListener.volume);

		// The sound button mutes and swaps its sprite. OnGameCenter adds exactly one request to
		// whatever count was there before.
		Play.Click(Play.Any("SoundBtn"));
		Assert.True(AudioManager.instance.mute);
		Assert.Equal("SoundOff", Play.Any("SoundBtn").GetComponent<tk2dSprite>().spriteName);
		int asked = GameCenter.requests;
		Play.Any("MenuUI").SendMessage("OnGameCenter");
		Assert.Equal(asked + 1, GameCenter.requests);

		// Back in the menu the logo does not play again and the saved mute is applied.
		Play.Load(Scenes.Menu);
		Assert.True(Play.Any("MenuUI").active);
		Assert.Equal(0, AudioListener.volume);
		Play.Click(Play.Any("PlayBtn"));
		Contacts.Until(() => Application.loadedLevel == Scenes.LevelSelection);
		Assert.Equal(Scenes.LevelSelection, Application.loadedLevel);
	}

	[Fact] // title screen
	public void TitlePlayLoadsChapterSelection()
	{
		Scenes.Start();
		Play.Load(Scenes.Title);
		Play.Click(Play.Any("Sound"));
		Assert.Equal(Scenes.Title, Application.loadedLevel);
		Play.Click(Play.Any("Play"));
		Assert.Equal(Scenes.ChapterSelection, Application.loadedLevel);
	}

	static LevelButton[] LevelSelectShown()
	{
		Scenes.Start();
		Play.Load(Scenes.LevelSelection);
		return LevelSelect.instance.GetComponentsInChildren<LevelButton>();
	}

	[Fact] // level select
	public void LevelSelectLocksOffersUnlockAndStartsALevel()
	{
		LevelButton[] buttons = LevelSelectShown();
		// There are forty buttons, and with nothing unlocked only the first is open; the star
		// total reads 0/120.
		Assert.Equal(40, buttons.Length);
		Assert.False(buttons[0]._locked);
		Assert.Equal("1", buttons[0].digit.text);
		Assert.True(buttons[1]._locked);
		Assert.Equal("LevelButton4", buttons[1].GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("0/120", LevelSelect.instance.totalStar.text);

		// A locked level opens a priced popup, and Cancel destroys it without any store request.
		Play.Click(buttons[1].gameObject);
		GameObject popup = GameObject.Find("LockedLevelTips(Clone)");
		Assert.Equal("$1.99", popup.transform.Find("OK/Price").GetComponent<tk2dTextMesh>().text);
		Play.Click(popup.transform.Find("Cancel").gameObject);
		Assert.False(popup);
		Assert.Empty(AppStore.requests);

		Play.Click(buttons[1].gameObject);
		// OK sends a single unlockall request, but with no paid answer set nothing unlocks.
		Play.Click(GameObject.Find("LockedLevelTips(Clone)").transform.Find("OK").gameObject);
		Assert.Equal(new[] { "unlockall" }, AppStore.requests);
		Assert.Equal(0, Game.instance.unlockedLevel);

		Play.Click(buttons[0].gameObject);
		Contacts.Until(() => Application.loadedLevel == Scenes.FirstLevel);
		Assert.Equal(0, Game.instance.level);
	}

	[Fact] // arrows, page backgrounds and exit
	public void ArrowsFlipPagesAndBlendBackgroundsAndExitGoesToMenu()
	{
		LevelButton[] buttons = LevelSelectShown();
		// Within 0.1 s the page is 1 and the background is partway through blending to bg1. After
		// 2 s the list has moved to x -4 and button 15 is active.
		Play.Click(Play.Any("ArrowRight"));
		Contacts.Run(0.1f);
		Assert.Equal(1, LevelSelect.instance.curPage);
		Assert.Equal("BgTex/bg1", LevelSelect.instance.bgMat1.GetTexture("_SecondTex").name);
		Assert.InRange(LevelSelect.instance.bgMat1.GetFloat("_Alpha"), 0.01f, 0.99f);
		Contacts.Run(2);
		Assert.Equal(-4, LevelSelect.instance.transform.position.x, 1);
		Assert.True(buttons[15].gameObject.active);
		// ArrowLeft changes page at once, and on page 0 it hides itself.
		Play.Click(Play.Any("ArrowLeft"));
		Assert.Equal(0, LevelSelect.instance.curPage);
		Assert.False(Play.Any("ArrowLeft").active);

		Play.Click(Play.Any("Back"));
		Contacts.Until(() => Application.loadedLevel == Scenes.Menu);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
	}

	/// <summary>
	/// Presses at fromX and moves through every value in xs but the last while held. It releases at
	/// the last value, then waits 1.5 s for the page to settle; y stays 300 throughout.
	/// </summary>
	static void Swipe(float fromX, params float[] xs)
	{
		Host.SetMouse(fromX, 300, true);
		Host.Step(0.02f);
		for (int i = 0; i < xs.Length - 1; i++)
		{
			Host.SetMouse(xs[i], 300, true);
			Host.Step(0.02f);
		}
		Host.SetMouse(xs[xs.Length - 1], 300, false);
		Host.Step(0.02f);
		Contacts.Run(1.5f);
	}

	[Fact] // LevelSelect.calcuPage: a fast flick or a long drag flips one page, a short one snaps back
	public void DragsChooseThePage()
	{
		LevelSelectShown();
		// A 5-pixel drag snaps back to page 0. A held 160-pixel drag flips to 1. A 79-pixel last
		// move flips to 2 although the whole drag is only 80. A 120-pixel drag to the right goes
		// back to page 1, at x -4.
		Swipe(480, 475, 475);
		Assert.Equal(0, LevelSelect.instance.curPage);
		Swipe(480, 400, 320, 320);
		Assert.Equal(1, LevelSelect.instance.curPage);
		Swipe(480, 479, 400);
		Assert.Equal(2, LevelSelect.instance.curPage);
		Swipe(480, 600, 600);
		Assert.Equal(1, LevelSelect.instance.curPage);
		Assert.Equal(-4, LevelSelect.instance.transform.position.x, 1);
	}

	[Fact] // completion scene
	public void CompletionTapFadesToTheLastLevelSelectPage()
	{
		Scenes.Start();
		Play.Load(Scenes.Completion);
		FadeControl.instance.loading = null; // optional, as FadeControl's own checks allow
		// A click on the main camera leaves the completion scene for level select, opened on page
		// 4.
		Play.Click(Play.Any("Main Camera"));
		Contacts.Until(() => Application.loadedLevel == Scenes.LevelSelection);
		Contacts.Run(0.1f);
		Assert.Equal(4, LevelSelect.instance.curPage);
	}
}
