/*
 * Routes touch and mouse input to Nodes. Update writes each finger's press or release into a slot
 * indexed by fingerId, with the mouse using slot 0. It then handles pending slots: a press
 * raycasts nodes in priority order and starts a drag, and a release ends the node held by that
 * finger. activeNodes maps each fingerId to its dragged Node.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NodeControl : MonoBehaviour {
	// static instance
	public static NodeControl instance;
	/// <summary>
	/// fingerId is used directly as the array index, so ids must stay below 12.
	/// </summary>
	const int MAX_TOUCHES = 12;
	List<Node> allNodes = new List<Node>();
	class DragPoint {
		/// <summary>
		/// -1 idle, 0 pending this frame, 1 holding a node; drag is true for a press and false for
		/// a release.
		/// </summary>
		public int state = -1;
		public int fingerId;
		public Vector3 point;
		public bool drag;
	};
	DragPoint[] draggingPoints = new DragPoint[MAX_TOUCHES];
	Hashtable activeNodes = new Hashtable ();

	/// <summary>
	/// Keeps the list in descending priority so higher-priority nodes win the raycast; duplicates
	/// are not checked.
	/// </summary>
	public void RegisterNode (Node n) {
		allNodes.Add (n);
		allNodes.Sort(delegate(Node x, Node y) {
			return y.priority.CompareTo(x.priority);
		});
	}

	public void RemoveNode (Node n) {
		if (!allNodes.Contains(n))
			return;
		allNodes.Remove(n);
	}
	
	void Awake() {
		instance = this;
		for (int i = 0; i < MAX_TOUCHES; ++i)
			draggingPoints[i] = new DragPoint();
		AddAllNodes ();
	}

	public void AddAllNodes () {
		allNodes = new List<Node>(gameObject.GetComponentsInChildren<Node>());
		allNodes.Sort(delegate(Node x, Node y) {
			return y.priority.CompareTo(x.priority);
		});
	}

	void Start () {
		var rss = gameObject.GetComponentsInChildren<RotateScript>();
		foreach (var rs in rss)
			rs.audio.clip = AudioManager.instance.crossSound;
	}

	void OnDisable () {
		ReleaseAllNodes();
		// A press that ends while disabled is never seen, so no slot stays holding.
		foreach (var dp in draggingPoints)
			dp.state = -1;
	}

	void Update () {	
		if (Game.Instance.editMode)
			return;

		int touchCount = Input.touchCount;
		for (int i = 0; i < touchCount; ++i) {
			var t = Input.GetTouch(i);		
			var p = new Vector3(t.position.x, t.position.y, 0);
			if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) {
				// A slot already holding a node ignores further moves; the Node itself follows the
				// finger.
				if (draggingPoints[t.fingerId].state == 1)
					continue;
				draggingPoints[t.fingerId].state = 0;
				draggingPoints[t.fingerId].point = p;
				draggingPoints[t.fingerId].fingerId = t.fingerId;
				draggingPoints[t.fingerId].drag = true;
			} else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
				draggingPoints[t.fingerId].state = 0;
				draggingPoints[t.fingerId].point = p;
				draggingPoints[t.fingerId].fingerId = t.fingerId;
				draggingPoints[t.fingerId].drag = false;
			}
		}

		if (touchCount == 0) {
			// A held mouse counts as one touch, so the release-all check below does not fire.
			if (Input.GetMouseButton(0))
				touchCount = 1;
			if (Input.GetMouseButton(0) && draggingPoints[0].state != 1) {
				draggingPoints[0].state = 0;
				draggingPoints[0].point = Input.mousePosition;
				draggingPoints[0].fingerId = 0;
				draggingPoints[0].drag = true;
			}
			if (Input.GetMouseButtonUp(0)) {
				draggingPoints[0].state = 0;
				draggingPoints[0].point = Input.mousePosition;
				draggingPoints[0].fingerId = 0;
				draggingPoints[0].drag = false;
			}
		}

		// A pressed slot stays pending until it hits a node, so a miss retries every frame.
		foreach (var p in draggingPoints) {
			if (p.state != 0)
				continue;

			Ray ray = Camera.main.ScreenPointToRay(p.point);
			if (p.drag) {
				RaycastHit hitInfo;
				foreach (Node n in allNodes) {
					if (!n || !n.enabled)
						continue;

					if (n.collider && n.collider.Raycast (ray, out hitInfo, 100)) {
						draggingPoints[p.fingerId].state = 1;	
						// If the hit node's parent object carries a Node, that parent is dragged
						// and recorded for the finger instead.
						var cn = n.transform.parent.gameObject.GetComponent<Node>();
						if (cn) {
							cn.StartDrag (p.point, p.fingerId);
							activeNodes.Add(p.fingerId, cn);
						} else {
							n.StartDrag (p.point, p.fingerId);
							if (!activeNodes.Contains(p.fingerId))
								activeNodes.Add(p.fingerId, n);
						}
						break;
					}
				}
			} else {
				if (activeNodes.Contains(p.fingerId)) {
					var n = (Node)activeNodes[p.fingerId];
					n.EndDrag();
					activeNodes.Remove(p.fingerId);
				}
			}
		}

		// With no touch and no mouse held, any drag still recorded is ended and all slots are
		// reset.
		if (touchCount == 0 && activeNodes.Count > 0) {
			foreach (var n in allNodes) {
				if (n.IsDragging())
					n.EndDrag();
			}
			print ("release leaked node");
			activeNodes.Clear();
			foreach (var dp in draggingPoints)
				dp.state = -1;
		}
	}

	/// <summary>
	/// Ends every dragging node in allNodes, but only when some finger is recorded.
	/// </summary>
	public void ReleaseAllNodes () {
		if (activeNodes.Count > 0) {
			foreach (var n in allNodes) {
				if (n.IsDragging())
					n.EndDrag();
			}
			activeNodes.Clear();
		}
	}
}
