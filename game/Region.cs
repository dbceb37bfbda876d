/*
 * Streams level objects around a point. Start collects the direct children of "Level" within
 * radius, skipping those tagged Star. It also measures the screen width in world units once for
 * all regions, then calls CheckSpawn after one second. While the ball is within dist, each object
 * is active only within a screen width of the ball, and its Nodes are registered with or removed
 * from NodeControl accordingly. Once the ball leaves, all collected objects are deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Activates level objects within radius only while the ball is near.
/// </summary>
public class Region : MonoBehaviour {
	
	public float radius = 3;
	List<Transform> objs = new List<Transform>(20);
	Transform ballTransform;
	Transform myTransform;
	NodeControl nc;
	/// <summary>
	/// Holds a squared distance once Start sets it.
	/// </summary>
	float dist = 5.5f;
	static float screenWidth = -1;
	static float sqrScreenWidth = -1;
	IEnumerator Start () {
		GameObject ball = GameObject.Find("Ball");
		ballTransform = ball.transform;
		myTransform = transform;
		GameObject level = GameObject.Find("Level");
		nc = level.GetComponent<NodeControl>();
		objs.Clear();
		foreach (Transform t in level.transform) {
			if (t.CompareTag("Star"))
				continue;
			var d = myTransform.position - t.position;
			if (d.sqrMagnitude < radius * radius) {
				objs.Add(t);
			}
		}

		if (screenWidth < 0) {
			// The depth equals minus the camera z, so both corners lie on the z = 0 plane when the
			// camera looks along +z.
			var pos1 = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -(Camera.main.transform.position.z)));
			var pos2 = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, - (Camera.main.transform.position.z)));
			var pos = pos2 - pos1;
			screenWidth = Mathf.Abs(pos.x);
			sqrScreenWidth = screenWidth * screenWidth;
		}
		// radius 3 and screen width 6 give (3 + 3)² = 36.
		dist = (radius + screenWidth/2) * (radius + screenWidth / 2);

		yield return new WaitForSeconds(1);
		CheckSpawn();
	}
	void Update () {
		if (!ballTransform)
			return;

		if ((ballTransform.position-myTransform.position).sqrMagnitude < dist) {
			visible = true;
			CheckSpawn();
		} else if (visible) {
			visible = false;
			foreach (var t in objs) {
				if (!t)
					continue;
				foreach (var node in t.GetComponentsInChildren<Node>())
					nc.RemoveNode(node);
				t.gameObject.SetActiveRecursively(false);
			}
		}
	}

	bool visible;
	void CheckSpawn () {
		foreach (var t in objs) {
			if (!t)
				continue;
			// Compared against the squared screen width, so no square root is taken.
			if ((t.position - ballTransform.position).sqrMagnitude < sqrScreenWidth) {
				if (!t.gameObject.active) {
					t.gameObject.SetActiveRecursively(true);
					var nodes = t.GetComponentsInChildren<Node>();
					foreach (var node in nodes) {
						if (node)
							nc.RegisterNode(node);
					}
				}
			} else {
				if (t.gameObject.active) {
					foreach (var node in t.GetComponentsInChildren<Node>())
						nc.RemoveNode(node);
					
					t.gameObject.SetActiveRecursively(false);
				}
			}
		}
	}

	void OnDrawGizmos () {
		Gizmos.color = new Color(1,0,0,0.4f);
		Gizmos.DrawSphere (transform.position, radius);
	}
}
