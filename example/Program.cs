// The start: plays the host. It loads scene 0 and runs frames with the input a player would give and
// the contacts the physics engine would report, printing what the game does.
using System;
using UnityEngine;

/// <summary>
/// Drives the game the way a player would. Each step clicks or drags through Host, runs frames with
/// Contacts until a condition holds or a fixed time passes, and prints what it reads back from the
/// game's own objects.
/// </summary>
public static class Program
{
	static void Say(string line) { Console.WriteLine(line); }

	/// <summary>Presses on a node, drags the pointer to a world point for a while, and releases.</summary>
	public static void Drag(Node node, Vector3 to, float hold = 0.4f)
	{
		// The press starts on the node's own screen point, and one frame runs with the button down
		// before the pointer moves.
		Vector3 s = Host.ScreenPoint(node.transform.position);
		Host.SetMouse(s.x, s.y, true);
		Contacts.Step();
		// With a hold of 0.4 and frames of 0.02 s, this runs about 20 frames. The target is
		// projected again on each frame, so the screen point follows the camera if it moves during
		// the drag.
		for (float t = 0; t < hold; t += 0.02f)
		{
			s = Host.ScreenPoint(to);
			Host.SetMouse(s.x, s.y, true);
			Contacts.Step();
		}
		// The release happens where the drag ended, and one more frame lets the game see the
		// button go up.
		Host.SetMouse(s.x, s.y, false);
		Contacts.Step();
	}

	public static GameObject Find(string path)
	{
		// The path splits at the first slash only. "MenuUI/NewsBtn" becomes "MenuUI", looked up by
		// GameObject.Find, and "NewsBtn", looked up below it with transform.Find.
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject go = GameObject.Find(parts[0]);
		return parts.Length == 1 ? go : go.transform.Find(parts[1]).gameObject;
	}

