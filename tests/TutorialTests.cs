/*
 * Exercises the tutorials, typed text and tip trigger on loaded levels. NewTutorial is played on
 * level 0 with clicks and mouse drags; JumpTo and OopsAfterAMiss script a landed jump and a missed
 * one. Tutorial is opened from the pause menu. TypingText and SimpleTutorial are built on fresh
 * objects, with the latter wired up by Prefabless.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : SceneTest
{
	[Fact] // NewTutorial guides the first level
	public void NewTutorialWelcomesTipsSaysOopsOnAnEarlyReleaseAndRetries()
	{
		Play.Level(0);
		NewTutorial t = Play.Any("NewTutorial").GetComponent<NewTutorial>();
		tk2dTextMesh center = t.centerTip.GetComponentInChildren<tk2dTextMesh>();
		// The welcome tip shows while node control is off. A click on cols[3] dismisses it, turns
		// control on and brings up the first tip.
		Assert.True(t.centerTip.active);
		Assert.False(NodeControl.instance.enabled);
		Play.Click(t.cols[3].gameObject);
		Contacts.Run(0.5f);
		Assert.True(NodeControl.instance.enabled);
		Assert.False(t.centerTip.active);
		Assert.StartsWith("Hold your finger here and \npush", t.sprText.text);

		Node node0 = Play.Node("Node1");
		// A click is a press with an instant release on the node. The tutorial answers it with
		// Oops and the touch tip, and cols[3] dismisses them again.
		Play.Click(node0.gameObject);
		Contacts.Run(0.1f);
		Assert.Equal("Oops! Please try again!", center.text);
		Assert.True(t.touchTip.active);
		Play.Click(t.cols[3].gameObject);
		Contacts.Run(0.5f);
		Assert.False(t.centerTip.active);

		// Holding the node and moving to cols[0] makes the tutorial ask for a release.
		Vector3 s = Host.ScreenPoint(node0.transform.position), to = Host.ScreenPoint(t.cols[0].transform.position);
		Host.SetMouse(s.x, s.y, true);
		Contacts.Step();
		Host.SetMouse(to.x, to.y, true);
		Contacts.Run(0.5f);
		Assert.Equal("Release your finger.", t.sprText.text);

		// In each step a jump that misses leaves a retry: a new press released early says Oops.
		Ball.instance.rigidbody.isKinematic = true;
		// The ball was frozen before this release, so the kick misses and a retry follows.
		Host.SetMouse(to.x, to.y, false);
		OopsAfterAMiss(t, node0);
		// JumpTo lands the ball on node1 while node0 is held, completing the jump.
		JumpTo(node0, t.node1);
		Program.Drag(t.node1, t.cols[0].transform.position); // step 1 done, on to step 2
		Program.Drag(t.node1, t.cols[0].transform.position);
		OopsAfterAMiss(t, t.node1);
		JumpTo(t.node1, t.node2);
		// After the landing on node2 the obstacle is hidden.
		Assert.False(t.obstacle.active);
		Program.Drag(t.node2, t.cols[0].transform.position);
		OopsAfterAMiss(t, t.node2);
	}

	/// <summary>A press on a node, then the ball landing on another.</summary>
	static void JumpTo(Node pressed, Node target)
	{
		Vector3 s = Host.ScreenPoint(pressed.transform.position);
		Host.SetMouse(s.x, s.y, true);
		Contacts.Step();
		// The ball is moved onto the target between press and release.
		Ball.instance.transform.position = target.transform.position;
		Contacts.Step();
		Host.SetMouse(s.x, s.y, false);
		Contacts.Step();
	}

	static void OopsAfterAMiss(NewTutorial t, Node node)
	{
		// Waits for the miss to pass with no tip up. A click on the node then brings up the Oops
		// tip within one step, and cols[3] dismisses it.
		Contacts.Run(0.5f);
		Assert.False(t.centerTip.active);
		Play.Click(node.gameObject);
		Contacts.Step();
		Assert.True(t.centerTip.active);
		Play.Click(t.cols[3].gameObject);
		Contacts.Run(0.5f);
	}

	[Fact] // Tutorial types seven tips with time frozen; a click finishes or advances; its exit restores the buttons
	public void HelpStartsTheTutorialWhichTypesSevenTipsAndExits()
	{
		Play.Level(1);
		GameUI ui = GameUI.instance;
		// Help spawns Tutorial(Clone), which hides the pause panel, stops time and freezes the
		// ball; typing starts from one letter.
		Play.Click(ui.pauseBtn.gameObject);
		Play.Click(ui.pauseAnim.transform.Find("Help").gameObject);
		Contacts.Step();
		Tutorial tutorial = GameObject.Find("Tutorial(Clone)").GetComponent<Tutorial>();
		Assert.False(ui.pauseAnim.active);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Ball.instance.rigidbody.isKinematic);
		tk2dTextMesh text = tutorial.text.GetComponent<tk2dTextMesh>();
		Assert.Equal("T", text.text);
		Vector3 spot = new Vector3(1.5f, -1.2f, 0);
		// In each round the first click shows the whole tip in capitals and plays the matching
		// anim. The second click moves on to the next tip, typed from one letter again.
		for (int i = 0; i < 7; i++)
		{
			Host.Click(spot);
			Assert.True(tutorial.text.IsShowAll());
			Assert.Equal(tutorial.text.text.ToUpper(), text.text);
			Assert.Equal("anim" + (i + 1), tutorial.anim.playing);
			Host.Click(spot);
			Assert.Equal(1, text.text.Length);
		}
		Assert.StartsWith("You can relaunch", tutorial.text.text);
		// A last click closes the tutorial. Within 1.6 s time runs and the buttons return, and 1.1
		// s later the object is destroyed.
		Host.Click(spot);
		Contacts.Run(1.6f);
		Assert.Equal(1, Time.timeScale);
		Assert.False(tutorial.gameObject.active);
		Assert.True(ui.pauseBtn.enabled && ui.skipBtn.gameObject.active && ui.roamBtn.gameObject.active);
		Assert.False(Ball.instance.rigidbody.isKinematic);
		Contacts.Run(1.1f);
		Assert.False(tutorial);
	}

	[Fact] // TypingText types one character per 1/cps s of real time, even with time frozen; ShowAll finishes and says so
	public void TypingTextKeepsItsPaceAndShowAllFinishes()
	{
		Play.Level(1);
		GameObject go = Scenes.Obj("Typing");
		go.AddComponent<tk2dTextMesh>();
		TypingText typing = go.AddComponent<TypingText>();
		// Time is frozen first, so only real time can drive the typing: one letter appears at once
		// and three after 0.41 s, all in capitals.
		Time.timeScale = 0;
		typing.Typing("abcdef");
		Assert.Equal("A", go.GetComponent<tk2dTextMesh>().text);
		Contacts.Run(0.41f);
		Assert.Equal("ABC", go.GetComponent<tk2dTextMesh>().text);
		// ShowAll completes the text at once, and IsShowAll reports it.
		typing.ShowAll();
		Assert.True(typing.IsShowAll());
		Assert.Equal("ABCDEF", go.GetComponent<tk2dTextMesh>().text);
	}

	[Fact] // SimpleTutorial loops its demo drags
	public void SimpleTutorialLoopsItsDemoDrags()
	{
		Play.Level(1);
		// Three demo nodes sit under a parent at (0, 3), and only the middle one has a Node.
		GameObject nodes = Scenes.Obj("DemoNodes", null, 0, 3);
		Transform[] n = new Transform[3];
		for (int i = 0; i < 3; i++) n[i] = Scenes.Obj("N" + i, nodes).transform;
		n[1].gameObject.AddComponent<Node>();
		Prefabless(out SimpleTutorial tut, n);
		// The tip shows by 0.3 s with the nodes hidden, and the nodes appear by 0.8 s.
		Contacts.Run(0.3f);
		Assert.True(tut.tip.active);
		Assert.False(nodes.active);
		Contacts.Run(0.5f);
		Assert.True(nodes.active);
		float low = 0, high = -10;
		int firstFrame = tut.thumbAnim.anim.clips[0].frames[0].spriteId;
		bool released = false;
		// Over 150 steps of 0.02 s the middle node's lowest and highest x are recorded. A release
		// counts once the thumb is back on its first frame while nodeForce is 3000.
		for (int i = 0; i < 150; i++)
		{
			Contacts.Step();
			low = Mathf.Min(low, n[1].position.x);
			high = Mathf.Max(high, n[1].position.x);
			released |= tut.thumbAnim.spriteId == firstFrame && n[1].GetComponent<Node>().nodeForce == 3000;
		}
		Assert.InRange(low, -4.01f, -3.95f);
		Assert.InRange(high, -3.86f, -3.85f);
		Assert.True(released);
	}

	/// <summary>
	/// Builds the tips and the thumb animation in code. The animation has one clip of three frames,
	/// whose sprite ids come from the names thumb0 to thumb2.
	/// </summary>
	static void Prefabless(out SimpleTutorial tut, Transform[] n)
	{
		GameObject go = Scenes.Obj("SimpleTutorial");
		tut = go.AddComponent<SimpleTutorial>();
		tut.n1 = n[0];
		tut.n2 = n[1];
		tut.n3 = n[2];
		tut.tip = Scenes.Obj("Tip0", go);
		tut.tip1 = Scenes.Obj("Tip1", go);
		tut.tip2 = Scenes.Obj("Tip2", go);
		tut.thumbAnim = Scenes.Obj("Thumb", go).AddComponent<tk2dAnimatedSprite>();
		tut.thumbAnim.anim.clips = new[] { new tk2dSpriteAnimationClip { frames = new tk2dSpriteAnimationFrame[3] } };
		for (int f = 0; f < 3; f++) tut.thumbAnim.anim.clips[0].frames[f] = new tk2dSpriteAnimationFrame { spriteId = tut.thumbAnim.GetSpriteIdByName("thumb" + f) };
	}

	[Fact] // TipTrigger shows its tip once when entered
	public void TipTriggerShowsItsTipOnceWhenEntered()
	{
		Play.Level(1);
		GameObject trigger = Play.Thing("TipZone", 3, 3);
		trigger.AddComponent<TipTrigger>().tipText = "Mind the gap";
		// The zone is entered twice, yet only one Tip(Clone) appears, carrying the given text.
		Host.Trigger(Ball.instance.gameObject, trigger);
		Host.Trigger(Ball.instance.gameObject, trigger);
		Assert.Single(Host.Objects().FindAll(o => o.name == "Tip(Clone)"));
		Assert.Equal("Mind the gap", GameObject.Find("Tip(Clone)").GetComponentInChildren<tk2dTextMesh>().text);
		// Within 3.1 s of the entry adsShown turns true, and the tip is gone by 4.1 s.
		Assert.False(MusicDetector.adsShown);
		Contacts.Run(3.1f);
		Assert.True(MusicDetector.adsShown);
		Contacts.Run(1);
		Assert.False(GameObject.Find("Tip(Clone)"));
	}
}
