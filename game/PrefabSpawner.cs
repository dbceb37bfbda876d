/*
 * Replaces itself with an instance of prefab named "SM", placed at its own pose under the same
 * parent, then destroys its own object.
 */
using UnityEngine;

class PrefabSpawner : MonoBehaviour {
	public GameObject prefab;
	
	void Awake () {
		if (prefab == null) {
			print ("prefab is not assigned in " + gameObject.name);
			return;
		}
		GameObject n = Object.Instantiate (prefab, transform.position, transform.rotation) as GameObject;
		n.name = "SM";
		n.transform.parent = transform.parent;
		Destroy (gameObject);
	}
	
}
