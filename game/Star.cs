using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A star the ball takes once; the Ball counts it through layer 10. Taken stars are kept in
/// usedStars so that a respawn brings back only those taken after the checkpoint.
/// </summary>
public class Star : MonoBehaviour {
	public static List<Star> usedStars = new List<Star>();

	void OnTriggerEnter(Collider col) {
		if (!col.CompareTag("Player"))
			return;
		usedStars.Add(this);
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Every used star that is not in stars shows again, and usedStars becomes a copy of stars.
	/// </summary>
	public static void Restore(List<Star> stars) {
		foreach (Star s in usedStars) {
			if (s && !stars.Contains(s))
				s.gameObject.SetActiveRecursively(true);
		}
		usedStars = new List<Star>(stars);
	}
}
