using System;
using UnityEngine;

/// <summary>Starts the example's scenes and plays them as a player would.</summary>
public static class Play
{
	public static void Level(int k)
	{
		Scenes.Start();
		Load(Scenes.FirstLevel + k);
	}

	public static void Load(int scene)
	{
		Host.LoadScene(scene);
		Contacts.Run(0.1f);
	}

	/// <summary>Any object in the scene by name, active or not.</summary>
	public static GameObject Any(string name) { return Host.Objects().Find(o => o.name == name); }

	public static void Click(GameObject go) { Host.Click(go.transform.position); }

	public static Node Node(string name) { return Any(name).GetComponent<Node>(); }

	/// <summary>A new object with a trigger collider at a world point, for contacts.</summary>
	public static GameObject Thing(string name, float x, float y, string tag = "Untagged")
	{
		GameObject go = Scenes.Obj(name, null, x, y);
		go.tag = tag;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}
}

/// <summary>Each test fails too when a game script threw while it ran (Unity would log it and go on).</summary>
public abstract class SceneTest : IDisposable
{
	public void Dispose() { Xunit.Assert.Empty(Host.Errors()); }
}