	public static int Main()
	{
		Debug.log = line => Console.WriteLine("  log: " + line);
		Scenes.Start();
		// MenuScene builds MenuUI inactive, so frames run before its state is read.
		Contacts.Run(4);
		Say("Menu shown: " + Find("MenuUI").active + ", sound " + (AudioManager.instance.mute ? "off" : "on") + ", news button shown: " + Find("MenuUI/NewsBtn").active);

		Host.Click(Find("MenuUI/PlayBtn").transform.position);
		// Until stops as soon as the scene index matches or after 2 s. The extra 0.6 s lets the
		// new scene's objects start before anything is read.
		Contacts.Until(() => Application.loadedLevel == Scenes.LevelSelection, 2);
		Contacts.Run(0.6f);
		LevelButton[] buttons = LevelSelect.instance.GetComponentsInChildren<LevelButton>();
		int unlocked = Array.FindAll(buttons, b => !b._locked).Length;
		Say("Level select: " + buttons.Length + " levels, " + unlocked + " unlocked, " + (buttons.Length - unlocked) + " locked; stars " + LevelSelect.instance.totalStar.text + ", score " + LevelSelect.instance.areaScore.text);

		// buttons[1] is the second level. It is expected to be locked, as it is when UnlockedLevel
		// has Game.Awake's default of 0.
		Host.Click(buttons[1].transform.position);
		GameObject popup = GameObject.Find("LockedLevelTips(Clone)");
		Say("Locked level 2 tapped: unlock-all popup at price " + popup.transform.Find("OK/Price").GetComponent<tk2dTextMesh>().text);
		// Scenes.Start set the store to answer unpaid, so purchaseUnlockAllLevels leaves
		// unlockedLevel as it was. Levels count from 0, hence the + 1 when printing.
		Host.Click(popup.transform.Find("OK").position);
		Say("OK: the store was asked for " + string.Join(",", AppStore.requests) + " and answered unpaid; unlocked up to level " + (Game.instance.unlockedLevel + 1) + ", popup open: " + (bool)popup);

		Host.Click(buttons[0].transform.position);
		Contacts.Until(() => Application.loadedLevel == Scenes.FirstLevel, 2);
		Contacts.Run(0.6f);
		// Game.OnLevelWasLoaded sets level to the scene index minus startLevel, so scene 3 prints
		// as level 1.
		Say("Level " + (Game.instance.level + 1) + " loaded (scene " + Application.loadedLevel + "): " + Game.instance.totalStar + " stars, time limit " + Game.instance.totalTime + " s, deadline " + Game.instance.deadline);

		NewTutorial tutorial = GameObject.Find("NewTutorial").GetComponent<NewTutorial>();
		Say("Tutorial welcome shown: " + tutorial.centerTip.active);
		Host.Click(tutorial.cols[3].transform.position);
		Contacts.Run(0.5f);
		Say("Tutorial tip: \"" + tutorial.sprText.text.Replace("\n", "") + "\"");
		Node mid = GameObject.Find("Node1").GetComponent<Node>();
		Vector3 origin = mid.transform.position;
		// A drag of 0.45 down puts Node1 on the tutorial's cols[0], which NewTutorialObject places
		// at y -0.45.
		Drag(mid, origin + new Vector3(0, -0.45f, 0));
		Rigidbody ball = Ball.instance.rigidbody;
		Say("Node1 dragged down and released: ghost left at " + GameObject.Find("GhostNode(Clone)").transform.position + ", ball kicked at " + ball.velocity);
		// cpPriority is reset to -1 on every level load, so a value of 0 or more means a
		// checkpoint was reached.
		Contacts.Until(() => Game.instance.cpPriority >= 0, 1.5f);
		Say("Star counted: " + GameUI.instance.uiStar.text + " of " + Game.instance.totalStar);
		Say("Checkpoint saved: " + Game.instance.GetCheckpointName() + " with " + Game.instance.GetCheckpointStar() + " star(s), tip shown: " + (bool)GameObject.Find("CheckpointTip(Clone)"));
		Contacts.Run(1.5f);
		Say("Ball landed on the rope at " + Ball.instance.transform.position);

		Drag(mid, origin + new Vector3(0.3f, -0.35f, 0));
		Say("Node1 dragged right and released: ball kicked at " + Ball.instance.rigidbody.velocity);
		Ball first = Ball.instance;
		// A destroyed Unity object compares as false, so !first turns true once the exploded ball
		// is gone.
		Contacts.Until(() => !first, 3);
		Say("Ball fell below the deadline and exploded: " + !first);
		// Game.RespawnBall makes the new ball 2 s after the explosion.
		Contacts.Until(() => Ball.instance != first && Ball.instance, 3);
		Contacts.Step();
		Say("Ball respawned at " + Ball.instance.transform.position + " on " + Game.instance.GetCheckpointName() + " with " + GameUI.instance.uiStar.text + " star(s)");
		// RespawnBall keeps the new ball kinematic for 1 s, and Contacts.Land ignores kinematic
		// balls. The 2.5 s covers that wait and the fall onto the rope.
		Contacts.Run(2.5f);
		Say("Ball landed on the rope at " + Ball.instance.transform.position);

		Drag(mid, origin + new Vector3(-0.3f, -0.35f, 0));
		Say("Node1 dragged left and released: ball kicked at " + Ball.instance.rigidbody.velocity);
		Contacts.Until(() => GameObject.Find("LevelClear"), 3);
		LevelClear lc = GameObject.Find("LevelClear").GetComponent<LevelClear>();
		// unlockedLevel counts from 0, so 1 means the second level.
		Say("Victory link touched at " + Ball.instance.transform.position + ": level 2 unlocked: " + (Game.instance.unlockedLevel == 1));
		Contacts.Run(8);
		Say("Results: stars " + lc.stStar.text + ", hurts " + lc.stHurt.text + ", time " + lc.stTime.text + ", score " + lc.stScore.text + ", rank " + lc.rankText.spriteName + ", new high score: " + lc.highScore.active);

		Host.Click(lc.continueButton.transform.position);
		Contacts.Until(() => Application.loadedLevel == Scenes.FirstLevel + 1, 2);
		Contacts.Run(0.6f);
		Say("Continue: level " + (Game.instance.level + 1) + " loaded (scene " + Application.loadedLevel + ")");
		Say(Host.Errors().Count + " script errors");
		// The exit code is 0 only when Host recorded no script errors.
		return Host.Errors().Count == 0 ? 0 : 1;
	}
}
