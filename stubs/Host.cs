// Stand-in for the Unity player itself (namespace UnityEngine): the host side that the example and
// the tests drive. It registers scenes and prefabs, steps frames in Unity's order, sets input and
// delivers the contacts and triggers that the physics engine would report.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		static readonly Dictionary<object, KeyValuePair<int, Action>> scenes = new Dictionary<object, KeyValuePair<int, Action>>();
		static float fixedTime, fixedClock, gameTime;

		/// <summary>Forgets every object, scene, asset, preference and setting.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Engine.Live())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.pendingWake.Clear();
			Engine.coroutines.Clear();
			Engine.destroyQueue.Clear();
			Engine.errors.Clear();
			scenes.Clear();
			Resources.assets.Clear();
			PlayerPrefs.ints.Clear();
			Physics.ignored.Clear();
			GUI.labels.Clear();
			Application.pendingLevel = null;
			Application.pendingOp = null;
			Application.loadedLevel = 0;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			fixedTime = fixedClock = gameTime = 0;
			Input.button = Input.wasButton = Input.down = Input.up = false;
			Input.touches = new Touch[0];
			Input.mousePosition = Vector3.zero;
			Random.InitState(1);
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = scenes[name] = new KeyValuePair<int, Action>(index, build);
		}

		/// <summary>Every object in the scene now, active or not.</summary>
		public static List<GameObject> Objects() { return Engine.Live(); }

		/// <summary>The exceptions the game's scripts threw (each was logged and the frame went on).</summary>
		public static List<Exception> Errors() { return Engine.errors; }

		public static void RegisterAsset(string path, Object asset) { Resources.assets[path] = asset; }

		/// <summary>Builds an inert prefab: its objects stay out of the scene until instantiated.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			Engine.buildingPrefab = true;
			try { return build(); }
			finally { Engine.buildingPrefab = false; }
		}

		/// <summary>Loads a scene at once, as the player does with the first one.</summary>
		public static void LoadScene(object level)
		{
			KeyValuePair<int, Action> scene = scenes[level];
			foreach (GameObject go in Engine.Live())
				if (!Root(go).keep) Engine.DestroyNow(go);
			Engine.objects.RemoveAll(o => o.destroyed);
			Engine.buildingScene++;
			try { scene.Value(); }
			finally { Engine.buildingScene--; }
			Application.loadedLevel = scene.Key;
			Engine.WakePending();
			foreach (GameObject go in Engine.Live())
				if (go.active) Engine.Send(go, "OnLevelWasLoaded", scene.Key);
		}

		static GameObject Root(GameObject go)
		{
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		/// <summary>One frame of dt seconds of real time, in Unity's order.</summary>
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Input.BeginFrame();
			GUI.labels.Clear();
			StartAll();
			float frameDelta = Time.deltaTime;
			fixedTime += frameDelta;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTime -= Time.fixedDeltaTime;
				fixedClock += Time.fixedDeltaTime;
				Time.time = fixedClock;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				foreach (GameObject go in Engine.Live())
					if (go.active && go.rigidbody is Rigidbody rb) rb.Step(Time.fixedDeltaTime);
			}
			gameTime += frameDelta;
			Time.time = gameTime;
			Time.deltaTime = frameDelta;
			Each("Update");
			Engine.RunCoroutines();
			Each("LateUpdate");
			Each("OnGUI");
			Engine.ProcessDestroys();
			if (Application.pendingLevel != null)
			{
				object level = Application.pendingLevel;
				AsyncOperation op = Application.pendingOp;
				Application.pendingLevel = null;
				Application.pendingOp = null;
				LoadScene(level);
				if (op != null) op.isDone = true;
			}
		}

		static void StartAll()
		{
			foreach (GameObject go in Engine.Live())
				if (go.active && go.awake)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.enabled && !mb.started && c) { mb.started = true; Engine.Call(mb, "Start"); }
		}

		static void Each(string message)
		{
			StartAll();
			foreach (GameObject go in Engine.Live())
				if (go.active && go.awake)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.enabled && mb.started && c && go.active) Engine.Call(mb, message);
		}

		public static void SetMouse(float x, float y, bool down)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.button = down;
		}

		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

		/// <summary>Screen point of a world point under the main camera.</summary>
		public static Vector3 ScreenPoint(Vector3 world)
		{
			Camera cam = Camera.main;
			float aspect = (float)Screen.width / Screen.height;
			Vector3 d = world - cam.transform.position;
			return new Vector3((d.x / (2 * cam.orthographicSize * aspect) + 0.5f) * Screen.width, (d.y / (2 * cam.orthographicSize) + 0.5f) * Screen.height, 0);
		}

		/// <summary>A press and release on a world point, one frame each.</summary>
		public static void Click(Vector3 world)
		{
			Vector3 s = ScreenPoint(world);
			SetMouse(s.x, s.y, true);
			Step(0.02f);
			SetMouse(s.x, s.y, false);
			Step(0.02f);
		}

		/// <summary>The physics engine's report of a contact between two objects, sent to both.</summary>
		public static void Collide(GameObject a, GameObject b, string message = "OnCollisionEnter")
		{
			if (!a.active || !b.active) return;
			if (a.collider && b.collider && Physics.IsIgnored(a.collider, b.collider)) return;
			a.SendMessage(message, new Collision(b), SendMessageOptions.DontRequireReceiver);
			b.SendMessage(message, new Collision(a), SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>An object entering (or leaving) a trigger: both sides hear of the other's collider.</summary>
		public static void Trigger(GameObject mover, GameObject trigger, string message = "OnTriggerEnter")
		{
			if (!mover.active || !trigger.active) return;
			trigger.SendMessage(message, mover.collider, SendMessageOptions.DontRequireReceiver);
			mover.SendMessage(message, trigger.collider, SendMessageOptions.DontRequireReceiver);
		}
	}
}
