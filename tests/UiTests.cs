/*
 * Drives the in-level buttons of GameUI: pause with its sound, resume and exit; restart from the
 * button and from the pause menu; skip with its purchase prompt; and roam. Clicks go through
 * Play.Click and time through Contacts. PressPauseSkipRoam checks that all three buttons are
 * refused on the tutorial level and during a level change.
 */
using UnityEngine;
using Xunit;

public class UiTests : SceneTest
{
	[Fact] // in-game UI, pause and resume, sound, exit
	public void PauseFreezesAndMutesResumeRestoresAndExitGoesToTheLevelSelect()
	{
		Play.Level(11);
		GameUI ui = GameUI.instance;
		// Pause freezes time, silences audio and hides UISet, and the label shows level index 11
		// as Level 12.
		Play.Click(ui.pauseBtn.gameObject);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(ui.UISet.active);
		Assert.Equal("Level 12", ui.pauseAnim.GetComponent<PauseAnim>().uiLevel.text);
		Play.Click(ui.pauseAnim.transform.Find("Sound").gameObject);
		Assert.Equal("SoundOff", ui.uiSound.spriteName);
		// Resume restarts time, but the volume stays 0 because sound was turned off. The in-game
		// UI returns within 1.1 s.
		Play.Click(ui.pauseAnim.transform.Find("Resume").gameObject);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Contacts.Run(1.1f);
		Assert.True(ui.UISet.active);
		Assert.False(ui.pauseAnim.active);

		Play.Click(ui.pauseBtn.gameObject);
		// Exit restores time and goes to level select, opened on page 1.
		Play.Click(ui.pauseAnim.transform.Find("Exit").gameObject);
		Assert.Equal(1, Time.timeScale);
		Contacts.Until(() => Application.loadedLevel == Scenes.LevelSelection);
		Contacts.Run(0.1f);
		Assert.Equal(1, LevelSelect.instance.curPage);
		// The sound setting was saved: the menu applies it.
		AudioListener.volume = 1;
		Play.Load(Scenes.Menu);
		Contacts.Run(4);
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact] // restart, and restart from the checkpoint
	public void RestartReloadsTheLevelAndCheckpointRestartRespawns()
	{
		Play.Level(1);
		Ball first = Ball.instance;
		// With Checkpoint1 saved, the restart button respawns the ball at (0, 1.3). The camera is
		// off right after the click and on again once the new ball exists.
		Host.Trigger(first.gameObject, Play.Any("Checkpoint1"));
		Play.Click(GameUI.instance.restartBtn.gameObject);
		Assert.False(CameraControl.instance.enabled);
		Contacts.Until(() => Ball.instance != first);
		Assert.False(first);
		Assert.Equal(new Vector3(0, 1.3f, 0), Ball.instance.transform.position);
		Assert.True(CameraControl.instance.enabled);

		Contacts.Run(1.5f);
		Play.Click(GameUI.instance.pauseBtn.gameObject);
		// The pause menu's Restart reloads fully: time resumes, the checkpoint is cleared to -1
		// and the ball starts at (0, 0.15).
		Play.Click(GameUI.instance.pauseAnim.transform.Find("Restart").gameObject);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Game.instance.transitioning);
		Contacts.Until(() => !Game.instance.transitioning);
		Assert.Equal(-1, Game.instance.cpPriority);
		Assert.Equal(new Vector3(0, 0.15f, 0), Ball.instance.transform.position);
	}

	[Fact] // skip, and the purchase prompt when none are left
	public void SkipLoadsTheNextLevelAndWithNoneLeftOffersUnpaidPurchases()
	{
		Play.Level(1);
		// Skipping spends one of the 3 skips, unlocks level 2 and loads it. The counter shows 2
		// after the new scene has run 0.6 s.
		Play.Click(GameUI.instance.skipBtn.gameObject);
		Assert.Equal(2, Game.instance.remainSkips);
		Assert.Equal(2, Game.instance.unlockedLevel);
		Contacts.Until(() => Application.loadedLevel == Scenes.FirstLevel + 2);
		Contacts.Run(0.6f);
		Assert.Equal("2", GameUI.instance.uiSkips.text);

		// With no skips left the prompt freezes time and offers both purchases. Buying a skip
		// without a paid answer closes the prompt and changes nothing but the request list.
		Game.instance.remainSkips = 0;
		Play.Click(GameUI.instance.skipBtn.gameObject);
		GameObject prompt = GameObject.Find("OutOfSkipTips(Clone)");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("$0.99", prompt.transform.Find("skip/Price").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("$1.99", prompt.transform.Find("unlock/Price").GetComponent<tk2dTextMesh>().text);
		Play.Click(prompt.transform.Find("skip").gameObject);
		Assert.False(prompt);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new[] { "skip" }, AppStore.requests);
		Assert.Equal(0, Game.instance.remainSkips);
		Assert.Equal(2, Game.instance.level);

		Play.Click(GameUI.instance.skipBtn.gameObject);
		// Cancel also closes the prompt and restores time.
		Play.Click(GameObject.Find("OutOfSkipTips(Clone)").transform.Find("Cancel").gameObject);
		Assert.False(GameObject.Find("OutOfSkipTips(Clone)"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact] // roam
	public void RoamZoomsOutWithTheOtherButtonsOffAndBack()
	{
		Play.Level(1);
		GameUI ui = GameUI.instance;
		// Roam zooms the camera from 1.4 to 5, freezes time, and turns off pause and node control.
		// It also scales the UI by 5 / 1.4.
		Play.Click(ui.roamBtn.gameObject);
		Assert.True(CameraControl.instance.roam);
		Assert.Equal(5, Camera.main.orthographicSize);
		Assert.Equal(0, Time.timeScale);
		Assert.False(ui.pauseBtn.enabled);
		Assert.False(NodeControl.instance.enabled);
		Assert.Equal(5 / 1.4f, ui.transform.localScale.x, 3);
		// A second press undoes every one of these changes.
		Play.Click(ui.roamBtn.gameObject);
		Contacts.Run(0.1f);
		Assert.False(CameraControl.instance.roam);
		Assert.Equal(1.4f, Camera.main.orthographicSize);
		Assert.Equal(1, Time.timeScale);
		Assert.True(ui.skipBtn.enabled);
		Assert.Equal(1, ui.transform.localScale.x, 3);
	}

	/// <summary>
	/// Clicks pause, skip and roam in turn, then checks that none took effect: time runs, roam is
	/// off, 3 skips remain and the pause panel is hidden.
	/// </summary>
	static void PressPauseSkipRoam()
	{
		GameUI ui = GameUI.instance;
		foreach (tk2dButton b in new[] { ui.pauseBtn, ui.skipBtn, ui.roamBtn }) Play.Click(b.gameObject);
		Assert.Equal(1, Time.timeScale);
		Assert.False(CameraControl.instance.roam);
		Assert.Equal(3, Game.instance.remainSkips);
		Assert.False(ui.pauseAnim.active);
	}

	[Fact] // pause, skip and roam are refused on the tutorial level and during a level change
	public void PauseSkipAndRoamAreRefusedOnTheTutorialLevelAndDuringALevelChange()
	{
		// Level 0 refuses all three, and on level 1 a level change in progress, set by hand,
		// refuses them as well.
		Play.Level(0);
		PressPauseSkipRoam();
		Play.Load(Scenes.FirstLevel + 1);
		Game.instance.transitioning = true;
		PressPauseSkipRoam();
	}
}
