/*
 * Makes a draggable point in a chain. NodeControl picks the node by raycast and calls StartDrag.
 * Update then copies the owning finger or mouse into dragPos, and FixedUpdate moves the kinematic
 * rigidbody toward it, staying within maxTranslation of originPos. EndDrag releases the node: it
 * may re-anchor on a layer-13 target or kick the ball. While not dragged, a spring force pulls the
 * body back to originPos. The neighbouring links let the node carry the ball when the triangles it
 * sweeps with its neighbours contain it.
 */
using UnityEngine;
using System.Collections;

public class Node : MonoBehaviour
{
	/// <summary>
	/// The integer value is appended to "node" to pick the sprite and is passed to AudioManager as
	/// the sound index, so renumbering changes both.
	/// </summary>
	public enum NodeType {
		ComboChild = 0,
		Fade = 1,
		Fixed = 2,
		Move = 3,
		Normal = 4,
		OneSide = 5,
		Route = 6,
		Snap = 7,
		Victory = 8,
		Combo = 9,
	};
	public bool enableSnap;
	/// <summary>
	/// Radius around originPos that a drag can reach; also the ball distance within which a release
	/// bounces the ball.
	/// </summary>
	public float maxTranslation = 0.5f;
	/// <summary>
	/// Spring constant scaling the pull back to originPos in FixedUpdate.
	/// </summary>
	public float nodeForce = 3000;
	public float bounceForce = 13;
	/// <summary>
	/// Cap on drag movement per physics step; squared into sqrMoveLimit in Start.
	/// </summary>
	public float moveLimit = 0.08f;
	public float radius = 0.3f;
	public float priority = 1f;
	public Color gizmosColor = Color.red;
	public NodeType nodeType = NodeType.Normal;

	[HideInInspector]
	public Vector3 originPos = Vector3.zero;
	[HideInInspector]
	public Vector3 dragPos = Vector3.zero;
	[HideInInspector]
	public bool drag = false;

	[HideInInspector]
	public bool sleep = false;

	/// <summary>
	/// World offset between pointer and node at drag start, so the node keeps its grab point
	/// instead of jumping under the finger.
	/// </summary>
	Vector3 dragOffset = Vector3.zero;
	Vector3 designPos = Vector3.zero;
	/// <summary>
	/// link1.node1 is used as the previous neighbour and link2.node2 as the next one.
	/// </summary>
	public HardLink link1, link2;
	Rigidbody myRigidbody;
	Transform myTransform, camTransform;
	CameraControl cc;
	Camera cam;
	[HideInInspector]
	public bool dragging;

	float sqrMoveLimit;
	[HideInInspector]
	public float width;
	/// <summary>
	/// Set to -1 by EndDrag; 0 also stands for the mouse when there are no touches.
	/// </summary>
	int fingerId;

	/// <summary>
	/// The rigidbody's own setting after Start, restored by EndDrag because a drag forces it
	/// kinematic.
	/// </summary>
	bool isKinematic = false;

	public bool lockX = false;
	private GhostNode ghostNode;

	tk2dSprite spr;
	/// <summary>
	/// Combo nodes get no sprite, so their width stays 0 and ChangeType ignores them. Fixed nodes
	/// disable the component, so Update and FixedUpdate never run for them. Move nodes become
	/// kinematic with no bounce.
	/// </summary>
	void Start () {
		
		if (nodeType != NodeType.Combo) {
			spr = Object.Instantiate(ResourceManager.instance.nodeSpr, transform.position + Vector3.forward * 0.5f, transform.rotation) as tk2dSprite;
			spr.transform.parent = transform;
			spr.spriteId = spr.collection.GetSpriteIdByName("node" + (int)nodeType);
			spr.MakePixelPerfect();
			if (nodeType == NodeType.Snap)
				enableSnap = true;
			width = spr.GetBounds().extents.x;
		}

		originPos = transform.position;
		designPos = transform.position;
		sqrMoveLimit = moveLimit * moveLimit;
		myRigidbody = rigidbody;
		myTransform = transform;
		cam = Camera.main;
		camTransform = Camera.main.transform;
		if (nodeType == NodeType.Fixed) {
			enabled = false;
		} else if (nodeType == NodeType.Move) {
			myRigidbody.isKinematic = true;
			bounceForce = 0;
		} 
		if (myRigidbody)
			isKinematic = myRigidbody.isKinematic;
		cc = Camera.main.GetComponent<CameraControl>();
	}

