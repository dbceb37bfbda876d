// Stand-in for 2D Toolkit (the tk2d sprite, animation, text and button components). A sprite
// collection maps names to ids; a name it lacks gets a blank placeholder sprite, so an id reads back
// as its name. No art is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData
{
	/// <summary>The one collection every sprite uses unless the host gives it another.</summary>
	public static readonly tk2dSpriteCollectionData shared = new tk2dSpriteCollectionData();
	readonly List<string> names = new List<string>();
	public int GetSpriteIdByName(string name)
	{
		int id = names.IndexOf(name);
		if (id >= 0) return id;
		names.Add(name);
		return names.Count - 1;
	}
	public string GetSpriteName(int id) { return id >= 0 && id < names.Count ? names[id] : null; }
}

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection = tk2dSpriteCollectionData.shared;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int GetSpriteIdByName(string name) { return collection.GetSpriteIdByName(name); }
	/// <summary>The name of the sprite shown now.</summary>
	public string spriteName { get { return collection.GetSpriteName(spriteId); } }
	public void MakePixelPerfect() { }
	/// <summary>Placeholder sprites are one unit square.</summary>
	public Bounds GetBounds() { return new Bounds(Vector3.zero, Vector3.Scale(scale, new Vector3(1, 1, 0))); }
}

public class tk2dSpriteAnimationFrame
{
	public int spriteId;
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 15;
	public bool loop;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim = new tk2dSpriteAnimation();
	public int clipId;
	tk2dSpriteAnimationClip current;
	float clipTime;
	public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
	public bool isPlaying() { return current != null; }
	public void Play() { if (clipId < anim.clips.Length) Play(anim.clips[clipId]); }
	public void Play(string name)
	{
		foreach (tk2dSpriteAnimationClip c in anim.clips)
			if (c.name == name) { Play(c); return; }
	}
	void Play(tk2dSpriteAnimationClip clip)
	{
		current = clip;
		clipTime = 0;
		if (clip.frames.Length > 0) spriteId = clip.frames[0].spriteId;
	}
	public void Stop() { current = null; }
	void Update()
	{
		if (current == null || current.frames.Length == 0) return;
		clipTime += Time.deltaTime;
		int frame = (int)(clipTime * current.fps);
		if (frame >= current.frames.Length && !current.loop) { current = null; return; }
		spriteId = current.frames[frame % current.frames.Length].spriteId;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	/// <summary>The text as last committed for display.</summary>
	public string shown;
	public void Commit() { shown = text; }
}

/// <summary>Sends messageName to targetObject when a click ends on this object's collider while enabled.</summary>
public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";
	void Update()
	{
		if (!Input.GetMouseButtonUp(0) || !targetObject || !collider || !Camera.main) return;
		RaycastHit hit;
		if (collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
			targetObject.SendMessage(messageName, null, SendMessageOptions.DontRequireReceiver);
	}
}
