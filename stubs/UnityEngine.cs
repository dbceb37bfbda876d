// Stand-in for the Unity engine's object model (namespace UnityEngine): objects, game objects,
// components, transforms, messages, coroutines, Instantiate/Destroy. Unity does not run here; this
// is just enough of it for the game's scripts to run, driven frame by frame by Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : IsNull(this) && o == null; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives just the name, unlike Unity, whose ToString adds the type in parentheses after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep, prefab, awake;
		/// <summary>
		/// Any string is taken as a tag in this stub; Unity throws when a tag that is not defined
		/// in its tag settings is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			prefab = Engine.buildingPrefab;
			transform = new Transform();
			AttachComponent(transform);
			Engine.Register(this);
		}

		public bool active
		{
			get { return activeSelf && !destroyed; }
			set { Engine.SetActive(this, value); }
		}
		public void SetActiveRecursively(bool state)
		{
			List<GameObject> changed = new List<GameObject>();
			foreach (Transform t in transform.AllBelow())
				if (t.gameObject.activeSelf != state && !t.gameObject.destroyed) { t.gameObject.activeSelf = state; changed.Add(t.gameObject); }
			foreach (GameObject go in changed)
				if (go.activeSelf == state) { go.activeSelf = !state; Engine.SetActive(go, state); }
		}
		public bool CompareTag(string t) { return tag == t; }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		internal void AttachComponent(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Engine.SerializedDefaults(c);
			AttachComponent(c);
			if (awake) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (c && type.IsInstanceOfType(c)) return c;
			return null;
		}
		/// <summary>
		/// Takes the first match from the list built below, which can belong to an inactive child;
		/// Unity's call without arguments looks only at active objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// Collects components from inactive children too, unlike Unity, whose
		/// GetComponentsInChildren without an argument skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Transform t in transform.AllBelow())
				foreach (Component c in t.gameObject.components)
					if (c is T tc && c) found.Add(tc);
			return found.ToArray();
		}

		/// <summary>
		/// Compares the whole name only; Unity also reads a name containing '/' as a path down the
		/// hierarchy, which this stub does not.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Live())
				if (go.name == name && go.active) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!active) return;
			bool received = Engine.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}
		/// <summary>
		/// The options argument is ignored, and nothing is logged when no object answers, unlike
		/// Unity, which logs an error under RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.active) Engine.Send(t.gameObject, methodName, null);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public bool active { get { return go.active; } set { go.active = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (go && go.awake && go.active) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		public static void print(object message) { Debug.Log(message); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos = Vector3.zero, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				localScl = value == null ? s : Vector3.Divide(s, value.lossyScale);
			}
		}
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		internal IEnumerable<Transform> AllBelow()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform t in c.AllBelow()) yield return t;
		}
		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				cur = cur.children.Find(c => c.gameObject.name == part);
				if (cur == null) return null;
			}
			return cur;
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
	}

	/// <summary>The scheduler behind the object model: live objects, messages, coroutines, destroys.</summary>
	internal static class Engine
	{
		internal static bool buildingPrefab;
		internal static int buildingScene;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> pendingWake = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go)
		{
			if (go.prefab) return;
			objects.Add(go);
			if (buildingScene > 0) pendingWake.Add(go);
			else go.awake = true;
		}

		internal static List<GameObject> Live() { return objects.FindAll(o => !o.destroyed); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new ArgumentException("no component type " + name);
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method on one behaviour; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour mb) || !c) return false;
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			object result;
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Error(e.InnerException); return true; }
			if (result is IEnumerator routine) StartCoroutine(mb, routine);
			return true;
		}

		/// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
		internal static readonly List<Exception> errors = new List<Exception>();
		static void Error(Exception e)
		{
			errors.Add(e);
			Debug.Log("Exception: " + e);
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
				any |= Call(c, name, arg);
			return any;
		}

		internal static void Wake(Component c)
		{
			if (!c.gameObject.activeSelf) return;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && c.gameObject.active) Call(c, "OnEnable");
		}

		internal static void WakeObject(GameObject go)
		{
			if (go.awake || go.destroyed || go.prefab || !go.activeSelf) return;
			go.awake = true;
			foreach (Component c in go.components.ToArray()) Wake(c);
		}

		internal static void WakePending()
		{
			List<GameObject> list = new List<GameObject>(pendingWake);
			pendingWake.Clear();
			foreach (GameObject go in list) WakeObject(go);
		}

		internal static void SetActive(GameObject go, bool state)
		{
			if (go.activeSelf == state || go.destroyed) return;
			go.activeSelf = state;
			if (go.prefab || pendingWake.Contains(go)) return;
			if (!go.awake) { if (state) WakeObject(go); return; }
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b && b.enabled) Call(c, state ? "OnEnable" : "OnDisable");
			if (!state) coroutines.RemoveAll(r => r.owner.gameObject == go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs a coroutine up to its next wait, or to its end.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Error(e); co.done = true; coroutines.Remove(co); return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.frame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is Coroutine other) return other.done;
			if (co.wait is AsyncOperation op) return op.isDone;
			if (co.wait is WaitForSeconds) return Time.time >= co.until;
			return Time.frameCount >= co.frame;
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (!co.owner || !co.owner.gameObject.active) { coroutines.Remove(co); continue; }
				if (Ready(co)) Advance(co);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.AllBelow())
				{
					GameObject g = t.gameObject;
					if (g.awake && g.active)
						foreach (Component c in g.components.ToArray())
							if (c is Behaviour b && b.enabled) Call(c, "OnDisable");
					foreach (Component c in g.components.ToArray()) { if (g.awake) Call(c, "OnDestroy"); c.destroyed = true; }
					g.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				coroutines.RemoveAll(r => r.owner.destroyed);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				if (comp is Behaviour b && b.enabled && comp.gameObject.active) Call(comp, "OnDisable");
				Call(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				coroutines.RemoveAll(r => r.owner == comp);
			}
			else obj.destroyed = true;
		}

		internal static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (Time.time >= d.Value) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(o => o.destroyed);
		}

		/// <summary>Unity's Instantiate: a new hierarchy with new components, serialized fields copied and
		/// references into the original hierarchy pointed at the clone.</summary>
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool wasPrefab = buildingPrefab;
			buildingPrefab = false;
			buildingScene++;
			GameObject copy;
			try { copy = CloneTree(src, null, map); }
			finally { buildingScene--; buildingPrefab = wasPrefab; }
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.position = pos ?? src.transform.position;
			copy.transform.rotation = rot ?? src.transform.rotation;
			if (buildingScene == 0)
				foreach (Transform t in copy.transform.AllBelow()) { pendingWake.Remove(t.gameObject); WakeObject(t.gameObject); }
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = copy;
			map[src.transform] = copy.transform;
			if (parent != null) { copy.transform.parent = parent; }
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			copy.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				copy.AttachComponent(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>As Unity's serialization does, a serialized array field starts empty, not null.</summary>
		internal static void SerializedDefaults(Component c)
		{
			for (Type t = c.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType.IsArray && f.GetValue(c) == null && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}
