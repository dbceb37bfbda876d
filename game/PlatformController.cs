/*
 * One-way platform helper. It keeps a thin trigger box just below the parent's box collider. A
 * collider entering it stops colliding with the platform, and collision returns 0.1 s after it
 * leaves unless it re-enters first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformController : MonoBehaviour {
	public float thickness = 0.08f;
	public float margin = 0.01f;
	
	
	Collider platformCollider;
	BoxCollider bc;
	List<Collider> toBeEnabled = new List<Collider>();

	void Start () {
		bc = (BoxCollider)collider;
		platformCollider = transform.parent.GetComponent(typeof(Collider)) as Collider;
	}

	void FixedUpdate () {
		var parentBc = (BoxCollider)platformCollider;
		bc.size = new Vector3(parentBc.size.x + margin, thickness, parentBc.size.z + margin);
		// Resized every physics step to track the parent; parent centre y 0, height 0.2 and
		// thickness 0.08 put the centre at y -0.14.
		bc.center = new Vector3(0, parentBc.center.y - (parentBc.size.y + thickness)*0.5f, 0);
	}

	void OnTriggerEnter (Collider other) {
		Physics.IgnoreCollision (platformCollider, other, true);
		int pos = toBeEnabled.IndexOf(other);
		if (pos == -1)
			return;
		toBeEnabled.RemoveAt(pos);
	}
	
	void OnTriggerExit (Collider other) {
		toBeEnabled.Add(other);
		StartCoroutine(DelayedEnabling(other));
	}
	
	/// <summary>
	/// Skips re-enabling if the collider was destroyed or was removed from the list by entering
	/// again.
	/// </summary>
	IEnumerator DelayedEnabling (Collider other) {
		yield return new WaitForSeconds(0.1f);
		if (other == null)
			yield break;
		int index = toBeEnabled.IndexOf(other);
		if (index == -1)
			yield break;
		Physics.IgnoreCollision (platformCollider, other, false);
		toBeEnabled.RemoveAt(index);
	}
	
}
