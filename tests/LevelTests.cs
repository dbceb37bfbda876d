/*
 * Drives single levels with the Play, Host and Contacts helpers and checks both what the player
 * sees and what Game keeps. Each test loads a level with Play.Level, which boots the game and
 * loads Scenes.FirstLevel plus the level index. It then feeds drags, touches, triggers and
 * collisions, and moves time forward with Contacts. Stars and Victory are shared setups. Victory
 * touches the ball to LinkNode3Node4 and returns the LevelClear results panel it brings up.
 */
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
	/// <summary>
	/// Gathers the Star component of every object Host.Objects returns, inactive ones included, so
	/// a test can pick out whichever star is still active.
	/// </summary>
	static Star[] Stars() { return Host.Objects().FindAll(o => o.GetComponent<Star>()).ConvertAll(o => o.GetComponent<Star>()).ToArray(); }

	[Fact] // play a level
	public void DraggedNodeKicksTheBallStarsCountOnceAndTheBallRespawnsOnTheCheckpoint()
	{
		Play.Level(1);
		Assert.Equal(3, Game.instance.totalStar);
		Assert.Equal(60, Game.instance.totalTime);
		Assert.Equal(-3, Game.instance.deadline);
		Node mid = Play.Node("Node1");
		// Node1 is pulled 0.45 down, and on release the kick sends the ball upward faster than 5
		// units per second.
		Program.Drag(mid, mid.transform.position + new Vector3(0, -0.45f, 0));
		Assert.True(Ball.instance.rigidbody.velocity.y > 5);
		// The drag spawns a ghost at the origin; its tk2dSprite count less one is asserted, so it
		// holds three sprites in all.
		GameObject ghost = GameObject.Find("GhostNode(Clone)");
		Assert.Equal(Vector3.zero, ghost.transform.position);
		Assert.Equal(2, ghost.GetComponentsInChildren<tk2dSprite>().Length - 1);
		// cpPriority stays -1 until a checkpoint is saved, so reaching 0 or more means the ball
		// has reached Checkpoint1, with one star gathered on the way.
		Contacts.Until(() => Game.instance.cpPriority >= 0);
		Assert.Equal("1", GameUI.instance.uiStar.text);
		Assert.Equal("Checkpoint1", Game.instance.GetCheckpointName());
		Assert.True(GameObject.Find("CheckpointTip(Clone)"));
		// Two seconds later the ghost has been destroyed.
		Contacts.Run(2);
		Assert.False(ghost);

		// before is the star taken before the checkpoint; after is a still-active star, touched
		// twice to show that it counts only once.
		Star before = Star.usedStars[0], after = System.Array.Find(Stars(), s => s.gameObject.active);
		GameObject ball = Ball.instance.gameObject;
		Host.Trigger(ball, after.gameObject);
		Host.Trigger(ball, after.gameObject);
		Assert.Equal("2", GameUI.instance.uiStar.text);
		// Placing the ball at y -3.5 destroys it on the next step. The new ball appears frozen at
		// the checkpoint and the count falls back to 1: the star taken after the checkpoint
		// returns, while the one taken before stays gone.
		ball.transform.position = new Vector3(0, -3.5f, 0);
		Contacts.Step();
		Assert.False(ball);
		Contacts.Until(() => Ball.instance && Ball.instance.gameObject != ball);
		Assert.Equal(new Vector3(0, 1.3f, 0), Ball.instance.transform.position);
		Assert.True(Ball.instance.rigidbody.isKinematic);
		Assert.Equal("1", GameUI.instance.uiStar.text);
		Assert.True(after.gameObject.active);
		Assert.False(before.gameObject.active);
		// The respawned ball is unfrozen within 1.1 s.
		Contacts.Run(1.1f);
		Assert.False(Ball.instance.rigidbody.isKinematic);
	}

	[Fact] // a node follows a touch as it follows the mouse, and kicks the ball on release
	public void ANodeFollowsATouchAndKicksOnRelease()
	{
		Play.Level(1);
		Node mid = Play.Node("Node1");
		// Touches use screen points, so the finger starts on the node's projected position.
		Vector3 s = Host.ScreenPoint(mid.transform.position), to = s;
		Host.SetTouches(new Touch { fingerId = 1, position = s, phase = TouchPhase.Began });
		Contacts.Step();
		// Twenty Moved frames aim at the world point 0.45 below the origin, the same pull as the
		// mouse drag, which gives the node frames to reach it.
		for (int i = 0; i < 20; i++)
		{
			to = Host.ScreenPoint(new Vector3(0, -0.45f, 0));
			Host.SetTouches(new Touch { fingerId = 1, position = to, phase = TouchPhase.Moved });
			Contacts.Step();
		}
		Assert.InRange(mid.transform.position.y, -0.5f, -0.4f);
		Host.SetTouches(new Touch { fingerId = 1, position = to, phase = TouchPhase.Ended });
		Contacts.Step();
		// Clearing the touches after the Ended frame leaves later steps with no finger down.
		Host.SetTouches();
		Assert.True(Ball.instance.rigidbody.velocity.y > 5);
	}

	[Fact] // Node: the drag stays within maxTranslation and the kick never pulls the ball toward the node
	public void DragIsClampedAndTheKickOnlyPushesAway()
	{
		Play.Level(1);
		Node mid = Play.Node("Node1");
		// far asks for an offset of about 2.8 units from o, yet after a second of dragging the
		// node sits only 0.5 from where it started.
		Vector3 o = mid.transform.position, s = Host.ScreenPoint(o), far = Host.ScreenPoint(o + new Vector3(2, -2, 0));
		Host.SetMouse(s.x, s.y, true);
		Contacts.Step();
		Host.SetMouse(far.x, far.y, true);
		Contacts.Run(1);
		Assert.Equal(0.5f, Vector3.Distance(mid.transform.position, o), 2);
		Rigidbody ball = Ball.instance.rigidbody;
		// The ball is moved while kinematic and then left still, 0.2 below the dragged node. One
		// 0.02 s step after release it is still slower than 0.5, so the release gave it no pull.
		ball.isKinematic = true;
		ball.position = mid.transform.position + new Vector3(0, -0.2f, 0);
		ball.isKinematic = false;
		ball.velocity = Vector3.zero;
		Host.SetMouse(far.x, far.y, false);
		Host.Step(0.02f);
		Assert.True(ball.velocity.magnitude < 0.5f);
	}

	[Fact] // Ball: an enemy hurts once per flash and knocks back; hp 0 explodes and, with no checkpoint, the level restarts
	public void EnemiesHurtWithAFlashLockAndHpZeroRestartsTheLevel()
	{
		Play.Level(1);
		Ball ball = Ball.instance;
		// The enemy is a trigger tagged Enemy, 2 units below the origin.
		GameObject enemy = Play.Thing("Enemy", 0, -2, "Enemy");
		Host.Trigger(ball.gameObject, enemy);
		// One hit takes hp from 3 to 2, swaps the bird sprite and the HP icon, flashes the ball
		// red and knocks it upward.
		Assert.Equal(2, ball.hp);
		Assert.Equal("bird20", ball.spr.spriteName);
		Assert.Equal("hp02", GameUI.instance.uiHP[2].spriteName);
		Assert.Equal(Color.red, ball.spr.color);
		Assert.True(ball.rigidbody.velocity.y > 4);
		// Freezing the ball keeps it in place through the waits, so only enemy contacts change hp;
		// a contact during the red flash is ignored.
		ball.rigidbody.isKinematic = true;
		Host.Trigger(ball.gameObject, enemy);
		Assert.Equal(2, ball.hp);
		// The flash ends within 0.9 s, and contacts hurt again after it.
		Contacts.Run(0.9f);
		Assert.Equal(Color.white, ball.spr.color);
		Host.Trigger(ball.gameObject, enemy);
		Assert.Equal(1, ball.hp);
		Contacts.Run(0.9f);
		// This hit brings hp to 0, and after one step the ball is gone. With no checkpoint saved,
		// Scenes.FirstLevel + 1 reloads with a full hp of 3.
		Host.Trigger(ball.gameObject, enemy);
		Contacts.Step();
		Assert.False(ball);
		Assert.True(Game.instance.transitioning);
		Contacts.Until(() => Ball.instance && !Game.instance.transitioning);
		Assert.Equal(Scenes.FirstLevel + 1, Application.loadedLevel);
		Assert.Equal(3, Ball.instance.hp);
	}

	[Fact] // Ball: only a higher priority replaces the saved checkpoint, and only the first shows a tip
	public void OnlyAHigherPriorityCheckpointReplacesTheSavedOne()
	{
		Play.Level(1);
		GameObject ball = Ball.instance.gameObject;
		// Two extra checkpoints have priorities 2 and 3. Checkpoint1, touched between them, does
		// not outrank 2 and leaves High saved.
		GameObject high = Play.Thing("High", 3, 3, "Checkpoint"), higher = Play.Thing("Higher", -3, 3, "Checkpoint");
		high.AddComponent<Checkpoint>().priority = 2;
		higher.AddComponent<Checkpoint>().priority = 3;
		Host.Trigger(ball, high);
		Host.Trigger(ball, Play.Any("Checkpoint1"));
		Assert.Equal("High", Game.instance.GetCheckpointName());
		Host.Trigger(ball, higher);
		Assert.Equal("Higher", Game.instance.GetCheckpointName());
		// Only the first saved checkpoint shows a tip, while each of the two that replaced the
		// save leaves a flag.
		Assert.Single(Host.Objects().FindAll(o => o.name == "CheckpointTip(Clone)"));
		Assert.Equal(2, Host.Objects().FindAll(o => o.name == "CheckpointFlag(Clone)").Count);
	}

	/// <summary>
	/// Collides the ball with LinkNode3Node4, then finds the LevelClear panel by name and returns
	/// it.
	/// </summary>
	static LevelClear Victory()
	{
		Host.Collide(Ball.instance.gameObject, Play.Any("LinkNode3Node4"));
		return GameObject.Find("LevelClear").GetComponent<LevelClear>();
	}

	[Fact] // level results
	public void VictoryShowsTheResultsSavesAndContinueLoadsTheNextLevel()
	{
		Play.Level(1);
		// One second passes before the star and the clear, so the results read 0:01.
		Contacts.Run(1);
		Host.Trigger(Ball.instance.gameObject, Stars()[0].gameObject);
		LevelClear lc = Victory();
		Assert.Equal(2, Game.instance.unlockedLevel);
		// Eight seconds pass before the result texts are read.
		Contacts.Run(8);
		Assert.Equal("1/3", lc.stStar.text);
		Assert.Equal("0", lc.stHurt.text);
		Assert.Equal("0:01", lc.stTime.text);
		// 7900 follows the score rule tested in GameTests: 1 of 3 stars gives 6000 × 1/3 = 2000,
		// 59 of 60 s left gives 6000 × 59/60 = 5900, and no hurts subtracts nothing.
		Assert.Equal("7900", lc.stScore.text);
		Assert.Equal("RankA", lc.rankText.spriteName);
		Assert.Equal("Star_ON", lc.rankStars[1].spriteName);
		Assert.NotEqual("Star_ON", lc.rankStars[2].spriteName);
		Assert.True(lc.highScore.active);
		// Rank A is stored as 2, which lights rankStars[1] but not rankStars[2].
		Assert.Equal(2, Game.instance.GetRank(1));
		Assert.Equal(7900, Game.instance.GetTotalScore());
		// Continue loads level index 2, which is scene Scenes.FirstLevel + 2.
		Play.Click(lc.continueButton);
		Contacts.Until(() => Application.loadedLevel == Scenes.FirstLevel + 2);
		Assert.Equal(2, Game.instance.level);
	}

	[Fact] // Replay restarts the level; Menu exits to the level select on its page
	public void ReplayRestartsAndMenuExitsToTheLevelsPage()
	{
		// Level index 11 is used so that Menu later lands on level select page 1.
		Play.Level(11);
		LevelClear lc = Victory();
		Contacts.Run(8);
		Ball first = Ball.instance;
		Play.Click(lc.replayButton);
		// Replay keeps the scene number but builds a new Ball, so the wait is for a different Ball
		// and the end of the transition.
		Contacts.Until(() => Ball.instance != first && !Game.instance.transitioning);
		Assert.Equal(Scenes.FirstLevel + 11, Application.loadedLevel);
		Contacts.Run(0.1f);
		lc = Victory();
		Contacts.Run(8);
		// The replayed clear is not flagged as a new high score.
		Assert.False(lc.highScore.active);
		Play.Click(lc.menuButton);
		Contacts.Until(() => Application.loadedLevel == Scenes.LevelSelection);
		Contacts.Run(0.1f);
		Assert.Equal(1, LevelSelect.instance.curPage);
	}

	[Fact] // level design test mode
	public void TestModeSendsTheBallBackAndEditModeIgnoresInputAndContacts()
	{
		Play.Level(1);
		// The designer component is added to a fresh object on level 1.
		LevelDesigner designer = Scenes.Obj("Designer").AddComponent<LevelDesigner>();
		Game.instance.testMode = true;
		Ball ball = Ball.instance;
		Vector3 start = ball.transform.position;
		// y -4 is below the -3.5 that destroyed the ball earlier. In test mode the ball survives
		// instead, returns to its start height, and play switches to edit mode.
		ball.transform.position = new Vector3(0, -4, 0);
		Host.Step(0.02f);
		Assert.True(ball);
		Assert.Equal(start.y, ball.transform.position.y, 1);
		Assert.True(Game.instance.editMode);
		Assert.False(Game.instance.testMode);

		// In edit mode an enemy and a Speedup change nothing: hp stays 3 and no sideways speed
		// appears. A drag on Node1 also leaves it at the origin.
		Host.Trigger(ball.gameObject, Play.Thing("Enemy", 3, 3, "Enemy"));
		GameObject boost = Play.Thing("Boost", -3, 3);
		boost.AddComponent<Speedup>();
		Host.Trigger(ball.gameObject, boost);
		Assert.Equal(3, ball.hp);
		Assert.Equal(0, ball.rigidbody.velocity.x);
		Node mid = Play.Node("Node1");
		Program.Drag(mid, mid.transform.position + new Vector3(0, -0.45f, 0));
		Assert.Equal(Vector3.zero, mid.transform.position);

		// ToggleMode switches from edit mode back to test mode.
		designer.ToggleMode();
		Assert.True(Game.instance.testMode);
		Assert.False(Game.instance.editMode);
	}
}
