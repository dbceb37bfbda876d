/*
 * Tests the game's level elements: bounce pads, speed boosts, fading and one-way links, the rotate
 * button, NPC patrols, star spawners, node types, the grid manager and regions. Each test first
 * calls Play.Level(1), then builds its own objects in code with Scenes.Obj or Play.Thing. It moves
 * time forward with Contacts.Step and Contacts.Run, or with Host.Step, and sends collision and
 * trigger messages straight through Host. The asserts read positions, velocities, active flags and
 * Physics.IsIgnored, often through the shared singletons Ball.instance, NodeControl.instance,
 * GridManager.instance and CameraControl.instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ElementTests : SceneTest
{
	[Fact] // BounceNode kicks the ball away, once per squash
	public void BounceNodeKicksTheBallAwayOncePerSquash()
	{
		Play.Level(1);
		GameObject pad = Scenes.Obj("Pad", null, 0.5f, 0.65f);
		pad.AddComponent<BounceNode>().force = 3;
		// One step lets the new BounceNode start before the ball is made non-kinematic and hit
		// twice.
		Contacts.Step();
		Rigidbody ball = Ball.instance.rigidbody;
		ball.isKinematic = false;
		Host.Collide(ball.gameObject, pad);
		Host.Step(0.02f);
		Host.Collide(ball.gameObject, pad);
		Host.Step(0.02f);
		// 0.95 as a dot product allows about 18 degrees off the away direction. Gravity over the
		// two 0.02 s steps adds about 9.81 × 0.04 ≈ 0.39 to the speed, so the 2.5 to 3.5 range
		// fits one kick of 3. Two kicks would be near 6.
		Vector3 away = (ball.position - pad.transform.position).normalized;
		Assert.True(Vector3.Dot(ball.velocity.normalized, away) > 0.95f);
		Assert.InRange(ball.velocity.magnitude, 2.5f, 3.5f);
	}

	[Fact] // Speedup sets the ball's velocity and shows a trail
	public void SpeedupSetsTheVelocityAndShowsATrail()
	{
		Play.Level(1);
		GameObject boost = Play.Thing("Boost", 3, 3);
		// Turning 90 degrees about z sends the boost's +x axis to (0, 1, 0), which is the
		// direction the assert below expects at speed 5.
		boost.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		boost.AddComponent<Speedup>().speedup = 5;
		Ball.instance.rigidbody.velocity = new Vector3(2, -7, 0);
		Host.Trigger(Ball.instance.gameObject, boost);
		// The incoming (2, -7, 0) is dropped entirely. Assert.Equal goes through Vector3.Equals,
		// which compares within a tiny squared distance, so rounding from the rotation does not
		// fail it.
		Assert.Equal(new Vector3(0, 5, 0), Ball.instance.rigidbody.velocity);
		Assert.True(Ball.instance.transform.Find("Trail(Clone)"));
	}

	[Fact] // FadeLink lets the ball through only below half alpha
	public void FadeLinkIgnoresTheBallOnlyBelowHalfAlpha()
	{
		Play.Level(1);
		GameObject link = Scenes.Obj("Fading", null, 3, 3);
		link.AddComponent<BoxCollider>();
		link.AddComponent<HardLink>().linkType = HardLink.LinkType.Fade;
		// A short run first, so the link's sprite child exists before it is looked up.
		Contacts.Run(0.1f);
		tk2dSprite spr = link.GetComponentInChildren<tk2dSprite>();
		bool sawIgnored = false, sawSolid = false;
		for (int i = 0; i < 200; i++)
		{
			Contacts.Step();
			bool ignored = Physics.IsIgnored(link.collider, Ball.instance.collider);
			Assert.Equal(spr.color.a < 0.5f, ignored);
			sawIgnored |= ignored;
			sawSolid |= !ignored;
		}
		// Both states must turn up within the 200 steps, so a link that never fades, or one that
		// stays faded, fails here.
		Assert.True(sawIgnored && sawSolid);
	}

	[Fact] // PlatformController: a one-way link lets the ball through from below; collision returns 0.1 s after exit unless re-entered
	public void OneWayLinkLetsTheBallThroughFromBelow()
	{
		Play.Level(1);
		GameObject link = Scenes.Obj("OneWay", null, 3, 3);
		link.AddComponent<BoxCollider>();
		link.AddComponent<HardLink>().linkType = HardLink.LinkType.OneSide;
		Contacts.Step();
		GameObject ball = Ball.instance.gameObject, trigger = link.transform.Find("trigger").gameObject;
		// Timeline: enter, exit, then re-enter 0.06 s later, which is before the 0.1 s restore.
		// After 0.12 s more inside, the link is still ignored. After the second exit it is still
		// ignored at 0.06 s and solid again at 0.12 s.
		Host.Trigger(ball, trigger);
		Assert.True(Physics.IsIgnored(link.collider, ball.collider));
		Host.Trigger(ball, trigger, "OnTriggerExit");
		Contacts.Run(0.06f);
		Host.Trigger(ball, trigger);
		Contacts.Run(0.12f);
		Assert.True(Physics.IsIgnored(link.collider, ball.collider));
		Host.Trigger(ball, trigger, "OnTriggerExit");
		Contacts.Run(0.06f);
		Assert.True(Physics.IsIgnored(link.collider, ball.collider));
		Contacts.Run(0.06f);
		Assert.False(Physics.IsIgnored(link.collider, ball.collider));
	}

	[Fact] // RotateButton toggles the rotating crosses and their sound
	public void RotateButtonTogglesTheCrossesAndTheirSound()
	{
		Play.Level(1);
		GameObject button = Scenes.Obj("RotateButton", null, 1.5f, -1);
		button.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1);
		Scenes.Obj("Spr", button).AddComponent<tk2dAnimatedSprite>();
		RotateScript cross = Scenes.Obj("Cross", button, 0, 0.5f).AddComponent<RotateScript>();
		button.AddComponent<RotateButton>();
		// One step lets RotateButton start, and afterwards the cross and its sound are off.
		Contacts.Step();
		Assert.False(cross.enabled);
		Assert.False(cross.audio.isPlaying);
		Play.Click(button);
		Assert.True(cross.enabled);
		Assert.True(cross.audio.isPlaying);
		Contacts.Run(1);
		// A range of 25 to 35 degrees after 1 s fits a turn of about 30 degrees per second.
		Assert.InRange(cross.transform.rotation.eulerAngles.z, 25, 35);
		Play.Click(button);
		Assert.False(cross.enabled);
		Assert.False(cross.audio.isPlaying);
		float z = cross.transform.rotation.eulerAngles.z;
		Contacts.Run(0.5f);
		Assert.Equal(z, cross.transform.rotation.eulerAngles.z);
	}

	[Fact] // NPCControl patrols through all its nodes and turns only at the first and last
	public void NpcPatrolsAndTurnsAtTheLastWaypoint()
	{
		Play.Level(1);
		GameObject path = Scenes.Obj("Path", null, 0, 3);
		// B is added before A, yet the NPC starts at A (x -0.5). The order being tested is
		// therefore not the order in which the nodes were made.
		Scenes.Obj("B", path, 0.5f, 0).AddComponent<Node>();
		Scenes.Obj("A", path, -0.5f, 0).AddComponent<Node>();
		Scenes.Obj("C", path, 1.5f, 0).AddComponent<Node>();
		GameObject npc = Scenes.Obj("NPC", path);
		Scenes.Obj("Model", npc).AddComponent<Animation>();
		NPCControl control = npc.AddComponent<NPCControl>();
		control.speed = 1;
		Contacts.Step();
		Assert.Equal(-0.5f, npc.transform.position.x, 1);
		// At speed 1, the walk from A (-0.5) to C (1.5) takes 2 s. At 1.1 s it is heading to C (wp
		// 2). By 2.2 s it has turned back toward B (wp 1, scale flipped). At 3.7 s it is near x
		// -0.2. It turns again at A around 4.0 s, so at 4.3 s d is 1.
		Contacts.Run(0.5f);
		Assert.Equal(0, npc.transform.position.x, 1);
		Assert.Equal(1, control.d);
		Contacts.Run(0.6f);
		Assert.Equal(1, control.d);
		Assert.Equal(2, control.wp);
		Assert.True(npc.transform.localScale.x > 0);
		Contacts.Run(1.1f);
		Assert.Equal(-1, control.d);
		Assert.Equal(1, control.wp);
		Assert.True(npc.transform.localScale.x < 0);
		Contacts.Run(1.5f);
		Assert.InRange(npc.transform.position.x, -0.3f, 0.1f);
		Contacts.Run(0.6f);
		Assert.Equal(1, control.d);
		Assert.True(npc.transform.localScale.x > 0);
	}

	static List<Vector3> Spawn(StarSpawner.StarShape shape)
	{
		GameObject prefab = Host.Prefab(() =>
		{
			StarSpawner s = Scenes.Obj("Spawner").AddComponent<StarSpawner>();
			s.shape = shape;
			return s.gameObject;
		});
		// The prefab is placed at (10, 10); subtracting the root position below cancels that
		// placement.
		GameObject go = (GameObject)Object.Instantiate(prefab, new Vector3(10, 10, 0), Quaternion.identity);
		List<Vector3> offsets = new List<Vector3>();
		foreach (Transform t in go.transform) offsets.Add(t.position - go.transform.position);
		return offsets;
	}

	[Fact] // StarSpawner lays stars on a parabola, a circle or a line
	public void StarSpawnerLaysStarsOnThreeShapes()
	{
		Play.Level(1);
		List<Vector3> parabola = Spawn(StarSpawner.StarShape.Parabole), circle = Spawn(StarSpawner.StarShape.Circle), line = Spawn(StarSpawner.StarShape.Line);
		for (int i = 0; i < 5; i++)
		{
			// The line stars sit at x -0.6, -0.3, 0, 0.3, 0.6 with y = 0.3x. The circle has radius
			// 0.3. The parabola follows y = -x²/0.6.
			Assert.Equal(-0.6f + 0.3f * i, line[i].x, 3);
			Assert.Equal(0.3f * line[i].x, line[i].y, 3);
			Assert.Equal(0.3f, circle[i].magnitude, 3);
			Assert.Equal(-parabola[i].x * parabola[i].x / 0.6f, parabola[i].y, 3);
		}
		// The first parabola star is at the vertex, and the next ones alternate sides: the second
		// has x > 0 and the fourth has x < 0.
		Assert.Equal(0, parabola[0].x);
		Assert.Equal(0.3f, Vector3.Distance(parabola[1], parabola[0]), 1);
		Assert.True(parabola[1].x > 0 && parabola[3].x < 0);
	}

	static Node AddNode(string name, float x, float y, Node.NodeType type, GameObject parent = null)
	{
		// By default nodes go under the level object. Each node is registered with NodeControl,
		// because creating it alone would not register it.
		Node n = Scenes.NodeAt(parent ?? Play.Any("Level"), name, x, y, type);
		NodeControl.instance.RegisterNode(n);
		return n;
	}

	[Fact] // node types: fixed, move, snap onto layer 13, combo
	public void NodeTypesBehaveAsNodeSays()
	{
		Play.Level(1);
		Node fixedNode = AddNode("Fixed", -1.2f, -0.8f, Node.NodeType.Fixed);
		Node move = AddNode("Move", 1.2f, 0.8f, Node.NodeType.Move);
		Node snap = AddNode("Snap", 1.2f, -0.8f, Node.NodeType.Snap);
		GameObject target = Scenes.Obj("Target", null, 1.5f, -1.0f);
		target.layer = 13;
		// The small sphere on layer 13 is the spot the Snap node must end up on.
		target.AddComponent<SphereCollider>().radius = 0.1f;
		Node combo = AddNode("Combo", -1.2f, 0.8f, Node.NodeType.Combo);
		Node child = AddNode("Child", 0, 0, Node.NodeType.ComboChild, combo.gameObject);
		Contacts.Step();
		Assert.True(move.rigidbody.isKinematic);
		Assert.Equal(0, move.bounceForce);

		Program.Drag(fixedNode, new Vector3(-1.5f, -1, 0));
		// Dragging a Fixed node leaves it at its start.
		Assert.Equal(new Vector3(-1.2f, -0.8f, 0), fixedNode.transform.position);
		Program.Drag(snap, target.transform.position, 0.5f);
		Contacts.Run(1);
		// After snapping, originPos is the target's own position, and the node has settled within
		// 0.05 of it.
		Assert.Equal(target.transform.position, snap.originPos);
		Assert.True(Vector3.Distance(snap.transform.position, target.transform.position) < 0.05f);
		Program.Drag(child, new Vector3(-1.2f, 0.5f, 0), 0.3f);
		// Pulling the child down from y 0.8 to 0.5 drags its Combo parent below 0.7.
		Assert.True(combo.transform.position.y < 0.7f);
	}

	[Fact] // GridManager keeps on the cells around the camera, corners and edges included
	public void GridManagerSwitchesCellsAroundTheCamera()
	{
		Play.Level(1);
		GameObject level = Play.Any("Level");
		GameObject[,] marks = new GameObject[4, 4];
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				marks[i, j] = Scenes.Obj("M" + i + j, level, 3 * i, -3 * j);
		// An object destroyed in play does not stop the switching of those after it in its cell.
		GameObject gone = Scenes.Obj("Gone", level), after = Scenes.Obj("After", level);
		// The camera is held where the test puts it, and the kinematic ball does not fall.
		CameraControl.instance.enabled = false;
		Ball.instance.rigidbody.isKinematic = true;
		GridManager.instance.LoadGrids();
		Object.Destroy(gone);
		int[][] cases = { new[] { 3, 3 }, new[] { 0, 1 }, new[] { 2, 0 }, new[] { 1, 2 }, new[] { 0, 0 } };
		foreach (int[] cell in cases)
		{
			Camera.main.transform.position = new Vector3(3 * cell[0], -3 * cell[1], -10);
			Contacts.Run(0.4f);
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					Assert.Equal(System.Math.Abs(i - cell[0]) <= 1 && System.Math.Abs(j - cell[1]) <= 1, marks[i, j].active);
			// Gone and After were both made at the origin, so they share cell (0, 0), and After
			// must follow marks[0, 0] even though Gone was destroyed.
			Assert.Equal(marks[0, 0].active, after.active);
		}
		GridManager.instance.EnableAllGrids(false);
		Assert.False(after.active);
	}

	[Fact] // Region switches its objects on when the ball comes near and off when it leaves
	public void RegionSwitchesItsObjectsByTheBallsDistance()
	{
		Play.Level(1);
		CameraControl.instance.enabled = false;
		GameObject near = Scenes.Obj("Near", Play.Any("Level"), 20, 0);
		Scenes.Obj("Region", null, 20, 0).AddComponent<Region>();
		Ball.instance.rigidbody.isKinematic = true;
		// The ball starts far from the region at x 20, so after 1.2 s its objects are off.
		Contacts.Run(1.2f);
		Assert.False(near.active);
		// At 1.5 units from the region the object comes on; back near the origin it goes off
		// again.
		Ball.instance.transform.position = new Vector3(18.5f, 0, 0);
		Contacts.Step();
		Assert.True(near.active);
		Ball.instance.transform.position = new Vector3(0, 0.15f, 0);
		Contacts.Step();
		Assert.False(near.active);
	}
}