	/// <summary>
	/// Does nothing for Combo, for an unchanged type, or for a node without a sprite.
	/// </summary>
	public void ChangeType (int t) {
		NodeType type = (NodeType)t;
		if (type != NodeType.Combo && nodeType != type && spr) {
			nodeType = type;
			spr.spriteId = spr.collection.GetSpriteIdByName("node" + (int)nodeType);
			width = spr.GetBounds().extents.x;
			if (nodeType == NodeType.Snap)
				enableSnap = true;
		}
	}

	void OnDrawGizmos () {
		Gizmos.color = gizmosColor;
		Gizmos.DrawSphere(transform.position, 0.001f);
	}

	void Restore () {
		if (nodeType == NodeType.Snap) {
			originPos = designPos;
			transform.position = designPos;
		}
	}
	
	public void StartDrag (Vector3 pos, int fid) {
		dragPos = pos;
		// The z passed in is the camera-to-node depth, so the point lands on the node's plane;
		// camera at z -10 and node at 0 give 10.
		dragOffset = cam.ScreenToWorldPoint(new Vector3(dragPos.x, dragPos.y, -camTransform.position.z + myTransform.position.z)) - myTransform.position;
		dragging = true;
		fingerId = fid;
		// The camera follows with smooth2 during the drag; ChaseBall ramps it back to smooth1
		// after release.
		cc.smooth = cc.smooth2;
		if (myRigidbody)
			myRigidbody.isKinematic = true;
		// A faint copy of the node and its links stays where the drag began.
		if (!ghostNode && cc.ghostNode) {
			ghostNode = (GhostNode)Instantiate(cc.ghostNode, myTransform.position, Quaternion.identity);
			if (link1)
				ghostNode.prevNode = link1.node1;
			if (link2)
				ghostNode.nextNode = link2.node2;
		}
	}

	public bool IsDragging () {
		return dragging;
	}

	/// <summary>
	/// Lowers the ghost sprites' alpha by 0.02 every 0.1 s, so a fully opaque ghost takes about 50
	/// steps, roughly 5 s. If a drag is running when the fade ends, the ghost is kept.
	/// </summary>
	IEnumerator FadeoutGhost () {
		var sprs = ghostNode.GetComponentsInChildren<tk2dSprite>();
		if (sprs.Length > 0) {
			var c = sprs[0].color;
			while (c.a > 0) {
				if (dragging)
					yield return null;
				c.a -= 0.02f;
				foreach (var spr in sprs)
					spr.color = c;
				yield return new WaitForSeconds(0.1f);
			}
		}
		if (!dragging && ghostNode)
			Destroy (ghostNode.gameObject);
	}

	/// <summary>
	/// Raises cc.smooth in 10 equal steps 0.05 s apart, capped at smooth1; smooth2 = 1 and smooth1
	/// = 3 give +0.2 per step over 0.5 s.
	/// </summary>
	IEnumerator ChaseBall () {
		int n = 10;
		if (cc) {
			var off = (cc.smooth1 - cc.smooth2) / n;
			for (int i = 0; i < n; ++i) {
				cc.smooth = Mathf.Min(cc.smooth + off, cc.smooth1);
				yield return new WaitForSeconds(0.05f);
			}
		}

		yield return null;
	}

	public void EndDrag () {
		fingerId = -1;
		if (ghostNode)
			StartCoroutine(FadeoutGhost());

		StartCoroutine (ChaseBall());
		
		AudioManager.instance.StopDragSound();
		AudioManager.instance.PlayReleaseSound((int)nodeType);
		bool bounce = true;
		if (enableSnap) {
			Ray ray = new Ray();
			ray.origin = camTransform.position;
			ray.direction = (myTransform.position - camTransform.position).normalized;
			// Casts only against layer 13, from the camera through the node, up to 200 units.
			LayerMask mask = 1 << 13;
			RaycastHit hitInfo;
			if (Physics.Raycast (ray, out hitInfo, 200, mask)) {
				originPos = hitInfo.transform.position;
				originPos.z = 0;
				bounce = false;
			}
		}

		// A bounce needs the ball within maxTranslation of the released node.
		if (bounce && Ball.instance != null && Vector3.Distance(Ball.instance.rigidbody.position, myTransform.position) < maxTranslation) {
			// Points from the node back to originPos; a node held 0.4 below its origin with
			// bounceForce 13 gives an upward impulse of 5.2.
			var force = (originPos - myTransform.position) * bounceForce;
			// The impulse is applied only when the ball lies on the side the force points to; the
			// sound plays either way.
			if (Vector3.Dot(Ball.instance.rigidbody.position - myTransform.position, force) >= 0)
				Ball.instance.AddForce(force, ForceMode.Impulse);
			AudioManager.instance.PlayBounceSound((int)nodeType, force.sqrMagnitude);
		}
		dragging = false;
		if (myRigidbody)
			myRigidbody.isKinematic = isKinematic;
	}
	
