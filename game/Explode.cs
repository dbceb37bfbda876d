using UnityEngine;

public class Explode : MonoBehaviour {

	// Use this for initialization
    public float explosionPower = 13f;
	void Start () {
        // Each child gets a body and a flat box collider, pushed outward in proportion to its
        // distance from the centre, so far pieces fly faster.
        foreach (Transform t in transform)
        {
            Rigidbody r = t.gameObject.AddComponent<Rigidbody>();
            BoxCollider b = t.gameObject.AddComponent<BoxCollider>();
            b.size = new Vector3(1, 1, 0);
            r.AddForce((t.position - transform.position) * explosionPower, ForceMode.Impulse);
        }

    }

	// Update is called once per frame
	void Update () {
	
	}
}
