using UnityEngine;

/// <summary>
/// Moves its object straight down by speed world units a second of game time (arcade mode).
/// </summary>
public class Translate : MonoBehaviour {
	public float speed;

	void Update () {
		transform.position -= Vector3.up * speed * Time.deltaTime;
	}
}