	/// <summary>
	/// Each cross product with forward is an edge normal that points outward when the vertices run
	/// counterclockwise in x–y. A point on the positive side of any edge is outside; points on an
	/// edge count as inside.
	/// </summary>
	bool IsInConvex (Vector3 pos, Vector3[] v) {
		int len = v.Length;
		for (int i = 0; i < len; ++i) {
			var n = Vector3.Cross(v[(i + 1) % len] - v[i], Vector3.forward);
			if (Vector3.Dot(pos - v[i], n) > 0)
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Tests the two triangles the node sweeps with each neighbour when moving from its current
	/// position to pos. A ball inside either triangle is shifted by the same displacement.
	/// </summary>
	void CheckCollideWithBall (Vector3 pos) {
		if (!Ball.instance)
			return;
		// Needs both links present with enabled colliders.
		if (link1 == null || link2 == null)
			return;
		if (!link1.collider.enabled || !link2.collider.enabled)
			return;

		var v = new Vector3[3];
		var ballPos = Ball.instance.rigidbody.position;
		bool ballIn = false;
		if (link1 && link1.node1) {
			v[0] = link1.node1.transform.position;
			v[1] = transform.position;
			v[2] = pos;
			if (IsInConvex(ballPos, v))
				ballIn = true;
		}
		if (link2 && link2.node2) {
			v[0] = link2.node2.transform.position;
			v[1] = pos;
			v[2] = transform.position;
			if (IsInConvex(ballPos, v))
				ballIn = true;
		}
		if (ballIn) {
			var newPos = ballPos + pos - transform.position;
			newPos.z = 0;
			Ball.instance.rigidbody.MovePosition(newPos);
		}
	}

	/// <summary>
	/// Only while dragging, follows the touch whose fingerId matches. With no touches, fingerId 0
	/// means the mouse, matching the slot NodeControl uses for it.
	/// </summary>
	void Update () {
		if (Game.Instance.editMode)
			return;

		if (!dragging)
			return;

		int touchCount = Input.touchCount;
		for (int i = 0; i < touchCount; ++i) {
			var t = Input.GetTouch(i);
			if (t.fingerId == fingerId) {
				dragPos = new Vector3(t.position.x, t.position.y, 0);
				break;
			}
		}
		if (touchCount == 0 && fingerId == 0) {
			dragPos = Input.mousePosition;
		}
	}
	
	void FixedUpdate () {
		if (Game.Instance.editMode)
			return;

		if (!myRigidbody)
			return;

		if (!dragging) {
			// Predicts the next position from velocity so a springing node can still push the
			// ball.
			var futurePos = myRigidbody.position + myRigidbody.velocity * Time.fixedDeltaTime;
			CheckCollideWithBall(futurePos);
			var force = (originPos - myTransform.position) * nodeForce;
			// Below 0.001 the body sleeps; with nodeForce 3000 that is an offset under about
			// 3.3e-7.
			if (force.magnitude > 0.001) {
				myRigidbody.AddForce (force);
			} else {
				myRigidbody.Sleep();
			}
			return;
		}
		// How far the node must move to sit under the pointer with its original grab offset.
		Vector3 offset = cam.ScreenToWorldPoint(new Vector3(dragPos.x, dragPos.y, -camTransform.position.z + myTransform.position.z)) - myTransform.position - dragOffset;
		offset.z = 0;
		if (lockX)
			offset.x = 0;
		// A 0.2 gap with moveLimit 0.08 moves only 0.08 this step.
		if (offset.sqrMagnitude > sqrMoveLimit)
			offset = offset.normalized * moveLimit;

		if (offset.magnitude > 0.00001) {					
			var newPos = myRigidbody.position + offset;
			if (Vector3.Distance(newPos, originPos) < maxTranslation) {
				newPos = myRigidbody.position + offset;
			} else {
				// Clamps onto the sphere of radius maxTranslation around originPos.
				newPos = originPos + (newPos - originPos).normalized * maxTranslation;
			}
			CheckCollideWithBall(newPos);

			myRigidbody.MovePosition(newPos);
			AudioManager.instance.PlayDragSound((int)nodeType);
			// Wakes a sleeping ball so it reacts to the moved node.
			if (Ball.instance && Ball.instance.rigidbody.IsSleeping()) {
				Ball.instance.rigidbody.WakeUp();
			}
		}
	}
}
