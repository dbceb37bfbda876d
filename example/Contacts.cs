// The part of the physics engine that the engine stand-in leaves to the host: it reports the ball
// entering and leaving triggers (stars, checkpoints, tips, boosters, enemies) and its landing on a
// link, where it stops the ball as the solver would. Everything else is the game's own code.
using System.Collections.Generic;
using UnityEngine;

public static class Contacts
{
	static readonly HashSet<GameObject> inside = new HashSet<GameObject>();
	const float Radius = 0.15f;
	static HardLink restingOn;

	public static void Clear()
	{
		inside.Clear();
		restingOn = null;
	}

	/// <summary>One frame of the game followed by the contacts it produced.</summary>
	public static void Step(float dt = 0.02f)
	{
		Host.Step(dt);
		Report();
	}

	/// <summary>Frames of 0.02 s for the given seconds of real time.</summary>
	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f; t += 0.02f) Step();
	}

	/// <summary>Frames until done answers true, for at most the given seconds.</summary>
	public static void Until(System.Func<bool> done, float seconds = 3)
	{
		for (float t = 0; t < seconds && !done(); t += 0.02f) Step();
	}

	public static void Report()
	{
		Ball ball = Ball.instance;
		if (!ball || !ball.gameObject.active) return;
		Vector3 p = ball.transform.position;
		foreach (GameObject go in Host.Objects())
		{
			Collider c = go.collider;
			if (!c || !c.isTrigger || go == ball.gameObject) continue;
			bool near = go.active && c.enabled && Vector3.Distance(go.transform.position, p) < 0.25f;
			if (near && inside.Add(go)) Host.Trigger(ball.gameObject, go);
			else if (!near && inside.Remove(go)) Host.Trigger(ball.gameObject, go, "OnTriggerExit");
		}
		Land(ball, p);
	}

	/// <summary>A falling ball that reaches the top of an active link stops on it; the first frame
	/// of touching it is a new contact.</summary>
	static void Land(Ball ball, Vector3 p)
	{
		Rigidbody rb = ball.rigidbody;
		HardLink touched = null;
		if (!rb.isKinematic && rb.velocity.y <= 0)
			foreach (GameObject go in Host.Objects())
			{
				HardLink link = go.GetComponent<HardLink>();
				if (!link || !go.active || !link.node1 || !link.node2 || Physics.IsIgnored(go.collider, ball.collider)) continue;
				Vector3 a = link.node1.transform.position, b = link.node2.transform.position;
				if (p.x < Mathf.Min(a.x, b.x) || p.x > Mathf.Max(a.x, b.x)) continue;
				float y = a.y + (b.y - a.y) * (p.x - a.x) / (b.x - a.x), gap = p.y - Radius - y;
				if (gap > 0.01f || gap < -0.3f) continue;
				touched = link;
				if (restingOn != link)
				{
					restingOn = link;
					Host.Collide(ball.gameObject, go);
					if (!ball) return;
				}
				rb.position = new Vector3(p.x, y + Radius, p.z);
				rb.velocity = Vector3.zero;
				break;
			}
		restingOn = touched;
	}
}
