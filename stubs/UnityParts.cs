// Stand-in for the Unity engine's services (namespace UnityEngine): time, input, screen, camera,
// physics (raycasts and a rigidbody that integrates gravity and velocity), audio that records what
// it played, animation states, resources, scene loading, PlayerPrefs, GUI and the plain parts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool button, wasButton, down, up;
		internal static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		/// <summary>
		/// Only button 0 is tracked, so any other button index reads false. Unity reports every
		/// mouse button.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		internal static void BeginFrame()
		{
			down = button && !wasButton;
			up = !button && wasButton;
			wasButton = button;
		}
	}

	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public static class Screen
	{
		/// <summary>
		/// This stub fixes the screen at 960 by 640; Unity reports the real screen or window size.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Live())
					if (go.active && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}
		/// <summary>
		/// The camera's rotation is ignored, so this matches Unity only for a camera that has not
		/// been turned.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.forward); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			if (!Intersect(ray, out d) || d > distance) return false;
			hit.distance = d;
			hit.point = ray.GetPoint(d);
			hit.collider = this;
			return true;
		}
		internal virtual bool Intersect(Ray ray, out float d) { d = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;
		/// <summary>Slab test in the box's own space (position, rotation and scale of its transform).</summary>
		internal override bool Intersect(Ray ray, out float d)
		{
			d = 0;
			Transform t = transform;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 s = t.lossyScale;
			Vector3 o = Vector3.Divide(inv * (ray.origin - t.position), s) - center;
			Vector3 dir = Vector3.Divide(inv * ray.direction, s);
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { dir.x, dir.y, dir.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i] + 1e-6f) return false; continue; }
				float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			if (far < Math.Max(near, 0)) return false;
			Vector3 local = o + dir * Math.Max(near, 0) + center;
			d = Vector3.Distance(ray.origin, t.position + t.rotation * Vector3.Scale(local, s));
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;
		internal override bool Intersect(Ray ray, out float d)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r, disc = b * b - c;
			d = 0;
			if (disc < 0) return false;
			float sq = (float)Math.Sqrt(disc);
			d = -b - sq >= 0 ? -b - sq : -b + sq;
			return d >= 0;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1, drag;
		public bool isKinematic, useGravity = true;
		public Vector3 velocity, angularVelocity;
		[NonSerialized] bool sleeping;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void MovePosition(Vector3 p) { position = p; }
		public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
		/// <summary>One fixed step: gravity, drag, then position.</summary>
		internal void Step(float dt)
		{
			// A body sleeps here only after Sleep is called. Unity also puts bodies to sleep on
			// its own once they slow down.
			if (isKinematic || sleeping) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity = velocity * (1f / (1f + dt * drag));
			position += velocity * dt;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collision(GameObject other) { gameObject = other; }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();
		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			ignored.Remove(Tuple.Create(a, b));
			ignored.Remove(Tuple.Create(b, a));
			if (ignore) ignored.Add(Tuple.Create(a, b));
		}
		/// <summary>Whether contacts between the two colliders are switched off (read by the host).</summary>
		public static bool IsIgnored(Collider a, Collider b) { return ignored.Contains(Tuple.Create(a, b)) || ignored.Contains(Tuple.Create(b, a)); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool any = false;
			foreach (GameObject go in Engine.Live())
			{
				if (!go.active || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && col.Raycast(ray, out RaycastHit h, distance) && (!any || h.distance < hit.distance))
					{ hit = h; any = true; }
			}
			return any;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }
		/// <summary>Every clip played, in order (what a player would have heard).</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();
		/// <summary>
		/// isPlaying stays true until Pause, because nothing here ends a clip. In Unity it turns
		/// false when a non-looping clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; played.Add(clip); }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
		/// <summary>
		/// volumeScale is ignored and isPlaying is left as it was, so the clip is only recorded.
		/// Unity plays the clip at that scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { played.Add(c); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class AnimationState
	{
		public string name;
		public float time, speed = 1, length = 1;
		public bool enabled;
		public WrapMode wrapMode;
	}

	/// <summary>Named animation states; a clip nobody registered is a blank 1 s placeholder.</summary>
	public class Animation : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string clip]
		{
			get
			{
				if (!states.TryGetValue(clip, out AnimationState s)) states[clip] = s = new AnimationState { name = clip };
				return s;
			}
		}
		public string playing;
		/// <summary>
		/// This always returns true, even for a clip that was never registered; Unity returns false
		/// when the clip does not exist.
		/// </summary>
		public bool Play(string clip)
		{
			AnimationState s = this[clip];
			s.enabled = true;
			s.time = 0;
			playing = clip;
			return true;
		}
	}

	public class Texture2D : Object { }
	public class GUISkin : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTexture(string prop, Texture2D tex) { values[prop] = tex; }
		public Texture2D GetTexture(string prop) { return values.TryGetValue(prop, out object v) ? (Texture2D)v : null; }
		public void SetFloat(string prop, float v) { values[prop] = v; }
		public float GetFloat(string prop) { return values.TryGetValue(prop, out object v) ? (float)v : 0; }
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public enum iPhoneMovieControlMode { Full, Minimal, CancelOnTouch, Hidden }

	public static class iPhoneUtils
	{
		/// <summary>
		/// This stub plays nothing; Unity plays the movie full screen on the device.
		/// </summary>
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode mode) { }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// Gives back any asset already in the table. Otherwise it makes a named, empty Texture2D
		/// or AudioClip, and returns null for other types. Unity loads the asset from a Resources
		/// folder.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object o)) return o;
			if (type == typeof(Texture2D)) return assets[path] = new Texture2D { name = path };
			if (type == typeof(AudioClip)) return assets[path] = new AudioClip { name = path };
			return null;
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		internal static object pendingLevel;
		internal static AsyncOperation pendingOp;
		public static void LoadLevel(int index) { pendingLevel = index; }
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(int index)
		{
			pendingLevel = index;
			return pendingOp = new AsyncOperation();
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the run; Unity writes PlayerPrefs to persistent storage.
		/// </summary>
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class GUI
	{
		/// <summary>The texts drawn by Label this frame.</summary>
		public static readonly List<string> labels = new List<string>();
		public static void Label(Rect r, string text) { labels.Add(text); }
		/// <summary>True when a click ends inside the rect (screen y grows downward here, as in Unity's GUI).</summary>
		public static bool Button(Rect r, string text)
		{
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawIcon(Vector3 c, string name) { }
	}

	public static class Debug
	{
		public static Action<string> log = Console.WriteLine;
		public static void Log(object message) { log(Convert.ToString(message)); }
	}
}
