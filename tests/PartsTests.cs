/*
 * Checks standalone pieces: arcade mode, the frame-rate label and real-time clock, resolution
 * fitting, and several small components built in code. Each test boots with Scenes.Start and steps
 * time through Contacts or Host.Step. Results are read from objects and from GUI.labels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : SceneTest
{
	[Fact] // arcade mode
	public void ArcadeSpawnsFasterFallingObjectsAndEndsWhenTheBallIsGone()
	{
		Scenes.Start();
		Play.Load(Scenes.Arcade);
		Assert.Equal(Game.GameMode.ArcadeMode, Game.instance.gameMode);
		// In one second the first Rock moves down by its own speed, within 0.1.
		Translate first = GameObject.Find("Rock(Clone)").GetComponent<Translate>();
		float y = first.transform.position.y;
		Contacts.Run(1);
		Assert.Equal(y - first.speed, first.transform.position.y, 1);
		// After 20 s the last rock falls more than 0.3 faster than the first.
		Contacts.Run(20);
		Translate[] rocks = Host.Objects().Select(o => o.GetComponent<Translate>()).Where(t => t).ToArray();
		Assert.True(rocks.Length > 25); // waits shrink from 0.8 s
		Assert.True(rocks.Last().speed > first.speed + 0.3f);
		Assert.DoesNotContain("Game Over", GUI.labels);

		// Removing the Ball ends the run, showing Game Over and a High Score of totalStar × 100.
		Object.Destroy(GameObject.Find("Ball"));
		Contacts.Run(0.1f);
		Assert.Contains("Game Over", GUI.labels);
		Assert.Contains("High Score:" + Game.instance.totalStar * 100, GUI.labels);
		// GUI points count y from the top while the mouse counts from the bottom, so Screen.height
		// - 425 presses the GUI point at y 425. That click loads Title.
		Host.SetMouse(250, Screen.height - 425, true);
		Host.Step(0.02f);
		Host.SetMouse(250, Screen.height - 425, false);
		Host.Step(0.02f);
		Assert.Equal(Scenes.Title, Application.loadedLevel);
	}

	[Fact] // FPS label, RealTime delta, AdjustResolution, resolution override
	public void FpsRealTimeAdjustResolutionAndResolutionOverride()
	{
		Scenes.Start();
		Scenes.Obj("Fps").AddComponent<FPS>();
		// Steps last 0.02 s, so after 1.1 s the label reads 50 or 51 frames per second.
		Contacts.Run(1.1f);
		Assert.Contains(GUI.labels, l => l == "fps = 50" || l == "fps = 51");

		// With time frozen, Time.deltaTime is 0 while RealTime.deltaTime still reports the 0.02 s
		// step.
		Time.timeScale = 0;
		Contacts.Step();
		Assert.Equal(0, Time.deltaTime);
		Assert.Equal(0.02f, RealTime.deltaTime, 4);
		Time.timeScale = 1;

		// AdjustResolution is added under 1024×768 and first steps under 960×640. 2048/2304 is
		// 8/9, the 4:3 aspect divided by the 3:2 aspect. The component removes itself after
		// scaling.
		Screen.width = 1024;
		Screen.height = 768;
		GameObject wide = Scenes.Obj("Wide");
		wide.AddComponent<AdjustResolution>();
		Screen.width = 960;
		Screen.height = 640;
		Contacts.Step();
		Assert.Equal(2048f / 2304f, wide.transform.localScale.x, 4);
		Assert.Null(wide.GetComponent<AdjustResolution>());

		// Match needs width and height as given, so the swapped portrait size fails.
		tk2dCameraResolutionOverride o = new tk2dCameraResolutionOverride { width = 960, height = 640, scale = 1 };
		Assert.True(o.Match(960, 640));
		Assert.False(o.Match(640, 960));
	}

	[Fact] // AnimationControl, PrefabSpawner, Transition, Explode; TTSQueueMode's two values
	public void AnimationControlPrefabSpawnerTransitionAndExplode()
	{
		Scenes.Start();
		GameObject animated = Host.Prefab(() =>
		{
			GameObject go = Scenes.Obj("Animated");
			go.AddComponent<Animation>();
			AnimationControl c = go.AddComponent<AnimationControl>();
			c.animNames = new[] { "walk", "jump" };
			c.speed = 2;
			return go;
		});
		GameObject spawner = Host.Prefab(() =>
		{
			GameObject go = Scenes.Obj("Spawner", null, 1, 2);
			go.AddComponent<PrefabSpawner>().prefab = Scenes.Obj("Rock");
			return go;
		});
		// Both prefabs come from Host.Prefab, and the spawner instance is placed under Parent.
		GameObject a = (GameObject)Object.Instantiate(animated);
		GameObject parent = Scenes.Obj("Parent");
		((GameObject)Object.Instantiate(spawner)).transform.parent = parent.transform;
		GameObject transition = Scenes.Obj("Transition");
		transition.AddComponent<Transition>();
		GameObject boom = Scenes.Obj("Boom");
		GameObject piece = Scenes.Obj("Piece", boom, 0.1f, 0);
		boom.AddComponent<Explode>();
		// After one step AnimationControl has set the jump speed to 2. The spawner has left SM at
		// (1, 2), and no Spawner(Clone) is found. Explode has pushed the piece, set 0.1 to the
		// right, to the right, and given it a flat box collider.
		Contacts.Step();
		Assert.Equal(2, a.animation["jump"].speed);
		GameObject sm = GameObject.Find("SM");
		Assert.Equal(new Vector3(1, 2, 0), sm.transform.position);
		Assert.Null(GameObject.Find("Spawner(Clone)"));
		Assert.True(piece.rigidbody.velocity.x > 1);
		Assert.Equal(0, ((BoxCollider)piece.collider).size.z);
		// Transition still exists at 0.7 s and is destroyed by 0.9 s.
		Contacts.Run(0.7f);
		Assert.True(transition);
		Contacts.Run(0.2f);
		Assert.False(transition);
		Assert.Equal(new[] { "Flush", "Add" }, System.Enum.GetNames(typeof(TTSQueueMode)));
		Assert.Equal(1, (int)TTSQueueMode.Add);
	}
}
